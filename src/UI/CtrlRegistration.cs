/*
 * Runs the character-creation screen for the player character: it builds fresh character and
 * exterior data, sends the view the portraits, the four attributes and the traits, and handles
 * each button. The base-attribute pool (point) and the trait budget (traitPoint) live in fields
 * that every handler reads and changes, and each change is pushed back to the view at once. The
 * portrait's number after its underscore sets the pool size, the attribute cap and how many traits
 * may be learned. Initialize must run first, because it fills the player data fields that every
 * other method uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fenratro;
using Fenratro.Data;

namespace Fenratro.UI
{
    /// <summary>
    /// Controller behind UIRegistration; the view calls its public methods and gets new state back
    /// through view.Update* calls.
    /// </summary>
    public class CtrlRegistration : CtrlFrom
    {
        /// <summary>
        /// StringTable keys for the leftover-points message that CheckStatusPoint picks: both
        /// pools, attributes only, or traits only.
        /// </summary>
        private const string bothPointId = "SecondaryInterface2601";
        private const string basicPointId = "SecondaryInterface2602";
        private const string traitPointId = "SecondaryInterface2603";
        /// <summary>
        /// StringTable keys for the help text that set_description shows for each attribute.
        /// </summary>
        private const string strInfoId = "SecondaryInterface2618";
        private const string vitInfoId = "SecondaryInterface2619";
        private const string dexInfoId = "SecondaryInterface2620";
        private const string spiInfoId = "SecondaryInterface2621";


        private UIRegistration view;

        /// <summary>
        /// {0} is the portrait string, such as "X_2" for the half portrait or "X_3" for a head
        /// icon, and {1} is the "_General" emotion suffix.
        /// </summary>
        private const string HalfProtraitPath = @"Image/HalfProtrait/{0}{1}.png";
        private const string HeadProtraitPath = @"Image/HeadProtrait/{0}{1}_s.png";

        /// <summary>
        /// References to the entries stored in GameData under GameConfig.Player; CreateNewPlayer
        /// and OnGenderClick replace them with new objects.
        /// </summary>
        private CharacterInfoData player_info_data = null;
        private CharacterExteriorData player_extreior = null;


        /// <summary>
        /// Every attribute starts at FourAttributesMin; FourAttributesMax and PointMax are
        /// multiplied by the portrait number to size the pool, the dice total and the cap.
        /// </summary>
        private const int FourAttributesMax = 50;
        private const int FourAttributesMin = 10;
        private const int PointMax = 50;

        /// <summary>
        /// Unspent attribute points; adding to an attribute spends one, taking one away refunds it,
        /// and DiceValue spends them all.
        /// </summary>
        private int point;
        
        // 临时特性点数
        private const int traitPointMax = 1;
        private const int traitMaxCount = 2;
        /// <summary>
        /// Unspent trait points, starting at FourAttributesMin (10); OnHeadClick checks whether it
        /// still equals that starting value.
        /// </summary>
        internal int traitPoint;
        /// <summary>
        /// Trait definitions offered on this screen, built in Initialize; the index orders of the
        /// CanLearn and HasLearned lists come from it.
        /// </summary>
        private List<Trait> TraitList;

        public CtrlRegistration(UIRegistration view)
        {
            this.view = view;
        }

        /// <summary>
        /// Sets up the player data, then sends one RegistrationInfo holding the name, portraits,
        /// attributes and trait lists so the view draws its first state.
        /// </summary>
        public void Initialize()
        {
            // Must come first: it replaces player_info_data and player_extreior, and every read
            // below uses the new objects.
            CreateNewPlayer();

            //立绘 头像
            RegistrationInfo info = new RegistrationInfo
            {
                Gender = player_extreior.Gender,
                Protrait = player_extreior.Protrait,
                SurName = player_extreior.SurName,
                Name = player_extreior.Name,
                FourAttributes = new FourAttributesInfo(),
                traitInfo = new TraitUIInfo(),
            };
            // For portrait "X_2" this loads Image/HalfProtrait/X_2_General.png.
            var path = string.Format(HalfProtraitPath, player_extreior.Protrait, "_" + EmotionType.General.ToString("g"));
            info.HalfProtrait = Resource.Load<Sprite>(path);
            info.HeadSprites = new Sprite[6];
            for (int i = 0; i < info.HeadSprites.Length; i++)
            {
                // Keeps the part before the underscore and numbers it 1 to 6, so portrait "X_2"
                // gives the choices X_1 to X_6, each loaded from
                // Image/HeadProtrait/X_n_General_s.png.
                var name = player_extreior.Protrait.Split('_')[0] + "_" + (i + 1);
                path = string.Format(HeadProtraitPath, name, "_" + EmotionType.General.ToString("g"));
                var spr = Resource.Load<Sprite>(path);
                info.HeadSprites[i] = spr;
            }
            // 四维
            info.FourAttributes.Str = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Str).ToString();
            info.FourAttributes.Vit = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Vit).ToString();
            info.FourAttributes.Dex = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Dex).ToString();
            info.FourAttributes.Spr = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Spi).ToString();
            info.FourAttributes.Point = point.ToString();
            // 特性
            TraitList = Data.Get<Trait>().Where(x => x.Value.IsInitial).Select(x => x.Value).ToList();
            // TraitList holds the initial traits, and this loop adds the non-initial traits whose
            // key contains one of the three prefixes; the !IsInitial check stops an initial trait
            // from being added twice.
            foreach (var t in Game.Data.Get<Trait>())
                if (t.Key.Contains("begin_") || t.Key.Contains("in0101_") || t.Key.Contains("in0102_"))
                    if (!t.Value.IsInitial)
                        TraitList.Add(t.Value);
            // Traits the new character already has go to Selected, and the rest of TraitList to
            // Unselect, in TraitList order; OnTraitSelect and OnTraitClick rebuild both lists the
            // same way, so the view's indexes stay valid.
            var learnedList = player_info_data.Trait.Values.Select(x => x.Id).ToList();
            var notlernedList = TraitList.Where(x => !learnedList.Contains(x.Id)).Select(x => x.Id).ToList();

            info.traitInfo.Unselect = notlernedList;
            info.traitInfo.Selected = learnedList;
            info.traitInfo.Point = traitPoint;
            view.UpdateView(info);
        }

        /// <summary>
        /// 创建基础信息
        /// </summary>
        private void CreateNewPlayer()
        {
            // Reads the player entries that are already stored, because the pool size comes from
            // the current exterior's portrait before the new exterior is picked below.
            player_info_data = GameData.Character[GameConfig.Player];
            player_extreior = GameData.Exterior[GameConfig.Player];

            // The portrait must look like "<prefix>_<number>", or Split or Convert.ToInt32 throws;
            // with "X_2" the pool is 50 * 2 = 100.
            int protrait_num = Convert.ToInt32(player_extreior.Protrait.Split('_')[1]);
            point = FourAttributesMax * protrait_num;
            Game.Platform.GetAchievement("ac9000101_07");

            #region 特性点
            // Trait points start at FourAttributesMin, which is 10.
            traitPoint = FourAttributesMin;
            #endregion

            #region 创建主角数据 不能频繁刷新和重新分配 会报错
            {
                // Builds new character data from the "in0101" CharacterInfo, fills its
                // dependencies through the Ninject kernel, stores it for the player, and syncs it
                // to the current round.
                var character_info = Data.Get<CharacterInfo>("in0101");
                player_info_data = new CharacterInfoData(character_info, GameConfig.Player);
                Game.Kernel.Inject(player_info_data);
                GameData.Character[GameConfig.Player] = player_info_data;
                player_info_data.OnRoundChange(GameData.Round.CurrentRound);
            }

            // Random.Range with ints excludes the upper bound, so this picks 0 to 99, and exterior
            // "in0115" is chosen in 1 of 100 calls and "in0101" otherwise.
            if (UnityEngine.Random.Range(0, 100) == 0)
            {
                var exterior = Data.Get<CharacterExterior>("in0115");
                player_extreior = new CharacterExteriorData(exterior);
                GameData.Exterior[GameConfig.Player] = player_extreior;
            }
            else
            {
                var exterior = Data.Get<CharacterExterior>("in0101");
                player_extreior = new CharacterExteriorData(exterior);
                GameData.Exterior[GameConfig.Player] = player_extreior;
            }
            #endregion
        }


        /// <summary>
        /// The name setters write straight into the shared exterior object, so a later
        /// OnGenderClick replaces that object and resets both names to the new exterior's.
        /// </summary>
        public void SetLastName(string value)
        {
            player_extreior.SurName = value;
        }
        public void SetFitstName(string value)
        {
            player_extreior.Name = value;
        }

        #region 姓名性别
        /// <summary>
        /// 主角性别选择
        /// </summary>
        /// <param name="_name"></param>
        public void OnGenderClick(string _name)
        {
            // The clicked object's name must hold an underscore; the part after it decides the
            // exterior, and the case-sensitive "Male" check picks "in0101", while anything else
            // picks "in0115".
            var name = _name.Split('_')[1];
            // Clears the portrait-click record, because the exterior, and with it the portrait, is
            // replaced.
            password = "";
            // 姓名相关
            if (name.Contains("Male"))
            {
                var exterior = Data.Get<CharacterExterior>("in0101");
                player_extreior = new CharacterExteriorData(exterior);
                GameData.Exterior[GameConfig.Player] = player_extreior;
            }
            else
            {
                var exterior = Data.Get<CharacterExterior>("in0115");
                player_extreior = new CharacterExteriorData(exterior);
                GameData.Exterior[GameConfig.Player] = player_extreior;
            }
            // After the swap the view gets the new exterior's default names and its half portrait,
            // and then all six head choices are loaded again for the new prefix.
            view.OnInput_PropertyReady();
            view.UpdateName(player_extreior.SurName, player_extreior.Name);

            #region HeadProtrait
            var path = string.Format(HalfProtraitPath, player_extreior.Protrait, "_" + EmotionType.General.ToString("g"));
            var sprite = Resource.Load<Sprite>(path);
            view.UpdateBigHead(sprite);
            for (int i = 0; i < 6; i++)
            {
                var newName = player_extreior.Protrait.Split('_')[0] + "_" + (i + 1);
                path = string.Format(HeadProtraitPath, newName, "_" + EmotionType.General.ToString("g"));
                var spr = Resource.Load<Sprite>(path);
                view.UpdateHead(i, spr);
            }
            #endregion
        }
        #endregion

        #region 性别头像
        // 存储最终头像
        private string password = "";

        /// <summary>
        /// Portrait choice is possible only while traitPoint still equals its starting value of 10,
        /// so spending trait points locks the portrait until the points are back at 10.
        /// </summary>
        public void OnHeadClick(string name)
        {
            if (traitPoint != FourAttributesMin)
                return;
            // Keeps the current prefix and takes the number from the clicked name, so with
            // portrait "X_2" a click on "Head_3" gives "X_3"; the number is also appended to
            // password.
            var lastName = name.Split('_')[1];
            var gender = player_extreior.Protrait.Split('_')[0];
            player_extreior.Protrait = gender + "_" + lastName;
            // 用于记录头像选择 骰子
            password += lastName;

            #region 人物头像预览
            var path = string.Format(HalfProtraitPath, player_extreior.Protrait, "_" + EmotionType.General.ToString("g"));
            var sprite = Resource.Load<Sprite>(path);

            view.UpdateBigHead(sprite);
            #endregion

            // Shows the point count from before the reset; mod_ResetFourAttributes then sends the
            // new pool to the view.
            view.FourAttributes.UpdatePoint(point.ToString());

            // The pool depends on the portrait number, so the attributes go back to 10 and the
            // pool is sized again for the new portrait.
            mod_ResetFourAttributes();

            // Every property in the enum, not only the four attributes, gets a max level of 10 *
            // 50 * n; portrait number 3 gives 1500.
            int protraint_num = Convert.ToInt32(player_extreior.Protrait.Split('_')[1]);
            foreach (CharacterUpgradableProperty property in System.Enum.GetValues(typeof(CharacterUpgradableProperty)))
            {
                int max = 10 * FourAttributesMax * protraint_num;
                player_info_data.SetUpgradeablePropertyMaxLevel(property, max);
            }
        }
        #endregion

        #region 骰子
        private int random(int _point)
        {
            if (_point > 40)
                return UnityEngine.Random.Range(0, 41);
            else
                return UnityEngine.Random.Range(0, _point);
        }

        /// <summary>
        /// Puts the four attributes back to 10, then hands out 50 * n single points at random,
        /// where n is the portrait number, and sets the pool to zero.
        /// </summary>
        public void DiceValue()
        {
            // 骰子前重置角色属性
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Str, FourAttributesMin);
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Vit, FourAttributesMin);
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Dex, FourAttributesMin);
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Spi, FourAttributesMin);
            List<UpgradeableProperty> properties = new List<UpgradeableProperty>();
            properties.Add(player_info_data.UpgradeableProperty[CharacterUpgradableProperty.Str]);
            properties.Add(player_info_data.UpgradeableProperty[CharacterUpgradableProperty.Vit]);
            properties.Add(player_info_data.UpgradeableProperty[CharacterUpgradableProperty.Dex]);
            properties.Add(player_info_data.UpgradeableProperty[CharacterUpgradableProperty.Spi]);
            int protrat = Convert.ToInt32(player_extreior.Protrait.Split('_')[1]);
            // An attribute leaves the draw once it reaches 50 * n, but that takes 4 * (50n - 10)
            // points, more than the 50n handed out for any n of 1 or more, so the list never
            // empties inside this loop.
            for (int i = 0; i < FourAttributesMax * protrat; i++)
            {
                int index = UnityEngine.Random.Range(0, properties.Count);
                properties[index].Level += 1;
                if (properties[index].Level >= FourAttributesMax * protrat)
                    properties.Remove(properties[index]);
            }

            // The roll spends the whole pool, so CheckStatusPoint counts the attributes as done.
            point = 0;

            FourAttributesInfo info = new FourAttributesInfo();
            info.Str = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Str).ToString();
            info.Vit = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Vit).ToString();
            info.Dex = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Dex).ToString();
            info.Spr = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Spi).ToString();
            info.Point = point.ToString();
            player_info_data.UpgradeProperty();

            
            view.UpdateFourAttributes(info);
        }
        #endregion
        #region 特性
        /// <summary>
        /// Only shows the tip for a trait; the index refers to the list that the CanLearn or
        /// HasLearned area was last drawn from.
        /// </summary>
        public void OnTraitSelect(UIRegistration.TraitType type, int index)
        {
            var learnedList = player_info_data.Trait.Values.Select(x => x.Id).ToList();
            var notlernedList = TraitList.Where(x => !learnedList.Contains(x.Id)).Select(x => x.Id).ToList();

            TraitData trait;
            switch (type)
            {
                // 从选择区切换 
                case UIRegistration.TraitType.CanLearn:
                    trait = new TraitData(notlernedList[index]);
                    view.ShowTraitTip(trait);
                    break;
                // 从已选择区切换
                case UIRegistration.TraitType.HasLearned:
                    trait = new TraitData(learnedList[index]);
                    view.ShowTraitTip(trait);
                    break;
            }
        }

        /// <summary>
        /// Moves one trait between the two areas and keeps traitPoint in step, then redraws both
        /// lists; the index must be valid for the list of its area.
        /// </summary>
        public void OnTraitClick(UIRegistration.TraitType type, int index)
        {
            var learnedList = player_info_data.Trait.Values.Select(x => x.Id).ToList();
            var notlernedList = TraitList.Where(x => !learnedList.Contains(x.Id)).Select(x => x.Id).ToList();

            switch (type)
            {
                //从选择区切换
                case UIRegistration.TraitType.CanLearn:
                    // A trait is refused when the learned count already equals the portrait number
                    // (portrait "X_2" allows two) or when its cost is more than traitPoint.
                    int protraint_num = Convert.ToInt32(player_extreior.Protrait.Split('_')[1]);
                    if (player_info_data.Trait.Count >= protraint_num)
                        return;
                    if (traitPoint < Data.Get<Trait>(notlernedList[index]).Point)
                        return;
                    player_info_data.LearnTrait(notlernedList[index]);
                    traitPoint -= Data.Get<Trait>(notlernedList[index]).Point;

                    break;
                case UIRegistration.TraitType.HasLearned:
                    // learnedList was built before AbolishTrait, so the index still names the
                    // trait that was removed.
                    player_info_data.AbolishTrait(learnedList[index]);
                    // A trait that costs 0 gives nothing back, and the shared Trait data is left
                    // as it is.
                    if (Data.Get<Trait>(learnedList[index]).Point == 0)
                        break;
                    traitPoint += Data.Get<Trait>(learnedList[index]).Point;
                    break;
            }

            // Both lists are built again after the change so that the indexes of the next click
            // match the view.
            learnedList = player_info_data.Trait.Values.Select(x => x.Id).ToList();
            notlernedList = TraitList.Where(x => !learnedList.Contains(x.Id)).Select(x => x.Id).ToList();

            var info = new TraitUIInfo();

            info.Unselect = notlernedList;
            info.Selected = learnedList;
            info.Point = traitPoint;
            view.UpdateTrait(info);
        }
        #endregion

        #region 确定角色生成
        /// <summary>
        /// Goes on to name input only when both pools are spent; otherwise it fills the matching
        /// StringTable text with the leftover counts and opens a confirm window with it.
        /// </summary>
        public void CheckStatusPoint()
        {
            string content = "";
            if(point == 0 && traitPoint == 0)
            {
                view.EnterInput_Name();
                return;
            }
            else if(point != 0 && traitPoint != 0)
            {
                content = string.Format(Data.Get<StringTable>(bothPointId)?.Text, point, traitPoint);
            }
            else if(point != 0)
            {
                content = string.Format(Data.Get<StringTable>(basicPointId)?.Text, point);
            }
            else
            {
                content = string.Format(Data.Get<StringTable>(traitPointId)?.Text, traitPoint);
            }
            view.OpenConfirmWindow(content, false);
        }
        #endregion

        #region 四维计算
        /// <summary>
        /// The attribute and direction of the last Calculate call, which ExecuteCalculate reads;
        /// until the first call they are Str and adding.
        /// </summary>
        private CharacterUpgradableProperty fourAttributes = CharacterUpgradableProperty.Str;
        private bool isAdd = true;

        public void CalculateStr(bool isAdd)
        {
            Calculate(CharacterUpgradableProperty.Str, isAdd);
        }
        public void CalculateVit(bool isAdd)
        {
            Calculate(CharacterUpgradableProperty.Vit, isAdd);
        }
        public void CalculateDex(bool isAdd)
        {
            Calculate(CharacterUpgradableProperty.Dex, isAdd);
        }
        public void CalculateSpi(bool isAdd)
        {
            Calculate(CharacterUpgradableProperty.Spi, isAdd);
        }

        private void Calculate(CharacterUpgradableProperty fourAttributes, bool isAdd)
        {
            this.fourAttributes = fourAttributes;
            this.isAdd = isAdd;
            ExecuteCalculate(1);
        }

        /// <summary>
        /// Changes the stored attribute by value points, adding or taking away as the last
        /// Calculate chose.
        /// </summary>
        public void ExecuteCalculate(int value)
        {
            if (isAdd)
                set_character_upgradable_property(fourAttributes, value);
            else
                set_character_upgradable_property(fourAttributes, -value);
        }

        /// <summary>
        /// value is signed, and the pool moves the other way: adding 1 with point at 0 gives
        /// newPoint -1 and is refused, while taking 1 away refunds one point.
        /// </summary>
        private void set_character_upgradable_property(CharacterUpgradableProperty property, int value)
        {
            int newPoint = point - value;
            if (newPoint < 0)
                return;
            int oldValue = player_info_data.GetUpgradeablePropertyLevel(property);
            // Lerp with t = 1 returns its end value, so this is oldValue + value as an int, and
            // oldValue now holds the new level.
            oldValue = (int)Mathf.Lerp(oldValue, oldValue + value, 1f);

            // Keeps each attribute between 10 and 500; taking a point from an attribute at 10
            // gives 9 and changes nothing, so the pool is left as it was.
            if (oldValue > 500 || oldValue < FourAttributesMin)
                return;

            // The level and the pool change only after both checks pass, and then the view gets
            // all four values and the pool.
            player_info_data.SetUpgradeablePropertyLevel(property, oldValue);
            point = newPoint;

            FourAttributesInfo info = new FourAttributesInfo();
            info.Str = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Str).ToString();
            info.Vit = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Vit).ToString();
            info.Dex = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Dex).ToString();
            info.Spr = player_info_data.GetUpgradeableProperty(CharacterUpgradableProperty.Spi).ToString();
            info.Point = point.ToString();
            player_info_data.UpgradeProperty();

            view.UpdateFourAttributes(info);
        }

        public void SetStrDescription()
        {
            set_description(CharacterUpgradableProperty.Str);
        }
        public void SetVitDescription()
        {
            set_description(CharacterUpgradableProperty.Vit);
        }
        public void SetDexDescription()
        {
            set_description(CharacterUpgradableProperty.Dex);
        }
        public void SetSpiDescription()
        {
            set_description(CharacterUpgradableProperty.Spi);
        }

        /// <summary>
        /// Any property other than the four attributes falls back to the Str help text.
        /// </summary>
        private void set_description(CharacterUpgradableProperty property)
        {
            string key = "";
            switch (property)
            {
                case CharacterUpgradableProperty.Str:
                    key = strInfoId;
                    break;
                case CharacterUpgradableProperty.Vit:
                    key = vitInfoId;
                    break;
                case CharacterUpgradableProperty.Dex:
                    key = dexInfoId;
                    break;
                case CharacterUpgradableProperty.Spi:
                    key = spiInfoId;
                    break;
                default:
                    key = strInfoId;
                    break;
            }
            var str = Data.Get<StringTable>(key)?.Text;
            view.UpdateDescription(str);
        }

        /// <summary>
        /// Sets all four attributes to 10, refills the pool to PointMax * n for portrait number n,
        /// and sends those values to the view without reading them back.
        /// </summary>
        public void mod_ResetFourAttributes()
        {
            // 重新设置角色属性为10
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Str, FourAttributesMin);
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Vit, FourAttributesMin);
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Dex, FourAttributesMin);
            player_info_data.SetUpgradeablePropertyLevel(CharacterUpgradableProperty.Spi, FourAttributesMin);
            int protraint_num = Convert.ToInt32(player_extreior.Protrait.Split('_')[1]);
            point = PointMax * protraint_num;
            FourAttributesInfo info = new FourAttributesInfo();
            info.Str = FourAttributesMin.ToString();
            info.Vit = FourAttributesMin.ToString();
            info.Dex = FourAttributesMin.ToString();
            info.Spr = FourAttributesMin.ToString();
            info.Point = point.ToString();
            player_info_data.UpgradeProperty();
            view.UpdateFourAttributes(info);
        }
        #endregion
    }
}
