/*
 * Drives the home screen's shared side widgets (character list, basic info, overview, properties
 * and four attributes) around whichever tab form is shown. OnShow builds characterMapping from the
 * open community entries. ShowForm then uses the shown form's type name to pick which widgets to
 * refresh or hide, and each Update method reads characterMapping[communityIndex] to fill a view
 * info object. A static flag per widget records whether it is already displayed, so a plain Update
 * call is skipped while the widget is up, and ChangeCharacter passes isForce to redraw only the
 * visible ones. OnShow must run before ShowForm or ChangeCharacter, because every update indexes
 * the mapping list.
 */
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Utility;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Fenratro.UI
{
    public class CtrlHome : CtrlFormTab
    {
        private const int count = 5;

        /// <summary>
        /// Display flags keyed by widget group. Because they are static, every CtrlHome instance
        /// shares them. Each Update method sets its flag to true and the matching Hide method
        /// clears it.
        /// </summary>
        private static EnumArray<HomeWidgetType, bool> status = new EnumArray<HomeWidgetType, bool>()
        {
            { HomeWidgetType.Community,false },
            { HomeWidgetType.BasicInfo,false },
            { HomeWidgetType.Overview,false },
            { HomeWidgetType.CharacterProperty,false },
        };
        private UIHome view;
        private List<int> indexMapping = new List<int>();
        List<CharacterMapping> characterMapping = new List<CharacterMapping>();
        private bool isExist = false;
        /// <summary>
        /// Index into characterMapping of the selected character. It starts at 1 and HideCommunity
        /// puts it back to 1. ShowForm and ShowPlayerOverview clamp it to the last entry, so with a
        /// single mapping it becomes 0.
        /// </summary>
        private int communityIndex = 1;

        public CtrlHome(UIHome view, System.Type[] forms) : base(forms)
        {
            this.view = view;
        }

        /// <summary>
        /// Rebuilds characterMapping in the enumeration order of GameData.Community, keeping only
        /// entries whose isOpen is set. The player key maps all three ids to itself. Other keys
        /// take their info and exterior ids from the Npc record, and a key with no Npc record is
        /// logged and left out, so list positions can differ from community positions.
        /// </summary>
        public void OnShow()
        {
            characterMapping.Clear();

            foreach (var pair in GameData.Community)
            {
                string key = pair.Key;
                if (!GameData.Community[key].isOpen)
                {
                    continue;
                }

                CharacterMapping charactorMap = new CharacterMapping();
                if (key == GameConfig.Player)
                {
                    charactorMap.Id = charactorMap.ExteriorId = charactorMap.InfoId = key;
                }
                else
                {
                    Npc data = Data.Get<Npc>(key);
                    if (data == null)
                    {
                        // CSV 裡填錯是小事
                        // 一旦存檔發生問題會發生很大的錯誤
                        Logger.Log(string.Format("找不到ID: {0}的的NPC, 請檢查{1}.txt", key, "Npc"), Logger.LogLevel.MESSAGE, "white");
                        continue;
                    }

                    charactorMap.Id = key;
                    charactorMap.InfoId = data.CharacterInfoId;
                    charactorMap.ExteriorId = data.ExteriorId; 
                }

                characterMapping.Add(charactorMap);
            }
        }

        /// <summary>
        /// Shows the tab, refreshes the money, clamps the selection, then chooses widgets by the
        /// shown form's class name. The status, martial arts, equip and medicine tabs show the
        /// character list, basic info and properties; status and medicine also show the overview.
        /// The inventory tab shows only the player's overview and hides the rest. Form types not
        /// listed get only the money refresh.
        /// </summary>
        public override void ShowForm(int index)
        {
            base.ShowForm(index);
            UpdateMoney();
            // Keeps the index in range when fewer characters are open than before; for example,
            // index 3 with 2 mappings becomes 1.
            if (communityIndex >= characterMapping.Count) communityIndex = characterMapping.Count - 1;
            switch (current.GetType().Name)
            {
                case nameof(UIStatus):
                    UpdateCommunity();
                    UpdateOverview();
                    UpdateBasicInfo();
                    UpdateCharacterProperty();
                    view.NotifyCharacterChanged(characterMapping[communityIndex]);
                    break;
                case nameof(UIMartialArts):
                    UpdateCommunity();
                    HideOverview();
                    UpdateBasicInfo();
                    UpdateCharacterProperty();
                    view.NotifyCharacterChanged(characterMapping[communityIndex]);
                    break;
                case nameof(UIEquip):
                    UpdateCommunity();
                    UpdateBasicInfo();
                    UpdateCharacterProperty();
                    HideOverview();
                    view.NotifyCharacterChanged(characterMapping[communityIndex]);
                    break;
                case nameof(UIMedicine):
                    UpdateCommunity();
                    UpdateOverview();
                    UpdateBasicInfo();
                    UpdateCharacterProperty();
                    view.NotifyCharacterChanged(characterMapping[communityIndex]);
                    UnityEngine.Debug.Log("---------------------------CtrlMedicine----------ShowForm");
                    break;
                case nameof(UIInventory):
                    ShowPlayerOverview();
                    HideCommunity();
                    HideBasicInfo();
                    HideCharacterProperty();
                    break;
            }
        }
        /// <summary>
        /// Hides every side widget and clears their flags before the base hides the form.
        /// </summary>
        public override void HideForm()
        {
            HideCommunity();
            HideOverview();
            HideBasicInfo();
            HideCharacterProperty();
            base.HideForm();
        }

        /// <summary>
        /// Selecting the same index again does nothing. Otherwise each widget whose flag says it is
        /// shown is redrawn with isForce, since a plain call would return early while the flag is
        /// true. Hidden widgets stay hidden, and the view is told of the new character.
        /// </summary>
        public void ChangeCharacter(int index)
        {
            if (communityIndex == index)
                return;

            communityIndex = index;
            if (status[HomeWidgetType.BasicInfo]) UpdateBasicInfo(true);
            if (status[HomeWidgetType.Overview]) UpdateOverview(true);
            if (status[HomeWidgetType.CharacterProperty]) UpdateCharacterProperty(true);
            view.NotifyCharacterChanged(characterMapping[communityIndex]);
        }

        #region Home Element
        #region Community

        /// <summary>
        /// On first show it builds the list with one entry per mapping and selects communityIndex.
        /// When the list is already up, it only notifies the view of the current character.
        /// </summary>
        private void UpdateCommunity()
        {
            if (!status[HomeWidgetType.Community])
            {
                status[HomeWidgetType.Community] = true;
                view.UpdateCommunity(characterMapping.Count);
                view.SelectCharacter(communityIndex);
            }
            // Update CommunityInfo if the Character is Changed
            else
            {
                view.NotifyCharacterChanged(characterMapping[communityIndex]);
            }
        }

        /// <summary>
        /// Clearing the flag makes the next UpdateCommunity rebuild the list. The selection is also
        /// reset to index 1.
        /// </summary>
        private void HideCommunity()
        {
            view.HideCommunity();
            status[HomeWidgetType.Community] = false;
            communityIndex = 1;
        }

        /// <summary>
        /// Fills one list entry. item.Index indexes characterMapping, and the portrait path is
        /// GameConfig.HeadProtraitPath formatted with the exterior's portrait name. IsParty checks
        /// the mapping Id against GameData.Party, and IsSelected marks the entry that matches
        /// communityIndex.
        /// </summary>
        public void UpdateCommunityBtn(IScrollItme item)
        {
            CommunityInfo info = new CommunityInfo();

            var map = characterMapping[item.Index];
            var exterior = GameData.Exterior[map.ExteriorId];
            var characterInfo = GameData.Character[map.InfoId];
            info.Protrait = Resource.Load<UnityEngine.Sprite>(string.Format(GameConfig.HeadProtraitPath, exterior.Protrait));
            info.IsParty = GameData.Party.Contains(map.Id);
            info.IsSelected = (item.Index == communityIndex);
            item.UpdateWidget(info);
        }
        #endregion

        private void UpdateMoney() => view.UpdateMoney(GameData.Money.ToString());

        #region BasicInfo
        /// <summary>
        /// Returns early when the widget is already shown, unless isForce is set. The full name is
        /// the surname followed by the name with no separator. The element icon path is
        /// GameConfig.ElementPath formatted with the element's integer value.
        /// </summary>
        public void UpdateBasicInfo(bool isForce = false)
        {
            if (!isForce && status[HomeWidgetType.BasicInfo])
                return;

            CharacterMapping map = characterMapping[communityIndex];
            var exteriorData = GameData.Exterior[map.ExteriorId];
            var characterInfo = GameData.Character[map.InfoId];

            BasicInfo info = new BasicInfo();
            info.FullName = exteriorData.SurName + exteriorData.Name;
            info.Element = Resource.Load<UnityEngine.Sprite>(string.Format(GameConfig.ElementPath, (int)characterInfo.Element));
            view.UpdateBasicInfo(info);

            status[HomeWidgetType.BasicInfo] = true;
        }

        private void HideBasicInfo()
        {
            view.HideBasicInfo();
            status[HomeWidgetType.BasicInfo] = false;
        }
        #endregion

        #region Overview

        /// <summary>
        /// Follows the same early-return rule as UpdateBasicInfo; the view receives only the
        /// selected mapping's Id.
        /// </summary>
        public void UpdateOverview(bool isForce = false)
        {
            if (!isForce && status[HomeWidgetType.Overview])
                return;

            view.UpdateOverview(characterMapping[communityIndex].Id);

            status[HomeWidgetType.Overview] = true;
        }

        /// <summary>
        /// Used by the inventory tab. After clamping, it asks the view for the player's overview
        /// only when the selection is negative or is not the player. It leaves the Overview flag
        /// untouched.
        /// </summary>
        private void ShowPlayerOverview()
        {
            if (communityIndex >= characterMapping.Count)
                communityIndex = characterMapping.Count - 1;

            // The negative check comes first, so the list is never read at a negative index.
            if (communityIndex < 0 || characterMapping[communityIndex].Id != GameConfig.Player)
                view.UpdateOverview(GameConfig.Player);
        }

        private void HideOverview()
        {
            view.HideOverview();
            status[HomeWidgetType.Overview] = false;
        }
        #endregion

        #region CharacterProperty
        /// <summary>
        /// Draws both the property panel and the four-attribute panel under one flag, so the two
        /// are shown and hidden together.
        /// </summary>
        public void UpdateCharacterProperty(bool isForce = false)
        {
            if (!isForce && status[HomeWidgetType.CharacterProperty])
                return;

            UpdateProperty();
            UpdateFourAttributes();

            status[HomeWidgetType.CharacterProperty] = true;
        }

        private void HideCharacterProperty()
        {
            HideProperty();
            HideFourAttributes();

            status[HomeWidgetType.CharacterProperty] = false;
        }

        /// <summary>
        /// HP and MP are passed as numbers together with their maxima; the other stats are
        /// converted to text for display.
        /// </summary>
        private void UpdateProperty()
        {
            CharacterMapping map = characterMapping[communityIndex];
            var characterInfo = GameData.Character[map.InfoId];

            PropertyInfo info = new PropertyInfo();
            info.Hp = characterInfo.Property[CharacterProperty.HP].Value;
            info.MaxHp = characterInfo.Property[CharacterProperty.Max_HP].Value;
            info.Mp = characterInfo.Property[CharacterProperty.MP].Value;
            info.MaxMp = characterInfo.Property[CharacterProperty.Max_MP].Value;
            info.Attack = characterInfo.Property[CharacterProperty.Attack].Value.ToString();           
            info.Defense = characterInfo.Property[CharacterProperty.Defense].Value.ToString();
            info.Hit = characterInfo.Property[CharacterProperty.Hit].Value.ToString();
            info.Dodge = characterInfo.Property[CharacterProperty.Dodge].Value.ToString();
            info.Parry = characterInfo.Property[CharacterProperty.Parry].Value.ToString();
            info.Critical = characterInfo.Property[CharacterProperty.Critical].Value.ToString();
            info.CounterAttack = characterInfo.Property[CharacterProperty.Counter].Value.ToString();
            info.Move = characterInfo.Property[CharacterProperty.Move].Value.ToString();
            view.UpdateProperty(info);
        }

        private void HideProperty() => view.HideProperty();

        /// <summary>
        /// Reads the four upgradeable stats; the Spr field is filled from the Spi property.
        /// </summary>
        private void UpdateFourAttributes()
        {
            CharacterMapping map = characterMapping[communityIndex];
            var characterInfo = GameData.Character[map.InfoId];

            FourAttributesInfo info = new FourAttributesInfo();
            info.Str = characterInfo.GetUpgradeableProperty(CharacterUpgradableProperty.Str).ToString();
            info.Vit = characterInfo.GetUpgradeableProperty(CharacterUpgradableProperty.Vit).ToString();
            info.Dex = characterInfo.GetUpgradeableProperty(CharacterUpgradableProperty.Dex).ToString();
            info.Spr = characterInfo.GetUpgradeableProperty(CharacterUpgradableProperty.Spi).ToString();

            // 可升級基礎點數.
            info.Point = "0";

            view.UpdateFourAttributes(info);
        }

        private void HideFourAttributes() => view.HideFourAttributes();
        #endregion
        #endregion
        /// <summary>
        /// Keys of the status flags, one per side widget group.
        /// </summary>
        private enum HomeWidgetType
        {
          Community,
          BasicInfo,
          Overview,
          CharacterProperty
      }

    }


    /// <summary>
    /// Links one community entry to the data keys used to draw it: Id for community and party
    /// lookups, InfoId for GameData.Character and ExteriorId for GameData.Exterior. For the player,
    /// all three equal GameConfig.Player.
    /// </summary>
    public class CharacterMapping
    {
        public string Id;

        public string InfoId;

        /// <summary>
        /// 個人外貌, 包含姓名, ID 等.
        /// </summary>
        public string ExteriorId;
    }

    public class WuxiaUnitMapping : CharacterMapping
    {
        /// <summary>
        /// 武俠單位
        /// </summary>
        public WuxiaUnit Unit;
    }
}
