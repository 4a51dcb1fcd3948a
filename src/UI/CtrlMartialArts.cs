/*
 * Fills the five martial-arts slots of a character screen (four skill slots and one mantra slot)
 * and opens the window for changing them. OnCharacterChanged sets the shared mapping that every
 * other method reads the character through, then ShowMartialArts pushes each slot's name, icon and
 * level to the view. UpdateIntroduction records the chosen slot in index. SortSkills or SortMantra
 * later build the candidate list and hand it to OpenWindow, which tags the window with that
 * recorded slot. Only the player's character may change slots.
 */
using Fenratro;
using Fenratro.Data;
using Fenratro.UI;

namespace Fenratro.UI
{
    public class CtrlMartialArts : CtrlFormMartialArts
    {
        /// <summary>
        /// Casts the base class's form to UIMartialArts, so the getter yields null if the form is
        /// some other type.
        /// </summary>
        protected UIMartialArts view
        {
            get { return UIFormMartialArts as UIMartialArts; }
            set { UIFormMartialArts = value; }
        }

        /// <summary>
        /// Last slot passed to UpdateIntroduction, 0 to 4. OpenWindow tags the selection window
        /// with it, and it stays at slot Skill01 until a slot is chosen.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// String table ids whose text is shown when there is nothing to pick, or when a non-player
        /// character is asked to change skills.
        /// </summary>
        private const string sortSkillEmptyId = "SecondaryInterface0901";
        private const string sortMantraEmptyId = "SecondaryInterface0902";
        private const string npcCantChangeSkillId = "SecondaryInterface3001";

        public CtrlMartialArts(UIMartialArts view) : base(view)
        {
        }

        public void OnCharacterChanged(CharacterMapping mapping)
        {
            this.mapping = mapping;

            // 改变人物需要全部刷新(包含内功)
            for (int i = 0; i < 5; i++)
            {
                ShowMartialArts(i);
            }
        }

        /// <summary>
        /// 一个技能栏位显示
        /// </summary>
        /// <param name="index"></param>
        public void ShowMartialArts(int index)
        {
            // Indices 0 to 3 are skill slots, read from the data under the same number cast to
            // SkillColumn; 4 is the mantra slot.
            UISkillColumn column = (UISkillColumn)index;
            MartialArtsInfo info = null;
            if (column == UISkillColumn.Mantra)// 功法数据
            {
                CharacterInfoData data = GameData.Character[mapping.InfoId];
                MantraData skill = data.CurrentMantra;
                if (skill != null)
                {
                    info = new MartialArtsInfo();
                    info.Name = skill.Item.Name;
                    info.Icon = skill.Item.Icon;
                    info.Level = LevelToString(skill.Level);
                }
            }
            else // 技能数据
            {
                CharacterInfoData data = GameData.Character[mapping.InfoId];
                SkillData skill = data.GetSkill((SkillColumn)index);
                if (skill != null)
                {
                    CharacterSkillData list = data.Skill;
                    info = new MartialArtsInfo();
                    info.Name = skill.Item.Name;
                    info.Icon = skill.Item.Icon;
                    info.Level = LevelToString(skill.Level);
                }
            }

            // info stays null when the slot is empty, so the view is told about empty slots too.
            view.UpdateMartialArts(index, info);
        }

        public void UpdateIntroduction(int index)
        {
            // Remembered so that UpdateMartialArts and OpenWindow can come back to this slot.
            this.index = index;
            CharacterInfoData data = GameData.Character[mapping.InfoId];
            UISkillColumn column = (UISkillColumn)index;
            if (column == UISkillColumn.Mantra) // 功法数据
            {
                MantraData skill = data.CurrentMantra;
                UpdateMantraIntroduction(skill);
            }
            else // 技能数据
            {
                SkillData skill = data.GetSkill((SkillColumn)index);
                UpdateSkillIntroduction(skill);
            }
        }

