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
		[System.NonSerialized] bool preparing;

		public string url { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Video3DLayout targetCamera3DLayout { get; set; }
		public bool isLooping { get; set; }
		[field: System.NonSerialized] public bool isPlaying { get; private set; }
		[field: System.NonSerialized] public bool isPrepared { get; private set; }

		public event EventHandler loopPointReached;
		public event EventHandler prepareCompleted;

		public void Prepare()
		{
			if (isPrepared || preparing) return;
			preparing = true;
			if (!running.Contains(this)) running.Add(this);
		}

		public void Play()
		{
			if (isPlaying) return;
			isPrepared = true;
			isPlaying = true;
			end = Time.time + Length;
			if (!running.Contains(this)) running.Add(this);
		}

		public void Stop()
		{
			isPlaying = false;
			preparing = false;
			isPrepared = false;
			running.Remove(this);
		}

		// Called once a frame by the frame loop: finishes preparing, and ends (or loops) a video whose time is up.
		internal static void UpdateAll()
		{
			foreach (var player in running.ToArray())
			{
				if (!player) { running.Remove(player); continue; }
				if (player.preparing)
				{
					player.preparing = false;
					player.isPrepared = true;
					player.prepareCompleted?.Invoke(player);
				}
				if (player.isPlaying && Time.time >= player.end)
				{
					if (player.isLooping) player.end += Length;
					else { player.isPlaying = false; running.Remove(player); }
					player.loopPointReached?.Invoke(player);
				}
				else if (!player.isPlaying && !player.preparing) running.Remove(player);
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
