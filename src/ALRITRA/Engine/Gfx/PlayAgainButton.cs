using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// The Results screen's play again button: starts a new run with the same character.
	/// </summary>
	public class PlayAgainButton : Button
	{
		void OnMouseDown()
		{
			base.OnMouseDown();
			SpawnManager.Instance.ResetGame(ScreenManager.UIScreen.Game);
		}
	}
}
