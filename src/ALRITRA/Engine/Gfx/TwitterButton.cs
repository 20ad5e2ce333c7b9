/*
 * On mouse press, stores a Twitter link in SocialPopup's static field, then spawns the SocialPopup
 * prefab.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	public class TwitterButton : Button
	{
		void OnMouseDown()
		{
			Debug.Log("GO TO TWITTER!");
			SocialPopup.URLtoGoTo = "https://twitter.com/ExampleGameAccount";
			Object.Instantiate(Resources.Load("Prefabs/SocialPopup"));
		}
	}
}
