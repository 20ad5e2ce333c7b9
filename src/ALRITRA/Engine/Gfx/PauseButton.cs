using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// RunnerUI's pause button: stops the game and freezes the player, then brings the truck on,
	/// which shows the Pause screen.
	/// </summary>
	public class PauseButton : Button
	{
		void OnMouseDown()
		{
			base.OnMouseDown();
			SpawnManager.Instance.StopGame();
			PlayerActions.Instance.PausePlayer();
			ScreenManager.Instance.TruckOn();
		}
	}
}
