using UnityEngine;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// Plays a sequence on this object's renderer at GameManager.FrameRate frames per second. When
	/// the sequence ends, sequenceEnded says what comes next; by default it loops.
	/// </summary>
	public abstract class SequencePlayer : MonoBehaviour
	{
		protected Sequence currentSequence = null;
		private float frameCounter = 0f;

		/// <summary>
		/// Shows the sequence's first frame; null stops playing.
		/// </summary>
		protected void playSequence(Sequence sequence)
		{
			this.currentSequence = sequence;
			this.frameCounter = 0f;
			if (sequence != null)
			{
				sequence.StartSequence(transform, renderer.material);
			}
		}

		protected virtual void sequenceEnded()
		{
			this.currentSequence.StartSequence(transform, renderer.material);
		}

		void Update()
		{
			if (this.currentSequence == null)
				return;

			this.frameCounter += Time.deltaTime;
			while (this.currentSequence != null && this.frameCounter >= 1f / GameManager.FrameRate)
			{
				this.frameCounter -= 1f / GameManager.FrameRate;
				if (this.currentSequence.NextFrame(transform, renderer.material))
				{
					this.sequenceEnded();
				}
			}
		}
	}
}
