using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// The options overlay shown on character select: opens the Options screen.
	/// </summary>
	public class OptionsButton : Button
	{
		protected override void OnMouseDown()
		{
			base.OnMouseDown();
			ScreenManager.Instance.SwitchScreens(ScreenManager.UIScreen.Options);
		}
	}
}
