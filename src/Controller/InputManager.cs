/*
 * Routes keyboard and joystick input to whichever IControllable sits on top of a list used as a
 * stack. Two InputControl slots hold the keyboard (slot 0) and at most one joystick (slot 1). Load
 * fills each slot from a JSON mapping file, fills missing keys from static defaults, and wires the
 * slot's key callbacks back to this class. Update must run every frame: it processes both slots,
 * picks the device whose axis moved furthest, and forwards that device's axes. Push and Pop set a
 * lock that drops axis forwarding until the end of the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using Fenratro.Utility;
using Newtonsoft.Json;

namespace Fenratro.Controller {

    public class InputManager {

        /// <summary>
        /// 用來記錄當前的玩家輸入設備
        /// </summary>
        public event Action<InputType> OnCurrentInputTypeChanged;

        /// <summary>
        /// The setter raises OnCurrentInputTypeChanged only when the value actually changes, so
        /// repeated assignments from Update or the key handlers cause no extra events.
        /// </summary>
        public InputType CurrentInputType {
            get => currentInputType;
            private set {
                if(currentInputType == value) return;
                currentInputType = value;
                OnCurrentInputTypeChanged?.Invoke(currentInputType);
            }
        }
        private InputType currentInputType;

        /// <summary>
        /// The constructor sets this to true when it finds a joystick whose name contains "wireless
        /// controller", and to false when it loads an Xbox mapping.
        /// </summary>
        public bool IsPS4 = false;

        /// <summary>
        /// Static templates built once in the static constructor. Load copies key codes out of
        /// them, so edits to a live mapping never reach these defaults.
        /// </summary>
        private static DefaultInputControl defaultKeyboard;
        private static DefaultInputControl defaultXbox360;
        private static DefaultInputControl defaultPS4;


        /// <summary>
        /// Treated as a stack through the Helper extensions: the last element is the active
        /// receiver, and only it gets key and axis events.
        /// </summary>
        private List<IControllable> controllables = new List<IControllable>();

        /// <summary>
        /// Indexed by DefaultInputControl.Index: 0 for keyboard and 1 for the joystick. Update
        /// casts a slot index straight to InputType, so this order must match the enum.
        /// </summary>
        private InputControl[] inputControls = new InputControl[2];

        /// <summary>
        /// Push and Pop set this and the end of Update clears it, so axis values are withheld
        /// around a change of receiver.
        /// </summary>
        private bool isLock = false;

        /// <summary>
        /// While true, every key and axis handler returns early: nothing is forwarded and
        /// CurrentInputType is not updated.
        /// </summary>
        public bool IsLoading = false;

        /// <summary>
        /// Slot 0 always gets the keyboard mapping, so Update's default index 0 always points at a
        /// loaded control. Each non-empty joystick name then loads the Xbox mapping into slot 1. A
        /// name containing "wireless controller" instead loads the PS4 mapping and stops the scan.
        /// Load creates the slot object only when the slot is null, so a later load keeps the
        /// earlier object and swaps in only the new mapping and callbacks.
        /// </summary>
        public InputManager() {
            Load<KeyboardInputControl>();
            string[] controllers = Input.GetJoystickNames();
            for(int i = 0; i < controllers.Length; i++) {
                // Lower-casing makes the "wireless controller" test case-insensitive. Empty
                // entries are skipped.
                string controller = controllers[i].ToLower();
                if(controller.IsNullOrEmpty())
                    continue;
                if(controller.Contains("wireless controller")) {
                    Load<PS4InputControl>();
                    IsPS4 = true;
                    return;
                }
                Load<Xbox360InputControl>();
                IsPS4 = false;
            }
        }


        /// <summary>
        /// Processes each loaded control, which may fire KeyDown, KeyUp or KeyHeld, then forwards
        /// the four axes of one chosen device. A control wins a category by having the largest
        /// squared magnitude seen so far, and the last win across all categories decides. Example:
        /// keyboard left axis 1 and joystick right axis 0.25. At i=0 the keyboard takes the left
        /// win; at i=1 the joystick takes the right win. The joystick's axes are forwarded.
        /// </summary>
        public void Update() {
            float rightAxisSqrMagnitude = 0f;
            float leftAxisSqrMagnitude = 0f;
            float dpadAxisSqrMagnitude = 0f;
            float thirdAxisSqrMagnitude = 0f;
            int inputType = 0;

            for (int i = 0; i < inputControls.Length; i++) {
                if (inputControls[i] == null)
                    continue;

                inputControls[i].Process();

                float sqrMagnitude = inputControls[i].RightAxis.sqrMagnitude;
                if (sqrMagnitude > rightAxisSqrMagnitude) {
                    rightAxisSqrMagnitude = sqrMagnitude;
                    inputType = i;
                }

                sqrMagnitude = inputControls[i].LeftAxis.sqrMagnitude;
                if (sqrMagnitude > leftAxisSqrMagnitude) {
                    leftAxisSqrMagnitude = sqrMagnitude;
                    inputType = i;
                }

                sqrMagnitude = inputControls[i].DPadAxis.sqrMagnitude;
                if (sqrMagnitude > dpadAxisSqrMagnitude) {
                    dpadAxisSqrMagnitude = sqrMagnitude;
                    inputType = i;
                }

                // ThirdAxis is a single float, so squaring it gives a magnitude comparable with
                // the others and drops the sign; for example, -0.5 becomes 0.25.
                float thirdSqrMagnitude = inputControls[i].ThirdAxis * inputControls[i].ThirdAxis;
                if(thirdSqrMagnitude > thirdAxisSqrMagnitude) {
                    thirdAxisSqrMagnitude = thirdSqrMagnitude;
                    inputType = i;
                }
            }

            // CurrentInputType changes only when some axis moved. With all axes at rest, the
            // previous device stays current, while slot 0's resting axes are still forwarded
            // below.
            if (leftAxisSqrMagnitude > 0 ||
                rightAxisSqrMagnitude > 0 ||
                dpadAxisSqrMagnitude > 0 ||
                thirdAxisSqrMagnitude > 0) {

                CurrentInputType = (InputType) inputType;
            }

            RightAxisMove(inputControls[inputType].RightAxis);
            LeftAxisMove(inputControls[inputType].LeftAxis);
            DPadAxisMove(inputControls[inputType].DPadAxis);
            ThirdAxisMove(inputControls[inputType].ThirdAxis);

            // The lock is cleared only after the axis calls above, so the axes are skipped for one
            // Update after any Push or Pop.
            if(isLock) isLock = false;
        }

        /// <summary>
        /// The input controls call this during Process. Unlike the axis handlers, key events still
        /// pass while the lock is set as long as a receiver exists. The lock blocks them only when
        /// the stack is empty, where Peek would return null anyway.
        /// </summary>
        private void KeyDown(Key key, InputType inputType) {
            if (IsLoading)
                return;
            if (isLock && controllables.Count == 0)
                return;
            CurrentInputType = inputType;
            controllables.Peek()?.OnKeyDown(key);

            // A key press from a joystick hides the mouse cursor.
            if(inputType == InputType.Joystick)
                Cursor.visible = false;
        }

        /// <summary>
        /// Uses the same gates as KeyDown but leaves the cursor alone.
        /// </summary>
        private void KeyUp(Key key, InputType inputType) {
            if (IsLoading)
                return;
            if (isLock && controllables.Count == 0)
                return;
            CurrentInputType = inputType;
            controllables.Peek()?.OnKeyUp(key);
        }

        /// <summary>
        /// Uses the same gates as KeyDown but leaves the cursor alone; how often it fires is up to
        /// the input control.
        /// </summary>
        private void KeyHeld(Key key, InputType inputType) {
            if (IsLoading)
                return;
            if (isLock && controllables.Count == 0)
                return;
            CurrentInputType = inputType;
            controllables.Peek()?.OnKeyHeld(key);
        }

        /// <summary>
        /// The axis handlers are fully blocked while the lock is set, even when a receiver is on
        /// the stack.
        /// </summary>
        private void RightAxisMove(Vector2 axis) {
            if (IsLoading)
                return;
            if (isLock)
                return;
            controllables.Peek()?.OnRightAxisMove(axis);
        }

        private void LeftAxisMove(Vector2 axis) {
            if (IsLoading)
                return;
            if (isLock)
                return;
            controllables.Peek()?.OnLeftAxisMove(axis);
        }

        private void DPadAxisMove(Vector2 axis) {
            if (IsLoading)
                return;
            if (isLock)
                return;
            controllables.Peek()?.OnDPadAxisMove(axis);
        }

        private void ThirdAxisMove(float axis) {
            if (IsLoading)
                return;
            if (isLock)
                return;
            controllables.Peek()?.OnThirdAxisMove(axis);
        }

        /// <summary>
        /// Removes any entry of the same runtime type before adding this one on top, so pushing a
        /// type again moves it to the top instead of duplicating it.
        /// </summary>
        public void Push(IControllable controllable) {
            isLock = true;
            if(controllables.Count != 0)
                Pop(controllable);
            controllables.Push(controllable);
            Logger.Log($"Push Controllable : {controllable.GetType()}");
        }

        /// <summary>
        /// Matches by runtime type, not by instance, and removes the first such entry wherever it
        /// sits, not only the top. Does nothing and logs nothing when the list is empty or no entry
        /// matches. isLock is set in every case.
        /// </summary>
        public void Pop(IControllable controllable) {
            isLock = true;
            if(controllables.Count == 0)
                return;
            IControllable current = controllables.Find(x => x.GetType() == controllable.GetType());
            if(current == null)
                return;
            controllables.Remove(current);
            Logger.Log($"Pop Controllable : {controllable.GetType()}");
        }
        /// <summary>
        /// Returns null when nothing has been pushed.
        /// </summary>
        public IControllable Peek() {
            return controllables.Peek();
        }

        /// <summary>
        /// Returns the live mapping, not a copy, so changes made through it or through SetKeyCode
        /// take effect at once. The slot must be loaded; slot 1 is empty when no joystick was found
        /// at construction.
        /// </summary>
        public EnumArray<Key, InputEvent> GetInputMapping(InputType inputType) {
            return inputControls[(int) inputType].Mapping;
        }

        public KeyCode GetKeyCode(InputType inputType, Key key, int index = 0) {
            InputEvent inputEvent = GetInputMapping(inputType)[key];

            // An index past the configured codes logs a message and returns default, which for
            // KeyCode is KeyCode.None. For example, keyboard Cancel has one code, so index 1
            // returns None.
            if(index >= inputEvent.KeyCode.Length) {
                Logger.Log($"InputType{inputType}, Key{key}, Index{index} 沒有可以拿取的Index", Logger.LogLevel.MESSAGE);
                return default;
            }

            return inputEvent.KeyCode[index];
        }

        public void SetKeyCode(InputType inputType, Key key, KeyCode keyCode, int index = 0) {
            InputEvent inputEvent = GetInputMapping(inputType)[key];

            // Only an existing position can be changed; the array never grows. For example, adding
            // a second code to keyboard Cancel, which has one entry, is refused. Changes stay in
            // memory until Save writes them.
            if(index >= inputEvent.KeyCode.Length) {
                Logger.Log($"InputType{inputType}, Key{key}, KeyCode{keyCode}, Index{index} 沒有可以變動的Index", Logger.LogLevel.MESSAGE);
                return;
            }

            inputEvent.KeyCode[index] = keyCode;
        }

        public void SetJoystickSensitivity(float value) {
            // Only slot 1 is touched, and only when its control is a JoystickInputControl; in any
            // other case the value is dropped.
            if(inputControls[1] is JoystickInputControl joystick)
                joystick.Sensitivity = value;
        }

        /// <summary>
        /// Writes the mapping of the slot whose runtime type is exactly T to that type's JSON file.
        /// If no slot matches, inputControl stays null; reading its Mapping then throws, and that
        /// exception is caught and logged the same way as a failed write.
        /// </summary>
        public void Save<T>() where T : InputControl, new() {
            T inputControl = default;
            for(int i = 0; i < inputControls.Length; i++) {
                InputControl control = inputControls[i];
                if(control != null && control.GetType() == typeof(T)) {
                    inputControl = control as T;
                    break;
                }
            }

            // Types other than Xbox360InputControl and PS4InputControl fall back to the keyboard
            // file path.
            string path = GetDefaultInputControl(typeof(T)).FilePath;

            try {
                string hotkey = JsonConvert.SerializeObject(inputControl.Mapping);
                File.WriteAllText(path, hotkey, Encoding.UTF8);
            }
            catch(Exception) {
                Logger.Log($"HotKey: {typeof(T)} 檔案寫入錯誤 !!", Logger.LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Builds the mapping for T from its JSON file when the file exists and fills null entries
        /// from the defaults. It then installs the mapping, with this manager's key handlers, into
        /// the slot named by the defaults' Index.
        /// </summary>
        private void Load<T>() where T : InputControl, new() {

            DefaultInputControl defaultInputControl = GetDefaultInputControl(typeof(T));

            // Starting from an empty mapping means a missing or unparsable file still ends up as a
            // full default mapping after AddNewDefaultKey.
            EnumArray<Key, InputEvent> mapping = new EnumArray<Key, InputEvent>();
            if(File.Exists(defaultInputControl.FilePath)) {
                string json = File.ReadAllText(defaultInputControl.FilePath, Encoding.UTF8);
                try {
                    mapping = JsonConvert.DeserializeObject<EnumArray<Key, InputEvent>>(json);
                }
                catch(Exception) {
                    // A parse failure is logged and the empty mapping is kept, so every key falls
                    // back to its default.
                    Logger.Log($"HotKey : {typeof(T)} 解析文本出錯", Logger.LogLevel.ERROR);
                }
            }

            AddNewDefaultKey(defaultInputControl.Mapping, ref mapping);

            int index = defaultInputControl.Index;
            // The slot object is created only once; later calls reuse it and replace only the
            // mapping and callbacks.
            if(inputControls[index] == null)
                inputControls[index] = new T();
            inputControls[index].Mapping = mapping;
            inputControls[index].KeyDown = KeyDown;
            inputControls[index].KeyUp = KeyUp;
            inputControls[index].KeyHeld = KeyHeld;
        }

        /// <summary>
        /// Fills only null entries and leaves keys read from the file untouched. Each default
        /// KeyCode array is copied element by element, so later edits through SetKeyCode cannot
        /// alter the shared static defaults. For example, in the keyboard mapping, a file whose
        /// Home entry is null gets a new event holding its own copy of Tab.
        /// </summary>
        private void AddNewDefaultKey(EnumArray<Key, InputEvent> defaultMapping, ref EnumArray<Key, InputEvent> mapping) {
            for(int i = 0; i < mapping.Count; i++) {
                if(mapping[i] == null) {
                    mapping[i] = new InputEvent();
                    // A default with no KeyCode array still produces a new InputEvent, just
                    // without copied codes.
                    if(defaultMapping[i]?.KeyCode != null) {
                        mapping[i].KeyCode = new KeyCode[defaultMapping[i].KeyCode.Length];
                        for(int j = 0; j < defaultMapping[i].KeyCode.Length; j++) {
                            mapping[i].KeyCode[j] = defaultMapping[i].KeyCode[j];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Anything other than the two joystick types, the keyboard type included, returns the
        /// keyboard defaults.
        /// </summary>
        private DefaultInputControl GetDefaultInputControl(Type type) {
            if(type == typeof(Xbox360InputControl))
                return defaultXbox360;
            else if(type == typeof(PS4InputControl))
                return defaultPS4;
            else
                return defaultKeyboard;
        }

        /// <summary>
        /// Runs once, before the first use of InputManager. The Xbox and PS4 defaults share Index
        /// 1, so only one joystick mapping is active at a time. The file paths are relative, so
        /// they resolve against the process working directory.
        /// </summary>
        static InputManager() {
            #region 預設的鍵盤控制
            defaultKeyboard = new DefaultInputControl() {
                Index = 0,
                FilePath = "Hotkey_Keyboard.json",
                Mapping = new EnumArray<Key, InputEvent>() {
                    { Key.LeftAxis, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.W, KeyCode.UpArrow } } },
                    { Key.LeftAxisDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.S, KeyCode.DownArrow } } },
                    { Key.LeftAxisLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.A, KeyCode.LeftArrow } } },
                    { Key.LeftAxisRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.D, KeyCode.RightArrow } } },
                    { Key.RightAxis, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.F5 } } },
                    { Key.DPadDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.F6 } } },
                    { Key.DPadLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.X, new InputEvent { KeyCode = new KeyCode[] { KeyCode.M } } },
                    { Key.Y, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.Submit, new InputEvent { KeyCode = new KeyCode[] { KeyCode.E, KeyCode.Return } } },
                    { Key.Cancel, new InputEvent { KeyCode = new KeyCode[] { KeyCode.Escape } } },
                    { Key.LB, new InputEvent { KeyCode = new KeyCode[] { KeyCode.R } } },
                    { Key.RB, new InputEvent { KeyCode = new KeyCode[] { KeyCode.T } } },
                    { Key.LT, new InputEvent { KeyCode = new KeyCode[] { KeyCode.K } } },
                    { Key.RT, new InputEvent { KeyCode = new KeyCode[] { KeyCode.L } } },
                    { Key.Menu, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.Home, new InputEvent { KeyCode = new KeyCode[] { KeyCode.Tab } } }
                }
            };
            #endregion

            #region 預設的XBox360控制
            defaultXbox360 = new DefaultInputControl() {
                Index = 1,
                FilePath = "Hotkey_JoystickX.json",
                Mapping = new EnumArray<Key, InputEvent>() {
                    { Key.LeftAxis, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton8 } } },
                    { Key.LeftAxisUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxis, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton9 } } },
                    { Key.RightAxisUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.X, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton2 } } },
                    { Key.Y, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton3 } } },
                    { Key.Submit, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton0 } } },
                    { Key.Cancel, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton1 } } },
                    { Key.LB, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton4 } } },
                    { Key.RB, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton5 } } },
                    { Key.LT, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RT, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.Menu, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton7 } } },
                    { Key.Home, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton6 } } }
                }
            };
            #endregion

            #region 預設的Joystick控制
            defaultPS4 = new DefaultInputControl() {
                Index = 1,
                FilePath = "Hotkey_JoystickP.json",
                Mapping = new EnumArray<Key, InputEvent>() {
                    { Key.LeftAxis, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton8 } } },
                    { Key.LeftAxisUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.LeftAxisRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxis, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton9 } } },
                    { Key.RightAxisUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.RightAxisRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadUp, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadDown, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadLeft, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.DPadRight, new InputEvent { KeyCode = new KeyCode[] { KeyCode.None } } },
                    { Key.X, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton0 } } },
                    { Key.Y, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton3 } } },
                    { Key.Submit, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton2 } } },
                    { Key.Cancel, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton1 } } },
                    { Key.LB, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton4 } } },
                    { Key.RB, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton5 } } },
                    { Key.LT, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton6 } } },
                    { Key.RT, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton7 } } },
                    { Key.Menu, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton9 } } },
                    { Key.Home, new InputEvent { KeyCode = new KeyCode[] { KeyCode.JoystickButton8 } } }
                }
            };
            #endregion
        }
    }

    public class DefaultInputControl {
        /// <summary>
        /// The slot in InputManager's inputControls array that Load fills.
        /// </summary>
        public int Index;
        // Json的檔案位置
        public string FilePath;
        /// <summary>
        /// Template whose key codes are copied into null entries of a loaded mapping.
        /// </summary>
        public EnumArray<Key, InputEvent> Mapping;
    }

    /// <summary>
    /// Extension methods that let a List act as a stack whose top is the last element;
    /// InputManager's controllables list uses them for Push, Pop and Peek.
    /// </summary>
    static class Helper {
        public static void Push<T>(this List<T> list, T item) => list.Add(item);

        /// <summary>
        /// Removes and returns the last element; an empty list returns null because of the class
        /// constraint.
        /// </summary>
        public static T Pop<T>(this List<T> list) where T : class {
            if(list.Count == 0)
                return default;
            T last = list[list.Count - 1];

            list.RemoveAt(list.Count - 1);

            return last;
        }
        /// <summary>
        /// Returns the last element without removing it, or null when the list is empty.
        /// </summary>
        public static T Peek<T>(this List<T> list) where T : class => list.Count > 0 ? list[list.Count - 1] : default;
    }
}
