/*
 * Builds runtime UI controls from prefabs in the style of an immediate-mode layout. Each factory
 * loads its prefab through Game.Resource, instantiates it, places it with SnapToPos, wires the
 * optional callbacks and sets its titles through the string table. Between BeginArea and EndArea
 * the shared static cursor parents each new control and stacks it downward by the control's
 * height, and the pos argument is ignored. Outside an area, pos is used as the local position and
 * no parent is set. Because the state is static, one area is open at a time for the whole game.
 */
using Fenratro.Resource;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.Events;
using Fenratro.Utility;

using static UnityEngine.UI.Toggle;

namespace Fenratro.UI
{
    public static class FenratroUILayout
    {
        #region Path

        /// <summary>
        /// Resource paths of the prefab for each control kind, passed to Game.Resource.Load.
        /// </summary>
        private const string LablePath = "UI/Base/Component/Text.prefab";
        private const string InputPath = "UI/Base/Component/InputField.prefab";
        private const string FloatInputPath = "UI/Base/Component/FloatInputField.prefab";
        private const string Vector3FieldPath = "UI/Base/Component/Vector3Field.prefab";
        private const string TogglePath = "UI/Base/Component/Toggle.prefab";
        private const string DropDownPath = "UI/Base/Component/Dropdown.prefab";
        private const string InputDropDownPath = "UI/Base/Component/InputDropdown.prefab";
        private const string CheckInputDropDownPath = "UI/Base/Component/CheckInputDropdown.prefab";
        private const string ButtonPath = "UI/Base/Component/Button.prefab";
        private const string ButtonBarPath = "UI/Base/Component/ButtonBar.prefab";
        #endregion

        /// <summary>
        /// Shared layout cursor. BeginArea sets all three fields, SnapToPos moves AreaPos down, and
        /// EndArea clears only the flag.
        /// </summary>
        private static bool IsBeginArea = false;
        private static Vector3 AreaPos = Vector3.zero;
        private static Transform Parent = null;

        /// <summary>
        /// Falls back to the id itself when no StringTable row exists, so callers may pass literal
        /// text as well as table ids.
        /// </summary>
        public static string GetTextFromTable(string id)
        {
            StringTable str = Game.Data.Get<StringTable>(id);
            if(str != null)
            {
                return str.Text;
            }
            return id;
        }

        /// <summary>
        /// The returned object has no parent yet; SnapToPos decides where it goes.
        /// </summary>
        private static GameObject CreateUIObject(string name, string path)
        {
            GameObject prefab = Game.Resource.Load<GameObject>(path);

            GameObject obj = prefab.Instantiate<GameObject>();
            obj.name = name;
            return obj;
        }

        /// <summary>
        /// Must be called before the controls that belong in the area. Later calls stack down from
        /// pos under p.
        /// </summary>
        public static void BeginArea(Vector3 pos, Transform p)
        {
            IsBeginArea = true;
            AreaPos = pos;
            Parent = p;
        }

        /// <summary>
        /// AreaPos and Parent keep their last values, but nothing reads them until the next
        /// BeginArea sets them again.
        /// </summary>
        public static void EndArea()
        {
            IsBeginArea = false;
        }

        /// <summary>
        /// A positive y moves the cursor down: Space(10, 20) from (0, 0) gives (10, -20).
        /// </summary>
        public static void Space(float x, float y)
        {
            AreaPos += new Vector3(x, -y, 0);
        }

        /// <summary>
        /// The text argument is treated as a table id and falls back to itself.
        /// </summary>
        public static UnityEngine.UI.Text LableFeild(string name, string text, Vector3 pos)
        {
            GameObject lable = CreateUIObject(name, LablePath);
            SnapToPos(lable.transform, pos);
            UnityEngine.UI.Text textLable = lable.GetComponent<UnityEngine.UI.Text>();
            textLable.text = GetTextFromTable(text);
            return textLable;
        }

        public static UnityEngine.UI.Toggle Toggle(string name, string title, Vector3 pos, UnityAction<bool> onValueChanged)
        {
            GameObject inputObj = CreateUIObject(name, TogglePath);
            SnapToPos(inputObj.transform, pos);
            UnityEngine.UI.Toggle toggle = inputObj.GetComponent<UnityEngine.UI.Toggle>();
            // A null listener is skipped. The title is read from the first Text found among the
            // toggle's children.
            if (onValueChanged != null) toggle.onValueChanged.AddListener(onValueChanged);
            UnityEngine.UI.Text toggleTitle = toggle.GetComponentInChildren<UnityEngine.UI.Text>();
            toggleTitle.text = GetTextFromTable(title);
            return toggle;
        }

        /// <summary>
        /// Only non-null handlers are subscribed, so either callback may be left out.
        /// </summary>
        public static WGInputField InputField(string name, string title, Vector3 pos,
            System.Action<string> OnValueChanged, System.Action<string, int, char> OnValidateInput = null)
        {
            GameObject inputObj = CreateUIObject(name, InputPath);
            SnapToPos(inputObj.transform, pos);
            WGInputField input = inputObj.GetComponent<WGInputField>();
            if (OnValueChanged != null) input.OnValueChanged += OnValueChanged;
            if (OnValidateInput != null) input.OnValidateInput += OnValidateInput;
            input.SetTitle(GetTextFromTable(title));
            return input;
        }

        /// <summary>
        /// Same wiring as InputField, but on the float prefab and component. OnValidateInput has no
        /// default here, although null is still accepted.
        /// </summary>
        public static WGFloatInputField FloatInputField(string name, string title, Vector3 pos,
            System.Action<string> OnValueChanged, System.Action<string, int, char> OnValidateInput)
        {
            GameObject inputObj = CreateUIObject(name, FloatInputPath);
            SnapToPos(inputObj.transform, pos);
            var input = inputObj.GetComponent<WGFloatInputField>();
            if (OnValueChanged != null) input.OnValueChanged += OnValueChanged;
            if (OnValidateInput != null) input.OnValidateInput += OnValidateInput;
            input.SetTitle(GetTextFromTable(title));
            return input;
        }

