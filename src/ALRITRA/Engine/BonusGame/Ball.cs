using UnityEngine;
using System.Collections;

namespace ALRITRA.Engine.BonusGame
{
		/// <summary>
		/// Pooled ball in the bonus game's local space: x runs from -1 to 1 between the walls, the
		/// ceiling sits at y = 5, and falling below y = -1 collects it.
		/// </summary>
		public class Ball : ObjectPoolItem
		{
				public const float BALL_GRAVITY = -4f;
				public const float START_SPEED = 2f;
				public const float BORDER_CEILING = 5f;
				public const float MIN_REFLECT_SPEED = 0.05f;
				/// <summary>
				/// Squared limits let the clamp compare against sqrMagnitude without a square root:
				/// 0.05² = 0.0025 and 10² = 100.
				/// </summary>
				public const float MIN_REFLECT_SPEED_SQUARED = MIN_REFLECT_SPEED * MIN_REFLECT_SPEED;
				public const float MAX_REFLECT_SPEED = 10f;
				public const float MAX_REFLECT_SPEED_SQUARED = MAX_REFLECT_SPEED * MAX_REFLECT_SPEED;
				public const int SLOT_COUNT = 7;

				Vector3 speed;
				BonusGame bonusGame;

				public void Start()
				{
						// Expects the hierarchy BonusGame > BallPool > Ball; any other nesting
						// leaves bonusGame null.
						bonusGame = transform.parent.parent.GetComponent<BonusGame>();
				}

				public override void OnSpawnedFromPool(ObjectPool pool)
				{
						// Turn on render
						renderer.enabled = true;
						// Clears leftover velocity from the previous use; the gun sets the real
						// speed after spawning.
						speed = Vector3.zero;
				}

				public override void OnDespawnedFromPool(ObjectPool pool)
				{
						// Turn off render
						renderer.enabled = false;
						// Lets the game drop camera focus if this ball held it.
						bonusGame.OnDespawnedObject(gameObject);
				}

				public void Update()
				{
						// Idle pooled balls stay in the scene, so this check keeps them from
						// falling.
						if (!ActiveInPool)
						{
								return;
						}

						// Simulate gravity on ball
						speed.y += BALL_GRAVITY*Time.deltaTime;

						// Speed is per second, so scaling by deltaTime keeps motion independent of
						// frame rate.
						Move(speed * Time.deltaTime);

						// If we're way offscreen, then we can just release this ball!
						if (transform.localPosition.y <= -1f)
						{
								// Collect ball! Just release it back into the pool
								CollectBall();
						}
				}

				/// <summary>
				/// An angle of -90 degrees fires straight down at START_SPEED; the gun passes
				/// aim*40-90, so the range runs from -130 to -50.
				/// </summary>
				public void SetStartSpeed(float angle)
				{
						float radians = angle * Mathf.Deg2Rad;
						speed = new Vector3(START_SPEED * Mathf.Cos(radians), START_SPEED * Mathf.Sin(radians), 0f);
				}

				public void CollectBall()
				{
						// Size of slot, assume these size are the same
						float slotSize = 0.2857143f;
						// Local border left
						float localLeft = transform.localPosition.x + 1f;
						// Now if slot = 0, logic is the same!
						float slotPos = ((localLeft - slotSize/2f) / slotSize);
						// Example: x = 0 gives localLeft 1, slotPos (1-0.142857)/0.285714 = 3, the
						// middle of seven slots across the width of 2.
						int slotIndex = Mathf.RoundToInt(slotPos);

						// Clamp within 0 and SLOT_COUNT-1 because we don't get exact mid amounts
						slotIndex = Mathf.Clamp(slotIndex, 0, SLOT_COUNT - 1);

						// Find our barrel now
						Barrel barrel = bonusGame.GetBarrelBySlot(slotIndex);

						// Send our event now
						bonusGame.SendBallEnteredBarrelEvent(barrel, slotIndex, SLOT_COUNT);

						// Release ourselves back into pool
						ReleasePoolItem();
				}