        public void UpdateMartialArts()
        {
            for (int i = 0; i < 5; i++)
            {
                ShowMartialArts(i);
            }
            // Re-shows the introduction for the slot chosen last, after all five slots are
            // redrawn.
            UpdateIntroduction(index);
        }

        public void SortSkills()
        {
            // Other characters get a prompt instead of the window.
            if (mapping.Id != GameConfig.Player)
            {
                Game.UI.AddMessage(Game.Data.Get<StringTable>(npcCantChangeSkillId).Text, UIPromptMessage.PromptType.Normal);
                return;
            }
            CharacterInfoData data = GameData.Character[mapping.InfoId];
            CharacterSkillData skills = data.Skill;
            Props weapon = data.Equip.GetEquip(EquipType.Weapon);
            if (weapon == null)
            {
                Logger.Log($"CharacterInfo編號 : {data.Id} 的角色沒有裝備武器");
            }
            var sort = new System.Collections.Generic.List<SkillData>();
            // Without a weapon, only throwing and healing skills qualify, because the category
            // match below also needs a weapon.
            PropsCategory category = weapon != null ? weapon.PropsCategory : default(PropsCategory);
            foreach (var key in skills.Keys)
            {
                SkillData skill = skills[key];
                // Skills with no item record are logged and left out, so the Type and DamageType
                // reads below never see a null item.
                if (skill.Item == null)
                {
                    UnityEngine.Debug.LogError("Skill表中找不到" + skill.Id + "的文本");
                    continue;
                }
                // 查找匹配的武術, 加入到列表中
                if (weapon != null && skill.Item.Type == category)
                {
                    sort.Add(skill);
                }
                // 暗器和道具不需要武器的匹配
                else if (skill.Item.DamageType == DamageType.Throwing || skill.Item.DamageType == DamageType.Heal)
                {
                    sort.Add(skill);
                }
            }
            // For example, a weapon of category A with skills of category A, category B and one
            // throwing skill yields the A skill and the throwing skill.
            OpenWindow(sort.Count, sortSkillEmptyId, sort);
        }

        public void SortMantra()
        {
            // Unlike SortSkills, a non-player character gets no prompt here; the call just
            // returns.
            if (mapping.Id != GameConfig.Player)
                return;
            CharacterInfoData data = GameData.Character[mapping.InfoId];
            CharacterMantraData mantra = data.Mantra;
            var sort = new System.Collections.Generic.List<MantraData>();
            foreach (MantraData item in mantra.Values)
            {
                // 不能出现装备中的功法
                if (item.Id == data.WorkMantra)
                    continue;
                // Every learned mantra except the working one becomes a candidate, so a character
                // who knows only the working mantra gets the empty message.
                sort.Add(item);
            }
            OpenWindow(sort.Count, sortMantraEmptyId, sort);
        }

        private void OpenWindow(int count, string emptyId, object sort)
        {
            // count is the list's size, passed on its own because sort arrives as a plain object
            // holding either a List<SkillData> or a List<MantraData>.
            if (count > 0)
            {
                // 武术或者功法打开选择窗口
                MartialArtsWindowInfo info = new MartialArtsWindowInfo();
                info.Mapping = mapping;
                info.Sort = sort;
                // The window learns which slot to fill from the last UpdateIntroduction call, not
                // from the list's type.
                info.SkillColumn = (UISkillColumn)index;

                view.OpenMartialArtsWindow(info);
            }
            else
            {
                var str = Data.Get<StringTable>(emptyId).Text;
                view.OpenLearnedEmptyWindow(str);
            }
        }

        /// <summary>
        /// Slot numbers 0 to 4 are cast straight to these values, and the five-slot loops cover
        /// them all, so the order must stay as it is.
        /// </summary>
        public enum UISkillColumn
        {
            Skill01 = 0,
            Skill02 = 1,
            Skill03 = 2,
            Skill04 = 3,
            Mantra = 4,
        }
    }

}
