/*
 * Upgrade button for one stat of the selected character, priced in standard currency by the stat's
 * current level. OnEnable disables the button and loads the "_Empty" texture while TempStatBooster
 * is boosting, and the normal texture otherwise; DetermineStatName picks both. A click reads the
 * level and balance. If the balance covers the next level's price, BoughtStat deducts it, raises
 * the level by one, plays the purchase sound and refreshes the UpgradeOverlay stats.
 */
using UnityEngine;

using ALRITRA.Engine.Audio;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
    public class BuyStat : MonoBehaviour
    {
        /// <summary>
        /// Prices for level 0 to 1, 1 to 2 and 2 to 3; level 3 or higher falls to the default case.
        /// </summary>
        private const int LEVEL_ONE_PRICE = 350;
        private const int LEVEL_TWO_PRICE = 2100;
        private const int LEVEL_THREE_PRICE = 4200;

        public Stats.StatIDs thisStat;

        private void OnEnable()
        {
            bool locked = TempStatBooster.Instance.IsBoosting;

            // if player stats are locked, disable button and change texture to not show a +
            if(locked)
            {
                this.collider.enabled = false;

                Texture2D sprite = (Texture2D)Resources.Load("Textures/UI/UpgradeScreen/" + DetermineStatName() + "_Empty");
                renderer.material.SetTexture("_MainTex", sprite);
            }
            // otherwise set it to a an active button
            else
            {
                this.collider.enabled = true;

                Texture2D sprite = (Texture2D)Resources.Load("Textures/UI/UpgradeScreen/" + DetermineStatName());
                renderer.material.SetTexture("_MainTex", sprite);
            }
        }

        private void OnMouseDown()
        {
            Inventory inv = PlayerManager.Instance.GetInventory();

            int balance = inv.GetBalance(Inventory.Currencies.Standard);
            byte currentLevel = PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(thisStat);

            // check the currency and stat level
            switch (currentLevel)
            {
                // Too little balance does nothing and plays no sound; only level 3 and above plays
                // the unavailable sound. For example, at level 1 with 2000 coins, 2000 is less
                // than 2100, so nothing happens.
                case 0:

                    if (balance >= BuyStat.LEVEL_ONE_PRICE)
                    {
                        BoughtStat(currentLevel, BuyStat.LEVEL_ONE_PRICE);
                    }

                    break;

                case 1:

                    if (balance >= BuyStat.LEVEL_TWO_PRICE)
                    {
                        BoughtStat(currentLevel, BuyStat.LEVEL_TWO_PRICE);
                    }

                    break;

                case 2:

                    if (balance >= BuyStat.LEVEL_THREE_PRICE)
                    {
                        BoughtStat(currentLevel, BuyStat.LEVEL_THREE_PRICE);
                    }

                    break;


                default:

                    AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Unavailable);

                    break;
            }

        }

        /// <summary>
        /// Receives the level before purchase; level 1 bought for 2100 becomes level 2.
        /// </summary>
        private void BoughtStat(byte level, int price)
        {
            // increment the stat level up to 3
            ++level;

            // remove the currency for the price of this stat
            PlayerManager.Instance.GetInventory().RemoveCurrency(Inventory.Currencies.Standard, price);

            // set new stat level
            PlayerManager.Instance.SelectedCharacterStats.SetStatLevel(thisStat, level);

            // play sound
            AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Purchase);

            // update the overlay
            UpdateOverlay();
        }

        private void UpdateOverlay()
        {
            // Looked up by name on each purchase, so an active object named UpgradeOverlay must
            // exist in the scene.
            GameObject statOverlay = GameObject.Find("UpgradeOverlay");
            UpgradeOverlay upgradeOverlay = statOverlay.GetComponent<UpgradeOverlay>();
            upgradeOverlay.RenewStats();
        }

        /// <summary>
        /// Finds the string of the stat name based off the enum ID.
        /// </summary>
        /// <returns>The determined stat name.</returns>
        private string DetermineStatName()
        {
            // OnEnable appends each name to the UpgradeScreen texture folder; stats not listed
            // here get null.
            switch (thisStat)
            {
                case Stats.StatIDs.Dash:
                    {
                        return "Attack_Stat_Button";
                    }
            
                case Stats.StatIDs.Jump:
                    {
                        return "Double_Jump_Stat_Button";
                    }

                case Stats.StatIDs.JumpHeight:
                    {
                        return "Jump_Stat_Button";
                    }

                case Stats.StatIDs.Power:
                    {
                        return "Power_Stat_Button";
                    }
            }

            return null;
        }
    }
}