				/// <summary>
				/// Only one collision response applies per step, in priority order peg, ball,
				/// border; on a hit the ball stays where the response placed it rather than at
				/// targetPos.
				/// </summary>
				public void Move(Vector3 delta)
				{
						// Get our new target position
						Vector3 targetPos = transform.localPosition + delta;

						// This will compile a list of all objects in the Oval covered by the movement
						System.Collections.ArrayList objects = new System.Collections.ArrayList();
						// The swept-oval results gathered here are never read by the collision
						// checks below.
						GetObjectsInOval(bonusGame.GetCommonLevel(), transform.localPosition, targetPos, GetRadius(), objects);
						GetObjectsInOval(bonusGame.GetActiveLevel(), transform.localPosition, targetPos, GetRadius(), objects);
						GetObjectsInOval(bonusGame.GetBallPool(), transform.localPosition, targetPos, GetRadius(), objects);

						// Check for collision on pegs and reflect as expected
						if (CheckPegCollision(targetPos))
						{
								// We hit something. No further processing of this bounce.
								return;
						}

						// Check for ball collision and reflect as well
						// In tests, this seemed to work fairly well without even taking velocity & friction into account!
						if (CheckBallCollision(targetPos))
						{
								return;
						}

						// Check for border collision and reflect as well
						if (CheckBorderCollision(targetPos))
						{
								return;
						}

						// Apply the new target position
						transform.localPosition = targetPos;
				}

				public float GetRadius()
				{
						// We assume uniformity across the XY axis, so X is both automatically
						return transform.localScale.x / 2f;
				}

				public float GetObjectRadius(Transform obj)
				{
						// We assume uniformity across the XY axis, so X is both automatically
						return obj.localScale.x / 2f;
				}

				/// <summary>
				/// Mirrors the velocity about the surface: v - 2(v·n)n. The normal must be unit
				/// length, or the result gets scaled.
				/// </summary>
				void ReflectAgainstTangent(Vector3 normal)
				{
						// This approach works for any arbitrary normal! Yay?
						float forcePerp = Vector3.Dot(normal, speed);
						speed = speed - 2f * forcePerp * normal;
				}

				/// <summary>
				/// With obeyRange the resulting speed is forced into 0.05..10, so repeated peg hits
				/// never stop a ball completely.
				/// </summary>
				public void ScaleSpeed(float scale, bool obeyRange)
				{
						speed *= scale;
						if (obeyRange)
						{
								ClampSetSpeedRange();
						}
				}

				public void ScaleSpeed(float scale)
				{
						ScaleSpeed(scale, true);
				}

				/// <summary>
				/// A zero speed normalizes to zero, so the magnitude cannot be applied and the
				/// clamp keeps it at zero.
				/// </summary>
				public void SetSpeedMagnitude(float magnitude, bool obeyRange)
				{
						speed = speed.normalized * magnitude;
						if (obeyRange)
						{
								ClampSetSpeedRange();
						}
				}

				public void SetSpeedMagnitude(float magnitude)
				{
						SetSpeedMagnitude(magnitude, true);
				}

				void ClampSetSpeedRange()
				{
						// Clamp the speed
						float speedSquared = speed.sqrMagnitude;
						if (speedSquared < MIN_REFLECT_SPEED_SQUARED)
						{
								// Multiplying a zero vector's normalized form gives zero, so a
								// fully stopped ball stays stopped here.
								speed = speed.normalized * MIN_REFLECT_SPEED;
						}
						else if (speedSquared > MAX_REFLECT_SPEED_SQUARED)
						{
								speed = speed.normalized * MAX_REFLECT_SPEED;
						}
				}

				/// <summary>
				/// Common pegs are checked before level pegs, and only the first overlap found is
				/// handled.
				/// </summary>
				bool CheckPegCollision(Vector3 newPos)
				{
						if (CheckPegCollisionViaPool(newPos, bonusGame.GetCommonLevel()))
						{
								return true;
						}
						if (CheckPegCollisionViaPool(newPos, bonusGame.GetActiveLevel()))
						{
								return true;
						}
						return false;
				}

				bool CheckPegCollisionViaPool(Vector3 newPos, GameObject pool)
				{
						float radB = GetRadius();

						// Check for collision on pegs & reflect
						for (int index = 0, count = pool.transform.childCount; index < count; index++)
						{
								Transform peg = pool.transform.GetChild(index);
								float radP = GetObjectRadius(peg);

								if (AreCirclesOverlapping(newPos, radB, peg.localPosition, radP))
								{
										// If the ball center coincides with the peg center, the
										// normal is zero and the ball snaps onto the peg center
										// with its speed unchanged by the reflection.
										Vector3 normal = (newPos - peg.localPosition).normalized;
										// Reposition to boundary for realism
										transform.localPosition = peg.localPosition + normal * (radP + radB);
										// Reflect off the tangent
										ReflectAgainstTangent(normal);
										// Each peg child must carry a Peg (or subclass) component;
										// the response runs after the reflection, so it scales the
										// reflected speed.
										peg.GetComponent<Peg>().OnBallCollision(this);
										bonusGame.SendBallCollidedWithPegEvent(peg);
										return true;
								}
						}
						return false;
				}

