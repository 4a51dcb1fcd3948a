/*
 * Moves a UI selection among a list of InputNavigation components in response to logical keys and
 * mouse events. It also sends submit and cancel events to the selected object. OnKeyDown turns
 * direction keys into FindNavigation calls, which follow explicit neighbors or score candidates by
 * distance and direction. Mouse enter, exit and click arrive through handlers subscribed on each
 * navigation. Clicks, submits and cancels share a lock that Update releases after lockTime
 * seconds, so one press cannot fire twice in quick succession.
 */
namespace Fenratro.Controller {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    

    public class InputSelectable : MonoBehaviour {
        #region Field
        /// <summary>
        /// Backing field. Code that writes it directly skips the EventSystem update and the
        /// pointer-exit step done by the CurrentSelected setter.
        /// </summary>
        [SerializeField]
        InputNavigation currentSelected;
        /// <summary>
        /// 目前選擇的Navigation
        /// </summary>
        public InputNavigation CurrentSelected {
            get {
                return currentSelected;
            }
            set {
                currentSelected = value;
                // A null value clears the EventSystem selection.
                EventSystem.current.SetSelectedGameObject(currentSelected?.gameObject);

                // Sends a pointer exit to whatever the mouse was hovering, so its hover state ends
                // once the selection is set this way, then forgets it.
                if (mouseSelected != null) {
                    var eventData = this.GetPointerEventData();
                    ExecuteEvents.Execute(mouseSelected.gameObject, eventData, ExecuteEvents.pointerExitHandler);
                    mouseSelected = null;
                }
            }
        }

        /// <summary>
        /// Static, so every InputSelectable instance shares the hovered navigation.
        /// </summary>
        private static InputNavigation mouseSelected = null;
        
        /// <summary>
        /// When true, hovering a navigation also makes it the current selection.
        /// </summary>
        [SerializeField]
        private bool isSelectOnMouseEnter = true;

        [SerializeField]
        List<InputNavigation> inputNavigations = new List<InputNavigation>();
        /// <summary>
        /// 子物件中含有InputNavigation
        /// </summary>
        public List<InputNavigation> InputNavigations {
            get {
                return inputNavigations;
            }
        }

        /// <summary>
        /// 不能改變使用鎖
        /// </summary>
        public bool LockCurrentInput { get; set; } = false;

        #endregion

        #region Method

        /// <summary>
        /// Debounce state: a click, submit or cancel sets lockClick, and Update clears it once
        /// lockCount reaches lockTime seconds.
        /// </summary>
        private bool lockClick = false;
        private float lockCount = 0;
        private float lockTime = 0.1f;

        /// <summary>
        /// Subscribes to navigations assigned in the Inspector. Ones added later go through
        /// AddInputNavigation or SetAllChildToInputNavigations, which do their own subscribing.
        /// </summary>
        private void Awake() {
            if (InputNavigations != null && InputNavigations.Count > 0) {
                for (int i = 0; i < InputNavigations.Count; i++) {
                    if (InputNavigations[i] == null)
                        continue;
                    InputNavigations[i].OnMouseClick += OnMouseClick;
                    InputNavigations[i].OnMouseSelect += OnMouseSelect;
                }
            }
        }

        private void OnEnable() {
            OnEnabled(true);
        }

        private void OnDisable() {
            OnEnabled(false);
        }

        /// <summary>
        /// Enabling or disabling this component enables or disables every listed navigation with
        /// it.
        /// </summary>
        private void OnEnabled(bool isEnable) {
            if (InputNavigations != null) {
                for (int i = 0; i < InputNavigations.Count; i++) {
                    if (InputNavigations[i] == null)
                        continue;
                    InputNavigations[i].enabled = isEnable;
                }
            }
        }

