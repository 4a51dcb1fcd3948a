/*
 * Data carrier for the icon and texts that WGMixedStudyIntroduction displays.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class MixedStudyIntroductionInfo
    {
        public Sprite Icon;
        public string Name;
        public string ReadEffect;
        public string Description;
    }
}
