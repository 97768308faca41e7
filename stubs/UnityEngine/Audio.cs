// Stand-in for UnityEngine audio (AudioClip, AudioSource, AudioListener): headless, plays silently on the stand-in clock.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples;
		public int channels = 1;
		public int frequency = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>
		/// The stream flag is ignored and the clip holds no sample data.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name; c.samples = lengthSamples; c.channels = channels; c.frequency = frequency;
			return c;
		}
	}

	// a clip plays for its length (a looping one until stopped); nothing is heard
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		bool m_playing;
		float m_start, m_oneShotEnd = -1f;

		float Speed { get { return pitch == 0f ? 1f : Math.Abs(pitch); } }

		public bool isPlaying
		{
			get
			{
				if (m_oneShotEnd >= 0f && Time.time < m_oneShotEnd) return true;
				if (!m_playing) return false;
				if (loop) return true;
				if (clip == null || (Time.time - m_start) * Speed >= clip.length) m_playing = false;
				return m_playing;
			}
		}

		public void Play() { m_playing = true; m_start = Time.time; }
		public void Stop() { m_playing = false; m_oneShotEnd = -1f; }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null) return;
			m_oneShotEnd = Math.Max(m_oneShotEnd, Time.time + c.length / Speed);
		}
	}

	public class AudioListener : Behaviour { }
}
