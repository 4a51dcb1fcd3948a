/*
 * One entry of the save/load list, drawn from a SaveLoadScrollInfo passed as the first argument of
 * UpdateWidget. A null argument array hides the entry. Otherwise hasdata chooses between the
 * button and the notice. Each text field shows only when its string is non-empty and the
 * screenshot only when a sprite is given, and the entry is then shown.
 */
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGSaveLoadScrollBtn : WGTabBtn, IScrollItme
    {
        #region MyRegion



        [SerializeField]
        private WGText number;

        [SerializeField]
        private WGImage screenshot;

        [SerializeField]
        private WGText name;

        [SerializeField]
        private WGText title;

        [SerializeField]
        private WGText year;

        [SerializeField]
        private WGText month;

        [SerializeField]
        private WGText season;

        [SerializeField]
        private WGText daynight;

        [SerializeField]
        private WGText savedate;

        [SerializeField]
        private WGText savetime;

        [SerializeField]
        private WGText totalhour;

        [SerializeField]
        private WGText totalminute;

        [SerializeField]
        private GameObject Btn;

        [SerializeField]
        private GameObject Notice;
        #endregion



        public void UpdateWidget(params object[] obj)
        {
            if (obj != null)
            {

                // Only the first argument is read, as a SaveLoadScrollInfo.
                SaveLoadScrollInfo _info = obj[0] as SaveLoadScrollInfo;
                // An entry with data shows the button and hides the notice; an empty slot does the
                // reverse.
                if (_info.hasdata)
                {
                    Btn.SetActive(true);
                    Notice.SetActive(false);
                }
                else
                {
                    Btn.SetActive(false);
                    Notice.SetActive(true);
                }


                //number
                SetObj(number, _info.number);

                //Screenshot
                if (_info.screenshot == null)
                {
                    screenshot.gameObject.SetActive(false);
                }
                else
                {
                    screenshot.gameObject.SetActive(true);
                    screenshot.Sprite = _info.screenshot;
                }


                SetObj(name, _info.name);

                SetObj(title, _info.title);

                SetObj(year, _info.year);

                SetObj(month, _info.month);

                SetObj(season, _info.season);

                //DayNight
                SetObj(daynight, _info.daynight);

                SetObj(savedate, _info.savedate);

                SetObj(savetime, _info.savetime);

                SetObj(totalhour, _info.totalhour);

                SetObj(totalminute, _info.totalminute);


                Show();
            }
            else
            {
                Hide();
            }
        }
        /// <summary>
        /// Hides the text object for a null or empty value, so an unset field leaves no blank label
        /// behind.
        /// </summary>
        private void SetObj(WGText text, string value)
        {
            if (value.IsNullOrEmpty())
            {
                text.gameObject.SetActive(false);
            }
            else
            {
                text.gameObject.SetActive(true);
                text.Text = value;
            }

        }
    }

    /// <summary>
    /// Display data for one save slot, with all time values given as ready strings. hasdata
    /// defaults to false, so a new info draws an empty slot.
    /// </summary>
    public class SaveLoadScrollInfo
    {
        public string number;

        public Sprite screenshot;

        public string name;

        public string title;

        public string year;

        public string month;

        public string season;

        public string daynight;

        public string savedate;

        public string savetime;

        public string totalhour;

        public string totalminute;

        //是否有資料.
        public bool hasdata = false;
    }
}
