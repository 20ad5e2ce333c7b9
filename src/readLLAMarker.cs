using System;
using System.Globalization;

using UnityEngine;


public class readLLAMarker : metaioCallback
{
	protected override void onTrackingEvent(string trackingEvent)
	{
		UnityEngine.Debug.Log("onTrackingEvent: " + trackingEvent);
		string[] values = trackingEvent.Split(',');
		//Expecting 4 values: longitude, latitude, altitude, accuracy
		if(values.Length == 4) { //Success
			// The values have a decimal point whatever the device's culture; malformed text throws.
			float longitude = float.Parse(values[0], CultureInfo.InvariantCulture);
			float latitude = float.Parse(values[1], CultureInfo.InvariantCulture);
			float altitude = float.Parse(values[2], CultureInfo.InvariantCulture);
			float accuracy = float.Parse(values[3], CultureInfo.InvariantCulture);
			
			// A negative accuracy is treated as no fix, and the location is left unchanged.
			if(accuracy >= 0f){ 
				// use received LLA signal to set the user's location
				metaioSDK.setManualLocation(longitude, latitude, altitude);			
			}
		}
	}

}
