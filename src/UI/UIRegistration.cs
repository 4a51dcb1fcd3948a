/*
 * Character creation screen. It is the view for CtrlRegistration, which it creates on first Show
 * and reuses after that. The screen moves between attribute input and name input by setting
 * triggers on the dynamic animator. The matching ready callbacks then commit status, switch the
 * active InputSelectable and set focus, while Block hides input during each transition. Submit
 * goes through EnterStatus and Cancel through BackStatus. Holding an attribute button grows
 * heldTime in FixedUpdate, and that value is passed to the controller on every tick. Name fields
 * are trimmed on every change by a UTF-8 byte rule.
 */
using Fenratro.Controller;
using UnityEngine;
using UnityEngine.Events;

using UnityEngine.UI;
using System.Collections.Generic;
using Fenratro.Utility;
using Fenratro.Data;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using Fenratro.Flow;
using System.Text;
using Fenratro.Events;
using Fenratro.Platform;

namespace Fenratro.UI
{
    public class UIRegistration : UIForm
    {        
        /// <summary>
        /// Receives the screen's transition triggers. The ready callbacks below are invoked when
        /// those transitions finish.
        /// </summary>
        public UIDynamic dynamic;
        public List<WGBorder> BorderList;

        public List<WGGender> Genders;
        public List<WGHead> Heads;
        public UnityEngine.UI.Image BigHead;
        
        public WGFourAttributes FourAttributes;

        public WGTrait TraitUI;
        public WGTip TraitTip;

        public UnityEngine.UI.InputField InputLastName;
        public UnityEngine.UI.InputField InputFirstName;

        public InputSelectable Input_Property;
        public InputSelectable Input_Name;
        [SerializeField]
        public Animator Marquee;

        /// <summary>
        /// Null until the first Show, and kept after Hide.
        /// </summary>
        private CtrlRegistration controller;

        public bool IsShowIn = false;
        public bool IsInputName = false;
        /// <summary>
        /// Drives EnterStatus and BackStatus. Show sets Normal, and the ready callbacks set
        /// InputName or InputProperty. BackToInput_Normal sets None.
        /// </summary>
        private Status status = Status.Normal;

        public System.Action OnEnterMain;
        public System.Action OnEnterGame;
        
        public GameObject Block;

        /// <summary>
        /// None marks the exit in progress that OnNormalReady waits for.
        /// </summary>
        public enum Status
        {
            None = 0,
            Normal = 1,
            InputName = 2,
            InputProperty = 3,
        }

        /// <summary>
        /// CanLearn indexes TraitUI.Unselect and HasLearned indexes TraitUI.Selected.
        /// </summary>
        public enum TraitType
        {
            CanLearn = 0,
            HasLearned = 1
        }

        Fenratro.Components.GameCamera camera;
        protected override void Awake()
        {
            base.Awake();

            // Each edit is rewritten at once through LimitedName.
            InputLastName.onValueChanged.AddListener((a) =>
            {
                NameCheck(InputLastName);
            });

            InputFirstName.onValueChanged.AddListener((a) =>
            {
                NameCheck(InputFirstName);
            });

            // Show assigns the same handler again, so borders are wired even if the list changes
            // between Awake and Show.
            for (int i = 0; i < BorderList.Count; i++)
            {
                BorderList[i].onSelect = OnBorderSelect;
            }
        }

        public void UpdateFourAttributes(FourAttributesInfo _info)
        {
            FourAttributes.UpdateWidget(_info);
        }

        public void UpdateTrait(TraitUIInfo _trait)
        {
            TraitUI.UpdateWidget(_trait);

            Input_Property.SetAllChildToInputNavigations(false);
        }

