// Stand-in for the Socket.IO client for Unity (SocketIO.SocketIOComponent): no game server; every Emit goes to the host, server events come from Receive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocketIO
{
	public class SocketIOComponent : MonoBehaviour
	{
		// Host hooks: every Emit is handed to OnEmit (event name, JSON text) and kept in Emitted.
		public static Action<string, string> OnEmit;
		public static readonly List<SocketIOEvent> Emitted = new List<SocketIOEvent>();

		readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		readonly List<SocketIOEvent> pending = new List<SocketIOEvent>();

		// Connecting: the real socket raises open and connect once it reaches the server.
		void Start() { pending.Add(new SocketIOEvent("open", null)); pending.Add(new SocketIOEvent("connect", null)); }

		void Update()
		{
			SocketIOEvent[] ready = pending.ToArray();
			pending.Clear();
			foreach (SocketIOEvent e in ready)
				if (handlers.TryGetValue(e.name, out List<Action<SocketIOEvent>> list))
					foreach (Action<SocketIOEvent> h in list.ToArray()) h(e);
		}

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			if (!handlers.ContainsKey(ev)) handlers[ev] = new List<Action<SocketIOEvent>>();
			handlers[ev].Add(callback);
		}

		public void Emit(string ev, JSONObject data)
		{
			Emitted.Add(new SocketIOEvent(ev, data));
			if (OnEmit != null) OnEmit(ev, data.ToString());
		}

		// A server event: the JSON text (empty: no data) is parsed now, its handlers run on the next frame.
		public void Receive(string ev, string json) { pending.Add(new SocketIOEvent(ev, string.IsNullOrEmpty(json) ? null : new JSONObject(json))); }
	}
}
