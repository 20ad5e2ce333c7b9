using UnityEngine;
using ALRITRA.Engine.Assets;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// The effect behind the player: loops the DashRed persistent sequence on this object's
	/// renderer while the player dashes, and is hidden otherwise.
	/// </summary>
	public class PlayerBackEffect : MonoBehaviour
	{
		private Sequence currentSequence = null;
		private float frameCounter = 0f;

		public void PlayDashRed()
		{
			this.currentSequence = AssetManager.Instance.GetPersistentSequence(AssetManager.PersistentSequences.DashRed);
			this.frameCounter = 0f;
			renderer.enabled = true;
			this.currentSequence.StartSequence(transform, renderer.material);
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

		void Update()
		{
			if (this.currentSequence == null)
				return;

			this.frameCounter += Time.deltaTime;
			while (this.frameCounter >= 1f / GameManager.FrameRate)
			{
				this.frameCounter -= 1f / GameManager.FrameRate;
				if (this.currentSequence.NextFrame(transform, renderer.material))
				{
					this.currentSequence.StartSequence(transform, renderer.material);
				}
			}
		}
	}
}
