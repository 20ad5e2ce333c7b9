/*
 * Clicking switches localization to the language set on this object in the inspector and plays the
 * button sound.
 */
using ALRITRA.Engine.Localization;
using ALRITRA.Engine.Audio;

using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class ChangeLanguage : MonoBehaviour
    {
        public Languages thisLanguage;

        void OnMouseDown()
        {
            LocalizationManager.Instance.ChangeLanguage(thisLanguage);

            AudioManager.Instance.PlaySound(AudioManager.SoundFiles.SFX_Button);
        }
    }
}
