// Stand-in for the ad SDK's AdBinding (banner ads): records and logs what the game asked for.
using UnityEngine.StandIn;

public static class AdBinding
{
	public static int BannersCreated;
	public static int BannersDestroyed;

	public static void createAdBanner(bool onTop)
	{
		BannersCreated++;
		Runtime.Log("ad: banner created" + (onTop ? " (top)" : ""));
	}

	public static void destroyAdBanner()
	{
		BannersDestroyed++;
		Runtime.Log("ad: banner destroyed");
	}
}
