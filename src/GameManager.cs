/*
 * Sets up the game's singleton managers once, when the scene starts. The order is assets, player,
 * screens, popups, audio, store, then coin batch.
 */
using UnityEngine;
using ALRITRA.Engine.Assets;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Audio;
using ALRITRA.Engine.Communications;
using ALRITRA.Engine.Localization;

public class GameManager : MonoBehaviour
{
    public const float FrameRate = 24f;
				
    void Start()
    {
        // Initialize game elements
        AssetManager.Instance.Initialize();
        PlayerManager.Instance.Initialize();
        ScreenManager.Instance.InitUI();
        PopupManager.Instance.InitPopups();

        // AUdio Initialization
        AudioManager.Instance.InitAudio();

        // Communication Initialization
        StoreManager.Instance.InitStoreManager();

        // Coin Batch box
        CoinBatch.Instance.InitCoinBatch();
    }

    void OnGUI()
    {
    }
}
