/*
 * Runs the main menu: it fades in from black, opens the main menu UI, starts the menu music and
 * wires each button to a handler. The new game, load and option screens hide the menu and call
 * back into this state to reopen it. A new game ends by sending LOADING with the default map and
 * an opening cinematic, and the member list sends MOVIE. On exit every opened screen is closed and
 * its callbacks are cleared.
 */
using System.Collections.Generic;
using BehaviourMachine;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Fenratro.Components;
using System.Diagnostics;
using Game = Fenratro.GameLauncher;

namespace Fenratro.FSM.Main
{
    public class MainMenu : MainState
    {
        private UIMain mainMenu;
        private UIRegistration uiRegistration;
        private UISaveLoad uiSaveLoad;
        private UIOption uiOption;

        private GameCamera gameCamera;


        private const string member_movie = "Member_{0}.mp4";

        protected override void OnEnable()
        {
            EnterMain();
        }

        /// <summary>
        /// Also serves as the registration screen's back callback, so returning from registration
        /// destroys that screen and rebuilds the menu.
        /// </summary>
        private void EnterMain()
        {
            BlackScreenFadeIn();
            OpenMain();
            Game.MusicPlayer.ChangeMusic("In_theme_01.wav", 0, 1);
            DeleteUIRegistration();
        }

        private void OpenMain()
        {
            mainMenu = UI.Open<UIMain>();

            if (mainMenu == null) { 
                return;
            }

            mainMenu.NewGamePressed = OnNewGame;
            mainMenu.LoadGamePressed = OnLoadGame;
            mainMenu.OptionPressed = OnOption;
            mainMenu.OuitGamePressed = OnQuitGame;
            mainMenu.MemberListPressed = OnMemberList;
            mainMenu.Show();
        }

        protected override void OnDisable()
        {
            if (mainMenu != null)
            {
                mainMenu.Close();
            }
            if (uiRegistration != null)
            {
                uiRegistration.Close();
                // Callbacks are cleared so that closed screens cannot call back into this state
                // after it is disabled.
                uiRegistration.OnEnterGame = null;
                uiRegistration.OnEnterMain = null;
            }
            if (uiSaveLoad != null)
            {
                uiSaveLoad.Close();
                uiSaveLoad.OnEnterMain = null;
            }
            if (uiOption != null)
            {
                uiOption.Close();
                uiOption.OnUIHide = null;
            }
        }

        private void OnNewGame()
        {
            mainMenu.Hide();
            // An existing registration screen is shown again instead of being opened a second
            // time; its callbacks are reassigned either way.
            if (uiRegistration)
                uiRegistration.Show();
            else
                uiRegistration = UI.Open<UIRegistration>();
            
            uiRegistration.OnEnterGame = OnNewGameShowFinish;
            uiRegistration.OnEnterMain = EnterMain;

        }

        private void OnNewGameShowFinish()
        {
            DeleteUIRegistration();

            string mapId = GameConfig.DefaultMapId;
            Map map = Game.Data.Get<Map>(mapId);

            // LoadType stays at Default, so loading places the player at the map's default
            // position. Setting the cinematic id makes loading end with CINEMATIC instead of
            // FINISHED.
            LoadingEventArgs args = new LoadingEventArgs();
            args.MapId = map.Id;
            args.CinematicId = "m1101101_00";
            args.IsLoadNpcAndEventCube = true;
            SendEvent("LOADING", args);
        }

        private void OnLoadGame()
        {
            mainMenu.Hide();
            uiSaveLoad = Game.UI.Open<UISaveLoad>();
            uiSaveLoad.SetSaveLoad(false);
            uiSaveLoad.OnEnterMain = OpenMain;
        }

        private void OnOption()
        {
            mainMenu.Hide();
            uiOption = Game.UI.Open<UIOption>();
            uiOption.OnUIHide = OpenMain;
        }

        private void OnQuitGame()
        {
            // Kills the current process immediately.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void OnMemberList()
        {
            // The file name is Member_ followed by the configured language and .mp4.
            string movie = string.Format(member_movie, GameConfig.Language);
            MovieEventArgs args = new MovieEventArgs
            {
                MovieID = movie,
                UITitle = null
            };
            SendEvent("MOVIE", args);
        }

        void DeleteUIRegistration()
        {
            //銷毀UIRegistration
            if (uiRegistration != null)
            {
                UI.Remove(uiRegistration);
                GameObject.Destroy(uiRegistration.gameObject);
            }
        }
    }
}
