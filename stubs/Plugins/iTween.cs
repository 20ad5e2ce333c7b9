// Stand-in for the iTween tweening library: scale tweens, run by the frame loop. A tween is an
// iTween component on its target that moves localScale over "time" seconds ("easetype" eases it)
// and removes itself when done.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInCubic, easeOutCubic }

	private Vector3 from;
	private Vector3 to;
	private float time;
	private float elapsed;
	private bool eased;
	private EaseType easeType;

	/// <summary>
	/// Pairs of name and value.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hashtable[args[i]] = args[i + 1];
		return hashtable;
	}

	/// <summary>
	/// Scales the target from its scale now to "scale".
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, target.transform.localScale, (Vector3)args["scale"]);
	}

	/// <summary>
	/// Sets the target's scale to "scale" at once and scales it back to the scale it had.
	/// </summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 original = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
		Launch(target, args, (Vector3)args["scale"], original);
	}

	private static void Launch(GameObject target, Hashtable args, Vector3 from, Vector3 to)
	{
		// A new scale tween replaces one still running on the target.
		iTween running = target.GetComponent<iTween>();
		if (running != null)
		{
			running.enabled = false;
			Destroy(running);
		}

		iTween tween = target.AddComponent<iTween>();
		tween.from = from;
		tween.to = to;
		tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.eased = args.ContainsKey("easetype");
		if (tween.eased)
			tween.easeType = (EaseType)args["easetype"];
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp(elapsed / time, 0f, 1f) : 1f;
		float e = t;
		if (eased && easeType == EaseType.easeInCubic)
			e = t * t * t;
		else if (eased && easeType == EaseType.easeOutCubic)
			e = 1f - (1f - t) * (1f - t) * (1f - t);
		transform.localScale = from + (to - from) * e;

		if (t >= 1f)
		{
			enabled = false;
			Destroy(this);
		}
	}
}
