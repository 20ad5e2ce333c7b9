/*
 * Holds two on/off audio flags, both on by default; MemoryCard writes and reads them as booleans.
 */
namespace ALRITRA.Engine.Player
{
    public class Settings
    {
        bool soundSettings;

        bool sfxSettings;

        /// <summary>
        /// Both true, the same values createDefaultSave writes for a new save file.
        /// </summary>
        public Settings()
        {
            soundSettings = true;
            sfxSettings = true;
        }

        public bool SoundSettings
        {
            get
            {
                return soundSettings;
            }

            set
            {
                soundSettings = value;
            }
        }

        public bool SFXSettings
        {
            get
            {
                return sfxSettings;
            }

            set
            {
                sfxSettings = value;
            }
        }
    }
}
