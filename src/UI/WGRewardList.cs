/*
 * Fills a fixed set of reward slots from a battle drop list. The money entry uses category 0's
 * icon and the money name, and other ids are looked up as Props.
 */
using System.Collections.Generic;
using UnityEngine;

using Fenratro.Data;

namespace Fenratro.UI
{
    public class WGRewardList : UIWidget
    {
        private const int baseWidth = 100;

        private const string money = "Money";

        public List<WGProps> PropsList;

        public void SetReward(List<BattleDropProp> list)
        {
            // Slot i shows drop i. Slots past the end of the list, or every slot when the list is
            // null, are hidden. Drops beyond the slot count are not shown.
            for(int i = 0; i < PropsList.Count; i ++)
            {
                WGProps wGProps = PropsList[i];
                if (list == null || i >= list.Count)
                {
                    wGProps.gameObject.SetActive(false);
                    continue;
                }

                var drop = list[i];
                if(drop.Id == money)
                {
                    Sprite icon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, 0));
                    // The shown money amount is twice the drop value, so an Amount of 50 is
                    // displayed as "100".
                    string Amount = (drop.Amount * 2).ToString();
                    string Name = Data.Get<StringTable>("NurturanceProperty_Money").Text;
                    wGProps.SetProps(icon, Amount, Name);
                }
                else
                {
                    // An id with no Props row hides its slot. Later slots keep their positions and
                    // are not moved up to fill the gap.
                    Props props = Data.Get<Props>(drop.Id);
                    if (props != null)
                    {
                        Sprite icon = Resource.Load<Sprite>(string.Format(GameConfig.PropsCategoryPath, (int)props.PropsCategory));
                        string Amount = drop.Amount.ToString();
                        string Name = props.Name;
                        wGProps.SetProps(icon, Amount, Name);
                    }
                    else
                    {
                        wGProps.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
