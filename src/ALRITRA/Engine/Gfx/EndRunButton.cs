using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// Ends the run and goes back to character select (the Results screen's back, the Pause
	/// screen's end run).
	/// </summary>
	public class EndRunButton : Button
	{
		void OnMouseDown()
		{
			base.OnMouseDown();
			SpawnManager.Instance.ResetGame(ScreenManager.UIScreen.CharSelect);
		}
	}
}
