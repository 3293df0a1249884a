// Stand-in for the Unity engine (UnityEngine): what a coroutine yields; Engine.Step resumes it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
		internal string method;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal string level;
		/// <summary>
		/// isDone only returns the done field, which nothing in this class sets, while Unity's
		/// reports whether the load has finished.
		/// </summary>
		public bool isDone { get { return done; } }
	}
}
