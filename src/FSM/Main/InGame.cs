/*
 * Entering the world switches to the map's music, opens resident UI, sorts NPCs and event cubes,
 * resumes the player and culling, and then checks whether the nurturance UI takes over. The game
 * listener then follows the player model before the screen fades in. Disabling the state pauses
 * the player and culling again.
 */
using System.Linq;
using Artemis;
using UnityEngine;
using System;

using Fenratro.Data;
using Fenratro.Manager;
using Fenratro.Utility;
using Ext = Fenratro.Utility.Extensions;

namespace Fenratro.FSM.Main
{
    public class InGame : MainState
    {
        protected override void OnEnable()
        {
            var mapid = GameData.MapId;
            var mapdata = Game.Data.Get<Map>(mapid);

            Game.MusicPlayer.ChangeMusic(mapdata.Music);
            OpenResidentUI();
            SortOutNpcAndEventCube();
            PlayerResume();
            CullingResume();
            CheckNurturance(mapid);

            if (Game.GameListener != null)
            {
                var playerEntity = Game.EntityManager.GetPlayerEntity();
                if (playerEntity != null)
                {
                    var playerModel = playerEntity.GetComponent<Features.ObjectComponent>().Model;
                    Game.GameListener.target = playerModel.transform;
                }
            }
            BlackScreenFadeIn();
        }

        /// <summary>
        /// Only a map whose id contains S0202, during the Free stage, shows the nurturance UI.
        /// Every other map hides that UI and shows the player model again.
        /// </summary>
        private void CheckNurturance(string mapid)
        {
            if (mapid.Contains("S0202")
                 && GameData.Round.CurrentStage == TimeStage.Free)
            {
                var model = Game.EntityManager.GetPlayerEntity().GetBaseComponent<Features.ObjectComponent>().Model;
                if (model != null)
                    model.SetActive(false);

                // The UI is opened once and kept in uiNurturance, so later entries only show it
                // again.
                if (uiNurturance == null)
                {
                    uiNurturance = Game.UI.Open<UI.UINurturance>();
                }
                else
                    uiNurturance.Show();

                // Coming back from the UIOpen state passes false to ResetNurturanceOrder, and any
                // other previous state passes true.
                if (fsm.lastEnabledState.stateName == "UIOpen")
                    uiNurturance.ResetNurturanceOrder(false);
                else
                    uiNurturance.ResetNurturanceOrder(true);
                uiNurturance.ResetCameraMode();
                uiNurturance.TransitionIn();

                // Auto-save needs CurrentTime 1, a previous state other than UIOpen, and a
                // TotalTime above the total stored by the last auto-save. For example, after a
                // save at 7, TotalTime 8 saves once and stores 8, so the next save waits for a
                // higher total.
                if (Game.GameData.Round.CurrentTime == (int)TimeType.Day)
                {
                    if (fsm.lastEnabledState.stateName != "UIOpen")
                    {
                        if (Game.GameData.Round.TotalTime > Game.GameData.AutoSaveTotalTime)
                            AutoSave();
                    }

                }

                Game.FSM.SendEvent("UINURTURANCE");
            }
            else
            {
                if (uiNurturance != null)
                    uiNurturance.Hide();

                var model = Game.EntityManager.GetPlayerEntity().GetBaseComponent<Features.ObjectComponent>().Model;
                if (model != null)
                    model.SetActive(true);
            }
        }

        private void AutoSave() {
            var list = Game.Platform.ListSaveHeaderFile(GameSaveType.Auto);
            var pattern = "PathOfWuxia_{0:00}.{1}";
            int index = -1;
            // Starts at 100 ticks, so any real save time compares as later.
            DateTime datetime = new DateTime(100);
            // Takes the first empty slot, otherwise the slot after the newest save, with 19
            // wrapping to 0. With every slot filled, a newest save in slot 4 gives slot 5 and a
            // newest save in slot 19 gives slot 0.
            for (int i = 0; i < list.Count; i++) {
                var header = list[i];
                if (header.HasData == false) {
                    index = i;
                    break;
                }
                if (DateTime.Compare(header.SaveTime, datetime) > 0) {
                    index = ((i + 1) > 19) ? 0 : (i + 1);
                    datetime = header.SaveTime;
                }
            }
            var filename = string.Format(pattern, index, "autosave");
            Game.GameData.AutoSaveTotalTime = Game.GameData.Round.TotalTime;
            Game.SaveAsync(filename);
        }

        protected override void OnDisable()
        {
            PlayerPause();
            CullingPause();
        }

        private void OnDrawGizmos() {
            Game.Culler?.Draw();
        }

    }
}
