using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// Marks a text renderer of the level-up screen that shows a stat's price.
	/// </summary>
	public class DisplayStatPrice : MonoBehaviour
	{
	}
}
