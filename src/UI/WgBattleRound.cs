/*
 * Battle banner that shows the current round number and the win and lose conditions; both update
 * methods show the widget before they write text.
 */
using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WgBattleRound : UIWidget
    {
        [SerializeField]
        Text text_current;

        [SerializeField]
        Text text_win_lose;

        /// <summary>
        /// String table ids for the headings placed above the win hint and the lose hint.
        /// </summary>
        private const string wintitle = "SecondaryInterface2010";
        private const string losetitle = "SecondaryInterface2011";

        public void UpdateRound(int round)
        {
            Show();
            text_current.text = round.ToString();
        }

        /// <summary>
        /// 更新勝負提示
        /// </summary>
        /// <param name="wintip"></param>
        /// <param name="losetip"></param>
        public void UpdateCondition(string wintip,string losetip)
        {
            Show();
            // Example: with both hints given, the text reads win heading, win hint, lose heading,
            // lose hint, each on its own line. An empty hint drops its heading as well, and with
            // no win hint the text starts with a newline.
            string text = string.Empty;
            if (!wintip.IsNullOrEmpty())
            {
                string win = Data.Get<StringTable>(wintitle).Text;
                wintip = wintip.ParseName();
                text += win + "\n" + wintip;
            }

            if (!losetip.IsNullOrEmpty())
            {
                string lose = Data.Get<StringTable>(losetitle).Text;
                losetip = losetip.ParseName();
                text += "\n" + lose +"\n"+ losetip;
            }

            text_win_lose.text = text;
        }
    }
}
