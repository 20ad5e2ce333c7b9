/*
 * On mouse press, stores the studio link in SocialPopup's static field, then spawns the
 * SocialPopup prefab.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	public class ObsaLixButton : Button
	{
		void OnMouseDown()
		{
			Debug.Log("Go to studio site!");
			SocialPopup.URLtoGoTo = "http://www.studio.example";
			Object.Instantiate(Resources.Load("Prefabs/SocialPopup"));
		}
	}
}
