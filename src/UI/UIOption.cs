/*
 * Options screen that edits a private OptionData copy and writes it back through CtrlOption.
 * UpdateOptions loads the values into the widgets, each widget handler writes one field and sets
 * IsChanged, and Cancel asks before leaving if anything changed. Show sends the FSM "UI" event,
 * hides the battle or resident UI, pushes input and blurs the camera, and Hide undoes each of
 * these steps before sending "UI_END". A language change is tracked in oldLanguage and can only be
 * stored through a confirm that then ends the process.
 */
using BehaviourMachine;
using DG.Tweening;
using Fenratro.Components;
using Fenratro.Controller;
using Fenratro.Flow;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIOption : UIForm
    {
        [SerializeField] private InputSelectable Selectable;
        [SerializeField] private UIDynamic modeAni;
        [SerializeField] private UIDynamic resolutionAni;
        [SerializeField] private WGDropDown modeDropDown;
        [SerializeField] private WGDropDown resolutionDropDown;
        [SerializeField] private WGTab optionTab;
        [SerializeField] private WGTab quality;
        [SerializeField] private WGTab language;
        [SerializeField] private Slider music;
        [SerializeField] private Slider sound;
        [SerializeField] private WGTab grid;
        [SerializeField] private WGTab element;
        [SerializeField] private WGTab vsync;
        
        private CtrlOption controller;
        private OptionData optionData = new OptionData();
        /// <summary>
        /// Set by every edit handler and cleared on load and on store. Cancel asks for confirmation
        /// only while it is true.
        /// </summary>
        private bool IsChanged = false;
        /// <summary>
        /// The language in effect before any edits, or -1 while the current selection matches it.
        /// </summary>
        private int oldLanguage = -1;
        /// <summary>
        /// bPreviewSound allows only one pending sound preview at a time. bFirstTime stays false
        /// until the first sound change, and that first change plays no preview.
        /// </summary>
        private bool bPreviewSound = true;
        private bool bFirstTime = false;
        /// <summary>
        /// Fallback camera found in the scene when Game.MainCamera is null.
        /// </summary>
        private GameCamera camera;
        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlOption(this);
            }

            Game.FSM.SendEvent("UI");
            // The battle UI is hidden only in the InBattle state, and Hide reopens it only for
            // that same state.
            if (Game.FSM.enabledState.stateName == "InBattle") this.UI.Hide<UIBattle>();
            this.UI.HideResidentUI();

            Input?.Push(this);
            base.Show();
            optionTab.Show();
            controller.OnShow();
            SetInputSelectable(Selectable);
            optionTab.IsOn(0);

            // Without a main camera, the scene's GameCamera is looked up again on each Show and
            // Hide.
            if (Game.MainCamera != null)
                Game.MainCamera.Blur(false, 0.1f, null, 1.5f);
            else
            {
                camera = FindObjectOfType<GameCamera>();
                camera.Mode = camera.Mode;
                camera.Blur(false, 0.1f, null, 1.5f);
            }
        }

        public override void Hide()
        {
            if (Game.MainCamera != null)
                Game.MainCamera.Blur(true, 0.1f, null, 1.5f);
            else
            {
                camera = FindObjectOfType<GameCamera>();
                camera.Mode = camera.Mode;
                camera.Blur(true, 0.1f, null, 1.5f);
            }
            IsChanged = false;
            Input?.Pop(this);
            if (Game.FSM.enabledState != null)
            {
                // Resident UI comes back only in InNurturance and the battle UI only in InBattle.
                // Any other state restores neither.
                if (Game.FSM.enabledState.stateName == "InNurturance" && Game.FSM.enabledState.stateName != "InGame") 
                    this.UI.OpenResidentUI();
                if (Game.FSM.enabledState.stateName == "InBattle") this.UI.Open<UIBattle>();
            }

            base.Hide();

            Game.FSM.SendEvent("UI_END");
            // OnUIHide runs once and is then cleared, so a listener set for this opening does not
            // fire on later hides.
            OnUIHide?.Invoke();
            OnUIHide = null;
            // Runs after the music slider may have set a preview volume while the screen was open.
            Game.MusicPlayer.SetVolume();
        }


        public void UpdateOptions(OptionData optionData)
        {
            this.optionData = optionData;
            // The dropdowns are re-initialised before their lists are filled, then each widget is
            // set from the data. IsChanged is cleared last so that loading doesn't count as an
            // edit.
            modeDropDown.Init(null);
            resolutionDropDown.Init(null);
            modeDropDown.UpdateDropList(optionData.ScreenModes);
            modeDropDown.SetCurrent(optionData.CurrentMode);

            resolutionDropDown.UpdateDropList(optionData.Resolutions);
            resolutionDropDown.SetCurrent(optionData.CurrentResolution);

            quality.IsOn(optionData.Quality);
            music.value = optionData.MusicVolume;
            sound.value = optionData.SoundVolume;
            language.IsOn(optionData.Language);
            grid.IsOn(optionData.Grid);
            element.IsOn(optionData.Element);
            vsync.IsOn(optionData.Vsync);
            IsChanged = false;
        }

        public void OnOptionTabIsOn(int index, bool isOn)
        {
        }

        public void OnQualityTabIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                optionData.Quality = index;
                IsChanged = true;
            }
        }

        public void OnLanguageTabIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                // Starting from language 0: picking 1 stores oldLanguage 0, picking 2 next keeps
                // it at 0, and picking 0 again matches oldLanguage and resets it to -1, meaning no
                // change.
                if (oldLanguage == -1 && optionData.Language != index)
                    oldLanguage = optionData.Language;
                else if (oldLanguage == index)
                    oldLanguage = -1;
                optionData.Language = index;
                IsChanged = true;
            }
        }

        public void OnModeChange(string text, int index)
        {
            optionData.CurrentMode = index;
            IsChanged = true;
        }

        public void OnResolutionChange(string text, int index)
        {
            optionData.CurrentResolution = index;
            IsChanged = true;
        }

        public void OnMusicValueChange()
        {
            optionData.MusicVolume = music.value;

            // Music is previewed live at the slider's value.
            Game.MusicPlayer.SetPreviewVolume(music.value);
            IsChanged = true;
        }

        private IEnumerator PlayPreviewSound()
        {
            // Waits 0.5 s, then plays at the slider value of that moment, so a fast drag gives one
            // preview per wait using the latest value.
            yield return new WaitForSeconds(0.5f);
            Game.MusicPlayer.PlayPreviewSound(sound.value);
            bPreviewSound = true;
        }

        public void OnSoundValueChange()
        {
            optionData.SoundVolume = sound.value;

            // The gate stays closed until the coroutine reopens it. The very first call only sets
            // bFirstTime.
            if (bPreviewSound && bFirstTime)
            {
                StartCoroutine(PlayPreviewSound());
                bPreviewSound = false;
            }

            IsChanged = true;
            bFirstTime = true;
        }

        public void OnGridTabIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                optionData.Grid = index;
                IsChanged = true;
            }
        }

        public void OnElementTabIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                optionData.Element = index;
                IsChanged = true;
            }
        }

        public void OnVsyncTabIsOn(int index, bool isOn)
        {
            if (isOn)
            {
                optionData.Vsync = index;
                IsChanged = true;
            }
        }

        public void OpenConfirmWindow(string message, bool store)
        {
            // store chooses the result handler: the store confirm or the exit confirm.
            if (store)
                this.UI.OpenMessageWindow(message, StoreConfirmWindow_OnResult);
            else
                this.UI.OpenMessageWindow(message, ExitConfirmWindow_OnResult);
        }

        public void OnRestoreDefaultPressed() => controller.RestoreDefault();

        public void OnStoreBtnPressed()
        {
            // A pending language change needs confirmation. Otherwise the settings are stored at
            // once.
            if (oldLanguage != -1)
            {
                controller.OpenStoreConfirmWindow();
            }
            else
            {
                controller.StoreSetting(optionData);
                IsChanged = false;
            }
        }

        private void StoreConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                // Stores the settings, then ends the running process.
                controller.StoreSetting(optionData);
                IsChanged = false;
                Process.GetCurrentProcess().Kill();
            }
            else
            {
                // Declining restores the original language in both the data and the tab and clears
                // the pending marker. Other edits remain unsaved.
                optionData.Language = oldLanguage;
                language.IsOn(oldLanguage);
                oldLanguage = -1;
            }
        }

        private void ExitConfirmWindow_OnResult(bool result)
        {
            if (result) Hide();
        }

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Cancel:
                    // Cancel first closes whichever dropdown's animator is not in its Close state,
                    // checking mode before resolution. Only when both are closed does it leave the
                    // screen, asking first if IsChanged is set.
                    if (!modeDropDown.drop.dropDownAni.GetCurrentAnimatorStateInfo(0).IsName("Close"))
                        modeDropDown.OnDropValueChange(modeDropDown.drop);
                    else if (!resolutionDropDown.drop.dropDownAni.GetCurrentAnimatorStateInfo(0).IsName("Close"))
                        resolutionDropDown.OnDropValueChange(resolutionDropDown.drop);
                    else
                    {
                        if (IsChanged) controller.OpenExitConfirmWindow();
                        else Hide();
                    }

                    break;
                default:
                    break;
            }
            // Base handling runs for every key, Cancel included.
            base.OnKeyDown(key);
        }
    }
}
