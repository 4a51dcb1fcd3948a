/*
 * Runs the nurturance (training) screen: it moves through a tree of orders, previews what a chosen
 * order would give, and applies the result. GameData.NurturanceOrder builds the tree. UpdateVeiw
 * shows the children of currentTree a page at a time, adding Back, Previous and Next buttons when
 * needed. OnOrderSelect fills UIInfo with tips and predicted values. OnOrderClick waits, then
 * dispatches on the order's function, and the Do* methods refill UIInfo with reward values. The
 * parameterless AddNurturanceReward later writes what UIInfo holds into the player and game data
 * and clears it. OnOrderSelect also clears UIInfo, so pending values last only until the next
 * selection.
 */
using System.Collections;
using System.Collections.Generic;
using Fenratro.Manager;
using Fenratro.Data;
using Fenratro.Tree;
using UnityEngine;
using Fenratro.Flow;
using Fenratro.Utility;

namespace Fenratro.UI
{
    public partial class CtrlNurturance : CtrlFrom, Ninject.IInitializable
    {
        /// <summary>
        /// Data keys for the Nurturance rows behind the three navigation pseudo-orders built in the
        /// constructor.
        /// </summary>
        const string Nurturance_Back = "Nurturance_Back";
        const string Nurturance_Previous = "Nurturance_Previous";
        const string Nurturance_Next = "Nurturance_Next";
        /// <summary>
        /// Zero-based page of currentTree's children. Enter, Back and a reset of SetNurturanceOrder
        /// set it to 0; only Next and Previous step it.
        /// </summary>
        public int Page = 0;
        /// <summary>
        /// Node whose children are on screen. It stays null until SetNurturanceOrder first runs,
        /// and UpdateVeiw, Back and CheckIsTop all dereference it.
        /// </summary>
        NurturanceOrderTree currentTree = null;
        /// <summary>
        /// Standalone nodes with no parent or children. UpdateVeiw passes them to the view as extra
        /// buttons; their behaviour comes from the Nurturance rows loaded in the constructor.
        /// </summary>
        NurturanceOrderTree BackOrder;
        NurturanceOrderTree PreviousOrder;
        NurturanceOrderTree NextOrder;
        /// <summary>
        /// Shared accumulator of value entries, tip entries, background and movie ids. It is
        /// written by OnOrderSelect and the Do* methods, read by the view, and cleared by both
        /// AddNurturanceReward variants' callers and ResetUIInfo.
        /// </summary>
        NurturanceUIInfo UIInfo = new NurturanceUIInfo();
        /// <summary>
        /// Keys under which money and emotion ValueInfo entries are stored; the parameterless
        /// AddNurturanceReward looks them up by the same keys.
        /// </summary>
        const string MoneyKey = "Money";
        const string EmotionKey = "Emotion";
        UINurturance view;
        /// <summary>
        /// Opened on the first DoFriend and reused after that.
        /// </summary>
        UIRelationship ui_relationship;
        Data.CharacterInfoData Player;
        Data.CharacterExteriorData PlayerExterior;
        /// <summary>
        /// Static, so the formula loaded by the first CalculateAbilityExp call is shared by every
        /// instance together with skill_exp_param.
        /// </summary>
        static Data.GameFormula skill_exp = null;
        bool IsReset = true;
        //提示文字
        private const string TipTitleEffect = "SecondaryInterface1001";
        private const string TipTitleCondition = "SecondaryInterface1002";
        private const string TipGetExp = "SecondaryInterface1003";
        /// <summary>
        /// Used directly as a format string, not looked up: {0} is the current level and {1} the
        /// predicted level.
        /// </summary>
        private const string TipLevelUp = "Lv. {0} → Lv. {1}";
        private const string TipAtkUP = "SecondaryInterface1008";
        private const string SkillRewardTip = "SecondaryInterface1009";

        /// <summary>
        /// String table keys for the four emotion bands returned by GetEmotionText.
        /// </summary>
        private const string SecondaryInterface1101 = "SecondaryInterface1101";
        private const string SecondaryInterface1102 = "SecondaryInterface1102";
        private const string SecondaryInterface1103 = "SecondaryInterface1103";
        private const string SecondaryInterface1104 = "SecondaryInterface1104";
        /// <summary>
        /// Loads the three navigation rows once and wraps each in its own tree node.
        /// </summary>
        public CtrlNurturance(UINurturance view)
        {
            this.view = view;
            Data.Nurturance normalValue = Game.Data.Get<Data.Nurturance>(Nurturance_Back);
            BackOrder = new NurturanceOrderTree(null, null, "Back", normalValue);
            normalValue = Game.Data.Get<Data.Nurturance>(Nurturance_Previous);
            PreviousOrder = new NurturanceOrderTree(null, null, "Previous", normalValue);
            normalValue = Game.Data.Get<Data.Nurturance>(Nurturance_Next);
            NextOrder = new NurturanceOrderTree(null, null, "Next", normalValue);
        }

        /// <summary>
        /// Hides the base Initialize with new. It refreshes the cached player entries, music,
        /// property panel and portrait. It does not set currentTree; that is left to
        /// SetNurturanceOrder.
        /// </summary>
        public new void Initialize()
        {
            Player = GameData.Character[GameConfig.Player];
            PlayerExterior = GameData.Exterior[GameConfig.Player];
            UI.OpenResidentUI();
            ChangeNurturanceMusic();
            UpdateNurturanceProperty();
            UpdatePlayerExterior();
        }

        /// <summary>
        /// Re-reads the player character and exterior from GameData and refreshes only the
        /// portrait, not the property panel.
        /// </summary>
        public void UpdatePlayer()
        {
            Player = GameData.Character[GameConfig.Player];
            PlayerExterior = GameData.Exterior[GameConfig.Player];
            UpdatePlayerExterior();
        }

