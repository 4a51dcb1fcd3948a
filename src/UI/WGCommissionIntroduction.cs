/*
 * Introduction of a commission: type, name, description, deadline, the consignor's head and name,
 * schedule, pick-up condition and the evaluation rewards (one text each, the unused ones hidden).
 * A null info hides the widget.
 */
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// Fills the commission introduction from its info when there is one. Every text and image slot
    /// is null-checked except the reward slots.
    /// </summary>
    public class WGCommissionIntroduction : UIWidget
    {
        [SerializeField] private WGText commissionType;

        [SerializeField] private WGText commissionName;

        [SerializeField] private WGText description;

        [SerializeField] private WGText deadLine;

        [SerializeField] private WGImage consignorHead;

        [SerializeField] private WGText consignorName;

        [SerializeField] private WGText schedule;

        [SerializeField] private WGText pickUpConditionDescription;

        [SerializeField] private WGText[] evaluationReward = new WGText[0];

        public void UpdateWidget(CommissionIntroductionInfo commissionIntroductionInfo)
        {
            if (commissionIntroductionInfo != null)
            {
                if (commissionType != null) commissionType.Text = commissionIntroductionInfo.CommissionType;
                if (commissionName != null) commissionName.Text = commissionIntroductionInfo.CommissionName;
                if (description != null) description.Text = commissionIntroductionInfo.Description;
                if (deadLine != null) deadLine.Text = commissionIntroductionInfo.DeadLine;
                if (consignorHead != null) consignorHead.Sprite = commissionIntroductionInfo.ConsignorHead;
                if (consignorName != null) consignorName.Text = commissionIntroductionInfo.ConsignorName;
                if (schedule != null) schedule.Text = commissionIntroductionInfo.Schedule;
                if (pickUpConditionDescription != null) pickUpConditionDescription.Text = commissionIntroductionInfo.PickUpConditionDescription;
                var rewards = commissionIntroductionInfo.EvaluationReward;
                // Reward slots beyond the info's rewards are hidden. With 3 slots and 2 rewards,
                // slots 0 and 1 show and slot 2 hides. A null reward array hides them all.
                for (int i = 0; i < evaluationReward.Length; i++)
                {
                    if (rewards != null && i < rewards.Length)
                    {
                        evaluationReward[i].Text = rewards[i];
                        evaluationReward[i].Show();
                    }
                    else
                        evaluationReward[i].Hide();
                }

                // The widget is shown only after every slot is filled, so it never appears half
                // updated.
                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