				bool CheckBallCollision(Vector3 newPos)
				{
						float radB = GetRadius();
						GameObject pool = bonusGame.GetBallPool();
						for (int index = 0, count = pool.transform.childCount; index < count; index++)
						{
								Transform other = pool.transform.GetChild(index);
								// Idle pool members keep stale positions, so they must be skipped.
								if (other.GetComponent<Ball>().ActiveInPool && other != transform)
								{
										float radP = GetObjectRadius(other);

										if (AreCirclesOverlapping(newPos, radB, other.localPosition, radP))
										{
												Vector3 normal = (newPos - other.localPosition).normalized;
												// Reposition to boundary for realism
												transform.localPosition = other.localPosition + normal * (radP + radB);
												ReflectAgainstTangent(normal);
												return true;
										}
								}
						}
						return false;
				}

				bool CheckBorderCollision(Vector3 newPos)
				{
						float radB = GetRadius();
						// Boundary checks on each side - This can be done better, but this is clear to understand
						if (newPos.x < -1f + radB)
						{
								// Reposition to boundary for realism
								Vector3 pos = transform.localPosition;
								// Only the axis that was crossed is corrected; the other axis
								// keeps the old position because targetPos is discarded.
								pos.x = -1f + radB;
								transform.localPosition = pos;

								Vector3 normal = new Vector3(1f, 0, 0);
								ReflectAgainstTangent(normal);
								return true;
						}
						// Boundary checks on each side - This can be done better, but this is clear to understand
						else if (newPos.x > 1f - radB)
						{
								// Reposition to boundary for realism
								Vector3 pos = transform.localPosition;
								pos.x = 1f - radB;
								transform.localPosition = pos;

								Vector3 normal = new Vector3(-1f, 0, 0);
								ReflectAgainstTangent(normal);
								return true;
						}

						// Ceiling check
						if (newPos.y > BORDER_CEILING - radB)
						{
								// Reposition to boundary for realism
								Vector3 pos = transform.localPosition;
								pos.y = BORDER_CEILING - radB;
								transform.localPosition = pos;

								Vector3 normal = new Vector3(0, -1f, 0);
								ReflectAgainstTangent(normal);
								return true;
						}

						return false;
				}

				/// <summary>
				/// Collects the children of fromPool whose circles touch the capsule swept by a
				/// circle of ovalRadius from ovalPos1 to ovalPos2, and returns the count added.
				/// </summary>
				public int GetObjectsInOval(GameObject fromPool, Vector3 ovalPos1, Vector3 ovalPos2, float ovalRadius, System.Collections.ArrayList objects)
				{
						float radB = GetRadius();

						int count = fromPool.transform.childCount;
						int found = 0;
						// Check for collision on pegs & reflect
						for (int index = 0; index < count; index++)
						{
								Transform peg = fromPool.transform.GetChild(index);

								// Not self
								if (peg != transform)
								{
										float radP = GetObjectRadius(peg);

										// Check if in Oval
										if (IsCircleInOval(peg.localPosition, radP, ovalPos1, ovalPos2, ovalRadius))
										{
												objects.Add(peg);
												found++;
										}
								}
						}
						return found;
				}
				//*******************************************************************
				//General Math Section
				//*******************************************************************

				public static bool IsCircleInOval(Vector3 circlePos, float circleRadius, Vector3 ovalPos1, Vector3 ovalPos2, float ovalRadius)
				{
						// Widening the capsule by the circle radius turns the circle test into a
						// point test.
						return IsPointInOval(circlePos, ovalPos1, ovalPos2, ovalRadius + circleRadius);
				}

				public static bool IsPointInOval(Vector3 point, Vector3 ovalPos1, Vector3 ovalPos2, float ovalRadius)
				{
						// Left circle check
						if (IsPointInCircle(point, ovalPos1, ovalRadius))
						{
								return true;
						}
						// Right circle check
						if (IsPointInCircle(point, ovalPos2, ovalRadius))
						{
								return true;
						}

						// Calculate orientation of oval
						// Calculate normal
						float dx = ovalPos2.x - ovalPos1.x;
						float dy = ovalPos2.y - ovalPos1.y;
						// If both ends are equal the direction is zero and the box collapses, but
						// the end-circle tests have already covered that case.
						Vector3 oN = new Vector3(dx, dy, 0f).normalized;
						Vector3 ccN = new Vector3(-oN.y, oN.x, 0f);
						// Find all 4 corners from normal & radius
						Vector3 corner1 = ccN * ovalRadius; // Upper Left
						Vector3 tl = ovalPos1 + corner1;
						Vector3 tr = ovalPos2 + corner1;
						Vector3 br = ovalPos2 - corner1;
						Vector3 bl = ovalPos1 - corner1;
						// Box check on this particular orientation
						return IsPointInConvex4(point, tl, tr, br, bl);
				}

