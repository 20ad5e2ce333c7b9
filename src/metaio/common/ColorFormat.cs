		
namespace metaio.common
{
	/// <summary>
	/// Supported color formats. Enumeration class corresponding to metaio::ECOLOR_FORMAT.
	/// </summary>
	/// <seealso cref="IMetaioSDKAndroid.convertImageToUnityCamera" />
	public enum ColorFormat
	{
		/// <summary>
		/// RGB format in 8 bit per channel.
		/// </summary>
		R8G8B8 = 2,
		
		/// <summary>
		/// BGR format in 8 bit per channel.
		/// </summary>
		B8G8R8 = 3,
	}
}
