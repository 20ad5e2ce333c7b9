/*
 * Reads touch input each frame, sets world gravity and turns touches into variable-height jumps
 * and attacks on the player's PlayerActions. A touch left of world x 0 holds a jump, and one on
 * the right attacks on the frame it begins. Update feeds PlayerJump on every held frame and
 * EndHoldJump on release, and the jump strength passed on is the fraction of the hold time used.
 * _jumpInputState, _jumpHeldTime and _jumpCooldown carry the jump across frames, and ResetPlayer
 * clears them along with the recent-input flags.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour 
{
	//Returning some data for UI
	public float HoldJumpAscendSpeedStart
	{
		get{return holdJumpAscendSpeedStart;}
	}
	
	public float HoldJumpAscendSpeedEnd
	{
		get{return holdJumpAscendSpeedEnd;}
	}
	
	public float JumpAscendSpeedStart
	{
		get{return jumpAscendSpeedStart;}
	}

	public float JumpAscendSpeedEnd
	{
		get{return jumpAscendSpeedEnd;}
	}

	public float JumpHoldTime
	{
		get{return jumpHoldTime;}
	}

	public float DoubleJumpSpeedScale
	{
		get{return doubleJumpSpeedScale;}
	}

	public float BopJumpSpeed
	{
		get{return bopJumpSpeed;}
	}
	
	public float BopJumpSuperSpeed
	{
		get{return bopJumpSuperSpeed;}
	}
	
	public float FlyJumpSpeedScale
	{
		get{return flyJumpSpeedScale;}
	}
	
	public float FlyJumpCooldown
	{
		get{return flyJumpCooldown;}
	}
	
	public float NormalGravityY
	{
		get{return normalGravityY;}
	}
	
	public float FlyingGravityY
	{
		get{return flyingGravityY;}
	}
	
	public float AnchorSpeedY
	{
		get{return anchorSpeedY;}
	}
	
	public float PowerupDuration
	{
		get{return powerupDuration;}
	}
	

	private Ray _ray;
	private PlayerActions _player;
	/// <summary>
	/// Seconds the current jump has been held, capped at the player's hold limit.
	/// </summary>
	private float _jumpHeldTime = 0;
	private JumpInputState _jumpInputState = JumpInputState.Off;
	/// <summary>
	/// Seconds left before a new jump may start; only EndHoldJump sets it, after a flying extra
	/// jump.
	/// </summary>
	private float _jumpCooldown = 0;
	/// <summary>
	/// Copies of this frame's jump input and held right-side input, read by other code through
	/// IsJumpInputDown and IsAttackInputDown.
	/// </summary>
	private bool _jumpInputDownRecently = false;
    private bool _attackInputDownRecently = false;

	public float holdJumpAscendSpeedStart		= 3f;
 	public float holdJumpAscendSpeedEnd			= 5.5f;
 	
 	public float jumpAscendSpeedStart			= 2f;
 	public float jumpAscendSpeedEnd				= 2f;
 	
	public float jumpHoldTime 					= 0.15f;
 	public float doubleJumpSpeedScale			= .7f;
 		
 	public float bopJumpSpeed 					= 4f;
 	public float bopJumpSuperSpeed 				= 5.0f;
 	
 	public float flyJumpSpeedScale				= 0.5f;
 	public float flyJumpCooldown				= 0.5f;
 	
 	public float normalGravityY 				= -9.81f;
 	public float flyingGravityY					= -4;
 	
 	public float anchorSpeedY					= -4.5f;
	
 	public float powerupDuration				= 5f;
	

    /// <summary>
    /// Off means no jump is in progress, Held means the jump is charging, and ShouldRelease means
    /// the hold limit was reached and the jump already fired, so the state waits for the touch to
    /// lift.
    /// </summary>
    public enum JumpInputState
    {
        Off,
        Held,
        ShouldRelease,
    };

	// Use this for initialization
	void Start () 
	{
		_player = gameObject.transform.GetComponent<PlayerActions>();
		ResetPlayer();

	}

    public void ResetPlayer()
    {
        _jumpHeldTime = 0;
        _jumpInputState = JumpInputState.Off;
        _jumpCooldown = 0;
        _jumpInputDownRecently = false;
        _attackInputDownRecently = false;
    }
 
	// Update is called once per frame
	void Update ()
	{
        // While the game is stopped, paused or showing the tutorial nothing here updates,
        // including gravity and the input flags, so they keep last frame's values.
        if (SpawnManager.Instance.GameStopped || PlayerActions.Instance.PausedGame || SpawnEngine.Instance.TutorialShowing)
        {
            return;
        }

        if (!PlayerActions.Instance.IsDead)
        {
        	// Set gravity.
        	Physics.gravity = new Vector3(0, (_player.CanFly) ? flyingGravityY : normalGravityY, 0.0f);
        
        	// Check to see if we can jump.
        	_jumpCooldown -= Time.deltaTime;
        	// Clamped at 0 so PlayerJump's cooldown test is a plain greater-than-zero check.
        	if (_jumpCooldown < 0) { _jumpCooldown = 0; }
        	// Jump and attack if necessary.
        	bool jump = false;
        	bool attack = false;

            // Cleared each frame and set again only while a right-side touch is down.
            _attackInputDownRecently = false;

            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);

                // Only the first touch counts; the Began, Moved and Stationary phases keep a jump
                // or attack held, so Ended and Canceled release it.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    _ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                    if (_ray.origin.x <= 0)
                    {
                        jump = true;
                    }
                    else if (_ray.origin.x > 0)
                    {
                        _attackInputDownRecently = true;
                    }
                }

                // The attack itself fires only on the frame the touch begins, so holding the right
                // side does not repeat attacks.
                if (touch.phase == TouchPhase.Began)
                {
                    _ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                    if (_ray.origin.x > 0)
                    {
                        attack = true;
                    }
                }
            }

		
        	if (jump)
        	{
        		PlayerJump();
        	}
        	else
        	{
        		// Releasing while Held fires the jump with the hold fraction reached so far; from
        		// ShouldRelease the jump has already fired, so the state just returns to Off.
        		if (_jumpInputState == JumpInputState.Held)
        		{
        			EndHoldJump();
        		}
        		_jumpInputState = JumpInputState.Off;
        	}

        	_jumpInputDownRecently = jump;
        
        	// Attack if need.
         	if (attack)
        	{
        		PlayerAttack();
        	}
        }
        else
        {
        	// Dead so let normal gravity work!
        	Physics.gravity = new Vector3(0,normalGravityY,0);
        }
	}
    
    public bool IsJumpInputDown()
    {
        return _jumpInputDownRecently;
    }

    public bool IsAttackInputDown()
    {
        return _attackInputDownRecently;
    }

	// Used to make a jump.
	public void PlayerJump()
	{
		// A new touch starts a hold at strength 0; if the cooldown is running or HoldJump returns
		// false, the state drops back to Off and the next held frame tries again.
		if (_jumpInputState == JumpInputState.Off)
		{
			_jumpHeldTime = 0;
			_jumpInputState = JumpInputState.Held;
			
			if (_jumpCooldown > 0 || !_player.HoldJump(0))
			{
				_jumpInputState = JumpInputState.Off;	// Stop jumping on this round as we can't jump for real.
			}	
		}
		else if (_jumpInputState == JumpInputState.Held)
		{
			// The cap comes from the player, while GetJumpHoldT divides by this component's
			// jumpHoldTime field; with both at 0.15 s, holding for 0.075 s gives 0.5.
			float jumpHoldTime = _player.GetJumpHoldTime();
			
			if (_jumpHeldTime < jumpHoldTime)
			{
				_jumpHeldTime += Time.deltaTime;
				// Clamped to the hold time the character's stats allow.
				if (_jumpHeldTime	> jumpHoldTime) 
				{ 
					_jumpHeldTime 	= jumpHoldTime; 
				}

 				_player.HoldJump(GetJumpHoldT());
			}
			else
			{
				// At the cap the jump fires once and the state waits in ShouldRelease, so a long
				// press does not start a second jump.
				_jumpInputState = JumpInputState.ShouldRelease;
				EndHoldJump();
			}
		}
	}

	// Used to do an attack.
	public void PlayerAttack()
	{
		_player.Attack();
	}

	private void EndHoldJump()
	{
		_player.Jump(GetJumpHoldT());

		// The cooldown is applied only when the player can fly and JumpCounter is above 1,
		// blocking new jumps for flyJumpCooldown seconds (0.5 by default).
		if (_player.CanFly && _player.JumpCounter > 1)
		{
			_jumpCooldown = FlyJumpCooldown;
		}
	}
	
	private float GetJumpHoldT()
	{
		// Fraction of the hold used: 0 for a tap and 1 for a full hold when the player's limit
		// equals jumpHoldTime.
		return _jumpHeldTime / jumpHoldTime;
	}
}
