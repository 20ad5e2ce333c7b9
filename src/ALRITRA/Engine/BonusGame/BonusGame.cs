using UnityEngine;
using System.Collections;

namespace ALRITRA.Engine.BonusGame
{
		/// <summary>
		/// Central hub for the bonus game: it holds the scene objects it finds by name, the camera
		/// focus, the firing rules, and the event listeners.
		/// </summary>
		public class BonusGame : MonoBehaviour
		{
				GameObject ballPool;
				GameObject barrelPool;
				GameObject levels;

				GameObject commonLevel;
				GameObject activeLevel;

				// Z-depth of the gameplay area that we can use to force positioning of balls
				float gameplayZ;

				// When the player is holding down touch on the object, focus on the object!
				// The background camera adjusts its position accordingly to said object
				GameObject focusObject;

				// When in single shot mode, only one shot on screen at a time
				bool singleShotMode;
				// When disabled, the gun doesn't fire
				bool gunFiringEnabled = true;

				// Listen to our event data
				System.Collections.ArrayList listeners;

				public void Awake()
				{
						ballPool = GameObject.Find("BallPool");
						barrelPool = GameObject.Find("BarrelPool");
						levels = GameObject.Find("BonusGameLevels");

						commonLevel = GameObject.Find("BonusGameLevels/Common");
						activeLevel = null;
						focusObject = null;
						singleShotMode = false;
						gunFiringEnabled = true;

						listeners = new System.Collections.ArrayList();

						// Level index 1 starts active; ChangeLevel uses it as a child index under
						// BonusGameLevels, so the index is zero-based.
						ChangeLevel(1);
				}

				public GameObject GetBallPool()
				{
						return ballPool;
				}

				public GameObject GetCommonLevel()
				{
						return commonLevel;
				}

				public GameObject GetActiveLevel()
				{
						return activeLevel;
				}

                public GameObject GetBarrelPool()
                {
                    return barrelPool;
                }

				public int GetLevelCount()
				{
						return levels.transform.childCount;
				}
				//*******************************************************************
				//change level: 
				//*******************************************************************

				public void ChangeLevel(int index)
				{
						// Deactivate if we have an active level currently
						if (activeLevel != null)
						{
								activeLevel.SetActive(false);
								activeLevel = null;
						}
						// GetChild throws when the index is out of range rather than returning
						// null, so the null check below does not catch a bad index.
						activeLevel = levels.transform.GetChild(index).gameObject;
						if (activeLevel == null)
						{
								Debug.LogError("Level not found by index: " + index);
								return;
						}
						// Activate our newly default level
						activeLevel.SetActive(true);

						// Grab the Z-depth of our game balls
						gameplayZ = activeLevel.transform.GetChild(0).transform.position.z;

						SendLevelChangedEvent(index);
				}

				public Barrel GetBarrelBySlot(int slot)
				{
						// The slot number is a child index, so barrels must be ordered left to
						// right and there must be at least seven.
						return barrelPool.transform.GetChild(slot).GetComponent<Barrel>();
				}

				public Ball SpawnBall(Vector3 pos)
				{
						//Spawn the actual ball from the ball pool
						Ball ball = ballPool.GetComponent<ObjectPool>().Spawn<Ball>(pos);
						// Only the first ball gets focus; later spawns keep the current focus
						// until that ball despawns.
						if (ball != null && focusObject == null)
						{
								// Setup camera to focus on object, note that it can switch, but we want the first ball in this case
								FocusOnObject(ball.gameObject);
						}
						return ball;
				}

				public void FocusOnObject(GameObject obj)
				{
						// Focus on the object
						focusObject = obj;
				}

				public GameObject GetFocusObject()
				{
						return focusObject;
				}

				public void OnDespawnedObject(GameObject obj)
				{
						// If we're focused on this dude, release it now
						if (focusObject == obj)
						{
								FocusOnObject(null);
						}
				}

				public float GetGameplayZ()
				{
						return gameplayZ;
				}

				public void SetSingleShotMode(bool mode)
				{
						singleShotMode = mode;
				}
				//*******************************************************************
				//enables or disables the use of the gun. 
				//*******************************************************************

				public void SetGunFiringEnabled(bool enabled)
				{
						gunFiringEnabled = enabled;
				}
				//*******************************************************************
				//CanFireGun:  check if gun is turn-on or off
				//*******************************************************************

				public bool CanFireGun()
				{
						// Single-shot mode blocks firing while any ball from the pool is active.
						return gunFiringEnabled &&
								(!singleShotMode ||
								ballPool.GetComponent<ObjectPool>().GetActivePoolItemCount() == 0);
				}
				//*******************************************************************
				//NewGame   :    
				//*******************************************************************

				public void NewGame()
				{
						// The pool is reset before anything else so that every live ball is
						// despawned and camera focus is released.
						ballPool.GetComponent<ObjectPool>().ResetPool();

						GameObject.Find("GunRig").GetComponent<Gun>().NewGame();

						for (int i = 0; i < barrelPool.transform.childCount; ++i)
						{
								barrelPool.transform.GetChild(i).GetComponent<Barrel>().NewGame();
						}

						// Always reset the mode on a new game
						SetSingleShotMode(false);
						SetGunFiringEnabled(true);
				}

				public void Update()
				{
				}

				public void AddListener(BonusGameListener listener)
				{
						listeners.Add(listener);
				}

				public void RemoveListener(BonusGameListener listener)
				{
						listeners.Remove(listener);
				}

				public void RemoveAllListeners()
				{
						listeners.Clear();
				}

				public void SendLevelChangedEvent(int index)
				{
						foreach (BonusGameListener listener in listeners)
						{
								listener.OnLevelChanged(this, index);
						}
				}

				public void SendBallSpawnedEvent(Ball ball)
				{
						foreach (BonusGameListener listener in listeners)
						{
								listener.OnBallSpawned(this, ball);
						}
				}

				public void SendBallEnteredBarrelEvent(Barrel barrel, int number, int barrelCount)
				{
						foreach (BonusGameListener listener in listeners)
						{
								listener.OnBallEnteredBarrel(this, barrel, number, barrelCount);
						}
				}

				public void SendBallCollidedWithPegEvent(Transform peg)
				{
						foreach (BonusGameListener listener in listeners)
						{
								listener.OnBallCollidedWithPeg(this, peg);
						}
				}

				public void SendGunTargetSetEvent(float to, float currentPos)
				{
						foreach (BonusGameListener listener in listeners)
						{
								listener.OnGunTargetSet(this, to, currentPos);
						}
				}

				public void SendGunFiredEvent(Vector3 muzzle)
				{
						foreach (BonusGameListener listener in listeners)
						{
								listener.OnGunFired(this, muzzle);
						}
				}
		}
}
