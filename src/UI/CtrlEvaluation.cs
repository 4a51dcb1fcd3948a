/*
 * Scores an evaluation from the pass results of its points, grants the reward of the level reached
 * and hands an EvaluationInfo to the view, all inside SetEvaluation. GetRewardView builds the icon
 * and text of each level's reward for display, while GiveReward adds only the reached level's
 * reward to the money total or the inventory. PlayMovie runs the cinematic stored by SetMovieId
 * once and then clears it.
 */
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 評價介面的控制器: 依評價點的通過結果算出分數與等級, 發放該等級的獎勵並交給介面顯示;
    /// 介面關閉後播放接續的演出.
    /// </summary>
    public class CtrlEvaluation : CtrlFrom
    {
        private const string moneyId = "Money";
        private const string moneyNameId = "NurturanceProperty_Money";
        private const string pointPassPath = "Image/UI/Evaluation/Evaluation_Pass.png";
        private const string pointFailPath = "Image/UI/Evaluation/Evaluation_Fail.png";
        private const string levelPath = "Image/UI/Evaluation/Evaluation_Level{0}.png";
        private const string levelLightingPath = "Image/UI/Evaluation/Evaluation_Level{0}_Lighting.png";

        private UIEvaluation view;

        /// <summary>
        /// Null or empty means PlayMovie does nothing.
        /// </summary>
        private string movieId;

        public CtrlEvaluation(UIEvaluation view) => this.view = view;

        public void SetMovieId(string movieId) => this.movieId = movieId;

        /// <summary>
        /// 通過的評價點分數加總: 滿分為特, 過半為上, 其餘為中.
        /// </summary>
        public void SetEvaluation(string id, bool[] results)
        {
            Evaluation evaluation = Data.Get<Evaluation>(id);
            if (evaluation == null)
            {
                Debug.LogError($"找不到評價: {id}");
                return;
            }

            var points = EnumCacheFor<EvaluationPoint>.Members;
            var info = new EvaluationInfo();
            info.Title = evaluation.Name;
            info.EvalustionPoint = new (string, Sprite)[points.Count];
            int score = 0, maxScore = 0;
            for (int i = 0; i < points.Count; i++)
            {
                EvaluationPointInfo point = evaluation.EvaluationPointInfo?[points[i].value];
                // Results are matched to points by position in the member list; a missing or short
                // array counts those points as failed, and a point without info adds 0 to both
                // totals.
                bool pass = results != null && i < results.Length && results[i];
                int value = point?.Value ?? 0;
                maxScore += value;
                if (pass) score += value;
                info.EvalustionPoint[i] = (point?.Description, Resource.Load<Sprite>(pass ? pointPassPath : pointFailPath));
            }

            EvaluationLevel level = EvaluationLevel.Medium;
            // Example: point values 10, 20, 30 give maxScore 60; passing 10 and 20 scores 30, and
            // 30*2 >= 60 gives Top, while passing only 10 stays Medium; maxScore 0 is always
            // Medium.
            if (maxScore > 0 && score >= maxScore) level = EvaluationLevel.Special;
            else if (maxScore > 0 && score * 2 >= maxScore) level = EvaluationLevel.Top;

            var levels = EnumCacheFor<EvaluationLevel>.Members;
            info.EvalustionReward = new (Sprite, string)[levels.Count];
            for (int i = 0; i < levels.Count; i++)
            {
                EvaluationReward reward = evaluation.EvaluationReward?[levels[i].value];
                info.EvalustionReward[i] = GetRewardView(reward);
            }
            // Every level's reward is shown, but only the reached level's reward is granted.
            GiveReward(evaluation.EvaluationReward?[level]);

            info.Level = Resource.Load<Sprite>(string.Format(levelPath, (int)level));
            info.LevelLightong = Resource.Load<Sprite>(string.Format(levelLightingPath, (int)level));
            view.UpdateEvaluation(info);
        }

        private (Sprite, string) GetRewardView(EvaluationReward reward)
        {
            if (reward == null || reward.Id.IsNullOrEmpty()) return (null, string.Empty);
            // Money is handled before the Props lookup and takes its icon and name from its own
            // ids.
            if (reward.Id == moneyId)
                return (Resource.Load<Sprite>(string.Format(GameConfig.IconPath, moneyId)), $"{Data.Get<StringTable>(moneyNameId)?.Text}  {reward.Count}");
            Props props = Data.Get<Props>(reward.Id);
            if (props == null) return (null, string.Empty);
            return (Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory)), $"{props.Name}  {reward.Count}");
        }

        private void GiveReward(EvaluationReward reward)
        {
            // Non-positive counts are skipped, and an id that is neither money nor a known Props
            // is dropped.
            if (reward == null || reward.Id.IsNullOrEmpty() || reward.Count <= 0) return;
            if (reward.Id == moneyId)
                GameData.Money += reward.Count;
            else if (Data.Get<Props>(reward.Id) != null)
                GameData.Inventory.Add(reward.Id, reward.Count);
        }

        public void PlayMovie()
        {
            if (movieId.IsNullOrEmpty()) return;
            new RunCinematicAction { cinematicId = movieId }.GetValue();
            // Clearing the id makes each SetMovieId play at most once.
            movieId = null;
        }
    }
}
