/*
 * Sells the selected character for 100 premium currency. OnEnable shows the button, its text and
 * its icon only while the character is locked, and turns off the collider otherwise so it cannot
 * be clicked. A click with enough balance unlocks, deducts, hides the buy popup, plays the
 * purchase sound, saves and returns to character select. Otherwise it plays the unavailable sound
 * and opens the BuyPooeyCoins screen.
 */
using UnityEngine;

using ALRITRA.Engine.Player;
using ALRITRA.Engine.Audio;

namespace ALRITRA.Engine.Gfx
{
    public class BuyCharacter : MonoBehaviour
    {
        private const int CHAR_PRICE = 100;

        public TextRenderer text;
        public GameObject icon;

        private void OnEnable()
        {
            bool unlocked = PlayerManager.Instance.SelectedCharacterStats.IsUnlocked;

            if(unlocked)
            {
                collider.enabled = false;
                renderer.enabled = false;
                text.gameObject.SetActive(false);
                icon.SetActive(false);
            }
            else
            {
                collider.enabled = true;
                renderer.enabled = true;
                text.gameObject.SetActive(true);
                icon.SetActive(true);
            }
        }

        private void OnMouseDown()
        {
            Inventory inv = PlayerManager.Instance.GetInventory();

            int balance = inv.GetBalance(Inventory.Currencies.Premium);

            // A balance equal to the price is enough; exactly 100 buys the character and leaves 0.
            if (balance >= CHAR_PRICE)
            {
                PlayerManager.Instance.UnlockCharacter(PlayerManager.Instance.SelectedCharacter);
                PlayerManager.Instance.GetInventory().RemoveCurrency(Inventory.Currencies.Premium, CHAR_PRICE);
                

                ScreenManager.Instance.HideBuyScanCharacter();
                AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Purchase);
                PlayerManager.Instance.Save();

                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.CharSelect);
            }
            else
            {
                AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Unavailable);
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.BuyPooeyCoins);
            }
        }
    }
}
