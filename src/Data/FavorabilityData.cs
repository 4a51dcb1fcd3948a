/*
 * Tracks a character's affection rank, from 1 up to a maximum of 7, together with its experience,
 * and turns each rank gain into a reward. Experience only accumulates through AddExp. Callers
 * check CanRankUp and then call RankUp with the character id. RankUp spends the threshold, raises
 * the level and runs OnRankUp, which grants the reward row and upgrades that character's
 * properties. Reward and description ids are built from characters two to five of the character id
 * plus the rank.
 */
using UnityEngine;
using Fenratro.Flow;
using Fenratro.Utility;
using Newtonsoft.Json;
using MessagePack;

namespace Fenratro.Data
{
    public class FavorabilityData : Upgradeable
    {
        [IgnoreMember]
        [JsonIgnore]
        public IDataProvider Data => Game.Data;

        public bool IsLover = false;

        const string rank_id = "rankprz{0}_{1}";

        public FavorabilityData()
        {
            MaxLevel = 7;
            Level = 1;
            Exp = 0;
        }

        /// <summary>
        /// Experience thresholds per level. Level 7 and anything outside 0–6 return 0.
        /// </summary>
        public override int GetMaxExpByLevel(int level)
        {
            switch (level)
            {
                case 0: return 0;
                case 1: return 15;
                case 2: return 20;
                case 3: return 30;
                case 4: return 35;
                case 5: return 40;
                case 6: return 50;
                default: return 0;
            }
        }

        /// <summary>
        /// No level check happens here; surplus experience waits until RankUp is called.
        /// </summary>
        public override void AddExp(int count)
        {
            Exp += count;
        }

        public bool CanRankUp()
        {
            return Exp >= MaxExp;
        }

        /// <summary>
        /// 好感度升級
        /// </summary>
        public bool RankUp(string _id)
        {
            if (Exp < MaxExp)
                return false;

            if (Exp >= MaxExp)
            {
                // Surplus carries over: with MaxExp 15 and Exp 18, Exp becomes 3 and the level
                // rises by one. Only one level is gained per call.
                Exp -= MaxExp;
                ++Level;
                OnRankUp(_level, _id);
                return true;
            }
            return false;
        }

        public void OnRankUp(int _level, string _id)
        {
            // For the id in0102, Substring(2,4) gives 0102, so rank 3 builds rankprz0102_3. Ids
            // shorter than six characters throw here.
            string id = _id.Substring(2,4);
            string rewardid = string.Format(rank_id, id, _level.ToString());
            RewardAction reward = new RewardAction()
            {
                Rewardid = rewardid
            };
            reward.GetValue();
            Game.GameData.Character[_id].UpgradeProperty(true);
        }

        public string GetFavorabilityByRank(string _id, int _rank)
        {
            string favorabilityid = "";
            string id = _id.Substring(2, 4);
            //如果是戀人而且好感到7的話要取稱號ID
            if (IsLover && _rank == 7)
            {
                favorabilityid = string.Format(rank_id, id, "sp");
            }
            else
            {
                favorabilityid = string.Format(rank_id, id, _rank.ToString());
            }

            if (favorabilityid.IsNullOrEmpty())
                return "";
            Favorability favorability = Data.Get<Favorability>(favorabilityid);
            if (favorability == null)
                return "";
            // Returns an empty string when no Favorability row exists for the built id.
            return favorability.Description;
        }
    }
}
