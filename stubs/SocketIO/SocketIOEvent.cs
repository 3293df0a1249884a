// Stand-in for the Socket.IO client for Unity (SocketIO.SocketIOEvent): an event's name and its JSON data.
namespace SocketIO
{
	public class SocketIOEvent
	{
		public string name;
		public JSONObject data;

		public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
	}
}