        public virtual void OnKeyDown(Key key) {
            // With nothing selected, the first key press of any kind only picks the first
            // navigation whose GameObject is active in the hierarchy. It neither moves nor
            // submits, and it writes the field directly, so the EventSystem is not told.
            if (CurrentSelected == null) {
                for (int i = 0; i < inputNavigations.Count; i++) {
                    if (inputNavigations[i] == null || !inputNavigations[i].gameObject.activeInHierarchy) {
                        continue;
                    } else {
                        currentSelected = inputNavigations[i];
                        break;
                    }
                }
            } else {
                switch (key) {
                    case Key.LeftAxisUp:
                    case Key.DPadUp:
                        // LockCurrentInput blocks only direction keys; Submit and Cancel still go
                        // through.
                        if (LockCurrentInput)
                            return;
                        // Assigning through the setter re-selects the object in the EventSystem
                        // and ends mouse hover, even when FindNavigation returns the same object.
                        CurrentSelected = FindNavigation(Direction.Up);
                        break;
                    case Key.LeftAxisDown:
                    case Key.DPadDown:
                        if (LockCurrentInput)
                            return;
                        CurrentSelected = FindNavigation(Direction.Down);
                        break;
                    case Key.LeftAxisRight:
                    case Key.DPadRight:
                        if (LockCurrentInput)
                            return;
                        CurrentSelected = FindNavigation(Direction.Right);
                        break;
                    case Key.LeftAxisLeft:
                    case Key.DPadLeft:
                        if (LockCurrentInput)
                            return;
                        CurrentSelected = FindNavigation(Direction.Left);
                        break;
                    case Key.Submit:
                        OnSumbit();
                        break;
                    case Key.Cancel:
                        OnCancel();
                        break;

                }
            }
        }

        public virtual void OnKeyUp(Key key) { }

        public virtual void OnKeyHeld(Key key) { }

        public virtual void OnRightAxisMove(Vector2 axis) { }

        public virtual void OnLeftAxisMove(Vector2 axis) { }

        public virtual void OnDPadAxisMove(Vector2 axis) { }

        public virtual void OnThirdAxisMove(float axis) { }

        public void OnMouseClick(InputNavigation na) {
            // Mouse input is ignored while the cursor is hidden and for navigations this instance
            // does not list.
            if (!Cursor.visible)
                return;
            if (!inputNavigations.Contains(na))
                return;
            if (lockClick)
                return;
            lockClick = true;
            lockCount = 0;
            // Writes the field directly, so the EventSystem selection is left as the click itself
            // set it.
            if (na != currentSelected)
                currentSelected = na;
        }

        public void OnMouseSelect(InputNavigation na, bool selected) {
            if (!Cursor.visible)
                return;
            if (!inputNavigations.Contains(na))
                return;
            if (selected) {
                if (isSelectOnMouseEnter) {
                    // Setting null through the setter first clears the EventSystem selection and
                    // ends any earlier hover. Only then is the field set to the hovered
                    // navigation.
                    if (currentSelected != na)
                        CurrentSelected = null;
                    currentSelected = na;
                }
                // Hover is recorded even when isSelectOnMouseEnter is false, so a later selection
                // change can still send it a pointer exit.
                mouseSelected = na;
            } else {
                mouseSelected = null;
            }
        }

        public void OnSumbit() {
            // OnCancel uses the same guards: no active lock, and a selected, enabled component
            // whose own GameObject is active.
            if (lockClick)
                return;
            if (CurrentSelected == null)
                return;
            if (!CurrentSelected.enabled)
                return;
            if (!CurrentSelected.gameObject.activeSelf)
                return;

            // Starts the lock, so a repeated Submit within lockTime is dropped.
            lockClick = true;
            lockCount = 0;

            var eventData = GetBaseEventData();
            ExecuteEvents.Execute(CurrentSelected.gameObject, eventData, ExecuteEvents.submitHandler);
        }

        public void OnCancel() {
            if (lockClick)
                return;
            if (CurrentSelected == null)
                return;
            if (!CurrentSelected.enabled)
                return;
            if (!CurrentSelected.gameObject.activeSelf)
                return;
            
            lockClick = true;
            lockCount = 0;

            var eventData = GetBaseEventData();
            ExecuteEvents.Execute(CurrentSelected.gameObject, eventData, ExecuteEvents.cancelHandler);
        }

