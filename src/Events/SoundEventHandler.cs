/*
 * Carries sound playback settings: the path, parent object, delay, 3D flag and volume. The handler
 * passes each routed event as-is to Game.MusicPlayer.PlaySound.
 */
using Fenratro.Resource;
using UnityEngine;

namespace Fenratro.Events
{
	/// <summary>
	/// 音效事件參數
	/// </summary>
	public class SoundEventArgs : System.EventArgs
	{
		public string SoundPath { get; set; }

		public GameObject Parent { get; set; }

		public float Delay { get; set; }

		public bool Is3D { get; set; }

		public float SoundVolume { get; set; }
	}

	/// <summary>
	/// 音效事件處理
	/// </summary>
	public class SoundEventHandler : GlobalEventHandler<SoundEventArgs>
	{
		private IResourceProvider resource;
		public SoundEventHandler(EventRouter router, IResourceProvider resource) : base(router)
		{
			this.resource = resource;
		}

		public override void OnEvent(SoundEventArgs e)
		{
			Game.MusicPlayer.PlaySound(e);
		}
	}
}
