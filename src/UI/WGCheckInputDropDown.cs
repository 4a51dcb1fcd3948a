/*
 * Searchable dropdown with a confirm button. Typed text filters dropList into filterList, and the
 * dropdown is rebuilt from the result. A dropdown change stores the chosen text and index, and the
 * Use button raises OnSelectValue with them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.UI;
using Fenratro.Controller;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class WGCheckInputDropDown: WGInputDropDown
    {
        public int selectIdx;
        public Button Use;
        

        /// <summary>
        /// Replaces the base setup without calling it. Both lists start empty, so earlier entries
        /// are dropped.
        /// </summary>
        public override void Init(UIController controller)
        {
            dropList = new List<string>();
            filterList = new List<string>();

            input.onValueChanged.AddListener((string value) =>
            {
                OnDataInput(value, value.Length, '\0');
            });

            drop.onValueChanged.AddListener((int i) =>
            {
                OnDropValueChange(drop);
            });

            Use.onClick.AddListener(() =>
            {
                OnUseClick();
            });
        }

        public void SetBtnName(string name)
        {
            Use.GetComponentInChildren<Text>().text = name;
        }

        /// <summary>
        /// Empty text clears the filter and shows every item again. Otherwise only items containing
        /// the text are shown, matched case-sensitively as a substring.
        /// </summary>
        char OnDataInput(string text, int charIndex, char addedChar)
        {
            filterText = text;

            if (text.Length == 0)
            {
                filterList.Clear();
                UpdateDrop(dropList);
                return addedChar;
            }

            // Writes the same text back into the field that raised this change.
            input.text = filterText;

            filterList.Clear();
            for(int i = 0; i < dropList.Count; i ++)
            {
                if(dropList[i].Contains(text))
                {
                    filterList.Add(dropList[i]);
                }
            }
            UpdateDrop(filterList);

            return addedChar;
        }


        /// <summary>
        /// The dropdown index is read against filterList whenever it has entries, and against
        /// dropList otherwise.
        /// </summary>
        public override void OnDropValueChange(Dropdown drop)
        {
            selectText = "";
            selectIdx = drop.value;
            if (filterList.Count > 0)
            {
                selectText = filterList[selectIdx];
            }
            else
            {
                selectText = dropList[selectIdx];
            }
        }


        /// <summary>
        /// Rebuilds all options from the given list.
        /// </summary>
        private void UpdateDrop(List<string> list)
        {
            drop.ClearOptions();

            List<Dropdown.OptionData> newOptions = new List<UnityEngine.UI.Dropdown.OptionData>();
            for (int i = 0; i < list.Count; i++)
            {
                newOptions.Add(new Dropdown.OptionData(list[i]));
            }
            drop.AddOptions(newOptions);
        }

        /// <summary>
        /// Raises the last stored selection. selectIdx is the position in whichever list was shown,
        /// not always in dropList.
        /// </summary>
        public void OnUseClick()
        {
            OnSelectValue?.Invoke(selectText, selectIdx);
        }
    }
}
