using System.Collections.Generic;

namespace ALRITRA.Engine.Player
{
    /// <summary>
    /// Maps each of the seventeen character IDs to its Stats.
    /// </summary>
    public class CharacterStats
    {
        /// <summary>
        /// IDs start at 1, so 0 is not a named character; the save format relies on 1 to 17 by
        /// looping bytes 1 through 17.
        /// </summary>
        public enum CharacterIDs : byte
        {
            one = 1,//Rotty Pop
                two,//Bin Brute
                three,//Burpy Slurpy
                four,//Sticky Pop
                five,//Foul Fish Bowl
                six,//Shockoli
                seven,//Sick Garlic
                eight,//Skabby Shark
                nine,//Spewster
                ten,//Blow Fly
                eleven,//Garbage Seagull
                twelve,//Scum Gum
                thirteen,//Sour Snail
                fourteen,//Trash-a-pillar
                fifteen,//Trashola
                sixteen,//Trash Rat
                seventeen,//Wasted Banana
        };

        /// <summary>
        /// Any ID outside 1 to 17, including the 0 written by the default save, falls to the
        /// default name.
        /// </summary>
        public static string GetCharacterName(CharacterIDs id)
        {
            switch (id)
            {
                case CharacterIDs.one:
                    return "Rotty Pop";//Rotty Pop
                case CharacterIDs.two:
                    return "Bin Brute";//Bin Brute
                case CharacterIDs.three:
                    return "Burpy Slurpy";//Burpy Slurpy
                case CharacterIDs.four:
                    return "Sticky Pop";//Sticky Pop
                case CharacterIDs.five:
                    return "Foul Fish Bowl";//Foul Fish Bowl
                case CharacterIDs.six:
                    return "Shockoli";//Shockoli
                case CharacterIDs.seven:
                    return "Sick Garlic";//Sick Garlic
                case CharacterIDs.eight:
                    return "Skabby Shark";//Skabby Shark
                case CharacterIDs.nine:
                    return "Spewster";//Spewster
                case CharacterIDs.ten:
                    return "Blow Fly";//Blow Fly
                case CharacterIDs.eleven:
                    return "Garbage Seagull";//Garbage Seagull
                case CharacterIDs.twelve:
                    return "Scum Gum";//Scum Gum
                case CharacterIDs.thirteen:
                    return "Sour Snail";//Sour Snail
                case CharacterIDs.fourteen:
                    return "Trash-a-pillar";//Trash-a-pillar
                case CharacterIDs.fifteen:
                    return "Trashola";//Trashola
                case CharacterIDs.sixteen:
                    return "Trash Rat";//Trash Rat
                case CharacterIDs.seventeen:
                    return "Wasted Banana";//Wasted Banana
                default:
                    return "Trash Pack";
            }
        }

        Dictionary<CharacterIDs, Stats> theCharacters;
        /// <summary>
        /// New players default character stats
        /// </summary>
        public CharacterStats()
        {
            theCharacters = new Dictionary<CharacterIDs, Stats>();

            // Loop bound 18 covers IDs 1 to 17; adding a character means changing this and the
            // three loops in MemoryCard.
            for (byte i = 1; i < 18; i++)
            {
                Stats stats = new Stats();

                //Set them all to 0 by default
                stats.SetStatLevel(Stats.StatIDs.Dash, 0);
                stats.SetStatLevel(Stats.StatIDs.Jump, 0);
                stats.SetStatLevel(Stats.StatIDs.JumpHeight, 0);
                stats.SetStatLevel(Stats.StatIDs.Power, 0);
            // Every character starts unlocked here; the save file or defaults asset later replaces
            // these entries.
            stats.Unlock();

                theCharacters.Add((CharacterIDs)i, stats);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an ID outside 1 to 17.
        /// </summary>
        public Stats GetCharacterStats(CharacterIDs characterID)
        {
            return theCharacters[characterID];
        }

        public void SetCharacterStats(CharacterIDs characterID, Stats stats)
        {
            theCharacters[characterID] = stats;
        }
        /// <summary>
        /// Unlocks the given character
        /// </summary>
        /// <param name="characterID"></param>
        /// <returns>Returns true if the character wasnt unlocked and is now unlocked</returns>
        public bool UnlockCharacter(CharacterIDs characterID)
        {
            return theCharacters[characterID].Unlock();
        }
    }
}
