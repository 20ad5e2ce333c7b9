using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// The Results screen's continue button: goes on with another character from character select.
	/// </summary>
	public class ContinueButton : Button
	{
		void OnMouseDown()
		{
			base.OnMouseDown();
			SpawnManager.Instance.ContinueGameWithNewChar();
		}
	}
}
