using System;

using UnityEngine;


public class readLLAMarker : metaioCallback
{
	protected override void onTrackingEvent(string trackingEvent)
	{
		UnityEngine.Debug.Log("onTrackingEvent: " + trackingEvent);
		string[] values = trackingEvent.Split(',');
		//Expecting 4 values: longitude, latitude, altitude, accuracy
		if(values.Length == 4) { //Success
			// float.Parse uses the current culture and throws on malformed text.
			float longitude = float.Parse(values[0]);
			float latitude = float.Parse(values[1]);
			float altitude = float.Parse(values[2]);
			float accuracy = float.Parse(values[3]);
			
			// A negative accuracy is treated as no fix, and the location is left unchanged.
			if(accuracy >= 0f){ 
				// use received LLA signal to set the user's location
				metaioSDK.setManualLocation(longitude, latitude, altitude);			
			}
		}
	}

}
