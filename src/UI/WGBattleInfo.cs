/*
 * Status panel bound to one WuxiaUnit at a time. UpdateInfo detaches the listener from the
 * previous unit and attaches it to the new one. It then fills in the portrait, name, element icon,
 * HP and MP bars and buff icons. A null unit hides the panel and drops the binding. Of the
 * property changes, only Element acts on the view, so the bars refresh only when UpdateInfo is
 * called again. Highlighting a buff icon matches it to the stored buff list and shows a tip
 * through ability_info.
 */
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Fenratro.Battle;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGBattleInfo : UIWidget
    {
        public Image Attribute;
        public Text Name;
        public Image Protrait;
        public WGFilledMark HP;
        public WGFilledMark MP;
        public WGBufferGroup BufferGroup;
        [SerializeField]
        private WGAbilityInfo ability_info = null;
        #region Property
        /// <summary>
        /// The unit whose PropertyChange this panel is subscribed to. At most one subscription is
        /// held at a time.
        /// </summary>
        private WuxiaUnit unit;

        /// <summary>
        /// A snapshot of unit.GetBuffers() taken at the last UpdateInfo. OnBufferHighlighed
        /// searches it.
        /// </summary>
        private List<BufferInfo> bufferInfos = null;
        #endregion
        #region Unity Method
        #endregion
        #region Public Method
        public void UpdateInfo(WuxiaUnit _unit)
        {
            // A null unit removes the listener, forgets the unit and hides the panel.
            if (_unit == null)
            {
                if (unit != null)
                {
                    // 移除監聽
                    unit.PropertyChange -= OnUnitPropertyChange;
                    unit = null;
                }
                this.Hide();
                return;
            }

            this.Show();
            // The old listener is removed before the new one is added, so calling again with the
            // same unit does not subscribe twice.
            if (unit != null)
            {
                // 移除監聽
                unit.PropertyChange -= OnUnitPropertyChange;
            }

            unit = _unit;
            if (unit != null)
            {
                if (ability_info != null)
                    ability_info.Hide();
                // 監聽
                unit.PropertyChange += OnUnitPropertyChange;

                //立繪
                if (!_unit.ProtraitId.IsNullOrEmpty())
                {
                    var image_path = string.Format(GameConfig.HeadProtraitPath, _unit.ProtraitId);
                    var spirte = this.Resource.Load<Sprite>(image_path);
                    // A failed load makes the portrait transparent but keeps the old sprite. An
                    // empty ProtraitId does the same.
                    if (spirte)
                    {
                        Protrait.sprite = spirte;
                        Protrait.color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        Protrait.color = new Color(1f, 1f, 1f, 0f);
                    }
                }
                else
                {
                    Protrait.color = new Color(1f, 1f, 1f, 0f);
                }

                //名字
                Name.text = _unit.FullName;

                //属性
                UpdateAttribute(unit.Element);

                //血量 蓝量
                HP.SetValue(_unit.HP, _unit.MaxHP);
                // These bars are set only here. OnUnitPropertyChange ignores HP and MP changes.
                MP.SetValue(_unit.MP, _unit.MaxMP);

                //buff
                bufferInfos = unit.GetBuffers();
                BufferGroup.SetBuffer(bufferInfos); 
            }
        }

        #endregion
        #region Private Method

        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        private void OnUnitPropertyChange(BattleProperty prop, int value)
        {
            // Of these cases, only Element changes the view. HP, Max_HP and MP fall through
            // without action.
            switch (prop)
            {
                case BattleProperty.HP:
                    break;
                case BattleProperty.Max_HP:
                    break;
                case BattleProperty.MP:
                    break;
                case BattleProperty.Element:
                    UpdateAttribute(value);
                    break;
            }
        }

        /// <summary>
        /// 更新属性
        /// </summary>
        private void UpdateAttribute(int _element)
        {
            // The element icon is optional. When Attribute is not assigned, the update is skipped.
            if (Attribute)
            {
                var image_path = string.Format(GameConfig.ElementPath, _element);
                Attribute.sprite = this.Resource.Load<Sprite>(image_path);
            }
        }

        /// <summary>
        /// Buff图标选中
        /// </summary>
        /// <param name="_idx"></param>
        public void OnBufferHighlighed(int _idx)
        {
            // Indices past the snapshot are ignored. The buff is then matched by the icon's
            // bufferid rather than by position.
            if (_idx < bufferInfos.Count)
            {
                WGBufferIcon bufficon = BufferGroup.GetBufferIcon(_idx);
                BufferInfo bufferInfo=bufferInfos.Find(p => {
                    return p.BufferId==bufficon.bufferid;
                }) ;
                if (bufferInfo != null)
                {
                    // The unit is passed before the tip is shown, so the tip can read that unit's
                    // data.
                    ability_info.SetUnit(unit);
                    ability_info.ShowTip(bufferInfo);
                }
            }
        }

        public void OnBufferUnHighlighed()
        {
            ability_info.Hide();
        }

        #endregion
    }
}