        public InputNavigation FindNavigation(Direction dir) {

            // Returns null only when nothing is selected. A navigation in Mode.None keeps the
            // selection where it is, and a direction with no target falls back to the current one.
            if (CurrentSelected == null)
                return null;
            else if (CurrentSelected.mode == InputNavigation.Mode.None)
                return CurrentSelected;
            InputNavigation result = null;
            switch (dir) {
                case Direction.Up:
                    result = FindNavigationOnUp(CurrentSelected);
                    break;
                case Direction.Down:
                    result = FindNavigationOnDown(CurrentSelected);
                    break;
                case Direction.Left:
                    result = FindNavigationOnLeft(CurrentSelected);
                    break;
                case Direction.Right:
                    result = FindNavigationOnRight(CurrentSelected);
                    break;
            }
            if (result == null)
                result = CurrentSelected;
            return result;

        }

        /// <summary>
        /// 在父物件的範圍內找到最近的物件
        /// </summary>
        /// <param name="dir">方向</param>
        /// <param name="t">指定方向的父物件</param>
        public InputNavigation FindNavigation(Vector3 dir, Transform t) {

            // dir is turned into t's local space so the start point lies on the matching side of
            // t's rect; TransformPoint then brings that point back to world space.
            dir = dir.normalized;
            Vector3 localDir = Quaternion.Inverse(t.rotation) * dir;
            Vector3 pos = t.TransformPoint(GetPointOnRectEdge(t as RectTransform, localDir));
            float maxScore = Mathf.NegativeInfinity;
            InputNavigation result = null;

            for (int i = 0; i < inputNavigations.Count; i++) {
                var nav = inputNavigations[i];
                if (nav == this || nav == null) {
                    continue;
                }

                // A candidate must be navigable, active and enabled.
                if (nav.mode == InputNavigation.Mode.None)
                    continue;
                if (!nav.gameObject.activeSelf)
                    continue;
                if (!nav.enabled)
                    continue;

                var rect = nav.transform as RectTransform;
                // Measures to each candidate's rect center in world space, or to its pivot when it
                // has no RectTransform.
                Vector3 center = rect != null ? (Vector3)rect.rect.center : Vector3.zero;
                Vector3 dirVector = nav.transform.TransformPoint(center) - pos;

                // Calculate the score for how well this item matches the direction.
                float dot = Vector3.Dot(dir, dirVector);

                // Skip elements that are in the wrong direction or which have zero distance.
                // This also ensures that the scoring formula below will not have a division by zero error.
                if (dot <= 0)
                    continue;

                // This scoring function has two priorities:
                // - Score higher for positions that are closer.
                // - Score higher for positions that are located in the right direction.
                // This scoring function combines both of these criteria.
                // It can be seen as this:
                //   Dot (dir, dirVector.normalized) / dirVector.magnitude
                // The first part equals 1 if the direction of dirVector is the same as dir, and 0 if it's orthogonal.
                // The second part scores lower the greater the distance is by dividing by the distance.
                // The formula below is equivalent but more optimized.
                //
                // If a given score is chosen, the positions that evaluate to that score will form a circle
                // that touches pos and whose center is located along dir. A way to visualize the resulting functionality is this:
                // From the position pos, blow up a circular balloon so it grows in the direction of dir.
                // The first gameobject to hit the pierimeter of the baloon is the one selected.
                // The size of the baloon gradually expands depending on how far away it has reached.
                // The further the baloon has reached, the faster it expands in the sideways direction,
                // which helps prevent from selecting objects that are up and to the right, or down and to the left.

                float score = dot / dirVector.sqrMagnitude;
                // Example with dir pointing right: a candidate 100 units right scores 100/10000 =
                // 0.01, and one 50 right and 50 up also scores 50/5000 = 0.01. One 60 right scores
                // 60/3600 ≈ 0.017 and wins. Because the test is strict, equal scores keep the
                // earlier list entry.
                if (score > maxScore) {
                    maxScore = score;
                    result = nav;
                }
            }

            return result;
        }