        /// <summary>
        /// Picks the track from the current round time: one for night, the other for any other
        /// time.
        /// </summary>
        public void ChangeNurturanceMusic()
        {
            if (GameData.Round.CurrentTime == (int)TimeType.Night)
                MusicPlayer.ChangeMusic("In_develop_02.wav");
            else
                MusicPlayer.ChangeMusic("In_develop_01.wav");
        }

        public void UpdatePlayerExterior()
        {
            view.UpdateProtrait(PlayerExterior.Protrait);
        }

        /// <summary>
        /// Rebuilds the order tree on every call. The current node and page are kept unless isReset
        /// is true or no node has been chosen yet; in those cases it returns to the root on page 0.
        /// </summary>
        public void SetNurturanceOrder(bool isReset)
        {
            GameData.NurturanceOrder.CteateDevelopOrderTree();
            if (currentTree == null || isReset)
            {
                Page = 0;
                currentTree = GameData.NurturanceOrder.Root;                
            }
            UpdateVeiw();
            ChangeNurturanceMusic();
            UpdateNurturanceProperty();
        }

        public void ResetCameraMode()
        {
            Game.MainCamera.Mode = Components.GameCamera.CameraMode.Point;
        }

        /// <summary>
        /// Builds a fresh NurturanceUIInfo for the property panel, not the shared UIInfo, so
        /// pending rewards are left alone. Money gets max 0 and emotion max 100.
        /// </summary>
        void UpdateNurturanceProperty()
        {
            //重置屬性
            NurturanceUIInfo info = new NurturanceUIInfo();
            info.Clear();
            //三元素
            info.AddValueInfo(new ValueInfo(MoneyKey, GameData.Money, 0));
            info.AddValueInfo(new ValueInfo(EmotionKey, GameData.Emotion, 100));
            // Running sum of the Str, Vit, Dex and Spi levels. Other properties are still listed
            // but not summed.
            int totalValue = 0;
            // 五維屬性
            foreach (CharacterUpgradableProperty key in EnumTool.GetValues<CharacterUpgradableProperty>())
            {
                // Shows levels, not exp; the maximum comes from the matching max-level call below.
                int value = Player.GetUpgradeablePropertyLevel(key);
                switch (key)
                {
                    case CharacterUpgradableProperty.Str:
                    case CharacterUpgradableProperty.Vit:
                    case CharacterUpgradableProperty.Dex:
                    case CharacterUpgradableProperty.Spi:
                        totalValue += value;
                        break;
                    default:
                        break;
                }
                int max = Player.GetUpgradeablePropertyMaxLevel(key);
                ValueInfo add = new ValueInfo(key.ToString(), value, max);
                info.AddValueInfo(add);
                //合計
                ValueInfo total = new ValueInfo("Total", totalValue); 
                info.AddValueInfo(total);                
            }            
            view.UpdateValue(info);
        }

        /// <summary>
        /// With Depth 0 the node is the root and gets no navigation buttons. Below the root, more
        /// than seven children turn on paging: page 0 shows Back and Next, later pages show
        /// Previous and Next, and seven or fewer children show only Back. For example, with 10
        /// children, page 0 shows Back and Next and page 1 shows Previous and Next.
        /// </summary>
        void UpdateVeiw()
        {
            if (currentTree.Depth >= 1)
            {
                if (currentTree.Children.Count > 7 && Page == 0)
                    view.UpdateNurturanceOrder(currentTree, BackOrder, null, NextOrder, Page);
                else if (currentTree.Children.Count > 7 && Page != 0)
                    view.UpdateNurturanceOrder(currentTree, null, PreviousOrder, NextOrder, Page);
                else
                    view.UpdateNurturanceOrder(currentTree, BackOrder, null, null, Page);
            }
            else
            {
                view.UpdateNurturanceOrder(currentTree, null, null, null, Page);
            }
        }

        /// <summary>
        /// Waits GameConfig.NurturanceLookMovieTime seconds before acting, then dispatches on the
        /// order's function. Functions not listed in the switch do nothing.
        /// </summary>
        public async void OnOrderClick(NurturanceOrderTree tree)
        {
            await AsyncTools.WaitForSeconds(GameConfig.NurturanceLookMovieTime);
            //處理罪惡度為0的情況
            if (GameData.Emotion <= 0 &&
                tree.Value.Emotion < 0)
            {
                // The ending id is chosen from the player's exterior gender: 0 selects the first
                // id, any other value the second.
                var player_extorior = GameData.Exterior[GameConfig.Player];
                ProcessAction run = new ProcessAction()
                {
                    endgameid = player_extorior.Gender == 0 ? "ending0004_m" : "ending0004_f",
                    music = "In_mood_04.wav"
                };
                // The action runs through GetValue, the same way the load and cinematic actions
                // are triggered elsewhere in this class.
                run.GetValue();
                return;
            }
            switch (tree.Value.Fuction)
            {
                case NurturanceFunction.OpenUI:
                    OpenUI(tree);
                    break;
                case NurturanceFunction.DoNurturance:
                case NurturanceFunction.Recreation:
                    DoNurturance(tree);
                    break;
                case NurturanceFunction.Firend:
                    DoFriend(tree);
                    break;
                case NurturanceFunction.Enter:
                    Enter(tree);
                    break;
                case NurturanceFunction.Back:
                    Back();
                    break;
                case NurturanceFunction.Next:
                    Next();
                    break;
                case NurturanceFunction.Previous:
                    Previous();
                    break;
                case NurturanceFunction.EnterRound:
                    EnterRound();
                    break;
                case NurturanceFunction.Skill:
                    DoSkill(tree);
                    break;
                case NurturanceFunction.Mantra:
                    DoMantra(tree);
                    break;
            }
        }

        /// <summary>
        /// Puts the baseline property panel back, replacing any preview shown by OnOrderSelect
        /// through UpfrontValue.
        /// </summary>
        public void OnOrderDeSelect()
        {
            UpdateNurturanceProperty();
        }

