using UnityEngine;
using ALRITRA.Engine.Assets;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// Loops one of AssetManager's persistent sequences on this object's renderer, at
	/// GameManager.FrameRate frames per second.
	/// </summary>
	public class PersistentAnimation : SequencePlayer
	{
		public AssetManager.PersistentSequences thisPersistentObject;

		/// <summary>
		/// Takes the sequence named by thisPersistentObject and shows its first frame.
		/// </summary>
		public void InitAnimation()
		{
			this.playSequence(AssetManager.Instance.GetPersistentSequence(this.thisPersistentObject));
		}

		public Sequence ThisSequence
		{
			get { return this.currentSequence; }
		}
	}
}
