using UnityEngine;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Player.Stats;
using ALRITRA.Engine.Gfx;

public class NoBuyStat : MonoBehaviour
{
}
