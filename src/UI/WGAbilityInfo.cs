/*
 * Builds tooltip rows for a battle skill, buff, mantra or item and passes them to the WGTip it
 * holds. Each ShowTip overload clears the shared infos list, adds a name title, any detail rows
 * and an effect description, then shows the whole list. Labels come from the StringTable by id.
 * For buffs, every attribute category that has data is walked value by value, and each nonzero
 * value becomes a row whose label key is built from the enum member name. SetUnit has to be called
 * before a skill tip, because predicted damage is read from that unit.
 */
using Fenratro.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGAbilityInfo : UIWidget
    {
        /// <summary>
        /// Renders the TipInfo rows built here. ShowTip(List&lt;TipInfo&gt;) hands lists to it
        /// unchanged.
        /// </summary>
        [SerializeField]
        private WGTip ability_tip;

        //需求
        private const string requestId = "SecondaryInterface1401";   
        //攻擊
        private const string attackId = "SecondaryInterface1402";
        //範圍
        private const string rangeId = "SecondaryInterface1403";
        //區域
        private const string areaId = "SecondaryInterface1404";
        //最大冷卻
        private const string maxcdId = "SecondaryInterface1405";
        //效果
        private const string effectId = "SecondaryInterface1406";

        private const string ringId = "SecondaryInterface0701";
        private const string lineId = "SecondaryInterface0702";
        private const string lineGroupId = "SecondaryInterface0708";
        private const string fanId = "SecondaryInterface0703";
        private const string ringGroupId = "SecondaryInterface0704";
        private const string ringAOEId = "SecondaryInterface0705";
        private const string selfId = "SecondaryInterface0706";

        private const string levelId = "Level_{0:00}";

        /// <summary>
        /// Stays null until SetUnit is called. Only the skill tooltip reads it.
        /// </summary>
        private Battle.WuxiaUnit unit = null;
        public void SetUnit(Battle.WuxiaUnit unit)
        {
            this.unit = unit;
        }
        public void ShowTip(SkillData skill)
        {
            // Returns before activating the object, so a null skill or skill item leaves the tip
            // in whatever state it was.
            if (skill == null || skill.Item == null) return;
            gameObject.SetActive(true);

            // infos is shared by all overloads. Clearing it first keeps the previous tip's rows
            // out.
            infos.Clear();
            // Every tip starts with the name as the largest title and an empty value.
            infos.Add(CreateTipInfo(WGTip.TipType.VeryBigTitle, skill.Item.Name, ""));
            
            //需求
            string needs = Data.Get<StringTable>(requestId).Text;
            // This TitleImportantValue row pairs the requirement label with the skill's RequestAP.
            infos.Add(CreateTipInfo(WGTip.TipType.TitleImportantValue, needs, skill.Item.RequestAP.ToString()));

            //攻擊
            string attack = Data.Get<StringTable>(attackId).Text;
            // Damage is a prediction computed from the unit's formula properties and info, not a
            // value stored on the skill.
            string value = skill.GetPredictionDamage(unit.GetFormulaProperty(), unit.info, 0, unit).ToString();
            infos.Add(CreateTipInfo(WGTip.TipType.TitleValue, attack, value));
            //範圍
            string rang = Data.Get<StringTable>(rangeId).Text;
            string rangValue = string.Empty;
            // Both ends at zero means the skill targets the user and shows the self text.
            // Otherwise MinRange 1 and MaxRange 3 show as "1 - 3".
            if (skill.Item.MinRange == 0 && skill.Item.MaxRange == 0)
            {
                rangValue = Data.Get<StringTable>(selfId).Text;
            }
            else
            {
                rangValue = skill.Item.MinRange + " - " + skill.Item.MaxRange;
            }
            infos.Add(CreateTipInfo(WGTip.TipType.TitleValue, rang, rangValue));
            //區域
            string area = string.Empty;
            // Line and LineCharge share one label. A TargetArea not listed leaves area empty, and
            // the row still appears with a blank value.
            switch (skill.Item.TargetArea)
            {
                case TargetArea.LineGroup:
                    area = Data.Get<StringTable>(lineGroupId).Text;
                    break;
                case TargetArea.Line:
                case TargetArea.LineCharge:
                    area = Data.Get<StringTable>(lineId).Text;
                    break;
                case TargetArea.Fan:
                    area = Data.Get<StringTable>(fanId).Text;
                    break;
                case TargetArea.Ring:
                    // A Ring with AOE 2 fills the {0} slot of the ring AOE text with 2. An AOE of
                    // 0 or less uses the plain ring text.
                    if (skill.Item.AOE > 0)
                    {
                        area = Data.Get<StringTable>(ringAOEId).Text;
                        area = string.Format(area, skill.Item.AOE);
                    }
                    else
                    {
                        area = Data.Get<StringTable>(ringId).Text;
                    }
                    break;
                case TargetArea.RingGroup:
                    area = Data.Get<StringTable>(ringGroupId).Text;
                    break;
            }
            string area_title = Data.Get<StringTable>(areaId).Text;
            infos.Add(CreateTipInfo(WGTip.TipType.TitleValue, area_title, area));
            //最大冷卻
            string maxcd = Data.Get<StringTable>(maxcdId).Text;
            // Cooldown comes from skill.MaxCD, not from skill.Item.
            infos.Add(CreateTipInfo(WGTip.TipType.TitleValue, maxcd, skill.MaxCD.ToString()));

            //效果
            string effect = Data.Get<StringTable>(effectId).Text;
            // Effect is a title row, with the description as a separate context row below it.
            infos.Add(CreateTipInfo(WGTip.TipType.Title, effect, ""));
            infos.Add(CreateTipInfo(WGTip.TipType.Context, skill.Item.Description, ""));
            ability_tip.ShowTip(infos);
        }

        /// <summary>
        /// Unlike the skill overload, this overload and the ones after it do not activate the game
        /// object.
        /// </summary>
        public void ShowTip(Battle.BufferInfo info)
        {
            infos.Clear();
            infos.Add(CreateTipInfo(WGTip.TipType.VeryBigTitle, info.Table.Name, ""));
            string effect = Data.Get<StringTable>(effectId).Text;
            infos.Add(CreateTipInfo(WGTip.TipType.Title, effect, ""));
            infos.Add(CreateTipInfo(WGTip.TipType.Context, info.Table.Desc, ""));
            // Runs after the description rows and before ShowTip, because it appends straight into
            // infos.
            CreateBattleAttributesTipinfo(info);
            ability_tip.ShowTip(infos);
        }

        public void ShowTip(MantraData data)
        {
            infos.Clear();
            infos.Add(CreateTipInfo(WGTip.TipType.VeryBigTitle, data.Item.Name, ""));
            string effect = Data.Get<StringTable>(effectId).Text;
            infos.Add(CreateTipInfo(WGTip.TipType.Title, effect, ""));
            // The mantra's text comes from GetRunEffectDescription rather than a stored
            // description field.
            infos.Add(CreateTipInfo(WGTip.TipType.Context, data.GetRunEffectDescription(), ""));
            ability_tip.ShowTip(infos);
        }

        public void ShowTip(Props props)
        {
            infos.Clear();
            infos.Add(CreateTipInfo(WGTip.TipType.VeryBigTitle, props.Name, ""));
            string effect = Data.Get<StringTable>(effectId).Text;
            infos.Add(CreateTipInfo(WGTip.TipType.Title, effect, ""));
            infos.Add(CreateTipInfo(WGTip.TipType.Context, props.Description, ""));
            ability_tip.ShowTip(infos);
        }

        /// <summary>
        /// Shows a list built by the caller as is, without touching infos.
        /// </summary>
        public void ShowTip(List<TipInfo> tipinfos)
        {
            ability_tip.ShowTip(tipinfos);
        }

        /// <summary>
        /// Title-only rows pass an empty value.
        /// </summary>
        public TipInfo CreateTipInfo(WGTip.TipType type, string title, string value)
        {
            return new TipInfo()
            {
                type = type,
                title = title,
                value = value
            };
        }

        /// <summary>
        /// Filled by the ShowTip overloads and the Create*Tipinfo helpers, which add rows to it
        /// rather than return them.
        /// </summary>
        private List<TipInfo> infos = new List<TipInfo>();
        /// <summary>
        /// Only hides the object. infos keeps its rows until the next ShowTip clears it.
        /// </summary>
        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public void CreateBattleAttributesTipinfo(Battle.BufferInfo info)
        {
            // Categories are walked in enum declaration order, so buff rows are grouped in that
            // order. HasData skips categories with nothing set, and types not listed in the switch
            // add no rows.
            foreach (Battle.BattleAttributesType type in Enum.GetValues(typeof(Battle.BattleAttributesType)))
            {
                if(info.BufferAttributes.HasData(type))
                {
                    switch (type)
                    {
                        case Battle.BattleAttributesType.NurturanceProperty:
                            CreateNurturancePropertyTipinfo(info);
                            break;
                        case Battle.BattleAttributesType.BattleProperty:
                            CreateBattlePropertyTipinfo(info);
                            break;
                        case Battle.BattleAttributesType.PositiveState:
                            CreatePositiveStateTipinfo(info);
                            break;
                        case Battle.BattleAttributesType.NegativeState:
                            CreateNegativeStateTipinfo(info);
                            break;
                        case Battle.BattleAttributesType.LiberatedState:
                            CreateLiberatedStateTipinfo(info);
                            break;
                        case Battle.BattleAttributesType.RestrictedState:
                            CreateRestrictedStateTipinfo(info);
                            break;
                    }
                }
            }
        }

        public void CreateNurturancePropertyTipinfo(Battle.BufferInfo info)
        {
            // Every member is read and zero values are skipped, so only the stats the buff changes
            // get a row.
            foreach (Battle.NurturanceProperty prop in Enum.GetValues(typeof(Battle.NurturanceProperty)))
            {
                int value = info.BufferAttributes[prop];
                if (value == 0) continue;
                TipInfo tipInfo = CreateBattleAttributesTipinfo(prop, value);
                if (tipInfo != null)
                    infos.Add(tipInfo);
            }
        }

        public TipInfo CreateBattleAttributesTipinfo(Battle.NurturanceProperty prop,int value)
        {
            string text = string.Empty;;
                // The label key is the prefix plus the member name.
                text = Data.Get<StringTable>("NurturanceProperty_" + prop.ToString()).Text;  

            return CreateTipInfo(WGTip.TipType.TitleImportantValue, text, value.ToString());
        }

        public void CreateBattlePropertyTipinfo(Battle.BufferInfo info)
        {
            foreach (Battle.BattleProperty prop in Enum.GetValues(typeof(Battle.BattleProperty)))
            {
                int value = info.BufferAttributes[prop];
                if (value == 0) continue;
                TipInfo tipInfo = CreateBattleAttributesTipinfo(prop, value);
                if (tipInfo != null)
                    infos.Add(tipInfo);
            }
        }

        public TipInfo CreateBattleAttributesTipinfo(Battle.BattleProperty prop,int value)
        {
            string text = string.Empty;;
            // Plain stats use the Property_ prefix, so Attack reads Property_Attack. Rate stats
            // use BattleProperty_, so Hit_Rate reads BattleProperty_Hit_Rate. Any other member
            // returns null, which the caller's null check drops.
            switch(prop)
            {
                case Battle.BattleProperty.HP:
                case Battle.BattleProperty.Max_HP:
                case Battle.BattleProperty.MP:
                case Battle.BattleProperty.Max_MP:
                case Battle.BattleProperty.Attack:
                case Battle.BattleProperty.Defense:
                case Battle.BattleProperty.Hit:
                case Battle.BattleProperty.Dodge:
                case Battle.BattleProperty.Parry:
                case Battle.BattleProperty.Critical:
                case Battle.BattleProperty.Counter:
                case Battle.BattleProperty.Move:
                case Battle.BattleProperty.Element:
                    text = Data.Get<StringTable>("Property_" + prop.ToString()).Text;
                    break;
                case Battle.BattleProperty.Hit_Rate:
                case Battle.BattleProperty.Dodge_Rate:
                case Battle.BattleProperty.Parry_Rate:
                case Battle.BattleProperty.Critical_Rate:
                case Battle.BattleProperty.Counter_Rate:
                    text = Data.Get<StringTable>("BattleProperty_" + prop.ToString()).Text;
                    break;
                default:
                    return null;
            }
              

            return CreateTipInfo(WGTip.TipType.TitleImportantValue, text, value.ToString());
        }

        public void CreatePositiveStateTipinfo(Battle.BufferInfo info)
        {
            foreach (Battle.BattlePositiveState prop in Enum.GetValues(typeof(Battle.BattlePositiveState)))
            {
                // State values are bytes and are widened to int for the helper.
                byte value = info.BufferAttributes[prop];
                if (value == 0) continue;
                TipInfo tipInfo = CreateBattleAttributesTipinfo(prop, value);
                if (tipInfo != null)
                    infos.Add(tipInfo);
            }
        }

        public TipInfo CreateBattleAttributesTipinfo(Battle.BattlePositiveState prop,int value)
        {
            string text = string.Empty;
            text = Data.Get<StringTable>("BattlePositiveState_" + prop.ToString()).Text;    
            // The value is padded to two digits, so 3 gives Number_03 and 12 gives Number_12. That
            // entry's text fills the {0} slot of the state label.
            string valueId = $"Number_{value :00}";
            string valueText = Data.Get<StringTable>(valueId).Text;

            text = string.Format(text, valueText);
            // The count is part of the title text, so the row has no value column.
            return CreateTipInfo(WGTip.TipType.Title, text, "");
        }

        public void CreateNegativeStateTipinfo(Battle.BufferInfo info)
        {
            foreach (Battle.BattleNegativeState prop in Enum.GetValues(typeof(Battle.BattleNegativeState)))
            {
                byte value = info.BufferAttributes[prop];
                if (value == 0) continue;
                TipInfo tipInfo = CreateBattleAttributesTipinfo(prop, value);
                if (tipInfo != null)
                    infos.Add(tipInfo);
            }
        }

        public TipInfo CreateBattleAttributesTipinfo(Battle.BattleNegativeState prop,int value)
        {
            string text = string.Empty;
            text = Data.Get<StringTable>("BattleNegativeState_" + prop.ToString()).Text;
            string valueId = $"Number_{value :00}";
            string valueText = Data.Get<StringTable>(valueId).Text;

            text = string.Format(text, valueText);
            return CreateTipInfo(WGTip.TipType.Title, text, "");
        }

        public void CreateLiberatedStateTipinfo(Battle.BufferInfo info)
        {
            foreach (Battle.BattleLiberatedState prop in Enum.GetValues(typeof(Battle.BattleLiberatedState)))
            {
                byte value = info.BufferAttributes[prop];
                if (value == 0) continue;
                TipInfo tipInfo = CreateBattleAttributesTipinfo(prop, value);
                if (tipInfo != null)
                    infos.Add(tipInfo);
            }
        }

        /// <summary>
        /// Liberated states show only their label. The value only decides whether the row appears.
        /// </summary>
        public TipInfo CreateBattleAttributesTipinfo(Battle.BattleLiberatedState prop,int value)
        {
            string text = string.Empty;
            text = Data.Get<StringTable>("BattleLiberatedState_" + prop.ToString()).Text; 

            return CreateTipInfo(WGTip.TipType.Title, text, "");
        }

        public void CreateRestrictedStateTipinfo(Battle.BufferInfo info)
        {
            foreach (Battle.BattleRestrictedState prop in Enum.GetValues(typeof(Battle.BattleRestrictedState)))
            {
                byte value = info.BufferAttributes[prop];
                if (value == 0) continue;
                TipInfo tipInfo = CreateBattleAttributesTipinfo(prop, value);
                if (tipInfo != null)
                    infos.Add(tipInfo);
            }
        }

        /// <summary>
        /// Same label-only row as liberated states, so every nonzero value gives the same text.
        /// </summary>
        public TipInfo CreateBattleAttributesTipinfo(Battle.BattleRestrictedState prop,int value)
        {
            string text = string.Empty;
            text = Data.Get<StringTable>("BattleRestrictedState_" + prop.ToString()).Text; 

            return CreateTipInfo(WGTip.TipType.Title, text, "");
        }
    }
}
