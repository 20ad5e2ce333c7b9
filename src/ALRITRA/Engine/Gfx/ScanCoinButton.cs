/*
 * Switches to the scan screen when this object is clicked.
 */
using UnityEngine;
using ALRITRA.Engine;

namespace ALRITRA.Engine.Gfx
{
	public class ScanCoinButton : MonoBehaviour
	{
			void OnMouseDown()
			{
				ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.Scan);
			}
		}
}
