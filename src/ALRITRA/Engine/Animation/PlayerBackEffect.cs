using UnityEngine;
using ALRITRA.Engine.Assets;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// The effect behind the player: loops the DashRed persistent sequence on this object's
	/// renderer while the player dashes, and is hidden otherwise.
	/// </summary>
	public class PlayerBackEffect : SequencePlayer
	{
		public void PlayDashRed()
		{
			renderer.enabled = true;
			this.playSequence(AssetManager.Instance.GetPersistentSequence(AssetManager.PersistentSequences.DashRed));
		}

		public void Stop()
		{
			this.currentSequence = null;
			renderer.enabled = false;
		}

		/// <summary>
		/// Back to rest for a new run or the end of a dash: nothing shows.
		/// </summary>
		public void ResetPlayer()
		{
			this.Stop();
		}

	}
}
