/*
 * Holds one character's four stat levels as bytes plus an unlocked flag; both constructors add all
 * four StatIDs, so GetStatLevel and SetStatLevel never miss a key for a defined ID.
 */
using System.Collections.Generic;

namespace ALRITRA.Engine.Player
{
    public class Stats
    {
        public enum StatIDs : byte
        {
            Jump,
            Dash,
            Power,
            JumpHeight

        };

        private Dictionary<StatIDs, byte> theStats;
        private bool isUnlocked;
        /// <summary>
        /// New players default stats
        /// </summary>
        public Stats()
        {
            theStats = new Dictionary<StatIDs, byte>(4);
            theStats.Add(StatIDs.Power, 0);
            theStats.Add(StatIDs.Dash, 0);
            theStats.Add(StatIDs.Jump, 0);
            theStats.Add(StatIDs.JumpHeight, 0);
            isUnlocked = false;
        }

        /// <summary>
        /// Copies the four levels into a new dictionary but not the unlocked flag, which starts
        /// false whatever the source holds.
        /// </summary>
        public Stats(Stats stat)
        {
            theStats = new Dictionary<StatIDs, byte>(4);
            theStats.Add(StatIDs.Power, stat.GetStatLevel(StatIDs.Power));
            theStats.Add(StatIDs.Dash, stat.GetStatLevel(StatIDs.Dash));
            theStats.Add(StatIDs.Jump, stat.GetStatLevel(StatIDs.Jump));
            theStats.Add(StatIDs.JumpHeight, stat.GetStatLevel(StatIDs.JumpHeight));
            isUnlocked = false;
        }

        public byte GetStatLevel(StatIDs statID)
        {
            return theStats[statID];
        }

        public void SetStatLevel(StatIDs statID, byte value)
        {
            // Levels are bytes, so they range from 0 to 255.
            theStats[statID] = value;
        }

        public bool IsUnlocked
        {
            get
            {
                return isUnlocked;
            }
            set
            {
                isUnlocked = value;
            }
        }

        /// <summary>
        /// Returns true only on the change from locked to unlocked; a second call returns false and
        /// leaves the flag set, and CharacterStats.UnlockCharacter passes this result on.
        /// </summary>
        public bool Unlock()
        {
            if (!isUnlocked)
            {
                isUnlocked = true;
                return true;
            }
            return false;
        }
    }
}
