// Stand-in for Unity's VideoPlayer (UnityEngine.Video) and PlayableDirector (UnityEngine.Playables): a video is a blank placeholder that plays for one second of game time and then reaches its end.
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public enum Video3DLayout { No3D, SideBySide3D, OverUnder3D }

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		// Length of every placeholder video, in seconds of Time.time.
		const float Length = 1f;
		static readonly List<VideoPlayer> running = new List<VideoPlayer>();

		[System.NonSerialized] float end;
		[System.NonSerialized] bool playing;

		public string url { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Video3DLayout targetCamera3DLayout { get; set; }

		public event EventHandler loopPointReached;

		public void Play()
		{
			if (playing) return;
			playing = true;
			end = Time.time + Length;
			running.Add(this);
		}

		public void Stop()
		{
			playing = false;
			running.Remove(this);
		}

		// Called once a frame by the frame loop: ends a video whose time is up.
		internal static void UpdateAll()
		{
			foreach (var player in running.ToArray())
			{
				if (!player) { running.Remove(player); continue; }
				if (Time.time >= player.end)
				{
					player.Stop();
					player.loopPointReached?.Invoke(player);
				}
			}
		}
	}
}

namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour
	{
	}
}
