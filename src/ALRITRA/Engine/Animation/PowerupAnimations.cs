/*
 * Animates a power-up plane through the SequencePlayer frame loop. SwitchAnimation picks the
 * Start, Run and Fx sequences for a power-up, and PlayAnimation shows the renderer and begins
 * either the Fx loop or Start. The isStarting flag set by PlayAnimation tells sequenceEnded to
 * follow Start with Run just once, after which the base class loops Run. StopAnimation hides the
 * plane and clears the sequence, so nothing advances until PlayAnimation is called again.
 */
using UnityEngine;
using ALRITRA.Engine.Assets;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// One of the power-up planes around the player. A plane plays the active power-up's Start
	/// sequence and then loops its Run sequence; an effect plane loops its Fx sequence instead.
	/// </summary>
	public class PowerupAnimations : SequencePlayer
	{
		public bool isEffectPlane = false;

		/// <summary>
		/// Magnet's sequences until SwitchAnimation picks others.
		/// </summary>
		private AssetManager.PersistentSequences startSequence = AssetManager.PersistentSequences.MagnetStart;
		private AssetManager.PersistentSequences runSequence = AssetManager.PersistentSequences.MagnetRun;
		private AssetManager.PersistentSequences fxSequence = AssetManager.PersistentSequences.MagnetFX;
		private bool isStarting = false;

		public void InitAnimation()
		{
			this.StopAnimation();
		}

		public void SwitchAnimation(PowerUpItem.PowerUpsIDs id)
		{
			// Any other id keeps the sequences chosen before.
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
			// An effect plane has no Start phase, so its Fx sequence simply loops.
			this.isStarting = !this.isEffectPlane;
			renderer.enabled = true;
			this.play(this.isEffectPlane ? this.fxSequence : this.startSequence);
		}

		public void StopAnimation()
		{
			// With no sequence, SequencePlayer.Update returns at once.
			this.currentSequence = null;
			renderer.enabled = false;
		}

		private void play(AssetManager.PersistentSequences sequence)
		{
			this.playSequence(AssetManager.Instance.GetPersistentSequence(sequence));
		}

		protected override void sequenceEnded()
		{
			// After Start comes the looping Run.
			if (this.isStarting)
			{
				// Cleared before Run plays, so Run's end loops Run instead of restarting it.
				this.isStarting = false;
				this.play(this.runSequence);
			}
			else
			{
				base.sequenceEnded();
			}
		}
	}
}
