/*
 * On mouse press, stores a page link in SocialPopup's static field, then spawns the SocialPopup
 * prefab.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	public class FacebookButton : Button
	{
		void OnMouseDown()
		{
			Debug.Log("Go to FACEBOOK!");
			SocialPopup.URLtoGoTo = "http://www.facebook.com/ExampleGamePage";
			Object.Instantiate(Resources.Load("Prefabs/SocialPopup"));
		}
	}
}
