/*
 * Drives the nurturance menu screen: it shows pages of order buttons, the stat bars, money,
 * emotion and portrait, and plays the Animator transitions between those states. Game logic sits
 * in a CtrlNurturance built on the first Show, which calls back into the screen's Update and Show
 * methods while the screen forwards key, button and animation events to it. IsBusy and BlockBoard
 * lock input while button pages swap or an order runs, and BlockBoard stays up after a click until
 * ResetNurturanceOrder or the next page refresh. Out-transitions set IsNeedTransitionIn so that a
 * later TransitionIn plays the matching in-animation once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fenratro.Controller;
using Fenratro.FSM.Main;
using Fenratro.Manager;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UINurturance : UIForm
    {
        public Image NurturanceWindow;
        public GameObject BlockBoard;

        public Image FadeBlock;

        public WGValueRunBar[] NurturanceValues;
        public Text TotalBasicValue;
        public Text Money;

        public WGEmotionRunBar Emotion;
        public Text EmotionText;

        public WGUpValueList UpValueList;
        public WGTip Tip;

        public Image Protrait;

        [SerializeField]
        private GameObject prefab;

        private NurturanceStudio NurturanceStudio;

        private List<WGNurturanceBtn> buttons = new List<WGNurturanceBtn>();

        /// <summary>
        /// Filled once, on the first Show, and only with the clips of layer 0's current state at
        /// that moment; later states add nothing.
        /// </summary>
        Dictionary<string, AnimationClip> NurturanceAnimations = new Dictionary<string, AnimationClip>();

        private InputSelectable input;
        private CtrlNurturance controller;
        private Animator animator;
        /// <summary>
        /// Set by each out-transition and cleared by TransitionIn, so the in-animation plays at
        /// most once per out-transition.
        /// </summary>
        private bool IsNeedTransitionIn = false;



        /// <summary>
        /// True while a page swap or transition runs; OnOrderClick ignores clicks while it is set.
        /// </summary>
        public bool IsBusy = false;

        /// <summary>
        /// The code indexes this array: 0 BtnIn, 1 BtnOut, 2 Transitions_Out, 3 Transitions_In, 4
        /// Nurturance_Show.
        /// </summary>
        private string[] triggerNames = new[] { "BtnIn", "BtnOut", "Transitions_Out", "Transitions_In", "Nurturance_Show", "Nurturance_Open", "Nurturance_Normal" };
        /// <summary>
        /// Seconds UpdateNurturanceOrder waits after the BtnOut trigger and again after BtnIn.
        /// </summary>
        public float BtnOutTime = 0.2f;

        /// <summary>
        /// Pushes this form onto the input stack before anything else. The controller and studio
        /// are built once and reused on later Shows, but the button list is rebuilt each time.
        /// </summary>
        public override void Show()
        {
            Game.Input.Push(this);

            if (controller == null)
            {
                controller = new CtrlNurturance(this);
                controller.Initialize();
            }

            controller.UpdatePlayer();

            input = GetComponent<InputSelectable>();

            // Cached on the first Show only, so the clip dictionary reflects whatever state layer
            // 0 was in then.
            if (animator == null)
            {
                animator = GetComponent<Animator>();

                var clips = animator.GetCurrentAnimatorClipInfo(0);

                foreach (var clip in clips)
                {
                    if (!NurturanceAnimations.ContainsKey(clip.clip.name))
                    {
                        NurturanceAnimations.Add(clip.clip.name, clip.clip);
                    }
                }
            }

            // Each navigation entry maps to the slot of the same index; an entry without
            // WGNurturanceBtn adds a null slot, which OnOrderClick checks for.
            buttons.Clear();
            for (int i = 0; i < input.InputNavigations.Count; i++)
            {

                var btn = input.InputNavigations[i].gameObject.GetComponent<WGNurturanceBtn>();

                buttons.Add(btn);
            }

            if (NurturanceStudio == null)
            {
                var go = prefab.Instantiate();
                NurturanceStudio = go.GetComponent<NurturanceStudio>();
            }

            SetInputSelectable(input);

            base.Show();
        }

        public void AddNurturanceReward()
        {
            controller.AddNurturanceReward();
        }

        /// <summary>
        /// Waits one second before checking the flag, so nothing plays if no out-transition
        /// happened.
        /// </summary>
        public async void TransitionIn()
        {
            IsBusy = true;
            await AsyncTools.GetAwaiter(1f);

            if (IsNeedTransitionIn)
            {
                animator.SetTrigger(triggerNames[3]);

                IsNeedTransitionIn = false;

                await AsyncTools.GetAwaiter(1f);
            }
        }

        /// <summary>
        /// Clears the click lock set by OnOrderClick before the controller rebuilds the order list.
        /// </summary>
        public void ResetNurturanceOrder(bool isReset)
        {
            BlockBoard.SetActive(false);
            
            controller.SetNurturanceOrder(isReset);
        }

        public void ResetCameraMode()
        {
            controller.ResetCameraMode();
        }

        /// <summary>
        /// The 1.15 s wait lets the out-animation play before Hide pops input and sends the end
        /// event.
        /// </summary>
        public async void Transition_Out()
        {
            IsNeedTransitionIn = true;
            animator.SetTrigger(triggerNames[2]);

            await AsyncTools.GetAwaiter(1.15f);
            Hide();
        }

        /// <summary>
        /// OnUIHide is cleared after it runs, so each callback fires for one hide only.
        /// </summary>
        public override void Hide()
        {
            Game.Input.Pop(this);
            Game.FSM.SendEvent("UINURTURANCE_END");
            base.Hide();
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        public override void OnKeyDown(Key key)
        {
            base.OnKeyDown(key);

            switch (key)
            {
                // At the top of the order tree, Cancel opens settings only while the Animator is
                // in Nurturance_Normal; deeper in the tree it goes back a level.
                case Key.Cancel:
                    if (controller.CheckIsTop())
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Nurturance_Normal"))
                            return;
                        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Nurturance_Normal -> Nurturance_Btn_Out"))
                            return;

                        controller.OpenUISetting();
                    }
                    else
                    {
                        controller.Back();
                    }
                    break;
                default:
                    break;
            }
        }

        private void ResetBtn()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].gameObject.SetActive(false);
            }
        }

        public void ChangeBackground(Sprite background)
        {
            if (NurturanceStudio != null && background != null)

                NurturanceStudio.ShowNurturanceStudio(background.texture);
        }

        /// <summary>
        /// Pops this form off the input stack so key input stops reaching it while the show
        /// animation plays.
        /// </summary>
        public void NurturanceShow(Sprite background)
        {
            ChangeBackground(background);

            BlockBoard.SetActive(true);
            FadeBlock.gameObject.SetActive(false);

            Game.Input.Pop(this);
            animator.SetTrigger(triggerNames[4]);
        }

        /// <summary>
        /// Animates the old buttons out, hides every slot, fills them and animates them back in.
        /// Slot 0 holds back, or previous when page is not 0. Children from page*9 fill the next
        /// slots, hidden children are skipped without using a slot, and when next is set the last
        /// slot takes it. For example, with 11 buttons on page 1, children start at index 9, slots
        /// 1–9 take visible children and slot 10 takes next.
        /// </summary>
        public async void UpdateNurturanceOrder(NurturanceOrderTree tree, NurturanceOrderTree back, NurturanceOrderTree previous, NurturanceOrderTree next, int page)
        {

            IsBusy = true;
            BlockBoard.SetActive(true);

            animator.SetTrigger(triggerNames[1]);
            await AsyncTools.GetAwaiter(BtnOutTime);
            ResetBtn();

            int i = 0;



            if (back != null)
            {
                buttons[i].SetTree(back);
            }
            else if (previous != null && page != 0)
            {
                buttons[i].SetTree(previous);
            }

            // Slot 0 is skipped even when it holds no tree, so children always start at slot 1.
            ++i;

            int startIndex = page * 9;

            for (int j = startIndex; j < tree.Children.Count; j++)
            {
                if (j < tree.Children.Count)
                {
                    if (i == buttons.Count - 1 && next != null)
                    {
                        buttons[i].SetTree(next);
                        break;
                    }
                    else
                    {
                        var order = ((NurturanceOrderTree)tree.Children[j]);

                        if (i < buttons.Count && order.CheckShow())
                        {
                            buttons[i].SetTree(order);
                            ++i;
                        }
                    }
                }
            }

            animator.SetTrigger(triggerNames[0]);

            await AsyncTools.GetAwaiter(BtnOutTime);

            BlockBoard.SetActive(false);

            IsBusy = false;
        }

        /// <summary>
        /// A missing sprite keeps the old one but sets alpha to 0, so no stale portrait shows.
        /// </summary>
        public void UpdateProtrait(string protraitId)
        {
            if (Protrait != null)
            {
                string path = string.Format(GameConfig.HeadProtraitPath, protraitId);

                var sprite = Resource.Load<Sprite>(path);
                if (sprite)
                {
                    Protrait.sprite = sprite;

                    Protrait.color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    Protrait.color = new Color(1f, 1f, 1f, 0f);
                }
            }
        }

        /// <summary>
        /// Each bar is matched to its value by its GameObject name; a value missing from info
        /// leaves that display as it was.
        /// </summary>
        public void UpdateValue(NurturanceUIInfo info)
        {

            var money = info.GetValueInfo("Money");

            if (money != null)
            {
                Money.text = money.value.ToString();
            }

            var emotion = info.GetValueInfo("Emotion");

            if (emotion != null)
            {
                Emotion.InitValue(emotion.value, emotion.max);

                EmotionText.text = controller.GetEmotionText();
            }

            for (int i = 0; i < NurturanceValues.Length; i++)
            {
                var value = info.GetValueInfo(NurturanceValues[i].gameObject.name);

                if (value == null)
                {
                    continue;
                }

                NurturanceValues[i].InitValue(value.value, value.max);
            }

            var total = info.GetValueInfo("Total");

            if (total != null) TotalBasicValue.text = total.value.ToString();
        }

        /// <summary>
        /// Passes false as the third argument to SetUpValue, the same as InitUpValue; SetRunUpValue
        /// differs only by passing true and calling SetRunValues on the list.
        /// </summary>
        public void UpfrontValue(NurturanceUIInfo info)
        {
            var emotion = info.GetValueInfo("Emotion");

            if (emotion != null)
            {
                Emotion.SetUpValue(emotion.value, emotion.afteraddvalue, false);
            }

            for (int i = 0; i < NurturanceValues.Length; i++)
            {
                var value = info.GetValueInfo(NurturanceValues[i].gameObject.name);

                if (value == null)
                {
                    continue;
                }

                NurturanceValues[i].SetUpValue(value.value, value.afteraddvalue, false);
            }
        }

        public void InitUpValue(NurturanceUIInfo info)
        {
            var emotion = info.GetValueInfo("Emotion");

            if (emotion != null)
            {
                Emotion.SetUpValue(emotion.value, emotion.afteraddvalue, false);
            }

            UpValueList.SetValues(info);
        }

        public void SetRunUpValue(NurturanceUIInfo info)
        {
            var emotion = info.GetValueInfo("Emotion");

            if (emotion != null)
            {
                Emotion.SetUpValue(emotion.value, emotion.afteraddvalue, true);
            }

            UpValueList.SetRunValues(info);
        }

        public void NurturanceShowTest(string id)
        {
            StartCoroutine(controller.NurturanceShowTest(id));
        }

        /// <summary>
        /// Unlike OnOrderClick, this indexes buttons without a range or null check.
        /// </summary>
        public void OnOrderSelect(int value)
        {

            var btn = buttons[value];

            controller.OnOrderSelect(btn);
        }

        public void OnOrderDeSelect()
        {
            controller.OnOrderDeSelect();
            Tip.HideTip();
        }

        /// <summary>
        /// Sets BlockBoard on after the checks; it is cleared again by ResetNurturanceOrder or the
        /// next UpdateNurturanceOrder.
        /// </summary>
        public void OnOrderClick(int value)
        {
            if (IsBusy)
                return;

            if (!(value < buttons.Count))
                return;

            var btn = buttons[value];
            if (btn == null)
                return;

            BlockBoard.SetActive(true);

            controller.OnOrderClick(btn.tree);

            Debug.Log("點了 : " + value);
        }

        public void OnNurturanceShowFinish()
        {
            controller.ShowMovie();
        }

        public void NurturanceOpen()
        {
            animator.SetTrigger("Nurturance_Open");

            controller.RunUpValue();
        }

        /// <summary>
        /// For out, OnComplete runs at once, before the animation plays. For in, it runs after the
        /// 0.5 s wait, NurturanceOpen and the release of IsBusy.
        /// </summary>
        public async void Transitions(bool isOut, float delayTime, Action OnComplete)
        {
            if (isOut)
            {
                IsNeedTransitionIn = true;

                animator.SetTrigger("Transitions_Out");


            }
            else
            {
                Tip.HideTip();

                await AsyncTools.GetAwaiter(0.5f);

                NurturanceOpen();

                IsBusy = false;
            }

            OnComplete?.Invoke();
        }

        /// <summary>
        /// Sends LOADING before Hide, so the loading event goes out ahead of UINURTURANCE_END.
        /// </summary>
        public async void LoadingTransitions(LoadingEventArgs args)
        {
            IsNeedTransitionIn = true;

            animator.SetTrigger("Transitions_Out");

            await AsyncTools.GetAwaiter(1.15f);
            Game.FSM.SendEvent("LOADING", args);
            Hide();
        }

        public void ShowTip(List<TipInfo> infos)
        {
            Tip.ShowTip(infos);
        }

        /// <summary>
        /// Hides, then calls Show again after 0.1 s, which pushes input again and rebuilds the
        /// button list.
        /// </summary>
        public void Jump()
        {
            Hide();

            var timer = new Timer(0.1f, Show);

            timer.Start();
        }

        /// <summary>
        /// A fade-in takes the block's alpha to 0 and a fade-out to 1. The block is turned on first
        /// so the tween is visible, and it stays active after a fade-in.
        /// </summary>
        public void NurturanceFade(bool isFadeIn, float duration, Action OnComplete = null)
        {
            int target = isFadeIn ? 0 : 1;

            FadeBlock.gameObject.SetActive(true);

            FadeBlock.DOFade(target, duration).OnComplete(() =>
            {
                OnComplete?.Invoke();
            });
        }
    }
}