        /// <summary>
        /// Vector3 changes are raised with the whole vector rather than single components.
        /// </summary>
        public static WGVector3Field Vector3Feild(string name, string title, Vector3 pos,
            System.Action<Vector3> OnValueChanged)
        {
            GameObject inputObj = CreateUIObject(name, Vector3FieldPath);
            SnapToPos(inputObj.transform, pos);
            WGVector3Field input = inputObj.GetComponent<WGVector3Field>();
            if (OnValueChanged != null) input.OnValueChanged += OnValueChanged;
            input.SetTitle(GetTextFromTable(title));
            return input;
        }

        /// <summary>
        /// OnSelectValue receives the selected text and its index.
        /// </summary>
        public static WGDropDown DropDown(string name, string dropTitle, Vector3 pos,
            System.Action<string, int> OnSelectValue)
        {
            GameObject inputObj = CreateUIObject(name, DropDownPath);
            SnapToPos(inputObj.transform, pos);
            WGDropDown input = inputObj.GetComponent<WGDropDown>();
            if (OnSelectValue != null) input.OnSelectValue += OnSelectValue;
            input.SetTitle(GetTextFromTable(dropTitle));
            return input;
        }

        /// <summary>
        /// The input and the dropdown each get their own title from the table.
        /// </summary>
        public static WGInputDropDown InputDropDown(string name, string inputTitle, string dropTitle, Vector3 pos,
          System.Action<string, int> OnSelectValue)
        {
            GameObject inputObj = CreateUIObject(name, InputDropDownPath);
            SnapToPos(inputObj.transform, pos);
            WGInputDropDown input = inputObj.GetComponent<WGInputDropDown>();
            if (OnSelectValue != null) input.OnSelectValue += OnSelectValue;
            input.SetTitle(GetTextFromTable(inputTitle), GetTextFromTable(dropTitle));
            return input;
        }

        /// <summary>
        /// Adds a label for the confirm button. OnSelectValue is raised by that button, not by the
        /// dropdown itself.
        /// </summary>
        public static WGCheckInputDropDown CheckInputDropDown(string name, string inputTitle, string dropTitle, string btnName, Vector3 pos,
           System.Action<string, int> OnSelectValue)
        {
            GameObject inputObj = CreateUIObject(name, CheckInputDropDownPath);
            SnapToPos(inputObj.transform, pos);
            WGCheckInputDropDown input = inputObj.GetComponent<WGCheckInputDropDown>();
            if (OnSelectValue != null) input.OnSelectValue += OnSelectValue;
            input.SetTitle(GetTextFromTable(inputTitle), GetTextFromTable(dropTitle));
            input.SetBtnName(GetTextFromTable(btnName));
            return input;
        }

        /// <summary>
        /// With ignorePos the button is neither parented nor moved, and the area cursor does not
        /// advance. ButtonBar uses this so its buttons do not take vertical space.
        /// </summary>
        public static UnityEngine.UI.Button Button(string name, string btnText, Vector3 pos, UnityAction action, bool ignorePos = false)
        {
            GameObject buttonObj = CreateUIObject(name, ButtonPath);
            if (!ignorePos) SnapToPos(buttonObj.transform, pos);

            UnityEngine.UI.Button button = buttonObj.GetComponent<UnityEngine.UI.Button>();
            button.onClick.AddListener(action);

            UnityEngine.UI.Text buttonText = buttonObj.GetComponentInChildren<UnityEngine.UI.Text>();
            buttonText.text = GetTextFromTable(btnText);

            
            return button;
        }

        /// <summary>
        /// The bar is sized first, so in an area the cursor drops by the given height. For example,
        /// height 50 at cursor y 0 leaves the cursor at -50.
        /// </summary>
        public static WGButtonBar ButtonBar(string name, float width, float height, Vector3 pos, string[] btnTexts, UnityAction[] actions)
        {
            GameObject buttonObj = CreateUIObject(name, ButtonBarPath);
            RectTransform rectTrans = buttonObj.transform as RectTransform;
            rectTrans.sizeDelta = new Vector2(width, height);
            SnapToPos(buttonObj.transform, pos);
            WGButtonBar buttonBar = buttonObj.GetComponent<WGButtonBar>();

            // btnTexts and actions are parallel arrays. actions needs at least as many entries as
            // btnTexts, and each button is named "Btn" plus its index.
            for (int i = 0; i < btnTexts.Length; i ++)
            {
                UnityEngine.UI.Button btn = Button("Btn" + i, btnTexts[i], pos, actions[i], true);
                buttonBar.AddButton(btn);
            }
            return buttonBar;
        }

        
        /// <summary>
        /// Assumes the object has a RectTransform when an area is open.
        /// </summary>
        private static void SnapToPos(Transform t, Vector3 pos)
        {
            RectTransform rect = t as RectTransform;
            if (IsBeginArea)
            {
                // worldPositionStays is false, so the prefab keeps its local layout under the new
                // parent.
                rect.SetParent(Parent, false);
                rect.anchoredPosition = new Vector2(AreaPos.x, AreaPos.y);

                // Example: at cursor y 0, a 30-high label goes to y 0, a following 40-high field
                // goes to y -30, and the cursor ends at y -70.
                AreaPos -= new Vector3(0, rect.sizeDelta.y, 0);
            }
            else
            {
                // Outside an area the object keeps no parent, and pos is applied as its local
                // position.
                t.localPosition = pos;
            }
        }
    }
}
