// Stand-in for the metaio AR SDK's metaioCallback behaviour. The device part: the host hands the
// text of a scan to DeliverTrackingEvent, which passes it on as a tracking event.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class metaioCallback : MonoBehaviour
{
	/// <summary>
	/// Receives the text of each tracking event the device reports.
	/// </summary>
	protected virtual void onTrackingEvent(string trackingEvent)
	{
	}

	/// <summary>
	/// Hands the text to every active, enabled metaioCallback as a tracking event.
	/// </summary>
	public static void DeliverTrackingEvent(string text)
	{
		List<metaioCallback> callbacks = new List<metaioCallback>();
		foreach (GameObject gameObject in Runtime.Objects)
		{
			// Roots only: GetComponentsInChildren sees the active objects below them.
			if (gameObject.transform.parent != null)
				continue;
			foreach (Component component in gameObject.GetComponentsInChildren(typeof(metaioCallback)))
			{
				if (((metaioCallback)component).enabled)
					callbacks.Add((metaioCallback)component);
			}
		}
		foreach (metaioCallback callback in callbacks)
			callback.onTrackingEvent(text);
	}
}
