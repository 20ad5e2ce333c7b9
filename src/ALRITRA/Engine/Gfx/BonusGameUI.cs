/*
 * Hosts the bonus game and reacts to its events. Show creates the BonusGame prefab under this
 * object once, registers itself as listener, starts a single-shot game and checks coins. Each shot
 * counts a bonus coin as spent and disables firing. A ball in a barrel credits its award and
 * starts a two-second timer, during which Update does nothing else. When the timer expires,
 * ProcessNextCoinState re-enables the gun or exits if no unspent coins remain. Otherwise Update
 * eases a 0 to 1 camera value toward the focus object's height and turns it into the board's Y
 * offset.
 */
using System;

using UnityEngine;
using ALRITRA.Engine.BonusGame;
using ALRITRA.Engine.Player;

namespace ALRITRA.Engine.Gfx
{
    /// <summary>
    /// Runs the single-shot bonus game: pays barrel awards in standard currency, pans the camera
    /// after the ball, and exits once no unspent bonus coins remain.
    /// </summary>
    public class BonusGameUI : MonoBehaviour, BonusGameListener
    {
        public const float CAMERA_TOP = -2.8f;
        public const float CAMERA_BOTTOM = 0.0f;
        /// <summary>
        /// Each frame the camera value moves 5% of the remaining gap, but never less than
        /// CAMERA_SPEED_MIN, so it reaches its target in finitely many frames.
        /// </summary>
        public const float CAMERA_SPEED_SCALE = 0.05f;
        public const float CAMERA_SPEED_MIN = 0.002f;
        public const float GAME_BOARD_VIEW_TOP = 5.0f;
        public const float GAME_BOARD_VIEW_BOTTOM = 0.0f;

        private BonusGame.BonusGame bonusGame;
        /// <summary>
        /// Normalized 0 to 1 values rather than world positions; UpdateCameraPos maps 1 to
        /// CAMERA_TOP.
        /// </summary>
        private float camTarget;
        private float camPos;

        public const float SHOW_AWARD_TIME = 2.0f;
        /// <summary>
        /// Seconds of award display left; 0 means no award is showing.
        /// </summary>
        private float showAwardCtr;
        private int showAwardAmount;

        #region BonusGameListener methods

        void BonusGameListener.OnLevelChanged(BonusGame.BonusGame bonusGame, int index)
        {
        }

        void BonusGameListener.OnBallSpawned(BonusGame.BonusGame bonusGame, Ball ball)
        {
        }

        void BonusGameListener.OnBallEnteredBarrel(BonusGame.BonusGame bonusGame, Barrel barrel, int number, int barrelCount)
        {
            // The award is credited at once; the timer only delays the next coin check.
            int award = barrel.GetAward();
            Debug.Log("Bonus game award: " + award + " SC");
            PlayerManager.Instance.GetInventory().AwardCurrency(Inventory.Currencies.Standard, award);
            ShowAward(award);
        }

        void BonusGameListener.OnBallCollidedWithPeg(BonusGame.BonusGame bonusGame, Transform peg)
        {
        }

        void BonusGameListener.OnGunTargetSet(BonusGame.BonusGame bonusGame, float to, float currentPos)
        {
        }

        /// <summary>
        /// Firing is turned off after each shot until the award has been shown.
        /// </summary>
        void BonusGameListener.OnGunFired(BonusGame.BonusGame bonusGame, Vector3 muzzle)
        {
            // Counting the coin as spent here is what lets ProcessNextCoinState end the game once
            // coins run out.
            Coin.IncrementBonusCoinsSpentCount();
            // disable firing for now
            bonusGame.SetGunFiringEnabled(false);
        }

        #endregion

        public void Show()
        {
            // Created once and reused by later Show calls, so the listener is registered only
            // once.
            if (bonusGame == null)
            {
                GameObject bonusGameObj = (GameObject)UnityEngine.Object.Instantiate(
                    Resources.Load("Prefabs/BonusGame/BonusGame"), Vector3.zero, Quaternion.identity);
                bonusGameObj.transform.parent = transform;
                bonusGame = bonusGameObj.GetComponent<BonusGame.BonusGame>();
                bonusGame.AddListener(this);
            }

            bonusGame.NewGame();
            bonusGame.SetSingleShotMode(true);

            // Starts at 1, which puts the board at CAMERA_TOP.
            camPos = camTarget = 1.0f;
            UpdateCameraPos(camPos);

            showAwardCtr = 0.0f;
            showAwardAmount = 0;

            // With no unspent bonus coins, this exits immediately.
            ProcessNextCoinState();

        }