        /// <summary>
        /// Selects the gender widget whose object name contains the gender enum text. Other widgets
        /// are not turned off here.
        /// </summary>
        public void UpdateView(RegistrationInfo _info)
        {
            for (int i = 0; i < Genders.Count; i++)
            {
                WGGender gender = Genders[i];
                if (gender.name.Contains(_info.Gender.ToString()))
                {
                    gender.IsOn();
                }
            }

            for (int i = 0; i < Heads.Count; i++)
            {
                // Heads match on the second "_" segment of both names: "Head_2" and "Any_2_x"
                // match on "2". Both names need at least one underscore.
                string[] splitHeadName = Heads[i].name.Split('_');
                string[] splitHeadAssetName = _info.Protrait.Split('_');
                if (splitHeadName[1] == splitHeadAssetName[1])
                {
                    Heads[i].IsOn();
                }
            }

            if(_info.HalfProtrait != null) UpdateBigHead(_info.HalfProtrait);

            // HeadSprites must not be longer than Heads, since UpdateHead indexes Heads directly.
            for (int i = 0; i < _info.HeadSprites.Length; i ++)
            {
                UpdateHead(i, _info.HeadSprites[i]);
            }

            InputLastName.text = _info.SurName;
            InputFirstName.text = _info.Name;

            if(_info.FourAttributes != null) FourAttributes.UpdateWidget(_info.FourAttributes);
            if (_info.traitInfo != null) TraitUI.UpdateWidget(_info.traitInfo);
        }

        public void OnInputLastNameChanged(string value)
        {
            controller.SetLastName(value);
        }

        public void OnInputFitstNameChanged(string value)
        {
            controller.SetFitstName(value);
        }

        public void UpdateName(string surName, string Name)
        {
            InputLastName.text = surName;
            InputFirstName.text = Name;
        }

        public void UpdateBigHead(Sprite _bighead)
        {
            this.BigHead.sprite = _bighead;
        }

        public void UpdateHead(int _idx, Sprite _head)
        {
            Heads[_idx].SetHead(_head);
        }

        /// <summary>
        /// Order matters. The controller and camera must exist before Initialize. Input is pushed
        /// before showing, and the Input_Property transition is started after status is reset.
        /// </summary>
        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlRegistration(this);
            }

            // A GameCamera must be in the scene, since both Show and Hide call Blur on it.
            camera = FindObjectOfType<Fenratro.Components.GameCamera>();
            camera.Mode = camera.Mode;
            camera.Blur(false, 0.1f);
            controller.Initialize();

            Game.Input.Push(this);
            base.Show();
            IsShowIn = true;
            status = Status.Normal;
            EnterInput_Property();

            
            for (int i = 0; i < BorderList.Count; i++)
            {
                BorderList[i].onSelect = OnBorderSelect;
            }

            // The first gender widget is always turned on when the screen opens.
            for (int i = 0; i < Genders.Count; i++)
            {
                if (i == 0)
                {
                    Genders[i].IsOn();
                }
                else
                {
                    Genders[i].IsOff();
                }
            }

            // Makes attribute input the active selectable group and focuses its first child.
            SetInputSelectable(Input_Property);
            Input_Property.SetAllChildToInputNavigations(false);
            Input_Property.SetFirstSelected();

            SoundEventArgs soundEvent = new SoundEventArgs()
            {
                Parent = Game.UI.Canvas.gameObject,
                SoundPath = "Audio/Sound/UI/UISE_Door03.wav",
                Delay = 0f,
                Is3D = false,
                SoundVolume = 1
            };
            Game.Event.Send(soundEvent);

