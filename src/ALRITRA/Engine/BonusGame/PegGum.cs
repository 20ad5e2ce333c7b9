/*
 * On a hit, sets the ball's speed to 0.2, with no flash or bounce.
 */
using UnityEngine;

namespace ALRITRA.Engine.BonusGame
{
		public class PegGum : Peg
		{
				public const float BALL_COLLISION_SPEED_MAGNITUDE = 0.2f;

				public override void OnBallCollision(Ball ball)
				{
						// Slow things down
						ball.SetSpeedMagnitude(BALL_COLLISION_SPEED_MAGNITUDE);
				}
		}
}
