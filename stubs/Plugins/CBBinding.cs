// Stand-in for the Chartboost SDK's CBBinding (interstitial ads): records and logs what the game
// asked for.
using UnityEngine.StandIn;

namespace Chartboost
{
	public static class CBBinding
	{
		public static int InterstitialsShown;

		public static void showInterstitial(string location)
		{
			InterstitialsShown++;
			Runtime.Log("ad: interstitial" + (location != null ? " " + location : ""));
		}
	}
}