        public void Hide()
        {
            bonusGame.NewGame();
        }


        /// <summary>
        /// Static, so BonusGameBackButton can call it directly; ProcessNextCoinState also calls it
        /// when coins run out.
        /// </summary>
        public static void ExitBonusGame()
        {
            ScreenManager.Instance.HideBonusGame();
            // Ends the run as the Results screen's back does: banks its coins, resets the counters
            // and gives every character back.
            SpawnManager.Instance.ResetGame(ScreenManager.UIScreen.CharSelect);
            ScreenManager.Instance.ChangeTopCurrencyBar(false);

            Audio.AudioManager.Instance.PlaySound(Audio.AudioManager.SoundFiles.SFX_MenuBCK);
        }

        /// <summary>
        /// While an award is showing the camera is frozen, and when the timer runs out the gun is
        /// enabled again, or the game exits if no unspent bonus coins remain.
        /// </summary>
        public void Update()
        {
            // Returns true while an award is showing, which freezes the camera for that frame.
            if (ProcessShowAward())
                return;

            // Falls back to 1 whenever there is no focus object.
            SetCameraTarget(1.0f);

            GameObject focusObject = bonusGame.GetFocusObject();
            if (focusObject != null)
            {
                float y = focusObject.transform.localPosition.y;
                // Board-local Y is divided by GAME_BOARD_VIEW_TOP; a ball at y 2.5 gives 0.5, and
                // heights outside 0 to 5 clamp to the ends.
                float pos = y / GAME_BOARD_VIEW_TOP;
                SetCameraTarget(pos);
            }

            UpdateCameraTarget();            
        }

        public void SetCameraTarget(float target)
        {
            camTarget = Mathf.Clamp(target, 0.0f, 1.0f);
        }

        private void UpdateCameraPos(float t)
        {
            // the camera looks straight down, positioned _at_ the game board origin (0,0,0)
            Vector3 position = bonusGame.transform.localPosition;
            // The board is moved, not the camera; t is mapped through MathFx.Hermite between 0 and
            // CAMERA_TOP.
            position.y = MathFx.Hermite(0.0f, CAMERA_TOP, t);
            bonusGame.transform.localPosition = position;
        }

        private void UpdateCameraTarget()
        {
            if (camPos != camTarget)
            {
                // Clamping stops overshoot. For example, moving from 1.0 toward 0.5 starts with a
                // step of -0.025, and once the gap is under 0.04 each step stays at 0.002.
                float diff = camTarget - camPos;
                float speed = CAMERA_SPEED_SCALE * diff;

                if (diff > 0.0f)
                {
                    if (speed < CAMERA_SPEED_MIN)
                        speed = CAMERA_SPEED_MIN;

                    camPos += speed;
                    if (camPos > camTarget)
                        camPos = camTarget;
                }
                else
                {
                    if (speed > -CAMERA_SPEED_MIN)
                        speed = -CAMERA_SPEED_MIN;

                    camPos += speed;
                    if (camPos < camTarget)
                        camPos = camTarget;
                }
            }

            UpdateCameraPos(camPos);
        }

        private bool UpdateGunFiringEnabledState()
        {
            // Firing is enabled exactly when unspent bonus coins remain, and the result decides
            // whether to exit.
            bool enabled = Coin.GetUnspentBonusCoinsCount() > 0;
            bonusGame.SetGunFiringEnabled(enabled);
            return enabled;
        }

        private bool ProcessShowAward()
        {
            if (showAwardCtr <= 0.0f)
                return false;

            // Counts down by frame time. On reaching 0 it clamps, runs the coin check once and
            // still returns true for that frame.
            showAwardCtr -= Time.deltaTime;
            if (showAwardCtr <= 0.0f)
            {
                showAwardCtr = 0.0f;
                ProcessNextCoinState();
            }

            return true;
        }

        private void ShowAward(int amount)
        {
            showAwardCtr = SHOW_AWARD_TIME;
            showAwardAmount = amount;
        }

        private float GetShowAwardT()
        {
            // Elapsed share of the award display, from 0 at the start to 1 at the end.
            return (SHOW_AWARD_TIME - showAwardCtr) / SHOW_AWARD_TIME;
        }

        private void ProcessNextCoinState()
        {
            if (!UpdateGunFiringEnabledState())
                ExitBonusGame();
        }
    }
}
