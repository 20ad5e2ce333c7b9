using UnityEngine;

namespace ALRITRA.Engine.BonusGame
{
		/// <summary>
		/// Gun that slides along a track and swings its aim, each through eased timed moves, and
		/// fires a ball on mouse press.
		/// </summary>
		public class Gun : MonoBehaviour
		{
				public const float GUN_MOVE_SPEED = 0.5f;
				public const float GUN_AIM_SPEED = 2.5f;
				public const float GUN_AIM_BARREL_WEIGHT = 0.3f;
				public const float GUN_AIM_ANGLE = 40f;
				public const float GUN_TRACK_END_PAD_PCT = 0.2f;

				// Gun's Simple Right/Left LERPs
				float pos;
				float posStart;
				float posTarget;
				float moveCtr;
				float moveTime;
				bool autoMove;

				// Gun's Simple Aim Left/Right
				float aim;
				float aimStart;
				float aimTarget;
				float aimCtr;
				float aimTime;
				bool autoAim;

				// Track
				float trackSpan;

				GameObject gunBase;
				GameObject gunBarrel;
				GameObject gunNozzle;
				GameObject gunTrack;
				GameObject gunNozzleSpawnPoint;

				BonusGame bonusGame;

				bool newGame;

				public void Awake()
				{
						bonusGame = transform.parent.GetComponent<BonusGame>();
						newGame = true;

						gunBase = GameObject.Find("GunBase");
						gunBarrel = GameObject.Find("GunBaseBarrel");
						gunNozzle = GameObject.Find("GunBaseBarrelNozzle");
						gunTrack = GameObject.Find("GunTrack");
						gunNozzleSpawnPoint = GameObject.Find("GunNozzleSpawnPoint");

						pos = 0f;
						posTarget = 0f;
						moveCtr = 0f;
						moveTime = 0f;
						autoMove = false;

						aim = 0f;
						aimTarget = 0f;
						aimCtr = 0f;
						aimTime = 0f;
						autoAim = false;

						float scaleX = gunTrack.transform.localScale.x;
						// Example: a track with scale 10 gives a span of 10*0.8/2 = 4, so pos
						// -1..1 maps to x -4..4.
						trackSpan = (scaleX * (1f - GUN_TRACK_END_PAD_PCT)) / 2f;

						PerformAutoMove();
						PerformAutoAim();
				}
				//*******************************************************************
				//NewGame    :    
				//*******************************************************************

				public void NewGame()
				{
						newGame = true;
						gunBarrel.transform.localRotation = Quaternion.identity;
						gunNozzle.transform.localRotation = Quaternion.identity;
				}
				//*******************************************************************
				//MoveGun    :    
				//*******************************************************************

				public void MoveGun(float to)
				{
						posStart = pos;
						posTarget = to;
						// The duration follows distance at a constant speed: moving from -1 to 1
						// takes 2/0.5 = 4 seconds.
						moveCtr = moveTime = Mathf.Abs(posTarget - posStart) / GUN_MOVE_SPEED;

						bonusGame.SendGunTargetSetEvent(posTarget, posStart);
				}
				//*******************************************************************
				//PerformAutoMove    :    
				//*******************************************************************

				public void PerformAutoMove()
				{
						autoMove = true;
				}
				//*******************************************************************
				//StopAutoMove    :    
				//*******************************************************************

				public void StopAutoMove()
				{
						autoMove = false;
				}
				//*******************************************************************
				//AimGun    :    
				//*******************************************************************

				public void AimGun(float to)
				{
						aimStart = aim;
						aimTarget = to;
						// A full swing from -1 to 1 takes 2/2.5 = 0.8 seconds.
						aimCtr = aimTime = Mathf.Abs(aimTarget - aimStart) / GUN_AIM_SPEED;
				}
				//*******************************************************************
				//PerformAutoAim    :    
				//*******************************************************************

				public void PerformAutoAim()
				{
						autoAim = true;
				}
				//*******************************************************************
				//StopAutoAim    :    
				//*******************************************************************

				public void StopAutoAim()
				{
						autoAim = false;
				}

