/*
 * A scene's day/night and weather set-up: SetEnvironment shows the objects of the given time and
 * weather (lights, skies, rain) and hides those of the others.
 */
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.Components
{
    public class GameEnvironmentSetting : MonoBehaviour
    {
        public GameObject[] day = new GameObject[0];
        public GameObject[] night = new GameObject[0];
        public GameObject[] sunny = new GameObject[0];
        public GameObject[] rainy = new GameObject[0];

        public void SetEnvironment(TimeType time, WeatherType weather)
        {
            SetActive(day, time == TimeType.Day);
            SetActive(night, time == TimeType.Night);
            SetActive(sunny, weather == WeatherType.Sunny);
            SetActive(rainy, weather == WeatherType.Rainy);
        }

        private static void SetActive(GameObject[] objects, bool active)
        {
            foreach (GameObject go in objects)
            {
                if (go != null) go.SetActive(active);
            }
        }
    }
}
