/*
 * Floating battle number: a copy is made for each hit, SetBillBoard writes the number in the colour
 * set for its message type, and Show shows it for lifeTime seconds, after which the copy destroys
 * itself.
 */
using System.Collections.Generic;
using Fenratro.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGNumberborard : UIWidget
    {
        [SerializeField] private Text number;
        [SerializeField] private float lifeTime = 1f;
        [SerializeField] private List<MessageType> types = new List<MessageType>();
        [SerializeField] private List<Color> colors = new List<Color>();

        private Text Label
        {
            get
            {
                if (number == null) number = GetComponentInChildren<Text>(true);
                return number;
            }
        }

        public void SetBillBoard(MessageType type, int number)
        {
            Label.text = number.ToString();
            int index = types.IndexOf(type);
            if (index >= 0 && index < colors.Count)
                Label.color = colors[index];
        }

        public override void Show()
        {
            base.Show();
            Destroy(gameObject, lifeTime);
        }
    }
}
