/*
 * Dropdown with a text box that narrows its options. dropList holds the full list and filterList
 * holds the matches for the current text; while filterList is empty, the full list is shown and
 * selections index into it. Typing rebuilds the options, and a selection is mapped back through
 * whichever list is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Controller;
namespace Fenratro.UI
{
    public class WGInputDropDown : WGDropDown
    {

        public Text inputTitle;
        public InputField input;
        protected string filterText;
        protected List<string> filterList;

        public override void Init(UIController controller = null)
        {
            drop.ClearOptions();
            dropList = new List<string>();
            filterList = new List<string>();
            // The listener passes the full text length and a null char, matching OnDataInput's
            // validate-style signature.
            input.onValueChanged.AddListener((string value) => { OnDataInput(value, value.Length, '\0'); });
            drop.onValueChanged.AddListener((int a) => { OnDropValueChange(drop); });
        }

        public void SetTitle(string input="", string drop="")
        {
            inputTitle.text = input;
            dropTitle.text = drop;
        }

        private char OnDataInput(string text, int charIndex, char addedChar)
        {
            filterText = text;
            if (text.Length == 0)
            {
                filterList.Clear();
                UpdateDrop(dropList);
                return addedChar;
            }
            input.text = filterText;
            filterList.Clear();
            for (int i = 0; i < dropList.Count; i++)
            {
                // Case-sensitive substring match: "Fi" keeps "Fire" but not "fire".
                if (dropList[i].Contains(text))
                {
                    filterList.Add(dropList[i]);
                }
            }
            UpdateDrop(filterList);
            return addedChar;
        }

        public override void OnDropValueChange(Dropdown drop)
        {
            selectText = "";
            int idx = drop.value;
            // drop.value indexes whichever list is shown, filtered or full.
            if (filterList.Count > 0)
            {
                selectText = filterList[idx];
            }
            else
            {
                selectText = dropList[idx];
            }
            OnSelectValue?.Invoke(selectText, idx);
        }

        private void UpdateDrop(List<string> list)
        {
            drop.ClearOptions();
            List<Dropdown.OptionData> drops = new List<Dropdown.OptionData>();
            for (int i = 0; i < list.Count; i++)
            {
                drops.Add(new Dropdown.OptionData(list[i]));
            }
            drop.AddOptions(drops);
        }

        public override void UpdateDropList(List<string> res)
        {
            dropList.Clear();
            filterList.Clear();
            // An empty source still yields one blank entry, so dropList[0] is valid for
            // selectText.
            if (res.Count == 0) dropList.Add("");
            else
            {
                dropList.AddRange(res.ToArray());
            }
            selectText = dropList[0];
            UpdateDrop(dropList);
        }

    }
}
