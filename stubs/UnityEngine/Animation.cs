// Stand-in for the Unity engine (UnityEngine): animation. No clip holds art here: a clip has length 0, so a played animation has
// ended at once (isPlaying is false) and no animation event fires; flows that poll for the end go on.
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

	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void SetBool(string name, bool value) { }
	}
}
