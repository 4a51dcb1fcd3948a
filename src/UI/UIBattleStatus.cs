/*
 * Shows the battle status panel for one unit: portrait, element, names, description, HP and MP,
 * stats with their rate modifiers, movement, active ailments, skills, mantra and equipment.
 * UpdateView fills everything from a WuxiaUnit, keeps that unit and its buffer list for the
 * highlight handlers, and pushes this form onto the input stack. Highlight handlers show a
 * Battle_Status_Tip for the skill, ailment or item under focus, and the unhighlight handlers hide
 * it. Cancel hides the panel, which pops the input that UpdateView pushed.
 */
#region

using Fenratro.Battle;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.UI.Component;
using Fenratro.Utility;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Fenratro.UI
{
    /// <summary>
    /// 面板視窗
    /// </summary>
    public class UIBattleStatus : UIForm
    {
        public WGImage      Protrait;
        public WGImage      Element;
        public WGText       Name;

        public GameObject   NickObj;
        public WGText       NickName;

        public WGText       Introduction;

        public WGFilledMark HP;
        public WGFilledMark MP;

        public WGText Attack;
        public WGText Defense;
        public  WGText Hit;
        public WGText FinalHit;

        public WGText Dodge;
        public WGText FinalDodge;

        public WGText Parry;
        public WGText FinalParry;

        public WGText Crit;
        public WGText FinalCrit;

        public WGText CounterAttack;
        public WGText FinalCounterAttack;

        public WGText Move;

        /// <summary>
        /// A StringTable id whose text is used as the prefix for every final-rate label.
        /// </summary>
        const string finalRateId = "SecondaryInterface1806";

        public WGBufferGroup            BufferGroup;

        public WGSkillBtn[]             Skill_Buttons;
        public WGSkillBtn               Special_Skill_Button;

        public WGPropsIntroduction      Mantra;
        public WGPropsIntroduction      Weapon;
        public WGPropsIntroduction      Cloth;
        public WGPropsIntroduction      Jewelry;

        public Fenratro.Controller.InputSelectable InputSelectable;
        public WGBorder                 SkillBorder;
        // 浮動視窗
        public WGBattleStatusTip        Battle_Status_Tip;

        /// <summary>
        /// 角色資料
        /// </summary>
        private WuxiaUnit unit = null;
        /// <summary>
        /// Filled by UpdateView and read by OnBufferHighlighed to match icons to ailments; it stays
        /// null until the first UpdateView.
        /// </summary>
        private List<BufferInfo> bufferInfos = null;

        /// <summary>
        /// 技能提示開啟狀態
        /// </summary>
        private bool skillTipIsOn = false;

        #region IView

        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Show pushes nothing; the Pop here pairs with the Push at the end of UpdateView.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            Input.Pop(this);
        }

        #endregion

        /// <summary>
        /// Must run before any highlight handler, because those handlers read unit and bufferInfos.
        /// Each call pushes this form onto the input stack again.
        /// </summary>
        public void UpdateView( WuxiaUnit _unit )
        {
            unit = _unit;

            // 頭像
            string protraitPath = string.Format(GameConfig.HalfProtraitPath, _unit.ProtraitId, EmotionType.General.ToString("g"));
            Protrait.Sprite = Game.Resource.Load<Sprite>(protraitPath);

            string elementPath = string.Format(GameConfig.ElementPath, _unit.Element, EmotionType.General.ToString("g"));
            Element.Sprite = Game.Resource.Load<Sprite>(elementPath);

            // 姓名
            Name.Text = _unit.FullName;
            // A null or empty nickname hides the whole nickname row.
            if(_unit.NickName.IsNullOrEmpty() )
            {
                NickObj.SetActive(false);
            }
            else
            {
                NickObj.SetActive(true);
                NickName.Text = _unit.NickName;
            }

            // 簡介
            Introduction.Text = StringTool.Replace(_unit.Description, true);

            // 能力值

            HP.SetValue(_unit.HP, _unit.MaxHP);
            MP.SetValue(_unit.MP, _unit.MaxMP);

            // If the table entry is missing, the prefix is null and string interpolation turns it
            // into nothing, so labels read like "+5%".
            var _attributeTable = Game.Data.Get<StringTable>(finalRateId);
            string str_attributeTable = _attributeTable?.Text;

            // Negative base stats are shown as 0; for example, an Attack of -5 is displayed as
            // "0".
            Attack.Text   = (_unit[BattleProperty.Attack] < 0 ? 0 : _unit[BattleProperty.Attack]).ToString();
            Defense.Text  = ( _unit[BattleProperty.Defense] < 0 ? 0 : _unit[BattleProperty.Defense] ).ToString();

            Hit.Text      = ( _unit[BattleProperty.Hit] < 0 ? 0 : _unit[BattleProperty.Hit] ).ToString();
            int _hitRate  = _unit[BattleProperty.Hit_Rate];
            // A rate of 0 hides its label. A positive rate gets an explicit "+" because int
            // formatting has none, while a negative rate already carries "-". For example, 12
            // becomes prefix + "+12%" and -8 becomes prefix + "-8%". The same pattern repeats for
            // dodge, parry, critical and counter.
            FinalHit.gameObject.SetActive( true );
            if( _hitRate == 0 )
                FinalHit.gameObject.SetActive( false );
            else
                FinalHit.Text = _hitRate > 0 ? $"{str_attributeTable}+{_hitRate}%" : $"{str_attributeTable}{_hitRate}%";

            Dodge.Text    = ( _unit[BattleProperty.Dodge] < 0 ? 0 : _unit[BattleProperty.Dodge] ).ToString();
            int _dodgeRate = _unit[BattleProperty.Dodge_Rate];
            FinalDodge.gameObject.SetActive( true );
            if( _dodgeRate == 0 )
                FinalDodge.gameObject.SetActive( false );
            else
                FinalDodge.Text = _dodgeRate > 0 ? $"{str_attributeTable}+{_dodgeRate}%" : $"{str_attributeTable}{_dodgeRate}%";

            Parry.Text    = ( _unit[BattleProperty.Parry] < 0 ? 0 : _unit[BattleProperty.Parry] ).ToString();
            int _parryRate = _unit[BattleProperty.Parry_Rate];
            FinalParry.gameObject.SetActive( true );
            if( _parryRate == 0 )
                FinalParry.gameObject.SetActive( false );
            else
                FinalParry.Text = _parryRate > 0 ? $"{str_attributeTable}+{_parryRate}%" : $"{str_attributeTable}{_parryRate}%";

            Crit.Text     = ( _unit[BattleProperty.Critical] < 0 ? 0 : _unit[BattleProperty.Critical] ).ToString();
            int _critRate  = _unit[BattleProperty.Critical_Rate];
            FinalCrit.gameObject.SetActive( true );
            if( _critRate == 0 )
                FinalCrit.gameObject.SetActive( false );
            else
                FinalCrit.Text = _critRate > 0 ? $"{str_attributeTable}+{_critRate}%" : $"{str_attributeTable}{_critRate}%";

            CounterAttack.Text      = ( _unit[BattleProperty.Counter] < 0 ? 0 : _unit[BattleProperty.Counter] ).ToString();
            int _counterRate = _unit[BattleProperty.Counter_Rate];
            FinalCounterAttack.gameObject.SetActive( true );
            if( _counterRate == 0 )
                FinalCounterAttack.gameObject.SetActive( false );
            else
                FinalCounterAttack.Text = _counterRate > 0 ? $"{str_attributeTable}+{_counterRate}%" : $"{str_attributeTable}{_counterRate}%";

            // 行動
            Move.Text = _unit[BattleProperty.Move].ToString();

            // 狀態異常
            bufferInfos = _unit.GetBuffers();
            BufferGroup.SetBuffer( bufferInfos );

            // 技能
            set_all_button( _unit );

            // 特質
            PropsIntroductionInfo mantraInfo = new PropsIntroductionInfo();
            // With no mantra, a placeholder icon is loaded from the category path; otherwise the
            // mantra item's own icon is used directly.
            if(_unit.CurrentMantra==null )
            {
                mantraInfo.PropsCategory = this.Resource.Load<Sprite>( string.Format(GameConfig.PropsCategoryPath, "MentalEmpty") );
            }
            else
            {
                mantraInfo.PropsCategory = _unit.CurrentMantra.Item.Icon;
            }
            Mantra.UpdateWidget( mantraInfo );

            // Each equipment slot loads its icon from the category path using the item's
            // PropsCategory as a number, or the "Empty" icon when the slot has no item; the
            // weapon, cloth and jewelry blocks differ only in the slot.
            Props weapon = unit.info.Equip.GetEquip( EquipType.Weapon );
            PropsIntroductionInfo weaponInfo = new PropsIntroductionInfo();
            if( weapon == null )
            {
                weaponInfo.PropsCategory = this.Resource.Load<Sprite>( string.Format(GameConfig.PropsCategoryPath, "Empty") );
            }
            else
            {
                weaponInfo.PropsCategory = this.Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)weapon.PropsCategory ));
            }
            Weapon.UpdateWidget( weaponInfo );

            Props armor = unit.info.Equip.GetEquip( EquipType.Cloth );
            PropsIntroductionInfo clothInfo = new PropsIntroductionInfo();
            if( armor == null )
            {
                clothInfo.PropsCategory = this.Resource.Load<Sprite>( string.Format(GameConfig.PropsCategoryPath, "Empty") );
            }
            else
            {
                clothInfo.PropsCategory = this.Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)armor.PropsCategory));
            }
            Cloth.UpdateWidget( clothInfo );

            Props subarmor = unit.info.Equip.GetEquip( EquipType.Jewelry );
            PropsIntroductionInfo jewelryInfo = new PropsIntroductionInfo();
            if( subarmor == null )
            {
                jewelryInfo.PropsCategory = this.Resource.Load<Sprite>( string.Format(GameConfig.PropsCategoryPath, "Empty") );
            }
            else
            {
                jewelryInfo.PropsCategory = this.Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)subarmor.PropsCategory ));
            }
            Jewelry.UpdateWidget( jewelryInfo );

            Input.Push( this );
            SetInputSelectable( InputSelectable );
            // The first selectable element gets focus, so keyboard or gamepad navigation works
            // right after the panel fills.
            InputSelectable.SetFirstSelected();
        }

        #region 技能按鈕

        /// <summary>
        /// Clears every slot first, so skills from a previously shown unit never remain on the
        /// buttons.
        /// </summary>
        void reset_all_button()
        {
            Special_Skill_Button.SetSkill( null, true );
            for( int i = 0; i < Skill_Buttons.Length; ++i )
            {
                Skill_Buttons[i].SetSkill( null, true );
            }
        }

        void set_all_button( WuxiaUnit _unit )
        {
            reset_all_button();

            // A null unit leaves all buttons cleared.
            if( _unit == null ) return;

            string[]          mySkills     = _unit.EquipSkills;
            CharacterSkillData mySkillData = _unit.LearnedSkills;

            // Equipped slot i goes to Skill_Buttons[i], so Skill_Buttons needs at least as many
            // entries as EquipSkills. Slots that are empty or name a skill the unit has not
            // learned stay cleared.
            for( int i = 0; i < mySkills.Length; ++i )
            {
                if( !mySkills[i].IsNullOrEmpty() && mySkillData.ContainsKey( mySkills[i] ) )
                {
                    SkillData skl = mySkillData[mySkills[i]];
                    Skill_Buttons[i].SetSkill( skl, false );
                }
            }

            if( !_unit.SpecialSkill.IsNullOrEmpty() && mySkillData.ContainsKey( _unit.SpecialSkill ) )
            {
                SkillData skl = mySkillData[_unit.SpecialSkill];
                Special_Skill_Button.SetSkill( skl, false );
            }
        }

        /// <summary>
        /// Indexes 0 to 3 are regular skill buttons and anything higher is the special skill; for
        /// example, 2 reads Skill_Buttons[2] and 4 reads Special_Skill_Button. An empty button
        /// hides the tip.
        /// </summary>
        public void OnSkillHighlighed( int _idx )
        {
            OnPropsUnHighlighed();

            if( _idx < 4 )
            {
                SkillData skl = Skill_Buttons[_idx].SkillData;
                if( skl != null )
                    Battle_Status_Tip.ShowTip( unit, skl );
                else
                    Battle_Status_Tip.HideTip();
            }
            else
            {
                SkillData skl = Special_Skill_Button.SkillData;
                if( skl != null )
                    Battle_Status_Tip.ShowTip( unit, skl );
                else
                    Battle_Status_Tip.HideTip();
            }
        }
        public void OnBorderSelect()
        {
            SkillBorder.OnSelect();
        }
        public void OnBorderDeselect()
        {
            SkillBorder.OnDeSelect();
        }

        public void OnSkillUnHighlighed()
        {
            Battle_Status_Tip.HideTip();
            skillTipIsOn = false;
        }

        #endregion

        #region 狀態異常按鈕

        public void OnBufferHighlighed( int _idx )
        {
            // An index past the ailment list leaves the tip unchanged. Otherwise the icon in that
            // slot is looked up and matched to its BufferInfo by BufferId, so the tip follows the
            // icon's own id rather than list order.
            if( _idx < bufferInfos.Count )
            {
                WGBufferIcon bufficon = BufferGroup.GetBufferIcon(_idx);
                BufferInfo buf = bufferInfos.Find(x => x.BufferId == bufficon.bufferid);
                if( buf != null)
                {
                    Battle_Status_Tip.ShowTip( unit, buf );
                }
                else
                    Battle_Status_Tip.HideTip();
            }
        }

        public void OnBufferUnHighlighed()
        {
            Battle_Status_Tip.HideTip();
        }
        #endregion

        #region 特質與裝備列

        /// <summary>
        /// These handlers read unit, so UpdateView must have run first.
        /// </summary>
        public void OnMantraHighlighed()
        {
            skillTipIsOn = false;
            if( unit.CurrentMantra != null )
                Battle_Status_Tip.ShowTip( unit, unit.CurrentMantra );
            else
                Battle_Status_Tip.HideTip();
        }

        public void OnWeaponHighlighed()
        {
            skillTipIsOn = false;
            Props equip = unit.info.Equip.GetEquip( EquipType.Weapon );
            if( equip != null )
                Battle_Status_Tip.ShowTip( unit, equip );
            else
                Battle_Status_Tip.HideTip();
        }

        public void OnClothHighlighed()
        {
            skillTipIsOn = false;
            Props equip = unit.info.Equip.GetEquip( EquipType.Cloth );
            if( equip != null )
                Battle_Status_Tip.ShowTip(unit, equip);
            else
                Battle_Status_Tip.HideTip();
        }

        public void OnJewelryHighlighed()
        {
            skillTipIsOn = false;
            Props equip = unit.info.Equip.GetEquip( EquipType.Jewelry );
            if( equip != null )
                Battle_Status_Tip.ShowTip(unit, equip);
            else
                Battle_Status_Tip.HideTip();
        }

        public void OnPropsUnHighlighed()
        {
            if( !skillTipIsOn )
            {
                Battle_Status_Tip.HideTip();
                skillTipIsOn = true;
            }
        }

        #endregion


        #region key event

        /// <summary>
        /// Cancel only hides the panel; every other key goes only to the base handler.
        /// </summary>
        public override void OnKeyDown( Key key )
        {
            base.OnKeyDown( key );

            switch( key )
            {
                case Key.Cancel:
                    Hide();
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
