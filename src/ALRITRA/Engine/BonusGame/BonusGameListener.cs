namespace ALRITRA.Engine.BonusGame
{
	/// <summary>
	/// Interface to listen on when an event has occurred.
	/// </summary>
	public interface BonusGameListener
	{
		/// <summary>
		/// Fired when one of the bonus games inside the prefab has changed index.
		/// </summary>
		/// <param name="bonusGame">the bonus game changing</param>
		/// <param name="index">the new index</param>
		void OnLevelChanged(BonusGame bonusGame, int index);

		/// <summary>
		/// Called when a ball has been fired.
		/// </summary>
		/// <param name="bonusGame">the bonus game the ball was spawned in</param>
		/// <param name="ball">the ball spawned</param>
		void OnBallSpawned(BonusGame bonusGame, Ball ball);

		/// <summary>
		/// Called when a ball has entered the bonus game.
		/// </summary>
		/// <param name="bonusGame">the bonus game the ball is in</param>
		/// <param name="barrel">which barrel</param>
		/// <param name="number">the number of the current ball, starting from 1</param>
		/// <param name="barrelCount">the barrel count</param>
		void OnBallEnteredBarrel(BonusGame bonusGame, Barrel barrel, int number, int barrelCount);

		/// <summary>
		/// Called when a ball has collided with a peg.
		/// </summary>
		/// <param name="bonusGame">the bonus game which ball rolled in</param>
		/// <param name="peg">the transform belonging to the peg which was hit.</param>
		void OnBallCollidedWithPeg(BonusGame bonusGame, UnityEngine.Transform peg);

		/// <summary>
		/// Called when the gun is starting to turn.
		/// </summary>
		/// <param name="bonusGame">the bonus game the rotation is part of</param>
		/// <param name="to">what radian</param>
		/// <param name="currentPos">the current position</param>
		void OnGunTargetSet(BonusGame bonusGame, float to, float currentPos);

		/// <summary>
		/// Called when the gun has fired.
		/// </summary>
		/// <param name="bonusGame">the bonus game the canon is part of</param>
		/// <param name="muzzle">where did the shot exit?</param>
		void OnGunFired(BonusGame bonusGame, UnityEngine.Vector3 muzzle);
	}
}
