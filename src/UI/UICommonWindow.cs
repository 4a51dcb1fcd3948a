/*
 * A modal confirm/cancel dialog built on UIForm. Show pushes the window onto the input stack,
 * sends the state machine a "UI" event unless it is a secondary window, and plays the show
 * animation. Close pops input and plays the close animation, but the form is only truly closed by
 * OnWindowCloseExit, which also sends "UI_END". The button and Cancel-key handlers report true or
 * false through OnResult and then drop every subscriber, so each listener hears at most one answer
 * per registration.
 */
using UnityEngine;
using Fenratro.Controller;

namespace Fenratro.UI
{
    public class UICommonWindow : UIForm
    {
        #region SilizeFiled
        /// <summary>
        /// Secondary windows skip both state machine events, so only standalone windows move the
        /// game into and out of the UI state.
        /// </summary>
        [SerializeField, Header("[ True : 二級視窗/ False: 獨立視窗 ]")] private bool isSecondaryWindow = false;
        [SerializeField] private GameObject cancel = null;
        [SerializeField] private GameObject confirm = null;
        [SerializeField] private GameObject submit = null;
        #endregion
        public event System.Action<bool> OnResult;

        #region Property
        public InputSelectable Selectable
        {
            get
            {
                // The component is looked up once and cached; Awake calls this, which also fills
                // the field OpenWindow reads directly.
                if (selectable == null) selectable = GetComponent<InputSelectable>();
                return selectable;
            }
        }
        public bool IsSingleBtn 
        {
            get => isSingleBtn;
            // Single-button mode shows only submit; otherwise cancel and confirm show and submit
            // hides.
            set 
            {
                isSingleBtn = value;
                cancel?.gameObject.SetActive(!isSingleBtn);
                confirm?.gameObject.SetActive(!isSingleBtn);
                submit?.gameObject.SetActive(isSingleBtn);
            }
        }
        #endregion

        private UIDynamic dynamic;
        private InputSelectable selectable;
        private bool isSingleBtn;

        protected override void Awake()
        {
            base.Awake();
            dynamic = GetComponent<UIDynamic>();
            // 選項子項自動加入自己的導航中
            Selectable.SetAllChildToInputNavigations(true);
            // Children must be added to navigation before the selectable is registered with the
            // form.
            SetInputSelectable(Selectable);
        }
        public override void Show()
        {
            if (!isSecondaryWindow) Game.FSM.SendEvent("UI");
            Input?.Push(this);
            base.Show();
            dynamic.Play(GameConfig.Show);
        }
        public override void Close()
        {
            // base.Close is not called here, so the window stays up until the close animation
            // ends.
            Input?.Pop(this);
            dynamic.Play(GameConfig.Close);
        }

        /// <summary>
        /// DynamicUI結束時間後觸發 <br/>
        /// 請勿覆蓋 覆蓋請看 <see cref="Close"/>
        /// </summary>
        public virtual void OnWindowCloseExit()
        {
            if(!isSecondaryWindow) Game.FSM.SendEvent("UI_END");
            base.Close();
        }
        public virtual void OpenWindow(params object[] obj)
        {
            // Reads the field directly, relying on Awake having already filled it through the
            // Selectable property.
            selectable.SetFirstSelected();
        }
        public virtual void OnConfirmBtnPressed()
        {
            OnResult?.Invoke(true);
            // Cleared after invoking so a reopened window does not call listeners from an earlier
            // use.
            OnResult = null;
            Close();
        }
        public void OnCancelBtnPressed()
        {
            OnResult?.Invoke(false);
            OnResult = null;
            Close();
        }

        public override void OnKeyDown(Key key)
        {
            // The Cancel key behaves exactly like pressing the cancel button, reporting false.
            if (key == Key.Cancel)
            {
                OnCancelBtnPressed();
            }
            else base.OnKeyDown(key);
        }

        public void UpdateView(object sender, string name)
        {

        }
    }
}
