/*
 * Shows an end-of-stage evaluation screen: title, point rows, reward rows and a level badge filled
 * from an EvaluationInfo through a CtrlEvaluation controller. Show creates the controller, moves
 * the game FSM into UI mode, pushes input and blurs the camera. Hide reverses this, and the blur
 * completion callback tells the controller to play a movie. SetEvaluation and SetMovieId need Show
 * to have run first, because they call the lazily created controller.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Events;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIEvaluation : UIForm
    {
        [SerializeField]
        WGText title;

        [SerializeField]
        WGEvaluationPoint[] evaluationPoint;

        [SerializeField]
        WGEvaluationReward[] evaluationReward;

        [SerializeField]
        WGImage level;

        [SerializeField]
        WGImage levelLighting;

        [SerializeField]
        GameObject transitions;

        CtrlEvaluation controller;

        UIDynamic dynamic;

        protected override void Awake()
        {
            base.Awake();
            if (dynamic == null)
            {
                dynamic = GetComponent<UIDynamic>();
            }
        }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlEvaluation(this);
            }
            // Event order matters: the cinematic is ended before the FSM is told a UI is open, and
            // input is pushed between the two.
            Game.FSM.SendEvent("CINEMATIC_END");
            Input?.Push(this);
            Game.FSM.SendEvent("UI");
            Game.MainCamera.Blur(false, 0.5f, null, 1.5f);
            base.Show();
            SetInputSelectable(GetComponent<InputSelectable>());
        }

        public override void Hide()
        {
            // While the transitions object is active the screen refuses to close, including from
            // the Cancel key.
            if (transitions.activeSelf)
                return;
            base.Hide();
            // OnBlurOnComplete runs after the blur finishes, so the controller's movie starts only
            // after the screen has closed.
            GameCamera.Blur(true, 0.5f, OnBlurOnComplete, 1.5f);
            FSM.SendEvent("UI_END");
            Input?.Pop(this);
        }

        public void OnBlurOnComplete()
        {
            controller.PlayMovie();
        }

        public void SetEvaluation(string id, bool[] results)
        {
            controller.SetEvaluation(id, results);
            // Triggers the show animation after the controller has pushed the data.
            dynamic.SetTrigger(GameConfig.Show);
        }

        public void PlaySound()
        {
            SoundEventArgs se = new SoundEventArgs()
            {
                Parent = Game.UI.Canvas.gameObject,
                SoundPath = GameConfig.UISoundFolder + "UISE_Select02.wav",
                Delay = 0,
                Is3D = false,
                SoundVolume = 1f,
            };

            Game.Event.Send<SoundEventArgs>(se);
        }

        public void SetMovieId(string movieid)
        {
            controller.SetMovieId(movieid);
        }

        /// <summary>
        /// Loops run over the widget arrays, so the info's point and reward lists need at least as
        /// many entries as there are widgets.
        /// </summary>
        public void UpdateEvaluation(EvaluationInfo evaluationInfo)
        {
            title.Text = evaluationInfo.Title;
            for (int i = 0; i < evaluationPoint.Length; i++)
            {
                var (point, icon) = evaluationInfo.EvalustionPoint[i];
                evaluationPoint[i].UpdateWidget(point, icon);
            }

            for (int i = 0; i < evaluationReward.Length; i++)
            {
                var (icon, name) = evaluationInfo.EvalustionReward[i];
                evaluationReward[i].UpdateWidget(icon, name);
            }

            level.Sprite = evaluationInfo.Level;
            levelLighting.Sprite = evaluationInfo.LevelLightong;
        }

        public void UpdateView(object sender, string name)
        {
        }

        /// <summary>
        /// Cancel goes through Hide, so it is ignored while transitions is active; other keys fall
        /// back to the base handling.
        /// </summary>
        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Cancel:
                    Hide();
                    break;
                default:
                    base.OnKeyDown(key);
                    break;
            }
        }
    }
}
