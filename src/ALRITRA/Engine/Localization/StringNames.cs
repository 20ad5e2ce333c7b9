/*
 * Byte-sized keys for the game's text strings, each given an explicit value in one run from zero
 * to 42, with blank lines setting apart the menu and run labels, the scanning help lines and the
 * remaining entries.
 */
namespace ALRITRA.Engine.Localization
{
    public enum StringNames : byte
    {
        Play = 0, 
        Loading = 1,
        SelectCharacter = 2,
        BuyCharacter = 3,
        BuyCoins = 4,
        Scan = 5,
        DoesYouHasQr = 6,
        UpgradeCharacter = 7,
        JumpHigher = 8,
        AttackLonger = 9,
        PowerUp = 10,
        DoubleJump = 11,
        Back = 12,
        Options = 13,
        Facebook = 14,
        Twitter = 15,
        Language = 16,
        Music = 17,
        SFX = 18,
        Credits = 19,
        Pause = 20,
        Start = 21,
        Continue = 22, 
        EndRun = 23,
        Results = 24,
        PlayAgain = 25,
        Trashed = 26,
        Jump = 27,
        Crash = 28,
        YouRan = 29,
        Collected = 30,
        CollectThese = 31,
        DodgeThese = 32,

        /// <summary>
        /// Numbering runs on across the blank lines, which change no values.
        /// </summary>
        LightingHelp1 = 33,
        LightingHelp2 = 34,
        CluttSurface1 = 35,
        CluttSurface2 = 36,
        MoveDevice = 37,

        Stay20CM1 = 38,
        Stay20CM2 = 39,
        Text1 = 40,
        MISCPRIZE = 41,
        /// <summary>
        /// END holds 42, the count of names before it; as every value is written out, a new name
        /// needs its own, and a reused value would make two names equal.
        /// </summary>
        END = 42
    }
}
