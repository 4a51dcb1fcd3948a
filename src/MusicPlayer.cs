/*
 * Plays background music on two looping sources under one new "AudioPlayer" object and sound
 * effects on a pool of sixteen more, all created by the constructor. ChangeMusic either swaps the
 * track at once or starts a coroutine through the updater that fades the new clip in on the idle
 * music source while fading the current one out, then makes the new source current. The ischanging
 * flag and the focus_change lock decide which requests get through. Effects take the first idle
 * pool source routed to the "Sound" mixer group. Every volume is scaled by GameConfig.MusicVolume
 * or GameConfig.SoundVolume.
 */
using System.Collections;
using System.Collections.Generic;
using Fenratro.Events;
using Fenratro.Resource;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.Audio;

namespace Fenratro
{
    /// <summary>
    /// 音樂播放器
    /// </summary>
    public class MusicPlayer
    {
        /// <summary>
        /// Two music sources are enough for a cross-fade, with one fading out while the other fades
        /// in.
        /// </summary>
        private const int audioCount = 2;

        private IResourceProvider resource;
        private UpdaterManager updater;
        private AudioSource[] music_source;

        private AudioSource[] sound_source;
        /// <summary>
        /// Upper bound on effects playing at once; a request that finds every source busy is
        /// dropped.
        /// </summary>
        private const int max_sound = 16;

        /// <summary>
        /// True for the whole fade coroutine; while set, ChangeMusic returns at once, so requests
        /// made during a fade are discarded, not queued.
        /// </summary>
        private bool ischanging;

        /// <summary>
        /// The getter reports the source's actual volume with MusicVolume already applied, while
        /// the setter takes a fraction and applies MusicVolume itself; with no current source the
        /// getter returns MusicVolume and the setter does nothing.
        /// </summary>
        public float Current_Volume
        {
            get
            {
                if (current_source != null)
                    return current_source.volume;
                else
                    return GameConfig.MusicVolume * 1f;
            }

            set
            {
                if (current_source != null)
                    current_source.volume = GameConfig.MusicVolume * value;
            }
        }

        private AudioSource current_source = null;
        /// <summary>
        /// Assigned as soon as a new name passes the checks in ChangeMusic, before its clip is
        /// loaded.
        /// </summary>
        public string current_music { get; private set; } = string.Empty;
        /// <summary>
        /// While true, ChangeMusic ignores every request that is not itself a focus change;
        /// StopByActionAsync and FocusStop clear it.
        /// </summary>
        private bool focus_change = false;
        /// <summary>
        /// Set to the "Default" snapshot on first use and not reassigned afterwards, so every
        /// transition lists Default as the second, zero-weight snapshot.
        /// </summary>
        private AudioMixerSnapshot current_snapshot = null;
        /// <summary>
        /// Fraction of MusicVolume used for the current track; both change paths assign it, and
        /// SetVolume and SetPreviewVolume reuse it.
        /// </summary>
        private float current_volume_percent = 1f;

        public MusicPlayer(IResourceProvider _resource, UpdaterManager _updater)
        {
            resource = _resource;
            updater = _updater;
            music_source = new AudioSource[audioCount];
            sound_source = new AudioSource[max_sound];
            create_audio_source();
        }

        /// <summary>
        /// Blends over two seconds to full weight on the named snapshot; a name the mixer cannot
        /// find falls back to "Default".
        /// </summary>
        public void ChangeAudioSnapshots(string name)
        {
            if (current_snapshot == null)
            {
                current_snapshot = Game.AudioMixer.FindSnapshot("Default");
            }
            AudioMixerSnapshot change_snaphot = Game.AudioMixer.FindSnapshot(name);
            if (change_snaphot == null)
            {
                change_snaphot = Game.AudioMixer.FindSnapshot("Default");
            }
            AudioMixerSnapshot[] take = new AudioMixerSnapshot[2] { change_snaphot, current_snapshot };
            float[] weights = new float[2] { 1.0f, 0.0f };
            Game.AudioMixer.TransitionToSnapshots(take, weights, 2f);
        }

