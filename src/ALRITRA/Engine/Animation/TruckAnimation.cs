using UnityEngine;

namespace ALRITRA.Engine.Animation
{
public class TruckAnimation : MonoBehaviour
{
	private float currentTime = 0;
	private int texNumCounter = 0;
	public Texture2D[] truckTextures;
	
	
	void Start ()
	{
		SetTruck ();
	}
	
	public void SetTruck ()
	{
		this.texNumCounter = 0;
	}
	
	void FixedUpdate ()
	{
		currentTime += Time.deltaTime;
		
		if (currentTime >= (1.0f / 24.0f)) {
			currentTime = 0;
			// The counter is raised first and wraps to 0 past the last texture, so every cycle
			// shows all of them.
			texNumCounter++;
			if (texNumCounter >= truckTextures.Length) {
				texNumCounter = 0;
			}
			Animate ();
		}
	
	}

	private void Animate ()
	{
		this.renderer.material.SetTexture("_MainTex", truckTextures [texNumCounter]);
	}
}
}
