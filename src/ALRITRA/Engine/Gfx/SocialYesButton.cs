/*
 * On mouse press, opens whichever link SocialPopup's static field last received.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	public class SocialYesButton : Button
	{
		void OnMouseDown()
		{
			Application.OpenURL(SocialPopup.URLtoGoTo);
		}
	}
}	
