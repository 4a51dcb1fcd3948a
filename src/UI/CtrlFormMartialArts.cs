/*
 * Builds the text shown in the martial arts panel. It turns a selected skill or mantra into a
 * plain info object, looks up labels in the string table, and hands that object to the view; the
 * view gets null when nothing is selected. For skills, mapping.InfoId picks the entry in
 * GameData.Character whose damage prediction is shown.
 */
using Fenratro.Data;

namespace Fenratro.UI
{
    public class CtrlFormMartialArts : CtrlFrom
    {
        const string ringId = "SecondaryInterface0701";
        const string lineId = "SecondaryInterface0702";
        const string fanId = "SecondaryInterface0703";
        const string ringGroupId = "SecondaryInterface0704";
        const string ringAOEId = "SecondaryInterface0705";
        const string selfId = "SecondaryInterface0706";
        const string lineGroupId = "SecondaryInterface0708";
        /// <summary>
        /// Key format for level labels; LevelToString(3) builds "Level_03" and returns the text of
        /// that entry.
        /// </summary>
        const string levelId = "Level_{0:00}";

        protected UIFormMartialArts UIFormMartialArts;
        protected CharacterMapping mapping;

        public CtrlFormMartialArts(UIFormMartialArts view) => this.UIFormMartialArts = view;

        public void UpdateSkillIntroduction(SkillData skill)
        {
            if (skill != null)
            {
                string tmpArea = string.Empty;
                // The area label comes from the skill's target shape. LineCharge shares the Line
                // label, and any other shape leaves the area empty.
                switch (skill.Item.TargetArea)
                {
                    case TargetArea.LineGroup:
                        tmpArea = Data.Get<Data.StringTable>(lineGroupId).Text;
                        break;
                    case TargetArea.Line:
                    case TargetArea.LineCharge:
                        tmpArea = Data.Get<Data.StringTable>(lineId).Text;
                        break;
                    case TargetArea.Fan:
                        tmpArea = Data.Get<Data.StringTable>(fanId).Text;
                        break;
                    case TargetArea.Ring:
                        // A ring with an AOE above zero uses a format string with the AOE value
                        // filled in, so an AOE of 2 puts 2 into the template; otherwise the plain
                        // ring label is used.
                        if (skill.Item.AOE > 0)
                        {
                            tmpArea = Data.Get<Data.StringTable>(ringAOEId).Text;
                            tmpArea = string.Format(tmpArea, skill.Item.AOE);
                        }
                        else
                        {
                            tmpArea = Data.Get<Data.StringTable>(ringId).Text;
                        }
                        break;
                    case TargetArea.RingGroup:
                        tmpArea = Data.Get<Data.StringTable>(ringGroupId).Text;
                        break;
                    default:
                        break;
                }

                var infoCharacter = GameData.Character[mapping.InfoId];
                var info = new SkillsIntroductionInfo();

                info.Name = skill.Item.Name;
                info.Icon = skill.Item.Icon;
                // Damage is a prediction from the mapped character, not a value stored on the
                // skill.
                info.Hurt = infoCharacter.GetPredictionDamage(skill).ToString();
                // A range of 0 to 0 shows the self label. Any other range shows as "min - max",
                // such as "1 - 3".
                if (skill.Item.MinRange == 0 && skill.Item.MaxRange == 0)
                {
                    info.Range = Data.Get<Data.StringTable>(selfId).Text;
                }
                else
                {
                    info.Range = skill.Item.MinRange + " - " + skill.Item.MaxRange;
                }
                info.Area = tmpArea;
                info.CD = skill.MaxCD.ToString();
                info.RequestMP = skill.Item.RequestAP;
                info.EffectDescription = skill.Item.Description;
                info.Description = skill.Item.Description;

                UIFormMartialArts.UpdateSkillIntroduction(info);
            }
            else
            {
                // Null is still forwarded, so the view gets a call even when no skill is selected.
                UIFormMartialArts.UpdateSkillIntroduction(null);
            }
        }

        public void UpdateMantraIntroduction(MantraData mantra)
        {
            if (mantra != null)
            {
                var info = new MantraIntroductionInfo();
                info.Name = mantra.Item.Name;
                info.Icon = mantra.Item.Icon;
                info.RunEffect = mantra.GetRunEffectDescription();
                info.PracticeEffect = mantra.GetPracticeEffectDescription();
                info.Description = mantra.Item.Description;

                UIFormMartialArts.UpdateMantraIntroduction(info);
            }
            else
            {
                UIFormMartialArts.UpdateMantraIntroduction(null);
            }
        }

        protected string LevelToString(int level)
        {
            var id = string.Format(levelId, level);
            return Data.Get<Data.StringTable>(id).Text;
        }
    }
}