            // Starts with the strength description shown.
            controller.SetStrDescription();
        }

        /// <summary>
        /// Status stays unchanged here. It becomes InputName only when the animation calls
        /// OnInput_NameReady.
        /// </summary>
        public void EnterInput_Name()
        {
            dynamic.SetTrigger("Input_Name");

            Marquee.SetTrigger("Stop");

            Block.SetActive(true);
        }

        /// <summary>
        /// Swaps the active selectable group from attributes to names once the transition has
        /// finished.
        /// </summary>
        public void OnInput_NameReady()
        {
            status = Status.InputName;

            Block.SetActive(false);
            RemoveInputSelectable(Input_Property);
            SetInputSelectable(Input_Name);

            Input_Name.SetAllChildToInputNavigations(false);
            Input_Name.SetFirstSelected();
        }

        public void EnterInput_Property()
        {
            dynamic.SetTrigger("Input_Property");

            Block.SetActive(true);
        }

        /// <summary>
        /// Besides switching focus back, this resets the head selection to the first entry.
        /// </summary>
        public void OnInput_PropertyReady()
        {
            status = Status.InputProperty;

            Block.SetActive(false);
            RemoveInputSelectable(Input_Name);
            SetInputSelectable(Input_Property);

            Input_Property.SetAllChildToInputNavigations(false);
            Input_Property.SetFirstSelected();

            for (int i = 0; i < Heads.Count; i++)
            {
                if (i == 0)
                {
                    Heads[i].IsOn();
                }
                else
                {
                    Heads[i].IsOff();
                }
            }
        }

        /// <summary>
        /// Leaves status as it is and hands over to the OnEnterGame subscriber.
        /// </summary>
        public void EnterGame()
        {
            Block.SetActive(false);
            Hide();

            OnEnterGame?.Invoke();
        }

        public void BackToInput_Property()
        {
            dynamic.SetTrigger("Input_NameToProperty");

            Marquee.SetTrigger("Play");
            Block.SetActive(true);
        }

        /// <summary>
        /// Setting None is what lets OnNormalReady close the screen when the exit animation ends.
        /// </summary>
        public void BackToInput_Normal()
        {
            Debug.Log("離開創角撥放動畫~");
            dynamic.SetTrigger("Input_PropertyToNormal");
            Marquee.SetTrigger("Stop");
            Block.SetActive(true);

            SoundEventArgs soundEvent = new SoundEventArgs()
            {
                Parent = Game.UI.Canvas.gameObject,
                SoundPath = "Audio/Sound/UI/UISE_Door03.wav",
                Delay = 0f,
                Is3D = false,
                SoundVolume = 1
            };
            Game.Event.Send(soundEvent);


            status = Status.None;
        }

        /// <summary>
        /// Ignores the callback unless BackToInput_Normal set None just before.
        /// </summary>
        public void OnNormalReady()
        {
            if (status != Status.None) return;

            Block.SetActive(false);
            Hide();
            OnEnterMain?.Invoke();
            Debug.Log("離開創角，關閉介面");
        }

        /// <summary>
        /// Undoes Show: blurs the camera again, stops the marquee and pops this form from input.
        /// </summary>
        public override void Hide()
        {
            camera.Blur(true, 0.1f);
            base.Hide();
            Marquee.SetTrigger("Stop");
            Game.Input?.Pop(this);
        }

        /// <summary>
        /// Only the attribute and name steps react to Submit. Normal and None do nothing here.
        /// </summary>
        public void EnterStatus()
        {
            switch (status)
            {
                case Status.None:
                    break;
                case Status.InputProperty:
                    controller.CheckStatusPoint();
                    break;
                case Status.InputName:
                    // An empty surname or given name is checked before legality, so an empty field
                    // always shows the 2623 message. Only a non-empty full name reaches
                    // Game.Platform.CheckWordLegality.
                    string input = InputLastName.text + InputFirstName.text;
                    if (InputLastName.text == string.Empty || InputFirstName.text == string.Empty)
                    {
                        string text = Game.Data.Get<StringTable>("SecondaryInterface2623")?.Text;

                        OpenConfirmWindow(text, true);
                    }
                    else if (!Game.Platform.CheckWordLegality(input))
                    {
                        string text = Game.Data.Get<StringTable>("SecondaryInterface2624")?.Text;
                        OpenConfirmWindow(text, true);
                    }
                    else EnterGame();
                    break;
                case Status.Normal:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the message window in front and subscribes ConfirmWindow_OnResult to its result.
        /// </summary>
        public void OpenConfirmWindow(string message, bool isSingleBtn = false)
        {
            UIMessageWindow messageWindow = UI.Open<UIMessageWindow>();
            UI.SetParent(messageWindow.transform, Depth.Front);
            messageWindow.OnResult += ConfirmWindow_OnResult;
            messageWindow.IsSingleBtn = isSingleBtn;
            messageWindow.OpenWindow(message);
        }

        /// <summary>
        /// A true result replays the Input_Name transition. A false result does nothing.
        /// </summary>
        void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                EnterInput_Name();
            }
        }

        /// <summary>
        /// Cancel steps back one stage: names go back to attributes, and attributes go back to the
        /// exit transition.
        /// </summary>
        public void BackStatus()
        {
            switch (status)
            {
                case Status.None:
                    break;
                case Status.Normal:
                    break;
                case Status.InputName:
                    BackToInput_Property();
                    break;
                case Status.InputProperty:
                    BackToInput_Normal();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only Cancel is handled here; every other key goes to the base form.
        /// </summary>
        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Cancel:
                    BackStatus();
                    break;
                default:
                    base.OnKeyDown(key);
                    break;
            }
        }

        /// <summary>
        /// Finds the widget's index in each trait list and reports it with that list's type. A
        /// widget found in both lists is reported twice.
        /// </summary>
        public void OnTraitSelect(WGTraitBtn trait)
        {
            for (int i = 0; i < TraitUI.Unselect.Count; i++)
            {
                if (trait == TraitUI.Unselect[i])
                {
                    controller.OnTraitSelect(TraitType.CanLearn, i);
                }
            }

            for (int i = 0; i < TraitUI.Selected.Count; i++)
            {
                if (trait == TraitUI.Selected[i])
                {
                    controller.OnTraitSelect(TraitType.HasLearned, i);
                }
            }
        }

        /// <summary>
        /// Reused buffer, cleared before each tip is built.
        /// </summary>
        List<TipInfo> infos = new List<TipInfo>();

        public void ShowTraitTip(TraitData trait)
        {
            // Traits without an Item show no tip.
            if (trait == null || trait.Item == null) return;
            infos.Clear();
            infos.Add(CreateTipInfo(WGTip.TipType.VeryBigTitle, trait.Item.Name, ""));
            infos.Add(CreateTipInfo(WGTip.TipType.TraitContext, trait.Item.Description, ""));

            TraitTip.ShowTip(infos);
        }

        public void HideTraitTip()
        {
            TraitTip.HideTip();
        }

        /// <summary>
        /// 建立特性提示訊息內容
        /// </summary>
        public TipInfo CreateTipInfo(WGTip.TipType type, string title, string value)
        {
            return new TipInfo
            {
                type = type,
                title = title,
                value = value
            };
        }

        public void OnTraitClick(WGTraitBtn trait)
        {
            for (int i = 0; i < TraitUI.Unselect.Count; i++)
            {
                if (trait == TraitUI.Unselect[i])
                {
                    controller.OnTraitClick(TraitType.CanLearn, i);
                }
            }

            for (int i = 0; i < TraitUI.Selected.Count; i++)
            {
                if (trait == TraitUI.Selected[i])
                {
                    controller.OnTraitClick(TraitType.HasLearned, i);
                }
            }
        }

        /// <summary>
        /// Turns off every other border. The selected border's own state is left to the widget.
        /// </summary>
        public void OnBorderSelect(WGBorder border)
        {
            for (int i = 0; i < BorderList.Count; i++)
            {
                if (border == BorderList[i])
                {
                    continue;
                }
                else
                    BorderList[i].OnDeSelect();
            }
        }

        /// <summary>
        /// The clicked widget's name is passed to the controller, and every other gender widget is
        /// turned off.
        /// </summary>
        public void OnGenderClick(WGGender btn)
        {
            for (int i = 0; i < Genders.Count; i++)
            {
                if (btn == Genders[i])
                {
                    controller.OnGenderClick(btn.name);
                }
                else
                {
                    Genders[i].IsOff();
                }
            }
        }

        /// <summary>
        /// Same pattern as genders, for the portrait buttons.
        /// </summary>
        public void OnHeadClick(WGHead btn)
        {
            for (int i = 0; i < Heads.Count; i++)
            {
                if (btn == Heads[i])
                    controller.OnHeadClick(btn.name);
                else
                    Heads[i].IsOff();
            }
        }

        public void OnDiceClick()
        {
            controller.DiceValue();
        }

        bool isDown = false;
        /// <summary>
        /// While a button is held, heldTime grows by 1.5 per second of fixed time and is capped at
        /// 5. The truncated value goes to the controller every tick: 1 s gives 1, 2 s gives 3, and
        /// from about 3.34 s on it gives 5.
        /// </summary>
        private void FixedUpdate()
        {
            if (isDown)
            {
                heldTime += Time.fixedDeltaTime * 1.5f;
                heldTime = heldTime > 5 ? 5 : heldTime;
                controller.ExecuteCalculate((int)heldTime);
            }
        }

        /// <summary>
        /// Releasing Submit stops the repeat and sends 0.
        /// </summary>
        public override void OnKeyUp(Key key)
        {
            if (key == Key.Submit)
            {
                isDown = false;
                heldTime = 0f;
                controller.ExecuteCalculate((int)heldTime);
            }
        }

        float heldTime = 0f;

        #region Four Attribute
        /// <summary>
        /// Losing highlight ends the hold the same way a key release does.
        /// </summary>
        public void OnFourAttributesUnHighlighte()
        {
            isDown = false;
            heldTime = 0f;
            controller.ExecuteCalculate((int)heldTime);
        }

        /// <summary>
        /// Each press applies one step at once, then sets isDown so FixedUpdate keeps reporting the
        /// hold.
        /// </summary>
        public void OnStrAddBtnPressed()
        {
            isDown = true;
            controller.CalculateStr(true);
        }

        public void OnVitAddBtnPressed()
        {
            controller.CalculateVit(true);
            isDown = true;
        }

        public void OnDexAddBtnPressed()
        {
            controller.CalculateDex(true);
            isDown = true;
        }

        public void OnSpiAddBtnPressed()
        {
            controller.CalculateSpi(true);
            isDown = true;
        }

        public void OnStrLessBtnPressed()
        {
            controller.CalculateStr(false);
            isDown = true;
        }

        public void OnVitLessBtnPressed()
        {
            controller.CalculateVit(false);
            isDown = true;
        }

        public void OnDexLessBtnPressed()
        {
            controller.CalculateDex(false);
            isDown = true;
        }

        public void OnSpiLessBtnPressed()
        {
            controller.CalculateSpi(false);
            isDown = true;
        }

        public void OnStrHighlighted() => controller.SetStrDescription();
        public void OnVitHighlighted() => controller.SetVitDescription();
        public void OnDexHighlighted() => controller.SetDexDescription();
        public void OnSpiHighlighted() => controller.SetSpiDescription();
        #endregion

        public void UpdateDescription(string description)
        {
            FourAttributes.UpdateDescription(description);

            if (Marquee == null) return;
            Marquee.SetTrigger("Play");
        }

        /// <summary>
        /// Uses the first InputSelectable's lock as a toggle. One click focuses the field and locks
        /// navigation, and the next click only unlocks it.
        /// </summary>
        public void OnFirstNameClick()
        {
            if (inputSelectables[0].LockCurrentInput)
            {
                inputSelectables[0].LockCurrentInput = false;
            }
            else
            {
                InputFirstName.Select();
                InputFirstName.ActivateInputField();
                inputSelectables[0].LockCurrentInput = true;
            }
        }

        public void OnLastNameClick()
        {
            if (inputSelectables[0].LockCurrentInput)
            {
                inputSelectables[0].LockCurrentInput = false;
            }
            else
            {
                InputLastName.Select();
                InputLastName.ActivateInputField();
                inputSelectables[0].LockCurrentInput = true;
            }
        }

        /// <summary>
        /// Editor context-menu entry that injects dependencies into this form and then opens it.
        /// </summary>
        [ContextMenu("test")]
        public void test()
        {
            Game.Kernel.Inject(this);
            Show();
        }

        #region 改善原生Input的全半角Bug

        /// <summary>
        /// A character counts as a 3-byte UTF-8 character. A name may hold 6 such bytes, so 2
        /// characters.
        /// </summary>
        int ChineseLength = 3;
        int MaxTotalLength = 6;

        public void NameCheck(InputField input)
        {
            input.text = LimitedName(input.text);
        }

        /// <summary>
        /// Keeps the leading characters that each encode to exactly three UTF-8 bytes. It stops at
        /// the first other character, or once the byte total reaches the limit. Example: three CJK
        /// characters give the first two, and "a" plus a CJK character gives an empty string.
        /// </summary>
        public string LimitedName(string text)
        {
            string limitedText = "";
            int totalLength = 0;
            int limitedLength = 0;
            for (int i = 0; i < text.Length; i++)
            {
                var encoding = System.Text.Encoding.UTF8;
                var bytes = encoding.GetBytes(text.Substring(i, 1));
                if (bytes.Length != ChineseLength)
                {
                    break;
                }
                totalLength += bytes.Length;
                limitedLength = i + 1;
                if (totalLength >= MaxTotalLength)
                {
                    break;
                }
            }
            limitedText = text.Substring(0, limitedLength);
            return limitedText;
        }

        #endregion
    }
}
