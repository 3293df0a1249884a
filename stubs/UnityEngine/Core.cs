// Stand-in for the Unity engine (UnityEngine): Debug (to stderr), Time (a fixed frame step), the attributes.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		internal static void Write(object message, LogType type)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(type == LogType.Log ? s : type + ": " + s);
			// The log callback gets an empty stack trace in this stub, unlike Unity, which passes
			// the message's stack trace.
			Application.logCallback?.Invoke(s, "", type);
		}
	}

	public static class Time
	{
		static float scale = 1f;
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance() { frameCount++; deltaTime = Engine.FrameTime * scale; time += deltaTime; }
		internal static void Reset() { frameCount = 0; time = 0; deltaTime = 0; scale = 1f; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
