/*
 * Data carrier for the icon and texts that WGMantraIntroduction displays.
 */
using UnityEngine;

namespace Fenratro.UI
{

    public class MantraIntroductionInfo
    {
        public Sprite Icon;
        public string Name;
        public string RunEffect;
        public string PracticeEffect;
        public string Description;
    }
}
