using UnityEngine;

namespace Fenratro.UI
{
    public class EvaluationInfo
    {
        public string Title;
        /// <summary>
        /// 每個評價點: (描述, 通過與否的圖示).
        /// </summary>
        public (string, Sprite)[] EvalustionPoint;
        /// <summary>
        /// 每個評價等級的獎勵: (圖示, 名稱與數量).
        /// </summary>
        public (Sprite, string)[] EvalustionReward;
        public Sprite Level;
        public Sprite LevelLightong;
    }
}
