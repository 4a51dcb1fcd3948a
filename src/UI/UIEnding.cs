/*
 * Plays a queue of ending screens one after another. AddEnding instantiates each screen hidden,
 * with an optional music id, and NextEnding shows the front one. Each screen's click reports back
 * to OnEndingFinish, which drops that screen and moves on. The two lists are kept in step by
 * index. Sound volume is muted while the form is open and restored on Hide, and OnFinish raises
 * Finish, destroys the rest and hides the form.
 */
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIEnding : UIForm
    {
        public System.Action Finish;
        private List<WGEnding> end_list = new List<WGEnding>();
        private List<string> music_list = new List<string>();
        private bool isLast = false;
        private float soundVolume = 0f;

        /// <summary>
        /// Filled with the current language and the ending number.
        /// </summary>
        private const string ending_path = "UI/UIFrom/UIEnding_{0}/{1}.prefab";

        public override void Show()
        {
            base.Show();
            Input.Push(this);

            end_list.Clear();
            music_list.Clear();

            isLast = false;
            // The volume is saved before muting, so Hide can restore it.
            soundVolume = GameConfig.SoundVolume;
            GameConfig.SoundVolume = 0f;
        }

        public override void Hide()
        {
            base.Hide();
            Input.Pop(this);
            GameConfig.SoundVolume = soundVolume;
        }

        public void AddEnding(string _endNumber, string _musicid = "")
        {

            string path = string.Format(ending_path, GameConfig.Language, _endNumber);

            GameObject rePrefab = Resource.Load<GameObject>(path);
            // A missing prefab adds nothing to either list, so the two lists stay aligned.
            if (rePrefab == null)
                return;
            GameObject reEnding = rePrefab.Instantiate();
            reEnding.transform.SetParent(transform, false);
            reEnding.SetActive(false);
            WGEnding _wgEnding = reEnding.GetComponent<WGEnding>();
            _wgEnding.BlockClick = OnEndingFinish;
            end_list.Add(_wgEnding);
            music_list.Add(_musicid);
        }

        public void NextEnding()
        {
            // Only the front entry is shown, and its music changes first when it has an id.
            if (end_list.Count > 0 && !isLast)
            {
                if( !music_list[0].IsNullOrEmpty() )
                    Game.MusicPlayer.ChangeMusic(music_list[0], 0f ,1f);
                end_list[0].gameObject.SetActive(true);
            }
            else if (isLast)
            {
                OnFinish();
            }


        }

        public void OnEndingFinish(WGEnding _wgEnding)
        {
            // The last screen takes two finishing clicks. With A and B queued, A's click removes A
            // and shows B. B's first click only sets isLast. B's second click removes B, and
            // NextEnding then finds isLast set and calls OnFinish.
            if (end_list.Count == 1 && !isLast)
            {
                isLast = true;
            }
            else
            {
                if (end_list.Contains(_wgEnding))
                {
                    end_list.Remove(_wgEnding);
                    // The finished screen is always the front one, so index 0 of music_list holds
                    // its music.
                    music_list.RemoveAt(0);
                    _wgEnding.gameObject.SetActive(false);
                    // The screen is hidden first and then destroyed after a 0.5 second delay.
                    Destroy(_wgEnding.gameObject, 0.5f);
                }
                NextEnding();
            }

        }

        public void OnFinish()
        {
            Finish?.Invoke();

            for(int i = 0 ; i < end_list.Count; i++)
            {
                Destroy(end_list[i].gameObject);
            }
            end_list.Clear();

            Hide();
        }

        [ContextMenu("TestEnding")]
        public void TestEnding()
        {
            UIEnding uI = Game.UI.Open<UIEnding>();
            uI.AddEnding("ending0001_f");
            uI.AddEnding("ending0001_m");
            uI.AddEnding("ending0002_f");
            uI.AddEnding("ending0002_m");
            uI.AddEnding("ending0003_f");
            uI.AddEnding("ending0003_m");
            uI.AddEnding("ending0004_f");
            uI.AddEnding("ending0004_m");
            uI.AddEnding("ending0005_f");
            uI.AddEnding("ending0005_m");
            uI.AddEnding("ending0006_f");
            uI.AddEnding("ending0006_m");
            uI.AddEnding("ending0007_f");
            uI.AddEnding("ending0007_m");
            uI.AddEnding("ending0101_f");
            uI.AddEnding("ending0101_m");
            uI.AddEnding("ending0102_f");
            uI.AddEnding("ending0102_m");
            uI.AddEnding("ending0103_f");
            uI.AddEnding("ending0103_m");
            uI.NextEnding();
        }
    }
}
