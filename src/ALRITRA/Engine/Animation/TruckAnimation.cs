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
			// Because the counter is raised after this reset, index 0 is only shown before the
			// first tick; later cycles run 1 to Length-1.
			if (texNumCounter >= truckTextures.Length - 1) {
				texNumCounter = 0;
			}
			texNumCounter++;
			Animate ();
		}
	
	}

	private void Animate ()
	{
		this.renderer.material.SetTexture("_MainTex", truckTextures [texNumCounter]);
	}
}
}
