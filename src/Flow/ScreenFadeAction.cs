/*
 * Fades the screen in or out through the UIBlackScreen view, completing the node from the view's
 * callback.
 */
using Newtonsoft.Json;
using UnityEngine;
using Fenratro.UI;
namespace Fenratro.Flow {
/// <summary> 動作/鏡頭/畫面淡出或淡入 </summary>
[Description("動作/鏡頭/畫面淡出或淡入")]
[MenuOrder(2105)]
public class ScreenFadeAction : RunnableAction{

	/// <summary> 淡入或淡出(打勾 = 淡入，沒打勾 = 淡出)</summary>
	[InputField("淡入或淡出(打勾 = 淡入，沒打勾 = 淡出)", true)]
	public bool isFadeIn;

	/// <summary> 持續時間(秒)</summary>
	[InputField("持續時間", true)]
	public float duration;

	[JsonIgnore]
	private UIBlackScreen blackScreen;

	public override bool GetValue() {

		if (!Application.isPlaying)
			return false;

		blackScreen = Game.UI.Open<UIBlackScreen>();
		// Without a view the node completes at once and returns true, so Start does not complete
		// it a second time.
		if( blackScreen == null){
			OnComplete();
			return true;
		}		
		blackScreen.DoFade(isFadeIn, duration, OnComplete);
		return true;
	}

	public override void Start() {
		if (!GetValue()) {
			OnComplete();
		}
	}

	public override void Stop() {
		// blackScreen is set only by GetValue, so Stop, Pause and Resume need Start to have run
		// first.
		blackScreen.Stop();
	}

	public override void Pause() {
		blackScreen.Pause();
	}

	public override void Resume() {
		blackScreen.Resume();
	}

	public override void OnComplete() {
		base.OnComplete();
	}

	public override string ToString() {
		string fadeWay = isFadeIn ? "淡入" : "淡出";
		return $"{duration}秒, {fadeWay}";
	}
}
}
