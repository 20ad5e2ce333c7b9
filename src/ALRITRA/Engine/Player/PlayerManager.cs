/*
 * Holds the player's save-backed state (character stats, inventory, settings, scanned coins,
 * achievements, high score and selected character) behind a lazily created single instance.
 * Instance only constructs an empty object. Initialize must run first to create the parts and have
 * MemoryCard load saved values into them, and Save later hands the same objects and current values
 * back to the card. Most members forward directly to CharacterStats or ScannedCoins.
 */
using UnityEngine;

namespace ALRITRA.Engine.Player
{
    public class PlayerManager
    {
        #region Private Variables
        private static PlayerManager instance;
        /// <summary>
        /// Created in Initialize and used by Save to write the state back.
        /// </summary>
        private MemoryCard memoryCard;
        private Achievements achievements;
        private CharacterStats characterStats;
        private Inventory inventory;
        private Settings settings;
        private ScannedCoins scannedCoins;
        private long highScore;
        /// <summary>
        /// Together with highScore, filled from saved data by the MemoryCard constructor through
        /// its ref parameters.
        /// </summary>
        private CharacterStats.CharacterIDs selectedCharacter;
        #endregion

        #region Methods
        /// <summary>
        /// Leaves every part null; only Initialize creates them.
        /// </summary>
        private PlayerManager()
        {
            
        }

        /// <summary>
        /// Calling this again replaces all parts with new objects loaded from the card, so
        /// references callers kept to the old objects are no longer the ones Save writes.
        /// </summary>
        public void Initialize()
        {
            characterStats = new CharacterStats();
            inventory = new Inventory();
            settings = new Settings();
            scannedCoins = new ScannedCoins();
            achievements = new Achievements();

            // selectedCharacter and highScore are passed by reference, so the card loads the saved
            // values into them. Save passes the live values again.
            memoryCard = new MemoryCard(characterStats, inventory, settings, ref selectedCharacter, ref highScore, scannedCoins);
        }
        
        /// <summary>
        /// Getting the instance does not load anything, unlike LocalizationManager; Initialize is a
        /// separate call.
        /// </summary>
        public static PlayerManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerManager();
                    
                }
                return instance;
            }
        }

        public long HighScore
        {
            get
            {
                return highScore;
            }
            // The check rejects exactly long.MaxValue and long.MinValue; for those two values the
            // previous score is kept, and any other value is stored.
            set
            {
                //Validate high score value
                if (value < long.MaxValue &&
                    value > long.MinValue)
                {
                    highScore = value;
                }
            }
        }
        public CharacterStats.CharacterIDs SelectedCharacter
        {
            get
            {
                return selectedCharacter;
            }
            set
            {
                selectedCharacter = value;
            }
        }

        /// <summary>
        /// Reads and writes the stats of whichever character is currently selected, so changing
        /// SelectedCharacter first changes which entry this touches.
        /// </summary>
        public Stats SelectedCharacterStats
        {
            get
            {
                return characterStats.GetCharacterStats(selectedCharacter);
            }
            set
            {
                characterStats.SetCharacterStats(selectedCharacter, value);
            }
        }

        public Stats GetCharacterStats(CharacterStats.CharacterIDs characterID)
        {
            return characterStats.GetCharacterStats(characterID);
        }

        public void SetCharacterStats(CharacterStats.CharacterIDs characterID, Stats stats)
        {
            characterStats.SetCharacterStats(characterID, stats);
        }

        public bool UnlockCharacter(CharacterStats.CharacterIDs characterID)
        {
            return characterStats.UnlockCharacter(characterID);
        }

        public Achievements GetAchievements()
        {
            return achievements;
        }

        public Inventory GetInventory()
        {
            return inventory;
        }

        public Settings PlayerSettings
        {
            get
            {
                return settings;
            }
            // Replacing settings here changes which object Save writes.
            set
            {
                settings = value;
            }
        }

        /// <summary>
        /// Forwards to ScannedCoins; no range check on coinID is made at this level.
        /// </summary>
        public void UnlockORCoin(byte coinID)
        {
            scannedCoins.UnlockORCoin(coinID);
        }

        public void UnlockQRCoin(ScannedCoins.QRCoins coinType)
        {
            scannedCoins.UnlockQRCoin(coinType);
        }

        public ScannedCoins GetScannedCoins()
        {
            return scannedCoins;
        }

        public void Save()
        {
            // Passes the current values, including any settings object assigned through
            // PlayerSettings since Initialize.
            memoryCard.Save(characterStats, inventory, settings, selectedCharacter, highScore, scannedCoins);
        }
        
        public void ResetSave()
        {
        }
        #endregion
    }
}
