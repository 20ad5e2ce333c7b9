using UnityEngine;

/// <summary>
/// A class for passable platforms.  Extends <see cref="Platform"/> 
/// </summary>
public class PassablePlatform : Platform {
	/// <summary>
	/// Tick this platform. Checks the position of the player
	/// </summary>
	protected override void Tick() {
		CheckPlayerPosition();
	}
	
	/// <summary>
	/// Checks the position of the player.  If the player is below the center (bias), 
	/// the collider for this platform is set to inactive, allowing the player to jump through it.  
	/// </summary>
	private void CheckPlayerPosition() {
		// The collider turns off while the player's feet are below max.y minus 10% of max.y, in
		// world units. For a top edge at y=2, that threshold is 1.8.
		if(PlayerActions.Instance.collider.bounds.min.y < collider.bounds.max.y - (collider.bounds.max.y*0.1f)) 
			collider.enabled = false;
		else
			collider.enabled = true;
	}
}
