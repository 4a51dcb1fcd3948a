/*
 * Auto-save action. It picks an auto-save slot, records the play time for it, starts an
 * asynchronous save and shows the saving indicator.
 */
using Fenratro.Data;
using Fenratro.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Flow
{
    [MenuOrder(2002)]
    [Description("動作/自動存檔")]
    public class SaveAction : GameAction
    {
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            AutoSave();

            return true;
        }

        /// <summary>
        /// The first header without data is used. Otherwise the slot after the newest save is
        /// chosen, wrapping from 19 back to 0.
        /// </summary>
        private void AutoSave()
        {
            // each section save to latest
            UIAutoSave uiSaving = Game.UI.Open<UIAutoSave>();

            List<PathOfWuxiaSaveHeader> headerLst = Game.Platform.ListSaveHeaderFile(GameSaveType.Auto);
            // The slot number is formatted with two digits, so slot 8 is written as 08, followed
            // by the autosave extension.
            string savePathTemp = "PathOfWuxia_{0:00}.{1}";
            int saveNum = -1;
            System.DateTime compareDay = new System.DateTime(100); // let oldest datetime < this datetime to ensure both year 0001, month 01, day 01

            for (int i = 0; i < headerLst.Count; i++)
            {
                var header = headerLst[i];
                // An unused slot ends the search at once, even if a newer save was noted in an
                // earlier slot.
                if (!header.HasData)
                {
                    // not used header file
                    saveNum = i;
                    break;
                }

                // Tracks the newest save time seen so far. With slots 0 to 19 all used and the
                // newest in slot 7, saveNum ends as 8; if the newest is slot 19, it ends as 0.
                if (System.DateTime.Compare(header.SaveTime, compareDay) > 0)
                {
                    saveNum = i + 1 > 19 ? 0 : i + 1;
                    compareDay = header.SaveTime;
                }
            }

            string savePath = string.Format( savePathTemp, saveNum, "autosave" );

            // The round's total time is copied into the save data before the save begins.
            Game.GameData.AutoSaveTotalTime = Game.GameData.Round.TotalTime;
            Game.SaveAsync( savePath );
            uiSaving.Show();
        }
    }
}
