/*
 * Each frame, places its object by metaio's tracking values for coordinate system 1, then shifts
 * it by the offset metaio gives for the set latitude and longitude; Start allocates the buffers
 * Update fills.
 */
using UnityEngine;

public class metaioTrackerLLA : MonoBehaviour {

	public double latitude = 0.0;
	public double longitude = 0.0;
	
	private float[] translation;
	private float[] trackingValues;

	// Use this for initialization
	void Start () {
	
		// Slots 0 to 2 hold translation, 3 to 6 the rotation quaternion x, y, z, w.
		this.trackingValues = new float[7];
		
		// initialize LLA translation
		this.translation = new float[]{0.0f, 0.0f, 0.0f};
	}
	
	// Update is called once per frame
	void Update () {
		// update tracking values
		float trackingState = metaioSDK.getTrackingValues(1, this.trackingValues);
		if(trackingState > 0)
		{
			UnityEngine.Quaternion rotation;
			rotation.x = this.trackingValues[3];
			rotation.y = this.trackingValues[4];
			rotation.z = this.trackingValues[5];
			rotation.w = this.trackingValues[6];
			
			transform.rotation = rotation;
			
			UnityEngine.Vector3 translation;
			translation.x = this.trackingValues[0];
			translation.y = this.trackingValues[1];
			translation.z = this.trackingValues[2];
			transform.position = translation;
		
			// provide current LLA position
			metaioSDK.convertLLAToTranslation(this.latitude, this.longitude, this.translation);
			
			UnityEngine.Vector3 llaTranslation;
			llaTranslation.x = this.translation[0];
			llaTranslation.y = this.translation[1];
			llaTranslation.z = this.translation[2];
			
			// Without a space argument, Translate moves in local space, so the offset is turned by
			// the rotation just set.
			transform.Translate(llaTranslation);
		}
	}
}
