/*
 * Shows a friendship rank as a colour on Icon and as a text entry looked up from StringTable.
 */
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGFriendRank : UIWidget
    {
        public System.Collections.Generic.List<Color> FriendColor;

        public WGImage Icon;
        public WGText Display;

        private string[] Rank = new string[]
        {
            "SecondaryInterface1901",
            "SecondaryInterface1902",
            "SecondaryInterface1903",
            "SecondaryInterface1904",
            "SecondaryInterface1905",
            "SecondaryInterface1906",
            "SecondaryInterface1907"
        };

        public void SetFriendRank(int rank)
        {
            // Ranks below 1 are raised to 1. Rank n reads index n-1 of both FriendColor and Rank,
            // so rank 3 uses the third colour and the third key. The rank must not exceed 7 or the
            // number of colours.
            if (rank < 1) rank = 1;
            if (Icon != null)
            {
                Icon.Color = FriendColor[rank - 1];
            }

            if(Display != null)
            {
                Display.Text = Data.Get<StringTable>(Rank[rank - 1]).Text;
            }
        }
    }
}
