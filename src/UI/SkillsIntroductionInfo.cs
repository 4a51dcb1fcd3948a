/*
 * Values the view shows for one skill: icon, name, Hurt, Range, Area, CD, RequestMP, and its
 * effect and general descriptions.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class SkillsIntroductionInfo
    {
        public Sprite Icon;
        public string Name;
        public string Hurt;
        public string Range;
        public string Area;
        public string CD;
        public int RequestMP;
        public string EffectDescription;
        public string Description;
    }
}