        /// <summary>
        /// Null or empty text adds nothing. Otherwise each comma-separated piece becomes its own
        /// TitleValue tip with an empty value. For example, "a,b" adds two tips, and "a,,b" adds
        /// three, the middle one empty.
        /// </summary>
        void CreateOtherTip(string text)
        {
            if (text.IsNullOrEmpty())
                return;
            string[] other = text.Split(',');
            for (int i = 0; i < other.Length; ++i)
            {
                string string_data = other[i];
                UIInfo.AddTipInfo(WGTip.TipType.TitleValue, string_data, "");
            }
        }

        /// <summary>
        /// The requirement counts as met when the current value is at or above the target: 10
        /// against 10 uses the 1006 text, and 9 against 10 uses 1007.
        /// </summary>
        void CreateThresholdTip(int currrnt, int target)
        {
            string value = "";
            if (currrnt >= target)
                value = this.Data.Get<Data.StringTable>("SecondaryInterface1006").Text;
            else
                value = this.Data.Get<Data.StringTable>("SecondaryInterface1007").Text;
            UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
        }

        /// <summary>
        /// Collects the level-up rewards for levels nowlevel+1 through uplevel inclusive. If
        /// nowlevel is at or above uplevel, the loop never runs and no tip is added. The node's
        /// first input must be a MultiLogicaAction; otherwise nothing is shown.
        /// </summary>
        void CreateAbilityRewardTip(LogicalNode node, int nowlevel, int uplevel)
        {
            MultiLogicaAction multiLogica = node.inputListNode[0] as MultiLogicaAction;
            if (multiLogica == null)
                return;
            EnumArray<CharacterUpgradableProperty, int> reward_skill_upg = new EnumArray<CharacterUpgradableProperty, int>();
            EnumArray<CharacterProperty, int> reward_skill_prop = new EnumArray<CharacterProperty, int>();
            for (int currentlevel = nowlevel + 1; currentlevel <= uplevel; ++currentlevel)
            {
                // check starts false for each level. A list that does not begin with a passing
                // SkillLevel or MantraLevel node therefore breaks on its first entry and yields
                // nothing for that level.
                bool check = false;
                for (int i = 0; i < multiLogica.listNode.Count; ++i)
                {
                    OutputNode<bool> node_multiLogica = multiLogica.listNode[i];
                    // Exact type comparison, so subclasses of these node types do not match.
                    System.Type type = node_multiLogica.GetType();
                    //技能
                    if (type == typeof(SkillLevel))
                    {
                        check = (node_multiLogica as SkillLevel).CheckValue(currentlevel);
                    }
                    //真言
                    if (type == typeof(MantraLevel))
                    {
                        check = (node_multiLogica as MantraLevel).CheckValue(currentlevel);
                    }
                    // Reward actions count only while the last level condition passed; the first
                    // failing condition ends the walk for this level. For example, with
                    // [SkillLevel, Str +200] and nowlevel 2, uplevel 4, a condition that passes
                    // only for level 3 gives Str 200.
                    if (check)
                    {
                        if (type == typeof(CharacterUpgradablePropertyAbilityAction))
                        {
                            CharacterUpgradableProperty upgrade = (node_multiLogica as CharacterUpgradablePropertyAbilityAction).property;
                            int trait_value = (node_multiLogica as CharacterUpgradablePropertyAbilityAction).value;
                            reward_skill_upg[upgrade] += trait_value;
                        }
                        if (type == typeof(CharacterPropertyAbilityAction))
                        {
                            CharacterProperty character = (node_multiLogica as CharacterPropertyAbilityAction).property;
                            int trait_value = (node_multiLogica as CharacterPropertyAbilityAction).value;
                            reward_skill_prop[character] += trait_value;
                        }
                    }
                    else
                        break;
                }
            }
            //能力值

            foreach (KeyValuePair<CharacterUpgradableProperty, int> data in reward_skill_upg)
            {
                // Non-positive totals are not shown.
                if (data.Value <= 0) continue;
                string skill_reward = this.Data.Get<Data.StringTable>(SkillRewardTip).Text;
                string upgradeableProperty = this.Data.Get<Data.StringTable>("NurturanceProperty_" + data.Key).Text;
                string value = string.Format(skill_reward, upgradeableProperty);
                // Upgradable property rewards are shown divided by 100 with integer division, so
                // 250 shows as 2; character property rewards below are shown as stored.
                int rewardValue = data.Value / 100;
                UIInfo.AddTipInfo(WGTip.TipType.TitleImportantValue, value, rewardValue.ToString());
            }

            foreach (KeyValuePair<CharacterProperty, int> data in reward_skill_prop)
            {
                if (data.Value <= 0) continue;
                string skill_reward = this.Data.Get<Data.StringTable>(SkillRewardTip).Text;
                string characterProperty = this.Data.Get<Data.StringTable>("Property_" + data.Key).Text;
                string value = string.Format(skill_reward, characterProperty);
                int rewardValue = data.Value;
                UIInfo.AddTipInfo(WGTip.TipType.TitleImportantValue, value, rewardValue.ToString());
            }
        }

