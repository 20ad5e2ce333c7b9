using UnityEngine;
using ALRITRA.Engine.Assets;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// Loops one of AssetManager's persistent sequences on this object's renderer, at
	/// GameManager.FrameRate frames per second.
	/// </summary>
	public class PersistentAnimation : MonoBehaviour
	{
		public AssetManager.PersistentSequences thisPersistentObject;

		private Sequence thisSequence = null;
		private float frameCounter = 0f;

		/// <summary>
		/// Takes the sequence named by thisPersistentObject and shows its first frame.
		/// </summary>
		public void InitAnimation()
		{
			this.thisSequence = AssetManager.Instance.GetPersistentSequence(this.thisPersistentObject);
			this.frameCounter = 0f;
			this.thisSequence.StartSequence(transform, renderer.material);
		}

		public Sequence ThisSequence
		{
			get { return this.thisSequence; }
		}

		void Update()
		{
			if (this.thisSequence == null)
				return;

			this.frameCounter += Time.deltaTime;
			while (this.frameCounter >= 1f / GameManager.FrameRate)
			{
				this.frameCounter -= 1f / GameManager.FrameRate;
				if (this.thisSequence.NextFrame(transform, renderer.material))
				{
					this.thisSequence.StartSequence(transform, renderer.material);
				}
			}
		}
	}
}
