/*
 * Drives the save/load menu: it fetches the manual and automatic save headers from the platform,
 * formats each header into a scroll entry, and routes the chosen slot to a confirm window, a save
 * or a load. The view calls OnShow first, which fills both header lists that every other method
 * indexes into. It then calls UpdateSaveLoad when a category tab changes, UpdateSaveLoadBtn for
 * each visible entry, and UpdateSelectSaveIndex when a slot is picked. ExecuteSaveLoad and
 * ConfirmSaveLoad act on the stored category and slot. Screenshot sprites built for the entries
 * are owned here and destroyed on hide or when an entry is refilled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Flow;
using Fenratro.Resource;
using Fenratro.Utility;
using Fenratro.Manager;

namespace Fenratro.UI
{
    public class CtrlSaveLoad : CtrlFrom
    {
        /// <summary>
        /// 確認視窗訊息
        /// </summary>
        const string SaveConfirmHint = "SecondaryInterface2106";
        const string LoadConfirmHint = "SecondaryInterface2108";
        const string MainMenuLoadConfirmHint = "SecondaryInterface2107";
        /// <summary>
        /// 選單標題訊息
        /// </summary>
        const string SaveTitleHint = "SecondaryInterface2101";
        const string LoadTitleHint = "SecondaryInterface2102";
        /// <summary>
        /// 季度編號格式
        /// </summary>
        const string unit_first = "Unit_First";
        const string unit_year = "Unit_Year";
        const string unit_month = "Unit_Month";
        /// <summary>
        /// 總遊戲時間
        /// </summary>
        const string total_hours = "SecondaryInterface2113";
        const string total_minutes = "SecondaryInterface2114";
        /// <summary>
        /// 季度時間
        /// </summary>
        const string day = "SecondaryInterface2110";
        const string night = "SecondaryInterface2111";
        /// <summary>
        /// Table key for a zero-padded number, so a year of 3 looks up "Number_03".
        /// </summary>
        const string number = "Number_{0:00}";
        /// <summary>
        /// Prefix for the season key; the header's RoundOfMonth is appended unpadded, so 2 gives
        /// "RoundOfTime_2".
        /// </summary>
        const string roundOfTime = "RoundOfTime_";
        /// <summary>
        /// 檔名
        /// </summary>
        const string PathOfWuxia = "PathOfWuxia_{0:00}.{1}";

        const int MaxSaveCount = 20;
        UISaveLoad view;

        /// <summary>
        /// Both lists stay null until OnShow loads them, so the entry and execute methods must not
        /// run before the first show.
        /// </summary>
        List<PathOfWuxiaSaveHeader> saves = null;
        List<PathOfWuxiaSaveHeader> autosaves = null;

        /// <summary>
        /// Runtime sprites keyed by the scroll item that shows them, so a recycled item replaces
        /// its own sprite and OnHide can destroy them all.
        /// </summary>
        Dictionary<IScrollItme, Sprite> screenshots = new Dictionary<IScrollItme, Sprite>();

        public bool isSave { get; private set; } = true;

        /// <summary>
        /// -1 means no category or slot chosen yet; OnHide puts both back to -1.
        /// </summary>
        int categoryIndex = -1;
        int saveIndex = -1;
        public CtrlSaveLoad(UISaveLoad view)
        {
            this.view = view;
        }

        /// <summary>
        /// The lists are re-read from the platform on every show, so saves made since the last show
        /// appear.
        /// </summary>
        public void OnShow(bool isSave)
        {
            this.isSave = isSave;

            saves = Platform.ListSaveHeaderFile(GameSaveType.Manual);
            autosaves = Platform.ListSaveHeaderFile(GameSaveType.Auto);

            if (isSave)
            {
                var str = Data.Get<StringTable>(SaveTitleHint).Text;
                view.UpdateTitle(str);
            }
            else
            {
                var str = Data.Get<StringTable>(LoadTitleHint).Text;
                view.UpdateTitle(str);
            }

            view.UpdateSaveLoad();
        }

        /// <summary>
        /// Sprites and textures made with Sprite.Create and new Texture2D are not freed by the
        /// garbage collector, so each one is destroyed here before the map is cleared.
        /// </summary>
        public void OnHide()
        {
            categoryIndex = -1;
            saveIndex = -1;
            foreach (var shot in screenshots.Values)
                DestroyScreenshot(shot);
            screenshots.Clear();
        }

        private void DestroyScreenshot(Sprite shot)
        {
            if (shot == null)
                return;
            UnityEngine.Object.Destroy(shot.texture);
            UnityEngine.Object.Destroy(shot);
        }

        /// <summary>
        /// reExecute is true only when slot 0 is the current selection. isReset is true when the
        /// tab differs from the previous one, so re-picking the same tab keeps the scroll state.
        /// Tab 0 sizes the list from manual saves and any other tab from autosaves.
        /// </summary>
        public void UpdateSaveLoad(int index)
        {
            var reExecute = saveIndex == 0 ? true : false;
            var isReset = categoryIndex == index ? false : true;
            categoryIndex = index;

            if (categoryIndex == 0)
                view.UpdateSaveLoad(saves.Count, isReset, reExecute);
            else
                view.UpdateSaveLoad(autosaves.Count, isReset, reExecute);
        }

        /// <summary>
        /// In save mode the entry always comes from the manual list. In load mode it comes from the
        /// autosave list only when tab 1 is active. item.Index must be a valid index into that
        /// list.
        /// </summary>
        public void UpdateSaveLoadBtn(IScrollItme item)
        {
            PathOfWuxiaSaveHeader header;

            if (isSave)
                header = saves[item.Index];
            else
            {
                if (categoryIndex == 1)
                    header = autosaves[item.Index];
                else
                    header = saves[item.Index];
            }
            SaveLoadScrollInfo info = new SaveLoadScrollInfo()
            {
                hasdata = header.HasData,
                number = item.Index.ToString(),
                name = header.Name,
            };
            Sprite oldShot;
            // A recycled item may still hold the sprite of the header it showed before, so that
            // sprite is destroyed first.
            if (screenshots.TryGetValue(item, out oldShot))
            {
                screenshots.Remove(item);
                DestroyScreenshot(oldShot);
            }
            if (header.ScreenShotData != null)
            {
                // The texture is created at the header's stored size; ImageConversion.LoadImage
                // then replaces its contents and size with the decoded image. The sprite covers
                // the full rectangle with a centred pivot.
                Texture2D texture = new Texture2D((int)header.ScreenShotSize.x, (int)header.ScreenShotSize.y, TextureFormat.RGB24, false);
                ImageConversion.LoadImage(texture, header.ScreenShotData);
                Rect rec = new Rect(0, 0, header.ScreenShotSize.x, header.ScreenShotSize.y);
                info.screenshot = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f));
                screenshots[item] = info.screenshot;
            }
            info.title = header.QuestName;
            var unit_firsthit = Data.Get<StringTable>(unit_first);
            var unit_firststr = unit_firsthit != null ? unit_firsthit.Text : null;
            var unit_yearhit = Data.Get<StringTable>(unit_year);
            var unit_yearstr = unit_yearhit != null ? unit_yearhit.Text : null;
            var unit_monthhit = Data.Get<StringTable>(unit_month);
            var unit_monthstr = unit_monthhit != null ? unit_monthhit.Text : null;
            // A missing table entry yields null through ?., and string concatenation treats null
            // as empty. A year of 3 with all keys present reads first-unit + text of "Number_03" +
            // year-unit.
            info.year = unit_firststr + Data.Get<StringTable>(string.Format(number, header.Year))?.Text + unit_yearstr;
            info.month = Data.Get<StringTable>(string.Format(number, header.Month))?.Text + unit_monthstr;
            info.season = Data.Get<StringTable>(roundOfTime + header.RoundOfMonth)?.Text;
            info.daynight = Data.Get<StringTable>(header.CurrentTime == (int)TimeType.Day ? day : night)?.Text;
            info.savedate = header.SaveTime.ToString("yyyy / MM / dd");
            info.savetime = header.SaveTime.ToString("HH : mm");
            // TimeSpan.Hours and Minutes are components, not totals: 1 day 2 h 30 min shows 2 and
            // 30.
            string hourstr = header.TotalTime.Hours.ToString();
            string minutestr = header.TotalTime.Minutes.ToString();
            // The hour text is prefixed with the difficulty label from mod_GetDifficultyText and a
            // space.
            info.totalhour = mod_GetDifficultyText() + " " + hourstr + Data.Get<StringTable>(total_hours)?.Text;
            info.totalminute = minutestr + Data.Get<StringTable>(total_minutes)?.Text;

            item?.UpdateWidget(info);
        }

        public void UpdateSelectSaveIndex(int index)
        {
            saveIndex = index;
        }

        /// <summary>
        /// Saving to a slot with an empty name runs ConfirmSaveLoad at once; a named slot first
        /// opens a confirm window. In load mode, a slot without data opens nothing.
        /// </summary>
        public void ExecuteSaveLoad()
        {
            if(isSave)
            {
                var save = saves[saveIndex];
                if (save.Name.IsNullOrEmpty())
                {
                    ConfirmSaveLoad();
                }
                else
                {
                    var str = Data.Get<StringTable>(SaveConfirmHint).Text;
                    view.OpenConfirmWindow(str);
                }
            }
            else
            {
                PathOfWuxiaSaveHeader header = null;

                if (categoryIndex == 1)
                {
                    header = autosaves[saveIndex];
                }
                else
                {
                    header = saves[saveIndex];
                }    

                if(header.HasData)
                {
                    var str = Data.Get<StringTable>(LoadConfirmHint).Text;

                    // The load prompt is swapped for a different message while the game FSM is in
                    // the "MainMenu" state.
                    switch (Game.FSM.enabledState.stateName)
                    {
                        case "MainMenu":
                            str = Data.Get<StringTable>(MainMenuLoadConfirmHint).Text;
                            break;
                        default:
                            break;
                    }
                    view.OpenConfirmWindow(str);
                }
            }
        }

        /// <summary>
        /// Saving hides the view's blur before SaveAsync is started and shows it again after the
        /// call returns; OnSaveFinish is the completion callback. Loading uses the manual list for
        /// tab 0 and the autosave list otherwise. An empty slot is ignored; any other slot hides
        /// the view after LoadAsync is started.
        /// </summary>
        public void ConfirmSaveLoad()
        {
            if (isSave)
            {
                var filename = string.Format(PathOfWuxia, saveIndex, "save");
                view.HideBlur();
                Game.SaveAsync(filename, OnSaveFinish);
                view.ShowBlur();
            }
            else
            {
                if (categoryIndex == 0)
                {
                    if (!saves[saveIndex].HasData)
                        return;

                    var filename = string.Format(PathOfWuxia, saveIndex, "save");
                    Game.LoadAsync(filename);
                    view.Hide();
                }
                else
                {
                    if (!autosaves[saveIndex].HasData)
                        return;

                    var filename = string.Format(PathOfWuxia, saveIndex, "autosave");
                    Game.LoadAsync(filename);
                    view.Hide();
                }
            }
        }

        /// <summary>
        /// Re-running OnShow re-reads both header lists, so the newly written save shows in the
        /// menu.
        /// </summary>
        public void OnSaveFinish()
        {
            OnShow(isSave);
        }

        /// <summary>
        /// Takes the number after the first underscore in the player's portrait id. "name_3" gives
        /// 3, and "x_05_y" gives 5. It maps 1 to 6 to a label, with 2 to 6 wrapped in a rich-text
        /// colour tag; any other number gives an empty string. An id with no underscore, or a
        /// non-numeric segment, makes the indexing or Convert.ToInt32 throw.
        /// </summary>
        public string mod_GetDifficultyText()
        {
            int portrait = Convert.ToInt32(Game.GameData.Exterior[GameConfig.Player].Protrait.Split('_')[1]);
            string difficultyText = string.Empty;
            if (portrait == 1)
                difficultyText = "容易";
            else if (portrait == 2)
                difficultyText = string.Format("<color=#00ff00>{0}</color>", "普通");
            else if (portrait == 3)
                difficultyText = string.Format("<color=#ffff00>{0}</color>", "困难");
            else if (portrait == 4)
                difficultyText = string.Format("<color=#ff0000>{0}</color>", "炼狱");
            else if (portrait == 5)
                difficultyText = string.Format("<color=#00ffff>{0}</color>", "黑暗");
            else if (portrait == 6)
                difficultyText = string.Format("<color=#ff00ff>{0}</color>", "光明");
            return difficultyText;
        }
    }
}
