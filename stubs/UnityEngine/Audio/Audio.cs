// Stand-in for the Unity engine (UnityEngine): audio sources that keep their state and play time; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }

		/// <summary>Seconds.</summary>
		public float length { get { return frequency > 0 ? samples / (float)frequency : 0; } }

		private AudioClip()
		{
		}

		/// <summary>A silent clip of lengthSamples samples per channel.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		// Every source made, so Advance can find them; destroyed ones are dropped there.
		private static readonly List<AudioSource> sources = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;

		// Play state is not copied by Instantiate.
		[System.NonSerialized]
		private bool playing, paused;
		[System.NonSerialized]
		private float m_time;

		public AudioSource()
		{
			lock (sources) sources.Add(this);
		}

		/// <summary>Seconds into the clip.</summary>
		public float time { get { return m_time; } set { m_time = value; } }

		/// <summary>False while paused.</summary>
		public bool isPlaying { get { return playing && !paused; } }

		/// <summary>Starts the clip from the beginning; without a clip nothing plays.</summary>
		public void Play()
		{
			playing = clip != null;
			paused = false;
			time = 0;
		}

		public void Stop()
		{
			playing = paused = false;
			time = 0;
		}

		public void Pause() { paused = playing; }
		public void UnPause() { paused = false; }

		/// <summary>
		/// Moves every playing source on by dt times its pitch; at the clip's end a looping source
		/// wraps and any other stops. Sources of inactive objects or disabled ones stop.
		/// </summary>
		internal static void Advance(float dt)
		{
			lock (sources)
			{
				sources.RemoveAll(s => !s);
				foreach (AudioSource source in sources)
				{
					if (!source.isPlaying) continue;
					if (!source.enabled || !source.gameObject.activeInHierarchy || source.clip == null)
					{
						source.Stop();
						continue;
					}
					source.time += dt * System.Math.Abs(source.pitch);
					float length = source.clip.length;
					if (source.time < length) continue;
					if (source.loop && length > 0) source.time %= length;
					else source.Stop();
				}
			}
		}
	}
}
