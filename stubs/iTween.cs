// Stand-in for iTween (the tweening library): Hash, ScaleTo and RotateTo with the keys that src/ uses. Each
// tween waits its delay in scaled time, sends onstart to onstarttarget, then moves the scale, or the y
// angle, to its value over its time. The ease types are taken and not applied: the move is linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { easeInOutQuad, easeOutBack, easeInOutSine }

	Hashtable args;
	bool rotate;

	public static Hashtable Hash(params object[] args) {
		Hashtable ht = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) ht[args[i]] = args[i + 1];
		return ht;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, false); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	static void Launch(GameObject target, Hashtable args, bool rotate) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.rotate = rotate;
		tween.StartCoroutine("Tween");
	}

	float Number(string key) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0; }

	IEnumerator Tween() {
		if (Number("delay") > 0) yield return new WaitForSeconds(Number("delay"));
		if (args.ContainsKey("onstart")) ((GameObject)args["onstarttarget"]).SendMessage((string)args["onstart"]);
		Vector3 from = rotate ? transform.eulerAngles : transform.localScale;
		Vector3 to = rotate ? new Vector3(from.x, Number("y"), from.z) : (Vector3)args["scale"];
		for (float t = 0; t < Number("time"); t += Time.deltaTime) {
			Set(Vector3.Lerp(from, to, t / Number("time")));
			yield return null;
		}
		Set(to);
		Destroy(this);
	}

	void Set(Vector3 value) {
		if (rotate) transform.eulerAngles = value;
		else transform.localScale = value;
	}
}
