using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    /// <summary>
    /// Base for menu buttons that play the forward sound on press.
    /// </summary>
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Plays the forward menu sound when the button is pressed.
        /// </summary>
        protected virtual void OnMouseDown()
        {
            Audio.AudioManager.Instance.PlaySound(Audio.AudioManager.SoundFiles.SFX_MenuFWD);
        }
    }
}
