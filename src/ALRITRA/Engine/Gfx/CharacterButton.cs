using System;

using System.Diagnostics;
using UnityEngine;

using ALRITRA.Engine.Player;
using ALRITRA.Engine.Audio;

using Debug = UnityEngine.Debug;

namespace ALRITRA.Engine.Gfx
{
    /// <summary>
    /// A character-select slot: shows locked and used-up states, and starts the game for random
    /// picks.
    /// </summary>
    public class CharacterButton : Button
    {
        public CharacterStats.CharacterIDs thisCharacterID;
        public TextRenderer nameText;

        // this character has been used for a game
        private bool isUsedUp = false;

        // the texture file name of this character portrait
        private string characterImageName;

        // mark locked characters as firm to use
        private bool isLocked = false;

        private Transform trashedPlane;
        private Transform trashLock;

        // character choice is auto-picked
        public bool randomChoice = false;

        private void OnEnable()
        {
            // Child 0 must be the used-up overlay and child 1 the lock icon.
            this.trashedPlane = this.transform.GetChild(0).GetComponent<Transform>();
            this.trashLock = this.transform.GetChild(1).GetComponent<Transform>();

            bool thisCharUnlocked = PlayerManager.Instance.GetCharacterStats(thisCharacterID).IsUnlocked;
            bool displayTrashLock = false;

            // when selecting your character
            if (!thisCharUnlocked && !randomChoice)
            {
                this.DealWithLockedCharacter();
                displayTrashLock = true;

            }

            // if it's random choice or player has unlocked the character
            else if (randomChoice || PlayerManager.Instance.GetCharacterStats(thisCharacterID).IsUnlocked)
            {
                this.DealWithUnlockedCharacter();
            }

            // Enable/disable trash icon depending on if character has been unlocked and
            // whether this is called when selecting your character or for random choice.
            trashLock.gameObject.SetActive(displayTrashLock);

            // activate character back AND re-enable collider
            if (!isUsedUp)
            {
                this.renderer.enabled = true;
                this.collider.enabled = true;
                this.trashedPlane.gameObject.SetActive(false);
            }
            else
            {
                //disable character and collider
                this.trashedPlane.gameObject.SetActive(true);
                this.collider.enabled = false;
            }

            //activates character name and renders it in TextRenderer
            if (nameText)
            {
                // Name rendering failures are swallowed so the button still appears.
                try
                {
                    nameText.gameObject.SetActive(true);
                    nameText.ClearText();
                    nameText.RenderText(nameText.ThisRenderersText, CharacterStats.GetCharacterName(thisCharacterID));
                }
                catch (Exception)
                {
                }
            }
        }

        public void ResetCharacterUse()
        {
            isUsedUp = false;
        }

        private void DealWithLockedCharacter()
        {
            this.isLocked = true;
            this.characterImageName = "Character_Select_Char_" + (byte)thisCharacterID + "_Locked";

            // load locked version of portrait
            Texture2D sprite = (Texture2D)Resources.Load("Textures/UI/CharacterSelect/" + characterImageName);
            this.renderer.material.SetTexture("_MainTex", sprite);
        }

        private void DealWithUnlockedCharacter()
        {
            // get the name of the current texture loaded into the renderer
            String textureName = this.renderer.material.GetTexture("_MainTex").name;
            String newTextureName = "Character_Select_Char_" + (byte)thisCharacterID;

            // ensure character will be locked properly
            this.isLocked = false;

            // if character is new, load the new texture. Otherwise just move on!
            if (!textureName.Equals(newTextureName))
            {
                // load normal texture
                Texture2D sprite = (Texture2D)Resources.Load("Textures/UI/CharacterSelect/" + newTextureName);
                this.renderer.material.SetTexture("_MainTex", sprite);
            }
        }

        public void RandomCharButtonPress()
        {
            PlayerActions.Instance.SetCharacter(this.thisCharacterID);

            // new game
            if (SpawnManager.Instance.FreshGame)
            {
                SpawnManager spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
                spawnManager.InitSpawnManager();
                PlayerManager.Instance.Save();

                PlayerActions.Instance.InitCharacter();
                ScreenManager.Instance.DisableScreens();
                ScreenManager.Instance.HideOptions();
                PopupManager.Instance.DisablePopups();

                // animate the truck control to slide out from an already visible paused state.
                ScreenManager.Instance.TruckZoomOut();

                TempStatBooster.Instance.ResetStatBoost();
            }

            // followup game
            else
            {
                SpawnManager.Instance.StartGame();
                AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_MenuSwipeOut);
            }

        }

        /// <summary>
        /// Logic of which pce of data will be involved with the id when button is clicked.
        /// </summary>
        void OnMouseDown()
        {
            // Plays the forward menu sound before any selection logic.
            base.OnMouseDown(); // call attached class

            // Pressing a locked character opens the level-up screen instead of choosing it.
            if (isLocked)
            {
                PlayerActions.Instance.SetCharacter(this.thisCharacterID);
                ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.LevelUp);
                ScreenManager.Instance.ShowBuyScanCharacter();

                // disable stat boosting after using it on shop
                TempStatBooster.Instance.IsBoosting = false;

                AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_MenuSwipeIn);
                return;
            }

            // character not used up
            else if (!isUsedUp)
            {
                this.isUsedUp = true;
                PlayerActions.Instance.SetCharacter(this.thisCharacterID);

                // when you select your character
                if (!randomChoice)
                {
                    ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.LevelUp);
                    AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_MenuSwipeIn);
                }
                // for random choice
                else
                {
                    this.RandomCharButtonPress();
                }
            }

            // A random-choice button works once, after which it acts locked.
            if (randomChoice)
            {
                this.isLocked = true;
                randomChoice = false;
            }

        }
    }
}
