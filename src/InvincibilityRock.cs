using UnityEngine;

/// <summary>
/// Rocks the shield back and forth by alternating the inherited enter and exit transitions, each
/// one's end event flipping the direction.
/// </summary>
public class InvincibilityRock : Rotation {
	/* member variables */
	bool invincibleRock 		= true;
	bool rockingLeft				= true;

	/* member functions */
	/// <summary>
	/// Start this instance.  Initialize member variables, set texture.
	/// </summary>
	void Start() {
		Texture2D tex = (Texture2D)Resources.Load("Textures/Character/Garbage_Can");
		renderer.material.SetTexture("_MainTex", tex);
		tex = null;
 
		// The rest angle is captured before the first transition starts, so both transitions rock
		// around the placed rotation.
		origZ = transform.localRotation.eulerAngles.z;
		BeginEnterTransition();
	}

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps handlers from stacking up as
	/// the shield is toggled on and off.
	/// </summary>
	void OnEnable() {
		EnterTransitionEndEvent += switchRockDirection;
		ExitTransitionEndEvent  += switchRockDirection;
	}

	void OnDisable() {
		EnterTransitionEndEvent -= switchRockDirection;
		ExitTransitionEndEvent  -= switchRockDirection;
	}

	/// <summary>
	/// Starts the trashcan shield.  Sets the bool flag to true, set the trashcan active
	/// </summary>
	public void StartInvincibilityRock() {
		gameObject.SetActive(true);
		invincibleRock = true;
	}

	/// <summary>
	/// Stops the trashcan shield.  Sets the bool flag to false, set the trashcan false
	/// </summary>
	public void StopInvincibilityRock() {
		gameObject.SetActive(false);
		invincibleRock = false;
		// The burst is skipped when the game has stopped, so ending a run gives no particle
		// effect.
		if(SpawnManager.Instance.GameStopped == true)
			return;
		
		SpawnEngine.Instance.MainParticleEngine.AddEnemyDeath(transform.position + new Vector3(0.3f, 0, 0));
		SpawnEngine.Instance.MainParticleEngine.AddEnemyDeath(transform.position + new Vector3(0.3f, 0, 0));
		SpawnEngine.Instance.MainParticleEngine.AddEnemyDeath(transform.position + new Vector3(0.3f, 0, 0));
	}

	void Update() {
		if(invincibleRock == true){
			if(rockingLeft) {
				EnterTransitionUpdate();
			}else{
				ExitTransitionUpdate();
			} 
		}
	}

	void switchRockDirection() {
		// Each transition end flips the direction, so the next Update drives the opposite
		// transition.
		rockingLeft = rockingLeft ? false : true;
	}
}
