/*
 * Byte-sized list of the game's languages; NotSet takes zero, the default of an unassigned field,
 * so real languages start at one.
 */
namespace ALRITRA.Engine.Localization
{
	/// <summary>
	/// All languages within the game.
	/// </summary>
    public enum Languages : byte
    {
        NotSet = 0,
        English = 1,
        French = 2,
        Italian = 3,
        Spanish = 4,
        German = 5,
        Japanese = 6,
        Danish = 7,
        Dutch = 8,
        Finnish = 9,
        Icelandic = 10,
        Korean = 11,
        Norwegian = 12,
        Swedish = 13
    }
}
