using UnityEngine;
using System.Collections.Generic;
using ALRITRA.Engine.Assets;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Animation
{
	/// <summary>
	/// Plays the selected character's sequences on this object's renderer, at GameManager.FrameRate
	/// frames per second. Run and DashLoop loop; JumpLand and DashEnd return to Run; DashStart goes
	/// on to DashLoop; the jump states hold their last frame. When Death has played, the truck
	/// comes on.
	/// </summary>
	public class PlayerCharacter : SequencePlayer
	{
		/// <summary>
		/// In the order of AssetManager's character headers, which become these values by position.
		/// </summary>
		public enum AnimationStates : byte
		{
			Run,
			JumpStart,
			JumpApex,
			JumpFall,
			JumpLand,
			DashStart,
			DashLoop,
			DashEnd,
			Death
		}

		private Dictionary<AnimationStates, Sequence> sequences = null;
		private AnimationStates currentState = AnimationStates.Run;

		public void ChangeCharacter(CharacterStats.CharacterIDs characterID)
		{
			this.sequences = AssetManager.Instance.LoadCharacter(characterID);
			this.playState(AnimationStates.Run);
		}

		public void ResetAnimation()
		{
			this.playState(AnimationStates.Run);
		}

		// The jump states are asked for every frame while airborne, so they start only once.
		public void JumpStart()
		{
			if (this.currentState != AnimationStates.JumpStart)
				this.playState(AnimationStates.JumpStart);
		}

		public void JumpApex()
		{
			if (this.currentState != AnimationStates.JumpApex)
				this.playState(AnimationStates.JumpApex);
		}

		public void JumpFall()
		{
			if (this.currentState != AnimationStates.JumpFall)
				this.playState(AnimationStates.JumpFall);
		}

		public void JumpEnd()
		{
			this.playState(AnimationStates.JumpLand);
		}

		public void Attack()
		{
			this.playState(AnimationStates.DashStart);
		}

		public void AttackEnd()
		{
			this.playState(AnimationStates.DashEnd);
		}

		public void Dead()
		{
			if (this.currentState != AnimationStates.Death)
				this.playState(AnimationStates.Death);
		}

		private void playState(AnimationStates state)
		{
			this.currentState = state;
			Sequence sequence = null;
			if (this.sequences != null)
			{
				this.sequences.TryGetValue(state, out sequence);
			}
			this.playSequence(sequence);
			if (sequence == null && state == AnimationStates.Death)
			{
				// A character with no death frames has finished dying at once.
				this.deathFinished();
			}
		}

		protected override void sequenceEnded()
		{
			switch (this.currentState)
			{
			case AnimationStates.Run:
			case AnimationStates.DashLoop:
				base.sequenceEnded();
				break;
			case AnimationStates.DashStart:
				this.playState(AnimationStates.DashLoop);
				break;
			case AnimationStates.JumpLand:
			case AnimationStates.DashEnd:
				this.playState(AnimationStates.Run);
				break;
			case AnimationStates.Death:
				this.currentSequence = null;
				this.deathFinished();
				break;
			default:
				this.currentSequence = null;
				break;
			}
		}

		/// <summary>
		/// The truck coming on leads to the Results screen or the bonus game
		/// (TruckCameraZoom.DetermineScreenToShow).
		/// </summary>
		private void deathFinished()
		{
			PlayerActions.Instance.IsDeadAndFinishedAnimation = true;
			ScreenManager.Instance.TruckOn();
		}
	}
}
