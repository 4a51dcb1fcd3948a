/*
 * Display values for one commission: type, name, description, deadline, consignor portrait and
 * name, schedule, pickup condition and evaluation rewards.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class CommissionIntroductionInfo
    {
        public string CommissionType;
        public string CommissionName;
        public string Description;
        public string DeadLine;
        public Sprite ConsignorHead;
        public string ConsignorName;
        public string Schedule;
        public string PickUpConditionDescription;
        public string[] EvaluationReward;
    }
}
