// Stands in for the engine (Unity): audio — AudioClip and AudioSource. No sound is made: a source keeps its settings and plays for its clip's length (or until stopped, when looping).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		// The way to make a clip here (there are no sound assets): only its length is kept.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartedAt;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float minDistance = 1f;

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null) return false;
				if (!loop && Time.time - m_StartedAt >= clip.length) m_Playing = false;
				return m_Playing;
			}
		}

		public void Play() { m_Playing = clip != null; m_StartedAt = Time.time; }
		public void Stop() { m_Playing = false; }
	}
}