        /// <summary>
        /// Builds the preview tip panel and predicted values for the button under selection. Skill,
        /// mantra, friend and facility orders each add their own tips, and shared tips are then
        /// appended. Early returns leave the panel unshown, except for a disabled friend order,
        /// which shows its not-open tip at once and skips the shared tips and UpfrontValue.
        /// </summary>
        public void OnOrderSelect(WGNurturanceBtn btn)
        {
            UIInfo.Clear();
            NurturanceOrderTree tree = btn.tree;
            tree.Used();
            btn.CheckNotice();
            //相同資訊
            ValueInfo info = new ValueInfo(EmotionKey, GameData.Emotion, 100, tree.Value.Emotion);
            UIInfo.AddValueInfo(info);
            //提示文字
            string value = "";
            string emotion = Game.Data.Get<Data.StringTable>("NurturanceProperty_Emotion").Text;
            // The emotion change shown in the tips is read back from the entry built just above.
            string emotion_add = info.addexp.ToString();
            switch (tree.Value.Fuction)//效果
            {
                case NurturanceFunction.DoNurturance:
                case NurturanceFunction.Recreation:
                    {
                        value = Data.Get<Data.StringTable>(TipTitleEffect)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, emotion, emotion_add);
                        // Adds one value entry and one tip for each reward, computed the same way
                        // DoNurturance later computes them.
                        ProcessRewards(tree.Value);
                    }
                    break;
                case NurturanceFunction.Skill:
                    {
                        value = Data.Get<Data.StringTable>(TipTitleCondition)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
                        //添加技能判断数据
                        if (!Player.Skill.ContainsKey(tree.DoorPlate))
                        {
                            Debug.Log($"玩家沒有此技能 : {tree.DoorPlate}");
                            return;
                        }
                        SkillData skill = Player.Skill[tree.DoorPlate];
                        // Same exp chain as DoSkill, so the preview matches what is applied if
                        // nothing changes in between. Base exp comes from the formula on the
                        // required attribute, clamped to 25–900. It is multiplied by the
                        // SkillQuicken trait for this skill type and by the addition coefficient,
                        // truncated, then scaled by emotion. For example, 100 × 1 × 1.5 = 150, and
                        // at emotion 30 that becomes 105.
                        int player_status = GetPlayerStatus(skill.Item.RequireAttribute);
                        int exp = CalculateAbilityExp(player_status, skill.Item.RequireValue);
                        float support_value = Player.Trait.GetTraitEffect(TraitEffectType.SkillQuicken, (int)skill.Item.Type);
                        float addition_value = GetAdditionCoe(tree.Value);
                        int value_forword = GetValueByEmotion((int)(exp * support_value * addition_value));
                        StringTable table = this.Data.Get<Data.StringTable>("NurturanceProperty_" + skill.Item.RequireAttribute);
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, table.Text, skill.Item.RequireValue.ToString());
                        CreateThresholdTip(player_status, skill.Item.RequireValue);
                        value = Data.Get<Data.StringTable>(TipTitleEffect)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, emotion, emotion_add); //表現了罪惡度增減值
                        //牽掛獲得
                        string get_exp = Data.Get<Data.StringTable>(TipGetExp)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, get_exp, value_forword.ToString());
                        //牽掛是否>單位需求
                        int nowlevel = skill.Level;
                        int targetexp = skill.Exp + value_forword;
                        while (targetexp >= skill.GetMaxExpByLevel(nowlevel))
                        {
                            targetexp = targetexp - skill.GetMaxExpByLevel(nowlevel);
                            nowlevel++;
                        }
                        int uplevel = nowlevel;
                        // The predicted level is capped at 10.
                        uplevel = Mathf.Clamp(uplevel, 0, 10);
                        string levelup = string.Format(TipLevelUp, skill.Level, uplevel);
                        UIInfo.AddTipInfo(WGTip.TipType.LevelUP, "", levelup);
                        //升級預測
                        string atkup = Data.Get<Data.StringTable>(TipAtkUP).Text;
                        // The third argument is 0 for the current figure and uplevel for the
                        // predicted one.
                        int damage = skill.GetPredictionDamage(Player.GetFormulaProperty(), Player, 0);
                        int upddamage = skill.GetPredictionDamage(Player.GetFormulaProperty(), Player, uplevel);
                        atkup = string.Format(atkup, damage, upddamage);
                        // The formatted text is passed as both the title and the value.
                        UIInfo.AddTipInfo(WGTip.TipType.Title, atkup, atkup);
                        //讀取技能升級獎勵資料
                        if (skill.Item.Rewards != null)
                            CreateAbilityRewardTip(skill.Item.Rewards.Output as LogicalNode, skill.Level, uplevel);
                    }
                    break;
                case NurturanceFunction.Mantra:
                    {
                        value = Data.Get<Data.StringTable>(TipTitleCondition)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
                        // An unknown mantra gives null here and ends the preview without showing
                        // it.
                        MantraData mantra = Player.Mantra[tree.DoorPlate];
                        if (mantra == null)
                            return;
                        int player_status = GetPlayerStatus(mantra.Item.RequireAttribute);
                        int exp = CalculateAbilityExp(player_status, mantra.Item.RequireValue);
                        float support_value = Player.Trait.GetTraitEffect(TraitEffectType.MantraQuicken);
                        float addition_value = GetAdditionCoe(tree.Value);
                        int value_forword = GetValueByEmotion((int)(exp * support_value * addition_value));
                        StringTable table = Game.Data.Get<Data.StringTable>("NurturanceProperty_" + mantra.Item.RequireAttribute);
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, table.Text, mantra.Item.RequireValue.ToString());
                        CreateThresholdTip(player_status, mantra.Item.RequireValue);
                        value = Data.Get<Data.StringTable>(TipTitleEffect)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, emotion, emotion_add);
                        //牽掛獲得
                        string get_exp = Data.Get<Data.StringTable>(TipGetExp)?.Text;
                        UIInfo.AddTipInfo(WGTip.TipType.TitleValue, get_exp, value_forword.ToString());
                        //牽掛是否>單位需求
                        int nowlevel = mantra.Level;
                        // Mantras assume a flat 100 exp per level with integer division and do not
                        // read the mantra's stored exp. For example, level 2 + 250 exp predicts
                        // level 4.
                        int targetexp = nowlevel + value_forword / 100;
                        int uplevel = targetexp;
                        uplevel = Mathf.Clamp(uplevel, 0, 10);
                        string levelup = string.Format(TipLevelUp, mantra.Level, uplevel);
                        UIInfo.AddTipInfo(WGTip.TipType.LevelUP, "", levelup);
                        //讀取技能升級獎勵資料
                        if (mantra.Item.LevelUpRewards != null)
                            CreateAbilityRewardTip(mantra.Item.LevelUpRewards.Output as LogicalNode, mantra.Level, uplevel);
                    }
                    break;
                case NurturanceFunction.Firend:
                    {
                        // The heading says whether the relationship can rank up, formatted with
                        // the current favorability level.
                        var target_info = GameData.Community[tree.DoorPlate].Favorability;
                        var isCanLevelUp = target_info.CanRankUp();
                        var nowlevel = target_info.Level;
                        var uplevel_up = "";
                        if (isCanLevelUp)
                        {
                            var stringtable = Data.Get<Data.StringTable>("SecondaryInterface0801");
                            uplevel_up = string.Format(stringtable.Text, nowlevel);
                        }
                        else
                        {
                            var stringtable = Data.Get<Data.StringTable>("SecondaryInterface0802");
                            uplevel_up = string.Format(stringtable.Text, nowlevel);
                        }
                        UIInfo.AddTipInfo(WGTip.TipType.BigTitle, uplevel_up, "");
                        // A disabled button shows its not-open tip right away and returns before
                        // the shared tips and UpfrontValue.
                        if (!btn.IsEnable)
                        {
                            UIInfo.AddTipInfo(WGTip.TipType.Title, tree.Value.NotOpenTip, "");
                            view.ShowTip(UIInfo.TipInfos);
                            return;
                        }
                        else
                            UIInfo.AddTipInfo(WGTip.TipType.FacilityContext, tree.Value.OtherTip, "");
                    }
                    break;
                case NurturanceFunction.OpenUI:
                    {
                        // Only facilities with a FacilityTip get a panel; an empty tip returns
                        // without showing anything.
                        if (tree.Value.FacilityTip != string.Empty)
                        {
                            // Clears again, so the facility panel does not carry the emotion entry
                            // added above.
                            UIInfo.Clear();
                            value = Data.Get<Data.StringTable>("SecondaryInterface1005")?.Text;
                            UIInfo.AddTipInfo(WGTip.TipType.Title, value, "");
                            UIInfo.AddTipInfo(WGTip.TipType.FacilityContext, tree.Value.FacilityTip, "");
                        }
                        else
                            return;
                    }
                    break;
                // Functions not listed here show no tip.
                default:
                    return;
            }
            //其他資訊
            CreateOtherTip(tree.Value.AdditionTip);
            //加成值
            var addition = GetAdditionCoe(tree.Value);
            // The bonus tip appears only when the coefficient exceeds 1, which requires the
            // addition condition to hold and AdditionValue to be positive.
            if (addition > 1)
            {
                var addition_text = Data.Get<Data.StringTable>("SecondaryInterface1011").Text;
                UIInfo.AddTipInfo(WGTip.TipType.TitleValue, addition_text, "");
            }
            if (tree.Value.Fuction != NurturanceFunction.Firend)
                CreateOtherTip(tree.Value.OtherTip);
            string title = Data.Get<Data.StringTable>("SecondaryInterface1004").Text;
            // The closing 1004 title is left off for facility and friend panels.
            if (tree.Value.Fuction != NurturanceFunction.OpenUI && tree.Value.Fuction != NurturanceFunction.Firend)
                UIInfo.AddTipInfo(WGTip.TipType.Title, title, "");
            view.ShowTip(UIInfo.TipInfos);
            view.UpfrontValue(UIInfo);
        }

        /// <summary>
        /// Starts a new record for a performed order and keeps its background for
        /// ShowNurturanceBackGround.
        /// </summary>
        void ResetUIInfo(NurturanceOrderTree tree)
        {
            UIInfo.Clear();
            UIInfo.background = tree.Value.BackGround;
        }

        /// <summary>
        /// Moves into a child group on its first page.
        /// </summary>
        public void Enter(NurturanceOrderTree tree)
        {
            Page = 0;
            currentTree = tree;
            UpdateVeiw();
        }

        /// <summary>
        /// Moves up to the parent group on its first page.
        /// </summary>
        public void Back()
        {
            Page = 0;
            currentTree = currentTree.Parent as NurturanceOrderTree;
            UpdateVeiw();
        }

        /// <summary>
        /// No range check here; which paging buttons exist depends on UpdateVeiw.
        /// </summary>
        public void Next()
        {
            Page += 1;
            UpdateVeiw();
        }

        public void Previous()
        {
            Page -= 1;
            UpdateVeiw();
        }

        /// <summary>
        /// Starts the scene load with a fixed map id and begin time stage, then hides this view.
        /// </summary>
        public void EnterRound()
        {
            var load = new LoadScenesAction()
            {
                mapId = "S0202",
                loadType = FSM.Main.LoadType.Default,
                timeStage = TimeStage.Begin
            };
            load.GetValue();
            view.Hide();
        }

        /// <summary>
        /// Hides this screen and the resident UI before opening the settings UI.
        /// </summary>
        public void OpenUISetting()
        {
            view.Hide();
            UI.HideResidentUI();
            UISetting setting = Game.UI.Open<UISetting>();
        }

        /// <summary>
        /// Opens the facility UI chosen by the order's UIType, then always hides this view and the
        /// resident UI, including when no case matches.
        /// </summary>
        public void OpenUI(NurturanceOrderTree tree)
        {

            switch (tree.Value.UIType)
            {
                case OpenUIType.UIStaus:
                    UIHome home = UI.Open<UIHome>();
                    home.OpenForm(0);
                    break;
                case OpenUIType.UIForge:
                    Game.GameData.Forge.OpenUIForge();
                    break;
                case OpenUIType.UIRefining:
                    Game.GameData.Alchemy.OpenUIAlchemy();
                    break;
                case OpenUIType.UIElective:
                    UIElective elective = UI.Open<UIElective>();
                    elective.SetIsViewMode(true);
                    break;
                case OpenUIType.UIShop:
                    UIShop shop = UI.Open<UIShop>();
                    break;
                case OpenUIType.UICommission:
                    UICommission commission = UI.Open<UICommission>();
                    break;
                case OpenUIType.UIReading:
                    UIReading reading = UI.Open<UIReading>();
                    // Reading reports back through DoReading, which brings this screen back and
                    // plays the chosen movie.
                    reading.onReading = DoReading;
                    break;
                case OpenUIType.UIPawnshop:
                    UIPawnshop pawnshop = UI.Open<UIPawnshop>(); break;                
            }
            view.Hide();
            UI.HideResidentUI();

        }

        /// <summary>
        /// Shows this view again. The null-conditional call skips the resident UI when UI is null.
        /// </summary>
        public void OpenNurturance()
        {
            view.Show();
            UI?.OpenResidentUI();
        }

        /// <summary>
        /// Queues the order's movie and its reward values in UIInfo, then starts the background
        /// transition. Nothing is written to the player until the parameterless AddNurturanceReward
        /// runs.
        /// </summary>
        public void DoNurturance(NurturanceOrderTree tree)
        {
            //處理紀錄
            ResetUIInfo(tree);
            UIInfo.nurturancemovienumber = tree.Value.MovieNumber;
            AddNurturanceReward(tree);
            //转场换图
            ShowNurturanceBackGround();
        }

        /// <summary>
        /// Hands control to the relationship UI, passing a close callback and a completion
        /// callback. The completion callback decides between an event cinematic and a normal
        /// nurturance result.
        /// </summary>
        public void DoFriend(NurturanceOrderTree tree)
        {
            //處理紀錄
            ResetUIInfo(tree);
            if (ui_relationship == null)
                ui_relationship = UI.Open<UIRelationship>();
            ui_relationship.Show();
            view.Hide();
            UI.HideResidentUI();
            ui_relationship.SetRelationship(tree.DoorPlate,OnRelationshipClose,
                () => 
                { 
                    var info = GameData.Community[tree.DoorPlate].Favorability;
                    if(info!=null)
                    {
                        // When a rank-up is possible, the event cinematic id is built from the
                        // movie number, the level and "0_00" (movie "X" at level 3 gives
                        // "X30_00"). It is played at once and the callback returns without queuing
                        // rewards.
                        if (info.CanRankUp())
                        {
                            view.Show();
                            UIInfo.eventmovienumber = $"{tree.Value.MovieNumber}{info.Level}{0}_00";
                            if (!string.IsNullOrEmpty(UIInfo.eventmovienumber))
                            {
                                RunCinematicAction run = new RunCinematicAction();
                                run.cinematicId = UIInfo.eventmovienumber;
                                run.GetValue();
                                view.Transition_Out();
                                return;
                            }
                        }
                        else
                        {
                            view.Show();
                            // Otherwise the nurturance movie id ends in "1_00", and rewards are
                            // queued and the background shown as usual.
                            UIInfo.nurturancemovienumber = $"{tree.Value.MovieNumber}{info.Level}{1}_00";
                        }
                    }                    
                    AddNurturanceReward(tree);
                    //转场换图
                    ShowNurturanceBackGround();
                }
                );
        }

        /// <summary>
        /// Called back by the reading UI. It marks the view busy, restores it, and sets a fixed
        /// background key and the given movie. No reward values are queued.
        /// </summary>
        public void DoReading(string movienumber)
        {
            view.IsBusy = true;
            view.Show();
            UI?.OpenResidentUI();
            UIInfo.background = "M01_04_2D";
            UIInfo.nurturancemovienumber = movienumber;
            //转场换图
            ShowNurturanceBackGround();
        }

        /// <summary>
        /// Hides the view's block board when the relationship UI closes.
        /// </summary>
        public void OnRelationshipClose()
        {
            view.BlockBoard.SetActive(false);
        }

        /// <summary>
        /// Uses the same exp chain as the mantra preview. The exp is applied to the player at once,
        /// and name and amount are stored in NutruanceAddInfo for the performance. Property and
        /// money rewards wait for the parameterless AddNurturanceReward. A null mantra skips the
        /// exp but still queues rewards.
        /// </summary>
        public void DoMantra(NurturanceOrderTree tree)
        {
            //處理紀錄
            ResetUIInfo(tree);
            UIInfo.nurturancemovienumber = tree.Value.MovieNumber;
            string realname = tree.DoorPlate;
            MantraData mantra = Player.Mantra[realname];
            if (mantra != null)
            {
                int player_status = GetPlayerStatus(mantra.Item.RequireAttribute);
                int exp = CalculateAbilityExp(player_status, mantra.Item.RequireValue);
                float support_value = Player.Trait.GetTraitEffect(TraitEffectType.MantraQuicken);
                float addition_value = GetAdditionCoe(tree.Value);
                int value_forword = GetValueByEmotion((int)(exp * support_value * addition_value));
                //添加技能增減資料用於演出
                NutruanceAddInfo.Name = realname;
                NutruanceAddInfo.Value = value_forword;
                Player.AddMantraExp(realname, value_forword);
            }
            AddNurturanceReward(tree);
            //转场换图
            ShowNurturanceBackGround();
        }

        /// <summary>
        /// Same as DoMantra, but with skill data, the SkillQuicken trait for the skill type, and
        /// AddSkillExp.
        /// </summary>
        public void DoSkill(NurturanceOrderTree tree)
        {
            //處理紀錄
            ResetUIInfo(tree);
            UIInfo.nurturancemovienumber = tree.Value.MovieNumber;
            string realname = tree.DoorPlate;
            var skill = Player.Skill[realname];
            if (skill != null)
            {
                int player_status = GetPlayerStatus(skill.Item.RequireAttribute);
                int exp = CalculateAbilityExp(player_status, skill.Item.RequireValue);
                float support_value = Player.Trait.GetTraitEffect(TraitEffectType.SkillQuicken, (int)skill.Item.Type);
                float addition_value = GetAdditionCoe(tree.Value);
                int value_forword = GetValueByEmotion((int)(exp * support_value * addition_value));
                //添加技能增減資料用於演出
                NutruanceAddInfo.Name = realname;
                NutruanceAddInfo.Value = value_forword;
                Player.AddSkillExp(realname, value_forword);
            }
            AddNurturanceReward(tree);
            //转场换图
            ShowNurturanceBackGround();
        }

        /// <summary>
        /// Puts the emotion change and one computed value entry per reward into UIInfo, then gives
        /// UIInfo to the view. Recreation rewards are not scaled by emotion; all other functions
        /// are.
        /// </summary>
        public void AddNurturanceReward(NurturanceOrderTree tree)
        {
            var rewards = tree.Value.Rewards;
            UIInfo.AddValueInfo(new ValueInfo(EmotionKey, GameData.Emotion, 100, tree.Value.Emotion));
            if (rewards != null)
            {
                //获取提升值，并且存放起来
                for (int i = 0; i < rewards.Count; i++)
                {
                    bool byEmotion = true;
                    if (tree.Value.Fuction == NurturanceFunction.Recreation)
                        byEmotion = false;
                    ValueInfo info = GetRewardInfo(tree.Value, rewards[i], byEmotion);
                    UIInfo.AddValueInfo(info);
                }
            }
            view.InitUpValue(UIInfo);
        }

        /// <summary>
        /// Builds the sprite path from UIInfo.background and the time-of-day enum name, so
        /// ResetUIInfo or DoReading must have set the background first.
        /// </summary>
        public void ShowNurturanceBackGround()
        {
            string path = string.Format(GameConfig.NurturanceBackPath, UIInfo.background, (TimeType)GameData.Round.CurrentTime);
            Sprite sprite = Resource.Load<Sprite>(path);

            view.NurturanceShow(sprite);
        }

        /// <summary>
        /// Priority is event cinematic, then nurturance movie, then a direct jump in the view when
        /// neither id is set.
        /// </summary>
        public void ShowMovie()
        {
            if (!string.IsNullOrEmpty(UIInfo.eventmovienumber))
            {
                RunCinematicAction run = new RunCinematicAction();
                run.cinematicId = UIInfo.eventmovienumber;
                run.GetValue();
            }
            else if (!string.IsNullOrEmpty(UIInfo.nurturancemovienumber))
            {
                RunNurturanceAction run = new RunNurturanceAction();
                run.cinematicId = UIInfo.nurturancemovienumber;
                run.GetValue();
            }
            else
                view.Jump();
        }

        public void RunUpValue()
        {
            view.SetRunUpValue(UIInfo);
        }


        /// <summary>
        /// Writes the queued values: property exp for each upgradable property that has an entry,
        /// then money, clamped to at least 0 (50 - 80 gives 0), then emotion. Emotion is added
        /// without a clamp, so it can drop to zero or below; OnOrderClick and GetValueByEmotion
        /// handle that case. It then upgrades properties and clears UIInfo, so a second call adds
        /// nothing.
        /// </summary>
        public void AddNurturanceReward()
        {
            //技能培育
            //进行属性增加
            foreach (CharacterUpgradableProperty key in EnumTool.GetValues<CharacterUpgradableProperty>())
            {
                ValueInfo info = UIInfo.GetValueInfo(key.ToString());
                if (info != null)
                {
                    Player.AddUpgradeablePropertyExp(key, info.addexp);
                }
            }
            ValueInfo money = UIInfo.GetValueInfo(MoneyKey);
            if (money != null)
            {
                GameData.Money += money.addexp;
                GameData.Money = Mathf.Clamp(GameData.Money, 0, int.MaxValue);
            }
            ValueInfo emotion = UIInfo.GetValueInfo(EmotionKey);
            if (emotion != null)
            {
                GameData.Emotion += emotion.addexp;
            }
            Player.UpgradeProperty(true);
            UIInfo.Clear();
        }

        /// <summary>
        /// Returns 1 unless an addition condition exists and evaluates true, in which case it
        /// returns 1 + AdditionValue/100. For example, AdditionValue 50 gives 1.5.
        /// </summary>
        float GetAdditionCoe(Data.Nurturance nurturance)
        {
            float coe = 1f;
            bool isConformAdditionCondition = nurturance.AdditionCondition != null
                    && nurturance.AdditionCondition.GetValue<bool>();
            if (isConformAdditionCondition)
            {
                coe *= (1f + nurturance.AdditionValue / 100f);
            }
            return coe;
        }

        /// <summary>
        /// Preview version of the reward loop. For each reward it adds the value entry and a tip
        /// showing afteraddvalue minus value.
        /// </summary>
        void ProcessRewards(Data.Nurturance value)
        {
            if (value.Rewards != null)
            {
                for (int i = 0; i < value.Rewards.Count; i++)
                {
                    bool byEmotion = true;
                    if (value.Fuction == NurturanceFunction.Recreation)
                        byEmotion = false;
                    ValueInfo info = GetRewardInfo(value, value.Rewards[i], byEmotion);
                    UIInfo.AddValueInfo(info);
                    string reward_name = Game.Data.Get<Data.StringTable>("NurturanceProperty_" + info.key).Text;
                    string add_value = (info.afteraddvalue - info.value).ToString();
                    UIInfo.AddTipInfo(WGTip.TipType.TitleValue, reward_name, add_value);

                }
            }
        }

        /// <summary>
        /// Computes one reward without changing the player. Properties are simulated on a new
        /// UpgradeableProperty built from the player's level, exp and max. The amount is base ×
        /// trait × addition, rounded up, then scaled by emotion when byEmotion is set. For example,
        /// 10 × 1 × 1.5 = 15, and at emotion 30 that becomes 10. CharacterProperty and unknown
        /// types return an empty ValueInfo.
        /// </summary>
        ValueInfo GetRewardInfo(Data.Nurturance nurturance, NurturanceReward reward, bool byEmotion)
        {
            ValueInfo info = new ValueInfo();
            float addition = GetAdditionCoe(nurturance);
            float trait = 1;
            float final = 0;
            switch (reward.Type)
            {
                case NurturanceRewardType.UpgradableProperty:
                    {
                        NurturanceRewardUpgradableProperty property = reward as NurturanceRewardUpgradableProperty;
                        info.key = property.Prop.ToString();
                        UpgradeableProperty upgradeable = new UpgradeableProperty(Player.GetUpgradeablePropertyLevel(property.Prop),
                            Player.GetUpgradeablePropertyExp(property.Prop),
                            Player.GetUpgradeablePropertyMaxLevel(property.Prop));
                        info.value = upgradeable.Level;
                        info.max = upgradeable.MaxLevel;

                        trait = Player.Trait.GetTraitEffect(TraitEffectType.UpgradableProperty, property.Prop);
                        final = property.Value * trait * addition;
                        int value = Mathf.CeilToInt(final);
                        if (byEmotion)
                            value = GetValueByEmotion(value);
                        upgradeable.AddExp(value);
                        info.addexp = value;
                        info.afteraddvalue = upgradeable.Value;
                    }
                    break;
                case NurturanceRewardType.CharacterProperty:
                    //給Buff
                    break;
                case NurturanceRewardType.Money:
                    {
                        NurturanceRewardMoney money = reward as NurturanceRewardMoney;
                        info.key = MoneyKey;
                        info.value = GameData.Money;
                        info.max = 0;
                        trait = Player.Trait.GetTraitEffect(TraitEffectType.WorkMoney);
                        final = money.Value * trait * addition;
                        int value = Mathf.CeilToInt(final);
                        if (byEmotion)
                            value = GetValueByEmotion(value);
                        // Money rewards also record the amount in NutruanceAddInfo for the
                        // performance.
                        NutruanceAddInfo.Value = value;
                        info.addexp = value;
                        info.afteraddvalue = info.value + value;
                    }
                    break;
                default:
                    break;
            }
            return info;
        }

        /// <summary>
        /// Coroutine that plays a nurturance movie by id after 0.1 seconds, with a null background
        /// sprite; an empty id only stores the id.
        /// </summary>
        public IEnumerator NurturanceShowTest(string id)
        {
            UIInfo.nurturancemovienumber = id;
            yield return new WaitForSeconds(0.1f);
            if (!string.IsNullOrEmpty(id))
            {
                RunNurturanceAction action = new RunNurturanceAction();
                view.NurturanceShow(null);
                action.cinematicId = id;
                action.GetValue();
            }
        }

        /// <summary>
        /// Maps the requirement attribute to the player's property value. Sum adds Str, Vit, Dex
        /// and Spi, and any other value gives 0.
        /// </summary>
        int GetPlayerStatus(CharacterUpgradablePropertyTable _property)
        {
            switch (_property)
            {
                case CharacterUpgradablePropertyTable.Str:
                    return Player.GetUpgradeableProperty(CharacterUpgradableProperty.Str);
                case CharacterUpgradablePropertyTable.Vit:
                    return Player.GetUpgradeableProperty(CharacterUpgradableProperty.Vit);
                case CharacterUpgradablePropertyTable.Dex:
                    return Player.GetUpgradeableProperty(CharacterUpgradableProperty.Dex);
                case CharacterUpgradablePropertyTable.Spi:
                    return Player.GetUpgradeableProperty(CharacterUpgradableProperty.Spi);
                case CharacterUpgradablePropertyTable.Sum:
                    {
                        int str = Player.GetUpgradeableProperty(CharacterUpgradableProperty.Str);
                        int vit = Player.GetUpgradeableProperty(CharacterUpgradableProperty.Vit);
                        int dex = Player.GetUpgradeableProperty(CharacterUpgradableProperty.Dex);
                        int spi = Player.GetUpgradeableProperty(CharacterUpgradableProperty.Spi);
                        return str + vit + dex + spi;
                    }
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Parameter bag for the skill_exp formula; its two entries are added once and overwritten
        /// on later calls.
        /// </summary>
        static Dictionary<string, int> skill_exp_param = new Dictionary<string, int>();

        /// <summary>
        /// The first call loads the formula and adds the two parameters; later calls only overwrite
        /// them. The result is clamped to 25–900, so a formula value of 10 becomes 25 and 1200
        /// becomes 900.
        /// </summary>
        int CalculateAbilityExp(int player_status, int require_status)
        {
            if (skill_exp == null)
            {
                skill_exp = Game.Data.Get<GameFormula>("skill_exp");
                skill_exp_param.Add("player_status", player_status);
                skill_exp_param.Add("require_status", require_status);
            }
            else
            {
                skill_exp_param["player_status"] = player_status;
                skill_exp_param["require_status"] = require_status;
            }
            int value = skill_exp.EvaluateToInt(skill_exp_param);
            value = Mathf.Clamp(value, 25, 900);
            return value;
        }

        /// <summary>
        /// Scales a gain by emotion band, truncating: above 40 it is unchanged, 21–40 gives ×0.7,
        /// 1–20 gives ×0.4, and 0 or below gives 0. For example, 100 at emotion 15 gives 40.
        /// </summary>
        int GetValueByEmotion(int value)
        {
            if (GameData.Emotion > 40)
            {
                return value;
            }
            //大於等於21小於等於40
            else if (GameData.Emotion >= 21 && GameData.Emotion <= 40)
            {
                return (int)(value * 0.7f);
            }
            else if (GameData.Emotion >= 1 && GameData.Emotion <= 20)
            {
                return (int)(value * 0.4f);
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the text for the emotion band, using the same bands as GetValueByEmotion.
        /// </summary>
        public string GetEmotionText()
        {
            if (GameData.Emotion > 40)
            {
                return this.Data.Get<Data.StringTable>(SecondaryInterface1101).Text;
            }
            //大於等於21小於等於40
            else if (GameData.Emotion >= 21 && GameData.Emotion <= 40)
            {
                return this.Data.Get<Data.StringTable>(SecondaryInterface1102).Text;
            }
            else if (GameData.Emotion >= 1 && GameData.Emotion <= 20)
            {
                return this.Data.Get<Data.StringTable>(SecondaryInterface1103).Text;
            }
            else
                return this.Data.Get<Data.StringTable>(SecondaryInterface1104).Text;
        }

        /// <summary>
        /// True only at the root. It requires SetNurturanceOrder to have set currentTree first.
        /// </summary>
        public bool CheckIsTop()
        {
            if(currentTree.Depth == 0)
                return true;
            else
                return false;
        }
    }
}
