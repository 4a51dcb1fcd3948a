/*
 * Opens the title UI on entry and closes it on exit. When the UI reports it has finished, the
 * state sends FINISHED with the language-specific title movie name and the title UI.
 */
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.FSM.Main
{
	public class Title : MainState
	{
		const string title_movie = "Title_{0}.mp4";

		UITitle title;

		protected override void OnEnable()
		{
			title = UI.Open<UITitle>();
			// If the UI fails to open, no finish callback is attached and nothing here sends
			// FINISHED.
			if (title == null)
				return;
			title.OnFinish = OnFinish;
			title.Show();
		}

		protected override void OnDisable()
		{
			if (title == null)
				return;
			title.OnFinish = null;
			title.Close();
		}

		/// <summary>
		/// 影片播完執行完成通知
		/// </summary>
		void OnFinish()
		{
			// The file name takes the language setting; for a language value L, it is
			// "Title_L.mp4".
			string filePath = string.Format(title_movie, GameConfig.Language);
			MovieEventArgs args = new MovieEventArgs { MovieID = filePath, UITitle = title };
			SendEvent(GameStateMachine.FINISHED, args);
		}

	}

	public class MovieEventArgs : System.EventArgs
	{
		public string MovieID { get; set; }

		public UITitle UITitle { get; set; }

		public MovieEventArgs() { }
	}
}
