using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does and drives it with its commands.
public static class Game
{
	public static StringWriter Start(int frames = 600)
	{
		StringWriter output = new StringWriter();
		Host.Out = output;
		// A new device each time: no saved settings.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		Host.Start();
		Host.Frames(frames);
		return output;
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Command(c);
	}

	public static string Label(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

	public static string LastEmit() { return SocketIO.SocketIOComponent.Emitted.Last().data.ToString(); }
}
