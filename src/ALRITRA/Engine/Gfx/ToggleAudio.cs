/*
 * Clickable audio toggle that flips either the sound-effects or the background-sound setting
 * through the audio manager. It keeps a child icon named "Toggle" visible only while that setting
 * is off. The icon state is read back from the player settings on Start and after each click, not
 * tracked here.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class ToggleAudio : Button
    {
        /// <summary>
        /// True makes this button drive the sound-effects setting; false makes it drive the
        /// background-sound setting.
        /// </summary>
        public bool isSFX;

        // Use this for initialization
        void Start()
        {
            UpdateToggleState();
        }

        private void OnMouseUp()
        {
            if(isSFX)
            {
                Audio.AudioManager.Instance.ToggleSFX();
            }
            else
            {
                Audio.AudioManager.Instance.ToggleBG();
            }

            // Reads the setting again after the toggle call, so the icon follows whatever value
            // the settings hold afterwards.
            UpdateToggleState();
        }

        private void UpdateToggleState()
        {
            if(isSFX)
            {
                Transform toggle = GetToggleIcon();

                if(toggle != null)
                {
                    toggle.renderer.enabled = !Player.PlayerManager.Instance.PlayerSettings.SFXSettings;
                }
            }
            else
            {
                Transform toggle = GetToggleIcon();

                if(toggle != null)
                {
                    toggle.renderer.enabled = !Player.PlayerManager.Instance.PlayerSettings.SoundSettings;
                }
            }
        }

        private Transform GetToggleIcon()
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if(child.name == "Toggle")
                {
                    return child;
                }
            }

            return null;
        }
    } // ToggleAudio
} // ALRITRA.Engine.Gfx
