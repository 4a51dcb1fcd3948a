/*
 * Finds the most recently saved game across the manual and automatic save slots, loads it, and
 * opens the quit confirmation for the main menu view. CheckContinue must run before LoadContinue,
 * because it fills the saves and autosaves lists and records the winning slot in index and
 * save_type, which LoadContinue reads.
 */
using Fenratro.Data;
using Fenratro.FSM.Main;
using Fenratro.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    public class CtrlMain : CtrlFrom
    {
        /// <summary>
        /// Formats the slot number padded to two digits, then the extension; for example, slot 3
        /// with "save" gives "PathOfWuxia_03.save".
        /// </summary>
        private const string PathOfWuxia = "PathOfWuxia_{0:00}.{1}";

        private const string endGameID = "SecondaryInterface2409";

        private UIMain view;

        private int index;
        private GameSaveType save_type;
        private List<PathOfWuxiaSaveHeader> saves = null;
        private List<PathOfWuxiaSaveHeader> autosaves = null;

        public CtrlMain(UIMain view)
        {
            this.view = view;
        }
        public bool CheckContinue()
        {
            saves = Platform.ListSaveHeaderFile(GameSaveType.Manual);
            autosaves = Platform.ListSaveHeaderFile(GameSaveType.Auto);

            bool hasContinue = false;
            // This starts at 100 ticks, so any real save time beats it. Only a strictly later time
            // replaces the current best, so on a tie the earlier slot is kept.
            DateTime maxTime = new DateTime(100);

            for (int i = 0; i < saves.Count; i++)
            {
                PathOfWuxiaSaveHeader save = saves[i];
                if (save.HasData)
                {
                    if (DateTime.Compare(save.SaveTime, maxTime) > 0)
                    {
                        index = i;
                        maxTime = save.SaveTime;
                        save_type = GameSaveType.Manual;
                        hasContinue = true;
                    }
                }
            }
            // Autosaves are checked against the same maxTime as manual saves, so an autosave wins
            // only if it is strictly newer than the best manual save.
            for (int i = 0; i < autosaves.Count; i++)
            {
                PathOfWuxiaSaveHeader save = autosaves[i];
                if (save.HasData)
                {
                    if (DateTime.Compare(save.SaveTime, maxTime) > 0)
                    {
                        index = i;
                        maxTime = save.SaveTime;
                        save_type = GameSaveType.Auto;
                        hasContinue = true;
                    }
                }
            }
            // When no header has data this returns false, and index and save_type keep whatever
            // values they had before.
            return hasContinue;
        }

        public void LoadContinue()
        {
            if (save_type == GameSaveType.Manual)
            {
                // The header is checked again here, so a slot without data loads nothing and the
                // view stays open.
                if (!saves[index].HasData) return;

                string fileName = string.Format(PathOfWuxia, index, "save");
                Game.LoadAsync(fileName);
                view.Hide();
            }
            else
            {
                if (!autosaves[index].HasData) return;

                string fileName = string.Format(PathOfWuxia, index, "autosave");
                Game.LoadAsync(fileName);
                view.Hide();
            }
        }

        public void OpenQuitGameConfirmWindow()
        {
            // If the string table entry is missing, the ?. passes null as the message.
            view.OpenConfirmWindow(Data.Get<StringTable>(endGameID)?.Text);
        }
    }
}
