using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace Fenratro.UI
{
    /// <summary>
    /// 角色紀錄
    /// </summary>
    public class RegistrationInfo
    {
        /// <summary>
        /// 性別
        /// </summary>
        public Gender Gender;
        /// <summary>
        /// 頭像
        /// </summary>
        public string Protrait;
        /// <summary>
        /// 姓氏
        /// </summary>
        public string SurName;
        /// <summary>
        /// 名字
        /// </summary>
        public string Name;
        /// <summary>
        /// 雙天腰頭像
        /// </summary>
        public Sprite[] HeadSprites = new Sprite[6];
        /// <summary>
        /// 半身立繪
        /// </summary>
        public Sprite HalfProtrait;
        /// <summary>
        /// 四圍
        /// </summary>
        public FourAttributesInfo FourAttributes;
        /// <summary>
        /// 主要特性
        /// </summary>
        public TraitUIInfo traitInfo;
    }

    /// <summary>
    /// 隨機四圍
    /// </summary>
    public class RandomFourAttributes
    {
        public CharacterUpgradableProperty Property;
        public int Value;
    }
}
