/*
 * Byte-sized font categories, numbered zero to two.
 */
namespace ALRITRA.Engine.Localization
{
    public enum FontTypes : byte
    {
        English = 0,
        International = 1,
        Eastern = 2
    }
}
