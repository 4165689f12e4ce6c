// Stands in for the Unity engine: audio as plain state. A source plays from Play until Stop, or until
// its clip's length has passed in simulated time (unless it loops). Nothing is heard.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float startTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }

		public void Play() { playing = clip != null; startTime = Time.time; }

		public void Stop() { playing = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}
