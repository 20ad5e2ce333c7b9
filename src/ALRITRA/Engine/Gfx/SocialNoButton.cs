/*
 * On mouse press, destroys this button's parent object along with all its children, this button
 * included.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	public class SocialNoButton : Button
	{
		void OnMouseDown()
		{
			Destroy(transform.parent.gameObject);
		}
	}
}