        /// <summary>
        /// Divides dir by its larger component so that component becomes ±1, which puts the point
        /// on the rect's border. For a 200×100 rect centered at the origin, dir (1, 0.5) gives
        /// (100, 25). A zero dir gives the center, and a null rect gives the local origin.
        /// </summary>
        private static Vector3 GetPointOnRectEdge(RectTransform rect, Vector2 dir) {
            if (rect == null)
                return Vector3.zero;

            if (dir != Vector2.zero)
                dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            dir = rect.rect.center + Vector2.Scale(rect.rect.size, dir * 0.5f);
            return dir;
        }

        public virtual InputNavigation FindNavigationOnLeft(InputNavigation navigation) {
            // Explicit mode uses the hand-set neighbor's InputNavigation. Otherwise the Horizontal
            // flag enables an automatic search toward the navigation's own left; without that flag
            // the result is null.
            if (navigation.mode == InputNavigation.Mode.Explicit) {
                return navigation.selectOnLeft?.GetComponent<InputNavigation>();
            } else if ((navigation.mode & InputNavigation.Mode.Horizontal) != 0) {
                return FindNavigation(navigation.transform.rotation * Vector3.left, navigation.transform);
            }

            return null;
        }

        public virtual InputNavigation FindNavigationOnRight(InputNavigation navigation) {
            // Same rule as the left search, toward the navigation's own right.
            if (navigation.mode == InputNavigation.Mode.Explicit) {
                return navigation.selectOnRight?.GetComponent<InputNavigation>();
            } else if ((navigation.mode & InputNavigation.Mode.Horizontal) != 0) {
                return FindNavigation(navigation.transform.rotation * Vector3.right, navigation.transform);
            }

            return null;
        }

        public virtual InputNavigation FindNavigationOnUp(InputNavigation navigation) {
            // Like the horizontal searches, but gated by the Vertical flag.
            if (navigation.mode == InputNavigation.Mode.Explicit) {
                return navigation.selectOnUp?.GetComponent<InputNavigation>();
            } else if ((navigation.mode & InputNavigation.Mode.Vertical) != 0) {
                return FindNavigation(navigation.transform.rotation * Vector3.up, navigation.transform);
            }

            return null;
        }

        public virtual InputNavigation FindNavigationOnDown(InputNavigation navigation) {
            // Like the upward search, toward the navigation's own down.
            if (navigation.mode == InputNavigation.Mode.Explicit) {
                return navigation.selectOnDown?.GetComponent<InputNavigation>();
            } else if ((navigation.mode & InputNavigation.Mode.Vertical) != 0) {
                return FindNavigation(navigation.transform.rotation * Vector3.down, navigation.transform);
            }

            return null;
        }

        /// <summary>
        /// Reuses one BaseEventData, bound to the EventSystem that is current at first use, and
        /// resets it before each use instead of allocating.
        /// </summary>
        protected virtual BaseEventData GetBaseEventData() {
            if (baseEventData == null)
                baseEventData = new BaseEventData(EventSystem.current);
            baseEventData.Reset();
            return baseEventData;
        }

        /// <summary>
        /// Reuses one PointerEventData in the same way.
        /// </summary>
        protected virtual PointerEventData GetPointerEventData() {
            if (pointerEventData == null)
                pointerEventData = new PointerEventData(EventSystem.current);
            pointerEventData.Reset();
            return pointerEventData;
        }

        BaseEventData baseEventData;
        PointerEventData pointerEventData;

        #endregion
        #region Public Method

