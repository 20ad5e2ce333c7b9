/*
 * Receives metaio tracking events and hands the payload of each QR code event to the QRServer
 * component on the sibling object named Server.
 */
using System;

using UnityEngine;


namespace ALRITRA.Engine.Communications
{
    public class readQRCodes : metaioCallback
    {
        public ALRITRA.Engine.Gfx.DisplayScanState dss;

        protected override void onTrackingEvent(string trackingEvent)
        {
            if (trackingEvent.IndexOf("QR_CODE::") != -1)
            {
                // Everything up to the last colon is dropped, so "QR_CODE::abc" becomes "abc"; a
                // payload with colons of its own keeps only its final part.
                int cIndex = trackingEvent.LastIndexOf(':');
                ++cIndex;
                trackingEvent = trackingEvent.Remove(0, cIndex);
                QRServer qrs = transform.parent.FindChild("Server").GetComponent<QRServer>();
                qrs.CheckCode(trackingEvent);
            }
        }
    }
}
