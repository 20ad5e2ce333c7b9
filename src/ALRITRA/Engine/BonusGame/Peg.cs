/*
 * Animates a peg when a ball hits it and changes the ball's speed. Ball calls OnBallCollision
 * after it has already reflected off the peg. This base version cuts the speed and starts a flash,
 * and subclasses override the reaction. Update then counts both timers down every frame, tinting
 * and scaling the first child until each timer runs out.
 */
using UnityEngine;

namespace ALRITRA.Engine.BonusGame
{
		public class Peg : MonoBehaviour
		{
				// More speed being subtracted, less is faster ball tho
				public const float BALL_COLLISION_SPEED_SCALE = 0.8f;
				public const float FLASH_TIME = 1.3f;

				public const float BOUNCE_SCALE_MAX = 1.3f;
				public const float BOUNCE_TIME_1 = 0.05f;
				public const float BOUNCE_TIME_2 = 0.15f;
				public const float BOUNCE_TIME = BOUNCE_TIME_1 + BOUNCE_TIME_2; // 0.2f;

				// Reference to child on-board
				Transform unitChild;

				// Counter for flashing bounce LERing
				float flashCtr;

				// Counter for bouncing LERing
				float bounceCtr;

				public void Awake()
				{
						if (transform.childCount > 0)
						{
								// Assume the child
								unitChild = transform.GetChild(0);
						}
				}

				/// <summary>
				/// Example: a ball moving at 3 leaves at 2.4. The one-argument ScaleSpeed also
				/// clamps the result into 0.05 to 10.
				/// </summary>
				public virtual void OnBallCollision(Ball ball)
				{
						// So, in theory this does reduce speed and stuff
						ball.ScaleSpeed(BALL_COLLISION_SPEED_SCALE);

						BeginFlash();
				}

				public void Update()
				{
						ProcessFlash();
						ProcessBounce();
				}

				public void BeginFlash()
				{
						flashCtr = FLASH_TIME;
				}

				public void BeginBounce()
				{
						bounceCtr = BOUNCE_TIME;
				}

				public void ProcessFlash()
				{
						// With no child there is nothing to tint, so the timer is left as it is.
						if (!unitChild)
						{
								return;
						}

						if (flashCtr <= 0f)
						{
								return;
						}
						flashCtr -= Time.deltaTime;
						if (flashCtr <= 0f)
						{
								// Snapping to white ends the flash cleanly, whatever the last
								// frame's delta was.
								unitChild.renderer.material.color = Color.white;
						}
						else
						{
								float t = GetFlashT();

								// Green rises with t, so the tint moves from (1,0,1) toward white
								// over 1.3 seconds.
								unitChild.renderer.material.color = new Color(1f, t, 1f, 1f);
						}
				}

				public void ProcessBounce()
				{
						if (!unitChild)
						{
								return;
						}

						if (bounceCtr <= 0f)
						{
								return;
						}
						bounceCtr -= Time.deltaTime;
						if (bounceCtr <= 0f)
						{
								unitChild.localScale = Vector3.one;
						}
						else
						{
								float scale = GetBounceScale();

								unitChild.localScale = new Vector3(scale, scale, 1f);
						}
				}

				public float GetFlashT()
				{
						return (FLASH_TIME - flashCtr) / FLASH_TIME;
				}

				public float GetBounceT()
				{
						return (BOUNCE_TIME - bounceCtr) / BOUNCE_TIME;
				}

				/// <summary>
				/// The scale grows from 1 to 1.3 during the first 0.05 s and shrinks back over the
				/// next 0.15 s. Example: bounceCtr 0.075 gives ctr2 0.075 and t 0.5, so the scale
				/// is halfway back down.
				/// </summary>
				public float GetBounceScale()
				{
						float ctrIn = BOUNCE_TIME - bounceCtr;
						if (ctrIn < BOUNCE_TIME_1)
						{
								// Stage 1
								float t = ctrIn / BOUNCE_TIME_1;
								return MathFx.Lerp(1f, BOUNCE_SCALE_MAX, t);
						}
						else
						{
								// Stage 2
								float ctr2 = BOUNCE_TIME_2 - bounceCtr; // Counter 0 to BOUNCE_TIME_2
								float t = ctr2 / BOUNCE_TIME_2;
								return MathFx.Lerp(BOUNCE_SCALE_MAX, 1f, t);
						}
				}
		}
}