				public void Update()
				{
						// The motion updates run before input, so a shot fires using this frame's
						// aim; positioning is applied last.
						UpdateGunMove();
						UpdateGunAim();
						ProcessInput();
						PositionGunOnTrack();
						PositionGunAim();
				}
				//*******************************************************************
				//Updates the sideways motion of the gun. 
				//*******************************************************************

				void UpdateGunMove()
				{
						// Once the counter runs out, auto mode immediately starts a move toward
						// the opposite side.
						if (moveCtr <= 0f)
						{
								if (autoMove)
								{
										AutoMoveToSide();
								}
								return;
						}

						moveCtr -= Time.deltaTime;

						if (moveCtr <= 0f)
						{
								pos = posTarget;
						}
						else
						{
								// The fraction runs from 0 to 1 over moveTime; a zero-length move
								// never reaches this line because its counter starts at 0.
								pos = MathFx.Hermite(posStart, posTarget, (moveTime - moveCtr) / moveTime);
						}
				}
				//*******************************************************************
				//Updates the rotation of the gun. 
				//*******************************************************************

				void UpdateGunAim()
				{
						if (aimCtr <= 0f)
						{
								if (autoAim)
								{
										AutoAimToSide();
								}
								return;
						}

						aimCtr -= Time.deltaTime;

						if (aimCtr <= 0f)
						{
								aim = aimTarget;
						}
						else
						{
								aim = MathFx.Hermite(aimStart, aimTarget, (aimTime - aimCtr) / aimTime);
						}
				}

				void AutoMoveToSide()
				{
						if (pos <= 0f)
						{
								// If gun is left of center at this point or equal
								MoveGun(1f);
						}
						else
						{
								// Gun is right of center
								MoveGun(-1f);
						}
				}

				void AutoAimToSide()
				{
						if (aim <= 0f)
						{
								// If gun is left of center at this point or equal
								AimGun(1f);
						}
						else
						{
								// Gun is right of center
								AimGun(-1f);
						}
				}

				void PositionGunOnTrack()
				{
						Vector3 pos = gunBase.transform.localPosition;
						pos.x = this.pos * trackSpan;
						gunBase.transform.localPosition = pos;
				}

				void PositionGunAim()
				{
						// The rotation is split between two joints: at aim 1 the barrel turns
						// 0.3*40 = 12 degrees and the nozzle 28, for 40 degrees in total.
						float weight = GUN_AIM_BARREL_WEIGHT * aim;

						float remain = 1f - GUN_AIM_BARREL_WEIGHT;
						float nozzleWeight = remain * aim;

						gunBarrel.transform.localRotation = Quaternion.AngleAxis(weight * GUN_AIM_ANGLE, Vector3.forward);

						gunNozzle.transform.localRotation = Quaternion.AngleAxis(nozzleWeight * GUN_AIM_ANGLE, Vector3.forward);
				}

				void ShootGun()
				{
						if (!bonusGame.CanFireGun())
						{
								return;
						}

						// A position in world space
						Vector3 pos = gunNozzleSpawnPoint.transform.position;

						// A position for the gun muzzle on the Gameplay Z-plane. We DO NOT CARE ABOUT Z *or* Y-axis rendering order on things.
						Vector3 muzzlePos = pos;
						float gameplayZ = bonusGame.GetGameplayZ();
						// Only the z of the spawn position is forced to the gameplay plane;
						// muzzlePos keeps the world z for the fired event.
						pos.z = gameplayZ;

						// Spawn the ball, rig it's velocity, etc.
						Ball ball = bonusGame.SpawnBall(pos);
						if (ball != null)
						{
								// aim 0 gives -90 degrees, which is straight down.
								ball.SetStartSpeed((aim * GUN_AIM_ANGLE) - 90f);

								// Send event about spawning the ball
								bonusGame.SendBallSpawnedEvent(ball);

								// Send gun shot events:
								bonusGame.SendGunFiredEvent(muzzlePos);
						}
				}

				void ProcessInput()
				{
						// Skip the first Input because we push a mouse down to launch the game
						// And somehow end up firing a ball immediately, no?
						// We need a 1 frame delay for this to work, no?
						if (newGame)
						{
								// This swallows the first frame after a new game, so the mouse
								// press that opened the game does not also fire.
								newGame = false;
								return;
						}

						if (Input.GetMouseButtonDown(0))
						{
								ShootGun();
						}
				}
		}
}
