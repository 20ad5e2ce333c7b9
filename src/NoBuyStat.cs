/*
 * An empty component class with no fields or methods.
 */
using UnityEngine;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Gfx;

public class NoBuyStat : MonoBehaviour
{
}
