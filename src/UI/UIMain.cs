/*
 * Main menu form. Show creates its CtrlMain once, shows the Continue button only when the
 * controller reports a save, hides the achievement button, writes a mod label into Version, pushes
 * the form onto the input stack and triggers the opening animation. Most buttons just raise Action
 * events for the owner to handle; Continue and Quit go to the controller instead. Quitting is
 * confirmed: OpenConfirmWindow opens a message window, and its result raises OuitGamePressed only
 * on a yes.
 */
using Fenratro.Controller;
using Fenratro.Data;
using UnityEngine;
using DG.Tweening;


namespace Fenratro.UI
{
    public class UIMain : UIForm
    {
        public GameObject btnContinue;
        public GameObject btnNewGame;
        public GameObject btnLoadGame;
        public GameObject btnSystem;
        public GameObject btnQuitGame;
        public GameObject btnAchievement;
        public GameObject btnMod;

        public System.Action NewGamePressed;

        public System.Action LoadGamePressed;

        public System.Action OptionPressed;

        public System.Action OuitGamePressed;

        public System.Action MemberListPressed;

        public Animator Animator;

        public InputSelectable Input;
        public UIDynamic uiDynamic;

        public WGText Version;

        private const string version_text = "SecondaryInterface2413";

        private CtrlMain controller;

        public override void Show()
        {
            // Created on the first Show and kept for later ones, so the same controller serves
            // every reopening.
            if (this.controller == null)
            {
                this.controller = new CtrlMain(this);
            }

            // The Input selectable is registered before base.Show, and the form is pushed onto
            // Game.Input near the end; Hide pops it again before base.Hide.
            SetInputSelectable(this.Input);
            base.Show();

     

          bool HaveSave=  this.controller.CheckContinue();

            this.btnContinue.gameObject.SetActive(HaveSave);
            this.btnAchievement.SetActive(false);
            this.btnMod.SetActive(true);

            string version = Game.Data.Get<StringTable>(version_text).Text;
            Version.mod_Text = string.Format("<color=#ffffff>{0}</color>", "Mod:前世今生v0.6版 作者：示例作者 群号：000000000");

            Game.Input.Push(this);

            this.uiDynamic.SetTrigger("Main_Opening");
        }

        public override void Hide()
        {
            Game.Input.Pop(this);

            base.Hide();
        }

        public void OnBtnContinuePressed()
        {
            this.controller.LoadContinue();
        }

        public void OnBtnNewGamePressed()
        {
            this.NewGamePressed?.Invoke();
        }

        public void OnBtnLoadGamePressed()
        {
            this.LoadGamePressed?.Invoke();
        }

        public void OnBtnOuitGamePressed()
        {
            controller.OpenQuitGameConfirmWindow();
        }

        public void OpenConfirmWindow(string message)
        {
            // The message window's answer comes back through ExitConfirmWindow_OnResult.
            this.UI.OpenMessageWindow(message, this.ExitConfirmWindow_OnResult, false);
        }

        public void OnMemberListPressed()
        {
            this.MemberListPressed?.Invoke();
        }

        private void ExitConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                OuitGamePressed?.Invoke();
            }
        }

        public void OnBtnOptionPressed()
        {
            this.OptionPressed?.Invoke();
        }

        public override void OnKeyDown(Key key)
        {
            base.OnKeyDown(key);
        }
    }
}
