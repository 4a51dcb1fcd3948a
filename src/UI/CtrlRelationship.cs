/*
 * Drives the favorability screen for one NPC. SetRelationship must run first: it stores the NPC
 * id, builds the CharacterMapping and keeps the close and travel callbacks. It then assembles a
 * RelationshipInfo with portrait, element icon, three preference slots and seven level entries for
 * the view. SortInventory collects giftable inventory items for the props window. ShowReflect
 * picks a reaction talk from how much favorability a used gift gives this NPC and sends it through
 * the event system.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    // 好感度
    public class CtrlRelationship : CtrlFrom
    {
        private UIRelationship view = null;
        /// <summary>
        /// Number of preference slots always sent to the view, filled or blank.
        /// </summary>
        private const int MaxFavItemCount = 3;
        /// <summary>
        /// Number of favorability level entries always built, ranked 1 to this value.
        /// </summary>
        private const int MaxFavLevelCount = 7;
        public Action OnRelationshipClose = null;
        public Action OnTravelClick = null;

        private CharacterMapping mapping;
        private string inventoryEmptyHintId = "SecondaryInterface1501";
        /// <summary>
        /// Empty until SetRelationship runs. ShowReflect uses it both to match gift effects and to
        /// build the talk id.
        /// </summary>
        private string community_id = "";

        public CtrlRelationship(UIRelationship view) : base()
        {
            this.view = view;
        }

        #region 製作角色資料
        /// <summary>
        /// The id must name an existing Npc record, because its fields are read with no null check.
        /// </summary>
        public void SetCharacterMapping(string _id)
        {
            Npc npc = Data.Get<Npc>(_id);
            mapping = new CharacterMapping();
            mapping.Id = _id;
            mapping.InfoId = npc.CharacterInfoId;
            mapping.ExteriorId = npc.ExteriorId;
        }
        #endregion

        #region
        /// <summary>
        /// 出遊
        /// </summary>
        public void TravelClick()
        {
            OnTravelClick?.Invoke();
        }

        /// <summary>
        /// 關閉介面
        /// </summary>
        public void CloseRelationship()
        {
            OnRelationshipClose?.Invoke();
        }
        #endregion

        #region 背包
        /// <summary>
        /// 背包分類，贈送禮物
        /// </summary>
        public void SortInventory()
        {
            var sort = new List<PropsInfo>();
            foreach (var item in GameData.Inventory)
            {
                string propsId = item.Key;
                var props = Data.Get<Props>(propsId);

                // Inventory keys with no Props record are skipped.
                if (props == null)
                {
                    continue;
                }

                var category = (int)props.PropsCategory;
                // Keeps only categories 701 through 800 inclusive. Example: 705 is kept and 801 is
                // not. Every kept item is marked as fully passing its conditions.
                int tag = 701;
                if ((category >= tag) && (category < tag + 100))
                {
                    PropsInfo propsInfo = new PropsInfo(propsId);
                    propsInfo.ConditionStatus = PropsInfo.PropsConditionStatus.AllPass;
                    sort.Add(propsInfo);
                }
            }

            // With no gifts, the empty-inventory hint opens instead of the props window.
            if (sort.Count <= 0)
            {
                string hint_string = Data.Get<StringTable>(inventoryEmptyHintId)?.Text;
                view.OpenInventoryEmptyWindow(hint_string);
            }
            else
            {
                InventoryWindowInfo info = new InventoryWindowInfo();
                info.Sort = sort;
                info.Mapping = mapping;
                view.OpenPropsWindow(info);
            }

        }
        #endregion

        #region 製作雙方好感資料
        public void SetRelationship(string _community_id, Action _on_relationship_close, Action _on_travel_click)
        {
            var relationship = new RelationshipInfo();

            community_id = _community_id;
            SetCharacterMapping(community_id);
            OnRelationshipClose = _on_relationship_close;
            OnTravelClick = _on_travel_click;

            Npc npc = Data.Get<Npc>(_community_id);
            CommunityData communityData = GameData.Community[_community_id];
            CharacterExteriorData exteriorData = GameData.Exterior[npc.ExteriorId];
            CharacterInfoData infoData = GameData.Character[npc.CharacterInfoId];
            relationship.CommunityAttribute = Resource.Load<Sprite>(string.Format(GameConfig.ElementPath, (int)(infoData.Element)));
            relationship.CommunityName = exteriorData.SurName + exteriorData.Name;
            relationship.CommunityHead = Resource.Load<Sprite>(string.Format(GameConfig.HalfProtraitPath, exteriorData.Protrait));
            relationship.CommunityIntroduction = StringTool.Replace(exteriorData.Description, true);
            relationship.FavItemInfos = new List<FavItemInfo>();
            // Fraction of the current level's experience, clamped to 0–1. Example: Exp 30 with
            // MaxExp 120 gives 0.25.
            relationship.FavValue = Mathf.Clamp((float)communityData.Favorability.Exp / (float)communityData.Favorability.MaxExp, 0f, 1f);
            relationship.Level = communityData.Favorability.Level;

            // Slots past the NPC's preference count get a null icon and an empty name, so the view
            // always receives three entries.
            for (int i = 0; i < MaxFavItemCount; i++)
            {
                var info = new FavItemInfo();
                if (i >= exteriorData.PreferenceType.Count)
                {
                    info.Icon = null;
                    info.Name = "";
                }
                else
                {
                    var type = exteriorData.PreferenceType[i];
                    info.Icon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)type));
                    // The string table key is "PropsCategory" followed by the category number. The
                    // record must exist, since Text is read directly.
                    info.Name = Data.Get<StringTable>($"PropsCategory{(int)type}").Text;
                }
                relationship.FavItemInfos.Add(info);
            }
            relationship.IsLover = communityData.Favorability.IsLover;

            // level
            relationship.FavLevelInfos = new List<FavLevelInfo>();
            // Ranks start at 1. Example: at level 3, rank 3 is current, ranks 1–3 are unlocked and
            // ranks 4–7 are locked.
            int _start_index = 1;
            for (int i = 0; i < MaxFavLevelCount; i++)
            {       
                FavLevelInfo data = new FavLevelInfo();

                //当前
                if (communityData.Favorability.Level == _start_index)
                {
                    data.IsCurrent = true;
                }
                else
                {
                    data.IsCurrent = false;
                }

                //是否开启
                if (_start_index > communityData.Favorability.Level)
                {
                    data.IsLock = true;
                }
                else
                {
                    data.IsLock = false;
                }
                data.Title = GetFavorabilityRankText(_start_index, relationship.IsLover);
                data.Content = communityData.Favorability.GetFavorabilityByRank(_community_id, _start_index);
                data.Content = StringTool.Replace(data.Content, true);
                relationship.FavLevelInfos.Add(data);
                ++_start_index;
            }
            view.UpdateRelationship(relationship);
        }

        /// <summary>
        /// Lovers get the special title at rank 7. Every other rank uses a two-digit key, for
        /// example "Favorability_Rank_03".
        /// </summary>
        public string GetFavorabilityRankText(int _rank,bool _is_lover)
        {
            string _string_table_id = "";
            if (_is_lover && _rank == 7)
            {
                _string_table_id = "Favorability_Rank_Sp";
            }
            else
            {
                _string_table_id = string.Format("Favorability_Rank_{0:00}", _rank);
            }
            return Data.Get<StringTable>(_string_table_id).Text;
        }
        #endregion

        #region 使用禮物
        /// <summary>
        /// The first placeholder is the NPC id and the second is the reaction bucket 0–3. Example:
        /// id "X" with bucket 2 gives "t605X_902".
        /// </summary>
        private string reflectId = "t605{0}_90{1}";
        public void ShowReflect(string _used_props_id)
        {
            Props props = Data.Get<Props>(_used_props_id);

            int _value = 0;
            // Only PropsFavorable effects aimed at this NPC count. If several match, the last one
            // wins; with none, the value stays 0.
            foreach (PropsEffect effect in props.PropsEffect)
            {
                if (effect is PropsFavorable)
                {
                    PropsFavorable favorable = effect as PropsFavorable;
                    if (favorable.Npcid == community_id)
                       _value = favorable.Value;
                }
            }


            string _talkId = "";
            int favorabilityLevel = 0;
            // Buckets: 0 or less gives 0, 1–4 gives 1, 5–8 gives 2, above 8 gives 3. Example: a
            // value of 6 gives bucket 2.
            if (_value <= 0)
            {
                favorabilityLevel = 0;
            }
            else if (_value > 0 && _value <= 4)
            {
                favorabilityLevel = 1;
            }
            else if (_value > 4 && _value <= 8)
            {
                favorabilityLevel = 2;
            }
            else if (_value > 8)
            {
                favorabilityLevel = 3;
            }

            _talkId = string.Format(reflectId, community_id,favorabilityLevel);
            OpenTalk(_talkId);
        }

        public void OpenTalk(string talkId)
        {
            var data = new TalkEventArgs
            {
                TalkId = talkId
            };

            // OnTalkFinish runs when the talk view hides. OnUIEnd is left false.
            data.OnViewHide = OnTalkFinish;
            data.OnUIEnd = false;
            Game.Event.Send(data);
        }

        public void OnTalkFinish()
        {
        }
        #endregion
    }
}
