/*
 * On a hit, sets the ball's speed to 5, within the reflect range, and starts the peg's bounce.
 */
using UnityEngine;

namespace ALRITRA.Engine.BonusGame
{
		public class PegBumper : Peg
		{
				public const float BALL_COLLISION_SPEED_MAGNITUDE = 5f;

				public override void OnBallCollision(Ball ball)
				{
						// Magnify things
						ball.SetSpeedMagnitude(BALL_COLLISION_SPEED_MAGNITUDE);

						BeginBounce();
				}
		}
}
