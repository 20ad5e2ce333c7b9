using UnityEngine;
using ALRITRA.Engine.Assets;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// One of the power-up planes around the player. A plane plays the active power-up's Start
	/// sequence and then loops its Run sequence; an effect plane loops its Fx sequence instead.
	/// </summary>
	public class PowerupAnimations : MonoBehaviour
	{
		public bool isEffectPlane = false;

		private AssetManager.PersistentSequences startSequence = AssetManager.PersistentSequences.MagnetStart;
		private AssetManager.PersistentSequences runSequence = AssetManager.PersistentSequences.MagnetRun;
		private AssetManager.PersistentSequences fxSequence = AssetManager.PersistentSequences.MagnetFX;
		private Sequence currentSequence = null;
		private bool isStarting = false;
		private float frameCounter = 0f;

		public void InitAnimation()
		{
			this.StopAnimation();
		}

		public void SwitchAnimation(PowerUpItem.PowerUpsIDs id)
		{
			switch (id)
			{
			case PowerUpItem.PowerUpsIDs.Crash:
				this.startSequence = AssetManager.PersistentSequences.CrashStart;
				this.runSequence = AssetManager.PersistentSequences.CrashRun;
				this.fxSequence = AssetManager.PersistentSequences.CrashFX;
				break;
			case PowerUpItem.PowerUpsIDs.Float:
				this.startSequence = AssetManager.PersistentSequences.FlightStart;
				this.runSequence = AssetManager.PersistentSequences.FlightRun;
				this.fxSequence = AssetManager.PersistentSequences.FlightFX;
				break;
			case PowerUpItem.PowerUpsIDs.Magnet:
				this.startSequence = AssetManager.PersistentSequences.MagnetStart;
				this.runSequence = AssetManager.PersistentSequences.MagnetRun;
				this.fxSequence = AssetManager.PersistentSequences.MagnetFX;
				break;
			}
		}

		public void PlayAnimation()
		{
			this.isStarting = !this.isEffectPlane;
			renderer.enabled = true;
			this.play(this.isEffectPlane ? this.fxSequence : this.startSequence);
		}

		public void StopAnimation()
		{
			this.currentSequence = null;
			renderer.enabled = false;
		}

		private void play(AssetManager.PersistentSequences sequence)
		{
			this.currentSequence = AssetManager.Instance.GetPersistentSequence(sequence);
			this.frameCounter = 0f;
			this.currentSequence.StartSequence(transform, renderer.material);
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
					// After Start comes the looping Run.
					if (this.isStarting)
					{
						this.isStarting = false;
						this.play(this.runSequence);
					}
					else
					{
						this.currentSequence.StartSequence(transform, renderer.material);
					}
				}
			}
		}
	}
}
