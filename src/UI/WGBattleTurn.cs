/*
 * Turn banner that shows either the player marker or the enemy marker, plays the turn switch
 * sound, and returns a task that completes when CallBack is invoked.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.UI
{
	public class WGBattleTurn : UIWidget
	{
		[SerializeField]
		private GameObject player;
		[SerializeField]
		private GameObject enemy;
		bool isPlayer = false;
		private Action onMoveEnd;

		/// <summary>
		/// Completed once by CallBack and then cleared, so a second CallBack without a new turn
		/// leaves it alone.
		/// </summary>
		private TaskCompletionSource<bool> token;

        public override void Hide()
        {
			player.SetActive(false);
			enemy.SetActive(false);
			base.Hide();
        }

        public Task NextTurnAsync(bool isPlayer)
		{
			// Each call replaces the pending source, so a task from an earlier call that was not
			// yet completed stays pending.
			token = new TaskCompletionSource<bool>();
			Show();
            (isPlayer ? player : enemy).SetActive(true);
            Events.SoundEventArgs sfx = new Events.SoundEventArgs()
            {
                Parent = this.gameObject,
                SoundPath = "Audio/Sound/Battle/BTSE_Turnswitch.wav",
                Delay = 0,
                Is3D = false,
                SoundVolume = 1,
            };
            EventRouter.Send(sfx);
            return token.Task;
		}

		/// <summary>
		/// Completes the task handed out by NextTurnAsync with the result true.
		/// </summary>
		public void CallBack()
		{
			onMoveEnd?.Invoke();

			if (token != null)
			{
				token.SetResult(true);
				token = null;
			}
		}
	}
}