				/// <summary>
				/// Touching exactly at the summed radius does not count as overlap.
				/// </summary>
				public static bool AreCirclesOverlapping(Vector3 pos1, float rad1, Vector3 pos2, float rad2)
				{
						float dist = rad1 + rad2;
						dist *= dist;

						return (pos2 - pos1).sqrMagnitude < dist;
				}

				public static bool IsPointInCircle(Vector3 point, Vector3 pos, float radius)
				{
						return (pos - point).sqrMagnitude < (radius * radius);
				}

				/// <summary>
				/// This is basically a cheaty way to perform Polygon-Point collision, uhg.
				/// It only works for clockwise or counter-clockwise aligning points.
				/// </summary>
				/// <returns><c>true</c>, if in convex4 was ised, <c>false</c> otherwise.</returns>
				/// <param name="point">Point.</param>
				/// <param name="p1">P1.</param>
				/// <param name="p2">P2.</param>
				/// <param name="p3">P3.</param>
				/// <param name="p4">P4.</param>
				public static bool IsPointInConvex4(Vector3 point, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
				{
						// Inverse first check
						if (Vector3.Dot(p2 - p1, point - p1) <= 0f)
						{
								return false;
						}
						if (Vector3.Dot(p3 - p2, point - p2) <= 0f)
						{
								return false;
						}
						if (Vector3.Dot(p4 - p3, point - p3) <= 0f)
						{
								return false;
						}
						if (Vector3.Dot(p1 - p4, point - p4) <= 0f)
						{
								return false;
						}
						return true;
				}

				/// <summary>
				/// Gives the distance along the move at which the circles first touch, measured
				/// from circlePos. A zero-length move divides by zero, and a miss returns the
				/// distance to the closest approach.
				/// </summary>
				public static float GetCircleContactDistance(Vector3 circlePos, float circleRadius, Vector3 circleMove, Vector3 obstructionPos, float obstructionRadius)
				{
						float addedRadius = circleRadius + obstructionRadius;
						float addedRadiusSq = addedRadius * addedRadius;

						float distSq;

						// 0.0 means beginning of move, 1.0 means on target
						// This is a projection of the BAd vector onto AB
						float t = Vector3.Dot(obstructionPos - circlePos, circleMove) / circleMove.sqrMagnitude;

						// Determine projected point on line, circle's position at point of collision
						Vector3 p1 = circlePos + circleMove * t;
						// p1->circlePos
						float distP = (p1 - circlePos).magnitude;

						// P1 vs. Occlusion
						float distOcc = (p1 - obstructionPos).sqrMagnitude;
						// Starts with large distance
						distSq = addedRadiusSq - distOcc;
						if (distSq < 0)
						{
								distSq = 0;
						}

						float dist1 = distP - Mathf.Sqrt(distSq);

						return dist1;
				}

				/// <summary>
				/// Clamps the projection to the segment, so beyond either end the distance is
				/// measured to that endpoint.
				/// </summary>
				public static float GetPointDistanceSquaredToLineSegment(Vector3 point, Vector3 line1, Vector3 line2)
				{
						// Return minimum distance between line segment L and point P
						Vector3 l = line2 - line1;
						float len = l.sqrMagnitude;
						// Length
						if (len == 0)
						{
								// l.A == l.B case
								return (point - line1).sqrMagnitude;
						}

						// This is a projection of the BAd vector onto AB
						float t = Vector3.Dot(point - line1, l) / len;

						if (t < 0)
						{
								return (point - line1).sqrMagnitude;
						}
						// between l.A and l.B
						if (t > 1)
						{
								return (point - line2).sqrMagnitude;
						}
						// beyond the l.B end of the segment

						Vector3 proj = line1 + l * t;
						return (proj - point).sqrMagnitude;
				}

				/// <summary>
				/// Unlike the segment version, this measures to the infinite line through the two
				/// points.
				/// </summary>
				public static float GetPointDistanceSquaredToLine(Vector3 point, Vector3 line1, Vector3 line2)
				{
						// Return minimum distance between line segment L and point P
						Vector3 l = line2 - line1;
						float len = l.sqrMagnitude;
						// Length
						if (len == 0)
						{
								// l.A == l.B case
								return (point - line1).sqrMagnitude;
						}

						// This is a projection of the BAd vector onto AB
						float t = Vector3.Dot(point - line1, l) / len;

						// Good for any area, even beyond segment
						Vector3 proj = line1 + l * t;
						return (proj - point).sqrMagnitude;
				}
		}
}
