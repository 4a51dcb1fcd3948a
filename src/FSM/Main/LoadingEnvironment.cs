/*
 * After the frame ends, applies the round's current time and weather to every
 * GameEnvironmentSetting found in the loaded scenes. Finding none logs an error but still reports
 * finished.
 */
using System.Collections;
using UnityEngine;

using Fenratro.Data;
using Fenratro.Manager;
using Fenratro.Components;

namespace Fenratro.FSM.Main
{
    class LoadingEnvironment : LoadingItem
    {
		string sceneName;
		public LoadingEnvironment(float weights, string sceneName) : base(weights)
        {
			this.sceneName = sceneName;
		}

		public override IEnumerator StartLoading()
        {
			yield return new WaitForEndOfFrame();
            RoundManager round = Game.GameData.Round;

            GameEnvironmentSetting[] objects = Object.FindObjectsOfType<GameEnvironmentSetting>();

            if (objects.Length == 0)
                Logger.Log("環境設定沒找到", Logger.LogLevel.ERROR);
            for (int i = 0; i < objects.Length; i++)
            {
                var obj = objects[i];
                // Both values are cast straight to TimeType and WeatherType, so the round's
                // numbering must match the enum order.
                TimeType time = (TimeType)round.CurrentTime;
                WeatherType weather = (WeatherType)round.CurrentWeather;
                obj.SetEnvironment(time, weather);
            }
			yield return null;
			OnLoadingFinish?.Invoke();
        }
    }
}
