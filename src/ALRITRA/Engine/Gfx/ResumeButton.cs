using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// The Pause screen's continue button: resumes the run after the countdown.
	/// </summary>
	public class ResumeButton : Button
	{
		void OnMouseDown()
		{
			base.OnMouseDown();
			SpawnManager.Instance.StartGame();
		}
	}
}
