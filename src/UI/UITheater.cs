/*
 * Plays videos from StreamingAssets with game audio muted. Show saves the configured music and
 * sound volumes and sets both to 0. The volumes are restored when the video reaches its end, or
 * when the form is hidden before that. The volumeMuted flag makes sure the saved values are
 * written back only once.
 */
using Fenratro.Utility;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Fenratro.UI
{
    public class UITheater : UIForm
    {
        [SerializeField]
        private GameObject prefab;

        public RawImage VedioScreen;
        public VideoPlayer VideoPlayer;
        Action onFinish;

        private float musicVolume = 0;
        private float soundVolume = 0;
        private bool volumeMuted = false;

        public override void Show()
        {
            base.Show();
            Initialization();
        }

        public override void Hide()
        {
            base.Hide();
            if (volumeMuted)
            {
                GameConfig.MusicVolume = musicVolume;
                GameConfig.SoundVolume = soundVolume;
                volumeMuted = false;
            }
        }

        public void Initialization()
        {
            musicVolume = GameConfig.MusicVolume;
            soundVolume = GameConfig.SoundVolume;

            if (VideoPlayer == null)
            {
                // A player is built from the prefab only when none was assigned in the inspector.
                var go = prefab.Instantiate();
                VideoPlayer = go.GetComponent<VideoPlayer>();
            }

            GameConfig.MusicVolume = 0f;
            GameConfig.SoundVolume = 0f;
            volumeMuted = true;
        }

        public void OnFinish()
        {
            VideoPlayer.Stop();
            VedioScreen.texture = null;
            VedioScreen.gameObject.SetActive(false);
            GameConfig.MusicVolume = musicVolume;
            GameConfig.SoundVolume = soundVolume;
            volumeMuted = false;
            onFinish?.Invoke();
        }

        public void OnClick(GameObject go)
        {
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        public async void PlayVideo(string name,Action callback)
        {
            VedioScreen.texture = VideoPlayer.targetTexture;
            VideoPlayer.url = "file://" + Application.streamingAssetsPath + "/" + name;
            VideoPlayer.targetCamera3DLayout = Video3DLayout.No3D;
            VideoPlayer.Play();
            // Removing before adding keeps a single CheckOver subscription when PlayVideo is
            // called again.
            VideoPlayer.loopPointReached -= CheckOver;
            VideoPlayer.loopPointReached += CheckOver;
            // Replaces any earlier callback; only the latest one runs when the video finishes.
            onFinish = callback;

            // The screen becomes visible after the awaited 0.1f delay, not at the moment Play is
            // called.
            await 0.1f;
            VedioScreen.gameObject.SetActive(true);
        }


        private void CheckOver(VideoPlayer vp)
        {
            print("Video Is Over");
            OnFinish();
        }

        [ContextMenu("TestPlay")]
        public void TestPlay()
        {
            Initialization();
            PlayVideo("test.mp4", null);
        }
    }

}
