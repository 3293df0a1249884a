// Stand-in for iTween (StansAssets.Animation.iTween): moves (world position), scales or fades (renderers' material alpha) a GameObject
// linearly over "time" seconds of game time, then sends "oncomplete" to "oncompletetarget" (default: the tweened object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StansAssets.Animation
{
	public class iTween : MonoBehaviour
	{
		static readonly List<iTween> running = new List<iTween>();
		string key;
		Hashtable args;
		float time, elapsed;
		Vector3 from, to;

		public static Hashtable Hash(params object[] args)
		{
			Hashtable h = new Hashtable();
			for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
			return h;
		}

		public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "position", args); }
		public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
		public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "alpha", args); }

		public static void Stop() { Stop(null); }
		public static void Stop(GameObject target)
		{
			foreach (iTween t in running.ToArray())
				if (target == null || t.gameObject == target) t.End();
		}

		static void Launch(GameObject target, string key, Hashtable args)
		{
			iTween t = target.AddComponent<iTween>();
			t.key = key;
			t.args = args;
			// Progress is linear here, and arguments such as easetype and delay are ignored,
			// unlike iTween, whose default ease is easeOutExpo.
			t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
			t.from = t.Get();
			t.to = key == "alpha" ? new Vector3(Convert.ToSingle(args["alpha"]), 0, 0) : (Vector3)args[key];
			running.Add(t);
		}

		Vector3 Get()
		{
			if (key == "position") return transform.position;
			if (key == "scale") return transform.localScale;
			Renderer[] rs = GetComponentsInChildren<Renderer>();
			return new Vector3(rs.Length > 0 ? rs[0].material.color.a : 1f, 0, 0);
		}

		void Set(Vector3 v)
		{
			if (key == "position") transform.position = v;
			else if (key == "scale") transform.localScale = v;
			else
				foreach (Renderer r in GetComponentsInChildren<Renderer>())
				{
					Color c = r.material.color;
					c.a = v.x;
					r.material.color = c;
				}
		}

		void Update()
		{
			elapsed += Time.deltaTime;
			Set(Vector3.Lerp(from, to, time > 0 ? elapsed / time : 1f));
			if (elapsed < time) return;
			End();
			if (args.ContainsKey("oncomplete")) ((GameObject)(args["oncompletetarget"] ?? gameObject)).SendMessage((string)args["oncomplete"]);
		}

		void End()
		{
			running.Remove(this);
			enabled = false;
			Destroy(this);
		}
	}
}
