/*
 * Tracks the chosen elective Id, a cycling Number counter and the ids already triggered.
 * ConfirmElective sets the Id and resets Number to 0. ExecuteCinematic then advances Number
 * through 1 to 3 and builds a cinematic id from Id. OpenUIElective opens the elective UI in edit
 * mode and queues a talk whose completion resets Number and calls the caller's callback.
 */
using System;
using System.Collections.Generic;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;
using Fenratro.Utility;

namespace Fenratro.Manager
{
    public class ElectiveManager
    {
        [MessagePack.IgnoreMember] public UIManager UI => Game.UI;

        private const int max = 3;

        public string Id { get; set; }

        /// <summary>
        /// <para>1: first</para>
        /// <para>2: secend</para>
        /// <para>3: third only one time</para>
        /// </summary>
        public int Number { get; set; } = 0;

        public List<string> Triggered { get; set; } = new List<string>();

        public void ExecuteCinematic()
        {
            // Without an Id no cinematic id can be built, so this logs and leaves Number
            // unchanged.
            if (Id.IsNullOrEmpty())
            {
                Logger.Log("當前沒有選課, 無法執行當前選課的演出");
                return;
            }

            //每次執行時都會移動到下一個演出
            Number++;
            // Number wraps after 3, so successive calls give 1, 2, 3, 1, 2 and so on.
            if (Number > max)
                Number = 1;

            // Example: Id "ec01" with Number 2 gives "m01" + "02" = "m0102", and the action runs
            // "m0102_00".
            string cinmaId = Id.Replace("ec", "m") + string.Format("{0:00}", Number);
            RunCinematicAction action = new RunCinematicAction() {cinematicId = cinmaId + "_00"};

            action.GetValue();
        }

        public void OpenUIElective(Action _onCompleted = null)
        {
            var uiElective = UI.Open<UIElective>();

            uiElective.SetIsViewMode(false);

            uiElective.SetContinuationTalk(() =>
            {
                TalkAction action = new TalkAction()
                {
                    talkId = Id.Replace("ec", "t") + "00_000",
                    onCompleted = () => { Number = 0; _onCompleted?.Invoke(); },
                };

                action.GetValue();
            });
        }

        public void ConfirmElective(string _id, bool _isRepeat)
        {
            Id = _id;
            Number = 0;
            // A repeat confirmation still sets Id and resets Number, but does not record the id in
            // Triggered.
            if (_isRepeat)
                return;

            if (!Triggered.Contains(_id))
            {
                Triggered.Add(_id);
            }
        }
    }
}
