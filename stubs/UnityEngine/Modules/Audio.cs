// Stand-in for Unity's audio components and mixer (Unity engine, UnityEngine.Audio): sources keep their settings and report playing for the clip's length; no sound is made.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip() { }
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[System.NonSerialized] float playStart, playEnd = float.NegativeInfinity;
		[System.NonSerialized] float startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying => Time.time < playEnd;

		// The position in the clip: where it was set, moved on by the time played since.
		public float time
		{
			get
			{
				if (!isPlaying || Time.time < playStart) return startTime;
				float t = startTime + Time.time - playStart;
				float len = clip != null ? clip.length : 0f;
				return len > 0f ? (loop ? t % len : Mathf.Min(t, len)) : 0f;
			}
			set { startTime = value; if (isPlaying) playStart = Time.time; }
		}

		public void Play() => PlayDelayed(0f);

		public void PlayDelayed(float delay)
		{
			playStart = Time.time + delay;
			float len = clip != null ? clip.length : 0f;
			playEnd = loop ? float.PositiveInfinity : playStart + Mathf.Max(0f, len - startTime);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			float end = Time.time + (clip != null ? clip.length : 0f);
			if (end > playEnd) playEnd = end;
		}

		public void Stop()
		{
			playEnd = float.NegativeInfinity;
			startTime = 0f;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}

namespace UnityEngine.Audio
{
	// A blank mixer: each group or snapshot asked for by name is made once and kept.
	public class AudioMixer : Object
	{
		readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();
		readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

		public AudioMixer() { }

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			if (!groups.TryGetValue(subPath, out var group))
				groups[subPath] = group = new AudioMixerGroup { name = subPath, audioMixer = this };
			return new[] { group };
		}

		public AudioMixerSnapshot FindSnapshot(string name)
		{
			if (!snapshots.TryGetValue(name, out var snapshot))
				snapshots[name] = snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
			return snapshot;
		}

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}
}
