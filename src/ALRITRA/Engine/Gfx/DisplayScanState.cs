using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// Shows the state of a scan on the scanner object.
	/// </summary>
	public class DisplayScanState : MonoBehaviour
	{
	}
}
