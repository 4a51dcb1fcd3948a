/*
 * Holds the texts and category sprite that WGPropsIntroduction.UpdateWidget shows for one item.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class PropsIntroductionInfo
    {
        public string PropsName;
        public Sprite PropsCategory;
        public string Description;
        public string EffectDescription;
        public string ConditionDescription;
    }
}
