// Stand-in for the Unity engine (UnityEngine): audio; values kept, nothing played.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, pitch = 1f, time;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0; }
	}

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}
}
