// Stand-in for the Unity engine (UnityEngine): animation. No clip holds art here: a clip has length 0, so a played animation has
// ended at once (isPlaying is false); flows that poll for the end go on. The events of an Animator's states are sent as its class says.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool isPlaying { get { return false; } }
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public bool Play() { return clip != null; }
		public bool Play(string animation) { return states.ContainsKey(animation); }
		public void Stop() { }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1f;
	}

	public class AnimationClip : Object
	{
		public float length { get { return 0f; } }
	}

	public sealed class AnimationEvent
	{
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
	}

	// A state's clip holds its animation events in its art; here a played state sends them, at the next frame, to the behaviours
	// of its object as Unity does: an attack or skill state (Attack*, Skill*) its hit (fireattack, firerangeattack, firebuff: each
	// receiver acts only for its own order), Defence firedefence, Action firedashaction, and the Die bool firedie.
	public class Animator : Behaviour
	{
		public void Play(string stateName) { Fire(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Fire(stateName); }
		public void SetBool(string name, bool value) { if (name == "Die" && value) Fire(name); }
		void Fire(string state)
		{
			string[] events = state.StartsWith("Attack") || state.StartsWith("Skill") ? new[] { "fireattack", "firerangeattack", "firebuff" }
				: state == "Defence" ? new[] { "firedefence" } : state == "Action" ? new[] { "firedashaction" } : state == "Die" ? new[] { "firedie" } : new string[0];
			if (events.Length > 0) foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) mb.StartCoroutine(Send(mb, events));
		}
		static IEnumerator Send(MonoBehaviour mb, string[] events)
		{
			yield return null;
			foreach (string e in events) Engine.Call(mb, e);
		}
	}
}