        private void create_audio_source()
        {
            GameObject audio_player = new GameObject("AudioPlayer");

            audio_player.AddComponentIfNotExist<Components.DontDestroyOnLoad>();
            for (int i = 0; i < audioCount; ++i)
            {
                // The two-digit format gives names such as Source_00 and Source_01.
                GameObject o = new GameObject(string.Format("Source_{0:00}", i));
                o.transform.parent = audio_player.transform;
                o.transform.localPosition = Vector3.zero;
                music_source[i] = o.AddComponentIfNotExist<AudioSource>();
                music_source[i].loop = true;
                music_source[i].playOnAwake = false;
                music_source[i].Stop();
            }

            // Effect sources also start with loop on; PlayOneShot ignores it, and the delayed path
            // in PlaySound turns it off before playing.
            for (int i = 0; i < max_sound; ++i)
            {
                GameObject o = new GameObject(string.Format("SoundSource_{0:00}", i));
                o.transform.parent = audio_player.transform;
                o.transform.localPosition = Vector3.zero;
                sound_source[i] = o.AddComponentIfNotExist<AudioSource>();
                sound_source[i].loop = true;
                sound_source[i].playOnAwake = false;
                sound_source[i].Stop();
            }
        }

        public void ChangeMusic(string _name, float _fadeout = 2f, float _volumePercent = 1f, bool _continuous = false, bool _isfocusChange = false, bool _isloop = true)
        {
            if (ischanging) return;
            if (_name == current_music)
            {
                // For the same track a playing source is left alone; a stopped one restarts at
                // current_volume_percent, not at the _volumePercent passed in.
                if (current_source != null && !current_source.isPlaying)
                {
                    SetVolume();
                    current_source.Play();
                }
            }
            else
            {
                if (_name.IsNullOrEmpty()) return;
                // While a focus track holds the lock, only another focus request may replace it.
                if (focus_change && !_isfocusChange) return;
                focus_change = _isfocusChange;
                current_music = _name;
                // For example, _name "Battle01" gives "Audio/Music/Battle01".
                string path = string.Format(GameConfig.BackgroundMusicPath, _name);
                AudioClip clip = resource.Load<AudioClip>(path);
                if (clip != null)
                {
                    // Immediate switch; this path also stores _volumePercent in
                    // current_volume_percent, so a later SetVolume uses the percent of this
                    // change.
                    if (_fadeout <= 0f)
                    {
                        // 无淡入淡出
                        AudioSource source = get_free_source();
                        source.clip = clip;
                        source.volume = GameConfig.MusicVolume * _volumePercent;
                        current_volume_percent = _volumePercent;
                        source.loop = _isloop;
                        // With _continuous the new clip starts at the old track's position, read
                        // while current_source still points at the old source.
                        if (_continuous)
                            source.time = current_time;
                        else
                            source.time = 0f;
                        // Stop acts on current_source, so it must run before current_source is
                        // reassigned to the new source.
                        Stop();  // 先停止当前音乐
                        source.Play();
                        current_source = source;
                    }
                    else
                    {
                        // The fade runs as a coroutine on the updater, and ischanging blocks
                        // further changes until it ends.
                        updater.StartCoroutine(change_music(clip, _fadeout, _volumePercent, _continuous, _isloop));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the given volume in place of MusicVolume and still applies the track's percent,
        /// e.g. 0.5 with percent 0.8 gives 0.4.
        /// </summary>
        public void SetPreviewVolume(float volume)
        {
            if (current_source != null)
                current_source.volume = volume * current_volume_percent;
        }

        /// <summary>
        /// Reapplies MusicVolume times the stored percent, e.g. 0.6 × 0.5 = 0.3.
        /// </summary>
        public void SetVolume()
        {
            if (current_source != null)
                current_source.volume = GameConfig.MusicVolume * current_volume_percent;
        }

        /// <summary>
        /// 淡入
        /// </summary>
        /// <param name="_clip"></param>
        /// <returns></returns>
        private IEnumerator change_music(AudioClip _clip, float _fadeout = 1f, float _volume_percent = 1f, bool _continuous = false, bool _isloop = true)
        {

            ischanging = true;
            float _count = 0f;
            // The old track fades from its actual volume.
            float _currentMusicVolume = Current_Volume;
            current_volume_percent = _volume_percent;
            float _nextMusicVolume = GameConfig.MusicVolume * current_volume_percent;
            AudioSource source = get_free_source();
            source.clip = _clip;
            source.volume = 0f;
            source.loop = _isloop;
            if (_continuous)
            {
                source.time = current_time;
            }
            else
            {
                source.time = 0f;
            }
            source.Play();
            // Linear cross-fade paced by frame time: with _fadeout 2 and 0.5 s elapsed, the old
            // track sits at 75% of its own volume and the new one at 25% of its target.
            while (_count < _fadeout)
            {
                _count += Time.deltaTime;
                // 旧的背景音樂漸弱
                current_volume = _currentMusicVolume - (_currentMusicVolume * (_count / _fadeout));
                source.volume = _nextMusicVolume * (_count / _fadeout);
                yield return new WaitForEndOfFrame();
            }
            // The final frame can carry the ratio past 1, so both volumes are pinned to their end
            // values after the loop.
            current_volume = 0f;
            source.volume = _nextMusicVolume;
            // Still stops the old track, because current_source is reassigned only on the next
            // line.
            Stop();
            current_source = source;
            // Waits one more frame before clearing ischanging and accepting new requests.
            yield return new WaitForEndOfFrame();
            ischanging = false;
        }

        private float current_volume
        {
            set
            {
                if (current_source != null)
                    current_source.volume = value;
            }
        }

        private float current_time
        {
            get
            {
                // Unity's object truth test, so a missing or destroyed source yields 0.
                if (current_source)
                {
                    return current_source.time;
                }
                return 0f;
            }
        }

        public void StopByAction(float _fade_out_time)
        {
            updater.StartCoroutine(StopByActionAsync(_fade_out_time));
        }

        /// <summary>
        /// Fades from the source's actual volume down to zero, then stops it and releases the focus
        /// lock; it does not set ischanging.
        /// </summary>
        private IEnumerator StopByActionAsync(float _fade_out_time)
        {
            float _count = 0f;
            float _currentMusicVolume = current_source.volume;

            while (_count < _fade_out_time)
            {
                _count += Time.deltaTime;
                current_source.volume = _currentMusicVolume - _currentMusicVolume * (_count / _fade_out_time);

                yield return new WaitForEndOfFrame();
            }

            Stop();
            focus_change = false;
        }

        public void FocusStop()
        {
            focus_change = false;
        }

        public void Stop()
        {
            if (current_source != null)
                current_source.Stop();
        }

        /// <summary>
        /// Returns the first music source that is not current, which with two sources is the other
        /// one, and routes it to the first mixer group matching "Music".
        /// </summary>
        private AudioSource get_free_source()
        {
            for (int i = 0; i < music_source.Length; i++)
            {
                if (music_source[i] == current_source)
                {
                    continue;
                }
                music_source[i].outputAudioMixerGroup = Game.AudioMixer.FindMatchingGroups("Music")[0];
                return music_source[i];
            }
            return null;
        }

        #region 音效
        public void PlayPreviewSound(float volume)
        {
            AudioSource audioSource = get_free_sound_source();
            if (audioSource == null) return;
            // Fixed UI clip, loaded again on every call.
            AudioClip clip = resource.Load<AudioClip>("Audio/Sound/UI/UISE_upgrade01.wav");
            audioSource.volume = volume * GameConfig.SoundVolume;
            audioSource.PlayOneShot(clip);
        }

        public void PlaySound(SoundEventArgs e)
        {
            AudioSource audioSource = get_free_sound_source();
            if (audioSource == null) return;
            AudioClip clip = resource.Load<AudioClip>(e.SoundPath);
            // A value of 1 makes the effect fully positional; 0 plays it flat, and it is then
            // placed back at the parent's origin.
            audioSource.spatialBlend = e.Is3D ? 1 : 0;//0為2D 1為3D
            if (e.Is3D)
            {
                // Copies the Parent's position once at play time; the source does not follow it
                // afterwards.
                audioSource.gameObject.transform.position = e.Parent.transform.position;
            }
            else
            {
                audioSource.gameObject.transform.localPosition = Vector3.zero;
            }
            audioSource.volume = e.SoundVolume * GameConfig.SoundVolume;
            // A delayed effect is assigned as the source's clip with looping off, so the source
            // plays it once and then becomes free for reuse.
            if (e.Delay > 0)
            {
                audioSource.clip = clip;
                audioSource.loop = false;
                audioSource.PlayDelayed(e.Delay);
            }
            else
            {
                audioSource.PlayOneShot(clip);//PlayOneShot 沒辦法中途乾掉
            }
        }

        private AudioSource get_free_sound_source()
        {
            for (int i = 0; i < sound_source.Length; i++)
            {
                if (sound_source[i].isPlaying)
                {
                    continue;
                }
                // A source is free when it is not playing; each one chosen is routed to the first
                // mixer group matching "Sound".
                sound_source[i].outputAudioMixerGroup = Game.AudioMixer.FindMatchingGroups("Sound")[0];
                return sound_source[i];
            }
            return null;
        }
        #endregion 音效
    }
}
