/*
 * Drives the party selection screen shown before a story event. InitAdjustment loads an Adjustment
 * record, sends its summary to the view, fills four portrait slots (the player first, then
 * required members, then closed slots past the allowed maximum) and collects the open community
 * NPCs. ShowCommunity records which slot is being edited and shows the NPC list, whose rows are
 * filled one at a time through UpdateCommunityBtn; picking a row in UpdateMemberInfo puts that NPC
 * in the slot or clears it. ConfirmAdjustment checks the member count before asking for
 * confirmation, and CloseAdjustment writes the slots into the party and runs the event's
 * cinematic. InitAdjustment must run first, since every other method reads the record, the NPC id
 * list and the slot list it builds.
 */
using Fenratro;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;
using Fenratro.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlAdjustment : CtrlFrom
    {
        /// <summary>
        /// 是否已確認 stringId
        /// </summary>
        private const string confirmHintId = "SecondaryInterface2001";
        /// <summary>
        /// 不符合條件 stringId
        /// </summary>
        private const string conditionFailHintId = "SecondaryInterface2012";
        /// <summary>
        /// String table entry whose text is formatted with the minimum and maximum party size as
        /// arguments 0 and 1.
        /// </summary>
        const string memberLimitId = "SecondaryInterface2009";
        /// <summary>
        /// Number of portrait slots; once InitAdjustment has run, the slot list always has exactly
        /// this many entries, and ConfirmAdjustment measures the selected count against it.
        /// </summary>
        const int MaxMember = 4;

        private UIAdjustment view;
        /// <summary>
        /// Copied from the record's MinPartyCount in InitAdjustment and read by ConfirmAdjustment;
        /// it stays 1 until then.
        /// </summary>
        private int MinMember = 1;
        /// <summary>
        /// 補助配置
        /// </summary>
        private Adjustment adjustment;
        /// <summary>
        /// Created on first use and refilled on every later preview, so the view always receives
        /// the same object.
        /// </summary>
        private MemberPropertyInfo member_property_info;

        /// <summary>
        /// Ids of open community NPCs other than the player, in dictionary key order; the indexes
        /// passed to UpdateCommunityProperty, UpdateMemberInfo and the list rows point into this
        /// list.
        /// </summary>
        private List<string> communityIds = new List<string>();
        /// <summary>
        /// One entry per portrait slot, with slot 0 always holding the player; an empty Id marks an
        /// unfilled slot.
        /// </summary>
        private List<AdjustProtraitBtnInfo> AdjustProtraitInfos = new List<AdjustProtraitBtnInfo>();

        /// <summary>
        /// Slot that the next NPC pick goes into; set by ShowCommunity or UpdateMemberProperty.
        /// </summary>
        int select_member_index = 0;

        public CtrlAdjustment(UIAdjustment view)
        {
            this.view = view;
        }

        public void InitAdjustment(string id)
        {
            // On an unknown id the error is logged and nothing else changes, so the slots and the
            // NPC list keep their earlier contents.
            adjustment = Data.Get<Adjustment>(id);
            if (adjustment == null)
            {
                string str = string.Format("請檢查{0}.txt 是否有該ID : {1}", nameof(Adjustment), id);
                Logger.Log(str, Logger.LogLevel.ERROR);
                return;
            }

            AdjustmentInfo info = new AdjustmentInfo();
            info.MinMember = adjustment.MinPartyCount;
            MinMember = adjustment.MinPartyCount;
            info.MaxMember = adjustment.MaxPartyCount;
            string text = Data.Get<StringTable>(memberLimitId)?.Text;
            info.MemberLimit = string.Format(text, info.MinMember, info.MaxMember);
            info.Name = adjustment.Name;
            info.Description = adjustment.Description;
            // Element sprites are loaded from a path pattern filled with the element's numeric
            // value.
            string path = string.Format(GameConfig.ElementPath, (int)adjustment.RecommendationElement);
            info.RecommendationElement = Resource.Load<Sprite>(path);
            path = string.Format(GameConfig.ElementPath, (int)adjustment.OpposeElement);
            info.OpposeElement = Resource.Load<Sprite>(path);
            view.UpdateAdjustment(info);

            // The slot objects are created only on the first call and reused afterwards; each one
            // is reset in the loop below.
            if (AdjustProtraitInfos.Count == 0)
            {
                for (int i = 0; i < MaxMember; i++)
                {
                    AdjustProtraitBtnInfo adjust_info = new AdjustProtraitBtnInfo();
                    AdjustProtraitInfos.Add(adjust_info);
                }
            }

            // index walks through the required members, and slots 1 to 3 each take the next one
            // until the list runs out.
            List<string> list = adjustment.MustMember;
            int index = 0;
            for (int i = 0; i < MaxMember; i++)
            {
                AdjustProtraitBtnInfo protrait_info = AdjustProtraitInfos[i];
                protrait_info.Reset();

                // Slot 0 is always the player and counts as required.
                if (i == 0)
                {
                    protrait_info.IsPlayer = true;
                    protrait_info.IsMust = true;
                    protrait_info.Id = GameConfig.Player;
                    continue;
                }

                // Example: with MustMember [A, B] and a maximum of 4, the slots come out as
                // player, A, B and one slot left as Reset leaves it.
                if (list != null && list.Count != 0 && index < list.Count)
                {
                    string must_id = list[index];
                    protrait_info.Id = must_id;
                    protrait_info.IsMust = true;
                    index++;
                    continue;
                }

                // Slots at or past the record's maximum are closed. Example: a maximum of 2 with
                // no required members leaves slot 1 free and closes slots 2 and 3.
                if (i >= info.MaxMember)
                {
                    protrait_info.IsOpen = false;
                    index++;
                    continue;
                }
            }

            view.UpdateAdjustProtraitBtn(AdjustProtraitInfos);

            // Rebuilt on each call, so the list matches the community members that are open at
            // that moment.
            communityIds.Clear();
            var ids = GameData.Community.Keys.ToList();
            for (int i = 0; i < ids.Count; i++)
            {
                string npc_id = ids[i];
                if (npc_id == GameConfig.Player) continue;
                if (GameData.Community[npc_id].isOpen) communityIds.Add(npc_id);
            }
        }

        /// <summary>
        /// 更新 選擇角色 目前的屬性
        /// </summary>
        /// <param name="index"></param>
        public void UpdateMemberProperty(int index)
        {
            // Remembered so that a later UpdateMemberInfo fills this slot.
            select_member_index = index;
            AdjustProtraitBtnInfo protrait_info = AdjustProtraitInfos[select_member_index];
            // A filled slot shows its occupant's stats; an empty slot hides the stats panel.
            if (!string.IsNullOrEmpty(protrait_info.Id))
            {
                UpdateMemberProperty(
                    protrait_info.Element,
                    protrait_info.FullName,
                    protrait_info.FriendRank,
                    protrait_info.Character);
                return;
            }

            view.HideMemberProperty();
        }

        /// <summary>
        /// 更新所選擇的屬性
        /// </summary>
        /// <param name="index"></param>
        public void UpdateCommunityProperty(int index)
        {
            // Previews an NPC from the list before it is picked: the element comes from the
            // character data, the full name is the exterior record's surname followed by its name,
            // and the friend rank is the favorability level.
            string id = communityIds[index];
            Npc npc = Data.Get<Npc>(id);
            CharacterExteriorData exterior = GameData.Exterior[npc.ExteriorId];
            CharacterInfoData character = GameData.Character[npc.Id];

            string path = string.Format(GameConfig.ElementPath, (int)character.Element);
            Sprite element = Resource.Load<Sprite>(path);
            string fullName = exterior.SurName + exterior.Name;
            int friendRank = GameData.Community[id].Favorability.Level;
            UpdateMemberProperty(element, fullName, friendRank, character);
        }

        /// <summary>
        /// Copies the character's current value for each listed property into the shared info
        /// object and hands it to the view.
        /// </summary>
        public void UpdateMemberProperty(Sprite element, string fullName, int friendRank, CharacterInfoData character)
        {
            if (member_property_info == null)
            {
                member_property_info = new MemberPropertyInfo();
            }
            member_property_info.Element = element;
            member_property_info.Name = fullName;
            member_property_info.Rank = friendRank;
            member_property_info.HP = character.Property[CharacterProperty.HP].Value;
            member_property_info.Max_HP = character.Property[CharacterProperty.Max_HP].Value;
            member_property_info.MP = character.Property[CharacterProperty.MP].Value;
            member_property_info.Max_MP = character.Property[CharacterProperty.Max_MP].Value;
            member_property_info.Attack = character.Property[CharacterProperty.Attack].Value;
            member_property_info.Defense = character.Property[CharacterProperty.Defense].Value;
            member_property_info.Hit = character.Property[CharacterProperty.Hit].Value;
            member_property_info.Dodge = character.Property[CharacterProperty.Dodge].Value;
            member_property_info.Parry = character.Property[CharacterProperty.Parry].Value;
            member_property_info.Critical = character.Property[CharacterProperty.Critical].Value;
            member_property_info.CounterAttack = character.Property[CharacterProperty.Counter].Value;
            member_property_info.Move = character.Property[CharacterProperty.Move].Value;
            view.UpdateMemberProperty(member_property_info);
        }

        /// <summary>
        /// 當頭像按鈕被按下
        /// </summary>
        /// <param name="index"></param>
        public void UpdateMemberInfo(int index)
        {
            // Assigns the NPC at this list index to the selected slot and clears any other slot
            // holding it, so one NPC never sits in two slots.
            string id = communityIds[index];
            for (int i = 0; i < AdjustProtraitInfos.Count; i++)
            {
                AdjustProtraitBtnInfo protrait_info = AdjustProtraitInfos[i];
                if (i == select_member_index)
                {
                    // When the selected slot already has a character, choosing the same NPC
                    // empties the slot, so the row acts as a toggle; any other NPC replaces the
                    // occupant.
                    if (protrait_info.Character != null)
                    {
                        if (protrait_info.Id == id)
                        {
                            protrait_info.Reset();
                            continue;
                        }
                        else
                        {
                            protrait_info.Id = id;
                            continue;
                        }
                    }
                    else
                    {
                        protrait_info.Id = id;
                        continue;
                    }

                }

                // Example: slots are player, A, B and empty, with slot 3 selected; picking A puts
                // A in slot 3 and resets slot 1.
                if (protrait_info.Id == id)
                {
                    protrait_info.Reset();
                    continue;
                }
            }

            view.UpdateAdjustProtraitBtn(AdjustProtraitInfos);
            view.HideCommunity();
        }

        /// <summary>
        /// Records the slot being edited and tells the view how many rows the NPC list needs; each
        /// row is then filled through UpdateCommunityBtn.
        /// </summary>
        public void ShowCommunity(int index)
        {
            select_member_index = index;
            view.UpdateCommunity(communityIds.Count);
        }

        /// <summary>
        /// WGScroll 更新
        /// </summary>
        /// <param name="item"></param>
        public void UpdateCommunityBtn(IScrollItme item)
        {
            // A fresh info object is made for each row; its flags stay false unless one of the
            // checks below sets them.
            AdjustCommunityBtnInfo info = new AdjustCommunityBtnInfo();
            string npc_id = communityIds[item.Index];
            Npc npc = Data.Get<Npc>(npc_id);
            CharacterExteriorData exterior = GameData.Exterior[npc.ExteriorId];
            CharacterInfoData character = GameData.Character[npc.Id];

            info.Protrait = Resource.Load<Sprite>(string.Format(GameConfig.HeadProtraitPath, exterior.Protrait));

            // Required NPCs show as in the party and locked, so their row can't be clicked.
            if (adjustment.MustMember != null)
            {
                // 必須要選擇的角色
                List<string> list = adjustment.MustMember;
                if (list.Contains(npc_id))
                {
                    info.IsParty = true;
                    info.IsLock = true;
                }
            }

            // Banned NPCs are locked but not marked as in the party.
            if (adjustment.ProhibitMember != null)
            {
                // 不能選的角色
                List<string> list = adjustment.ProhibitMember;
                if (list.Contains(npc_id))
                {
                    info.IsLock = true;
                }
            }

            // Any NPC currently in a slot is marked as in the party, whether required or not.
            if (CheckSelected(npc_id))
            {
                info.IsParty = true;
            }

            item.UpdateWidget(info);
        }


        /// <summary>
        /// True when any slot, including the player's, holds this id.
        /// </summary>
        private bool CheckSelected(string id)
        {
            for (int i = 0; i < AdjustProtraitInfos.Count; i++)
            {
                AdjustProtraitBtnInfo protrait_info = AdjustProtraitInfos[i];
                if (protrait_info.Id == id)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// 開戰按鈕被按下
        /// </summary>
        public void ConfirmAdjustment()
        {
            // Counts the empty slots, and selected_count is the rest. Example: 4 slots with 2
            // empty and MinMember 3 give selected_count 2 and tipcount 1, so the failure window is
            // shown with the number 1.
            int count = 0;
            foreach (AdjustProtraitBtnInfo info in AdjustProtraitInfos)
            {
                if (info.Id.IsNullOrEmpty()) count++;
            }
            int selected_count = MaxMember - count;
            int tipcount = MinMember - selected_count;
            if (selected_count < MinMember)
            {
                string str = string.Format(Data.Get<StringTable>(conditionFailHintId)?.Text, tipcount);
                view.OpenConditionFailWindow(str);
                return;
            }

            string text = Data.Get<StringTable>(confirmHintId)?.Text;
            view.OpenConfirmWindow(text);
        }

        public void CloseAdjustment()
        {
            // The party is rebuilt from scratch in slot order, and each member keeps its slot's
            // required flag.
            GameData.Party.ClearParty();
            for (int i = 0; i < AdjustProtraitInfos.Count; i++)
            {
                AdjustProtraitBtnInfo info = AdjustProtraitInfos[i];
                if (!info.Id.IsNullOrEmpty())
                {
                    GameData.Party.AddParty(info.Id, info.IsMust);
                }
            }
            view.Hide();

            // Starts the cinematic named by the adjustment record after the screen is hidden.
            RunCinematicAction action = new RunCinematicAction();
            action.cinematicId = adjustment.CinematicId;
            action.GetValue();
        }

        public void OpenHome()
        {
            // Opens the home menu on its first tab and hides this screen; hiding the home menu
            // calls OpenAdjustment, which shows this screen again.
            var ui = UI.Open<UIHome>();
            ui.OpenForm(0);
            ui.OnUIHide = OpenAdjustment;

            view.Hide();
        }

        public void OpenAdjustment()
        {
            view.Show();
        }
    }

    /// <summary>
    /// Summary that InitAdjustment sends to the view: the formatted member limit, the size bounds,
    /// the name, the description and the two element icons.
    /// </summary>
    public class AdjustmentInfo
    {
        public string MemberLimit;  // 成員限制
        public int MinMember = 1; // 最小成員數
        public int MaxMember = 4;  // 最大成員數
        public string Name;
        public string Description;
        public Sprite RecommendationElement;
        public Sprite OpposeElement;
    }
}
