// Stand-in for the Unity engine (UnityEngine): animation. No clip holds art here: a clip has length 0, so a played animation has
// ended at once (isPlaying is false); flows that poll for the end go on. The events that carry the flow on are sent as each class says.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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
		public bool Play() { if (clip != null) Fire(clip.name); return clip != null; }
		public bool Play(string animation) { Fire(animation); return states.ContainsKey(animation); }
		public void Stop() { }
		public IEnumerator GetEnumerator() { foreach (string c in ClipEvents.Keys) _ = this[c]; return states.Values.GetEnumerator(); }

		// The clips whose events carry the game's flow on, as their art holds them: clip -> "Class.method", sent at the next frame
		// to that behaviour of the object (the camera's end of a battle, whose event shows the result; the boss raid camera's end, which starts the raid).
		static readonly Dictionary<string, string> ClipEvents = new Dictionary<string, string> { { "ani_camera_end_point", "CameraEvent.ResultEvent" },
			{ "ground_boss_camera_ani", "CameraEvent.ground_boss_camera_ani" },
			// a PvP map's start camera and the rival's talk cameras that follow it, each clip's event its method of that name
			{ "pvp_00_start_ani", "CameraEvent.pvp_start_ani" }, { "pvp_01_start_ani", "CameraEvent.pvp_start_ani" }, { "pvp_02_start_ani", "CameraEvent.pvp_start_ani" },
			{ "pvp_03_start_ani", "CameraEvent.pvp_start_ani" }, { "pvp_04_start_ani", "CameraEvent.pvp_start_ani" }, { "pvp_05_start_ani", "CameraEvent.pvp_start_ani" },
			// the tournament map's start camera (its scene BattleZone_01, the tournament table's map image): the NPC rival's talk, as on a PvP map
			{ "BattleZone_01_start_ani", "CameraEvent.pvp_start_ani" },
			{ "daesa_camera_enemy_player", "CameraEvent.daesa_camera_enemy_player" }, { "daesa_camera_player_enemy", "CameraEvent.daesa_camera_player_enemy" },
			{ "daesa_camera_enemy_start", "CameraEvent.daesa_camera_enemy_start" }, { "Call", "Player.CallEvent" },
			// the quest event camera (quests 52/55, the Valkyrie hit): its event starts the foe's escape or capture
			{ "quest_boss_escape_11", "CameraEvent.QuestEventStartCamera" },
			// the capture cameras, one for each enemy's spawn point spawn_04..spawn_11: their event throws the capture
			{ "capture_spawn_04", "CameraEvent.CaptureStartEvent" }, { "capture_spawn_05", "CameraEvent.CaptureStartEvent" }, { "capture_spawn_06", "CameraEvent.CaptureStartEvent" },
			{ "capture_spawn_07", "CameraEvent.CaptureStartEvent" }, { "capture_spawn_08", "CameraEvent.CaptureStartEvent" }, { "capture_spawn_09", "CameraEvent.CaptureStartEvent" },
			{ "capture_spawn_10", "CameraEvent.CaptureStartEvent" }, { "capture_spawn_11", "CameraEvent.CaptureStartEvent" } };
		void Fire(string name)
		{
			if (!ClipEvents.TryGetValue(name, out string e)) return;
			string[] cm = e.Split('.');
			System.Type type = System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(cm[0])).FirstOrDefault(t => t != null);
			if (type != null && gameObject.GetComponent(type) is MonoBehaviour mb) mb.StartCoroutine(Send(mb, cm[1]));
		}
		static IEnumerator Send(MonoBehaviour mb, string method)
		{
			yield return null;
			Engine.Call(mb, method);
		}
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