        /// <summary>
        /// 加入一個可選擇物件
        /// </summary>
        /// <param name="navigation">Input navigation.</param>
        public void AddInputNavigation(InputNavigation navigation) {
            // Ignores duplicates and a navigation on this component's own GameObject. Handlers are
            // subscribed only when the navigation is actually added.
            if (!inputNavigations.Contains(navigation) && navigation.gameObject != this.gameObject) {
                navigation.OnMouseClick += OnMouseClick;
                navigation.OnMouseSelect += OnMouseSelect;
                inputNavigations.Add(navigation);
            }
        }

        /// <summary>
        /// 加入一個可選擇物件
        /// </summary>
        /// <param name="uIBehaviour">Button.</param>
        public void AddInputNavigation(UIBehaviour uIBehaviour) {
            // Gets or adds an InputNavigation on the behaviour's GameObject, then adds that.
            AddInputNavigation(GetInputNavigation(uIBehaviour.gameObject));
        }

        /// <summary>
        /// 加入一個可選擇物件
        /// </summary>
        /// <param name="go">Go.</param>
        public void AddInputNavigation(GameObject go) {
            AddInputNavigation(GetInputNavigation(go));
        }

        /// <summary>
        /// 得到GameObjectztj上的 InputNavigation，沒有則新增一個
        /// </summary>
        /// <returns>The input navigation.</returns>
        /// <param name="go">Go.</param>
        public InputNavigation GetInputNavigation(GameObject go) {
            // Adds the component when it is missing, so this call can change the GameObject.
            InputNavigation na = go.GetComponent<InputNavigation>();
            if (na == null) {
                na = go.AddComponent<InputNavigation>();
            }
            return na;
        }

        /// <summary>
        /// 以第一可選取的Navigation，做為目前可選取的物件
        /// </summary>
        public void SetFirstSelected() {
            // Clears through the setter first, so the EventSystem selection and any hover are
            // reset even if no candidate is found.
            CurrentSelected = null;

            for (int i = 0; i < InputNavigations.Count; i++) {
                if (InputNavigations[i] == null)
                    continue;
                if (!InputNavigations[i].enabled)
                    continue;
                if (!InputNavigations[i].isActiveAndEnabled)
                    continue;
                CurrentSelected = inputNavigations[i];
                break;
            }
        }

        /// <summary>
        /// 指定目前選取物件
        /// </summary>
        public void SetFirstSelected(GameObject go) {
            // Both overloads write the field directly and leave the EventSystem and hover state
            // untouched. This one stores null when go has no InputNavigation.
            currentSelected = go.GetComponent<InputNavigation>();
        }

        /// <summary>
        /// 指定目前選取物件
        /// </summary>
        public void SetFirstSelected(InputNavigation navigation) {
            currentSelected = navigation;
        }

        public void Update() {
            if (lockClick) {
                // Counts scaled frame time. At 60 frames per second the lock clears after about
                // six frames, and while Time.timeScale is 0 the count does not advance.
                lockCount += Time.deltaTime;
                if (lockCount >= lockTime) {
                    lockClick = false;
                }
            }
        }

        /// <summary>
        /// 抓取所有子物件的inputnavigation
        /// </summary>
        public void SetAllChildToInputNavigations(bool isEnable = true) {
            // isEnable is passed as includeInactive, so true also collects navigations on inactive
            // children. The list is replaced, and handlers are removed before being added so
            // repeated calls never subscribe twice.
            inputNavigations = GetComponentsInChildren<InputNavigation>(isEnable).ToList();
            for (int i = 0; i < inputNavigations.Count; i++) {
                inputNavigations[i].OnMouseClick -= OnMouseClick;
                inputNavigations[i].OnMouseSelect -= OnMouseSelect;
                inputNavigations[i].OnMouseClick += OnMouseClick;
                inputNavigations[i].OnMouseSelect += OnMouseSelect;
            }
        }

        /// <summary>
        /// Editor context-menu entry that runs the same child scan.
        /// </summary>
        [ContextMenu("抓取所有子物件Navigation")]
        public void AddInputNavigations() {
            SetAllChildToInputNavigations();
        }
        #endregion
    }
}
