/*
 * Drives the options screen. OnShow reads GameConfig and the display's resolutions into an
 * OptionData for the view, and RestoreDefault fills the same structure with default choices.
 * StoreSetting turns the view's choices back into a ConfigData, writes it as JSON to the config
 * file and reapplies game settings. The screenModes and resolutions lists are filled by OnShow and
 * read by the other two methods, so OnShow must run first.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WGUI = UnityEngine.UI;

namespace Fenratro.UI
{
    public class CtrlOption : CtrlFrom
    {
        private const string confirmHintId = "SecondaryInterface2821";
        private const string languageConfirmHintId = "SecondaryInterface2827";
        private const string exitHintId = "SecondaryInterface2822";
        private const string fullscreenId = "SecondaryInterface2808";
        private const string windowId = "SecondaryInterface2809";

        private UIOption view;

        /// <summary>
        /// Index 0 holds the windowed label and index 1 the fullscreen label; StoreSetting compares
        /// the chosen entry with the fullscreen text.
        /// </summary>
        private List<string> screenModes = new List<string>();

        private List<string> resolutions = new List<string>();

        private enum eLaugnage {cht,chs };

        public CtrlOption(UIOption view) => this.view = view;

        public void OnShow()
        {
            OptionData optiondata = new OptionData();
            var tWindows = Data.Get<Data.StringTable>(windowId)?.Text;
            var tFullScreen = Data.Get<Data.StringTable>(fullscreenId)?.Text;

            screenModes.Clear();
            resolutions.Clear();

            screenModes.Add(tWindows);
            screenModes.Add(tFullScreen);

            int currentScreenMode = screenModes.IndexOf(GameConfig.FullScreen ? tFullScreen: tWindows);
            optiondata.ScreenModes = screenModes;
            optiondata.CurrentMode = currentScreenMode;

            Resolution[] screenResolutions = Screen.resolutions;
            // Keeps only sizes wider than 1.7:1, and each size only once, since Unity lists a size
            // again for each refresh rate. For example, 1920x1080 (1.78) is kept and 1280x1024
            // (1.25) is dropped.
            foreach (Resolution resolution in screenResolutions)
            {
                string resolutionText = resolution.width.ToString() + "x" + resolution.height.ToString();
                float hwScale = (float)resolution.width / (float)resolution.height;

                if (hwScale > 1.7f && !resolutions.Contains(resolutionText))
                {
                    resolutions.Add(resolutionText);
                }
            }
            optiondata.Resolutions = resolutions;
            // IndexOf gives -1 when the saved resolution is not in the filtered list.
            optiondata.CurrentResolution = resolutions.IndexOf(GameConfig.Resolution);

            var qualityNames = QualitySettings.names;
            int tmpQuality = 0;
            // Picks the quality level whose name matches the saved one, or index 0 when none
            // matches.
            for (int i = 0; i < qualityNames.Length; i++)
            {
                if (qualityNames[i] == GameConfig.Quality) tmpQuality = i;
            }
            optiondata.Quality = tmpQuality;

            optiondata.MusicVolume = GameConfig.MusicVolume;
            optiondata.SoundVolume = GameConfig.SoundVolume;

            // Language index 0 means cht, and any other saved value shows as 1. For grid and
            // element, 0 means shown; for Vsync, 0 means a vSyncCount of 1.
            optiondata.Language = GameConfig.Language == eLaugnage.cht.ToString() ? 0: 1;
            optiondata.Grid = GameConfig.IsShowNormalGrid ? 0: 1;
            optiondata.Element = GameConfig.IsShowElement ? 0 : 1;

            optiondata.Vsync = GameConfig.vSyncCount == 1 ? 0 : 1;

            view.UpdateOptions(optiondata);
        }

        public void RestoreDefault()
        {
            OptionData optiondata = new OptionData();
            var tFullScreen = Data.Get<Data.StringTable>(fullscreenId)?.Text;

            optiondata.ScreenModes = screenModes;
            // Defaults reuse the lists built by OnShow: fullscreen mode and the last resolution in
            // the list. The resolution index is -1 if the list is empty.
            optiondata.CurrentMode = screenModes.IndexOf(tFullScreen);
            optiondata.Resolutions = resolutions;
            optiondata.CurrentResolution = resolutions.Count -1;

            optiondata.Quality = 2;

            optiondata.MusicVolume = 1;
            optiondata.SoundVolume = 1;

            // Default language is index 1 only on a simplified Chinese system, else 0. Grid and
            // element default to 1, which StoreSetting saves as hidden, and Vsync 0 saves as
            // vSyncCount 1.
            optiondata.Language = Application.systemLanguage == SystemLanguage.ChineseSimplified ? 1 :0;
            optiondata.Grid = 1;
            optiondata.Element = 1;
            optiondata.Vsync = 0;

            view.UpdateOptions(optiondata);
        }

        /// <summary>
        /// Opens the view's confirm dialog with the language confirm hint and true;
        /// OpenExitConfirmWindow uses the exit hint and false.
        /// </summary>
        public void OpenStoreConfirmWindow()
        {
            view.OpenConfirmWindow(Data.Get<Data.StringTable>(languageConfirmHintId)?.Text, true);
        }

        public void OpenExitConfirmWindow()
        {
            view.OpenConfirmWindow(Data.Get<Data.StringTable>(exitHintId)?.Text, false);
        }

        public void OnMusicVolumnChange()
        {
            Game.MusicPlayer.SetVolume();
        }

        public void StoreSetting(OptionData optiondata)
        {
            ConfigData data = new ConfigData();

            data.Language = (optiondata.Language == 0 ? eLaugnage.cht : eLaugnage.chs).ToString();
            data.Quality = QualitySettings.names[optiondata.Quality];

            Resolution[] screenResolutions = Screen.resolutions;
            // Rebuilds the resolution list with the same filter as OnShow, so the chosen index
            // points to the same entry. An out-of-range index keeps the saved resolution.
            List<string> subResolusions = new List<string>();
            foreach (Resolution resolution in screenResolutions)
            {
                string resolutionText = resolution.width.ToString() + "x" + resolution.height.ToString();
                float hwScale = (float)resolution.width / (float)resolution.height;

                if (hwScale > 1.7f && !subResolusions.Contains(resolutionText))
                {
                    subResolusions.Add(resolutionText);
                }
            }
            data.Resolution = (optiondata.CurrentResolution >= 0 && optiondata.CurrentResolution < subResolusions.Count)
                ? subResolusions[optiondata.CurrentResolution]
                : GameConfig.Resolution;

            // Fullscreen is true when the chosen mode's text equals the fullscreen label.
            // CurrentMode must be an index into screenModes as filled by OnShow.
            data.FullScreen = screenModes[optiondata.CurrentMode] == Data.Get<Data.StringTable>(fullscreenId)?.Text;
            data.MusicVolume = optiondata.MusicVolume;
            data.SoundVolume = optiondata.SoundVolume;
            data.IsShowNormalGrid = (optiondata.Grid == 0) ? true: false;
            data.IsShowElement = (optiondata.Element == 0) ? true : false;
            // Reverses OnShow's mapping: Vsync 1 saves vSyncCount 0, and Vsync 0 saves 1.
            data.vSyncCount = (optiondata.Vsync == 1) ? 0 : 1;
            string configData = JsonUtility.ToJson(data);
            System.IO.File.WriteAllText(GameConfig.ConfigName, configData);
            JsonConvert.DeserializeObject<GameConfig>(configData);

            Game.OnGameSet();
            Game.MusicPlayer.SetVolume();

            // During a battle, the element display and every cell's grid are refreshed, so the new
            // choices show without leaving the battle.
            if (Game.FSM.enabledState.stateName == "InBattle")
            {
                UIBattle battleUI = Game.UI.Get<UIBattle>();
                battleUI.element.SetActive(GameConfig.IsShowElement);

                List<Battle.WuxiaCell> cells = Game.BattleStateMachine.BattleManager.GetAllCellList();

                foreach (var c in cells)
                {
                    c.ResetGrid();
                }
            }
            view.Hide();
        }
    }

    class ConfigData
    {
        public string Language;
        public string Quality;
        public string Resolution;
        public bool FullScreen;
        public float MusicVolume;
        public float SoundVolume;
        public bool IsShowNormalGrid;
        public bool IsShowElement;
        public int vSyncCount;

    }
}
