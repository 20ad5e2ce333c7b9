// Stand-in for the metaio AR SDK's metaioSDK calls. There is no camera: nothing is ever tracked.
public static class metaioSDK
{
	/// <summary>
	/// Leaves the values as they are and returns 0, the state of a tracker that tracks nothing.
	/// </summary>
	public static float getTrackingValues(int cosID, float[] values)
	{
		return 0f;
	}

	/// <summary>
	/// Gives no offset: the translation is set to zero.
	/// </summary>
	public static void convertLLAToTranslation(double latitude, double longitude, float[] translation)
	{
		for (int i = 0; i < translation.Length; i++)
			translation[i] = 0f;
	}

	public static void setManualLocation(float longitude, float latitude, float altitude)
	{
	}
}
