/*
 * Shows a friend's portrait, relationship level and experience bar. The level icon is tinted with
 * a fixed colour for each level from 1 to 7.
 */
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI{
    public class WGNurturanceFriend : UIWidget
    {
        public Image Head;

        [SerializeField]
        public Image LevelIcon; 

        [SerializeField]
        public Slider Exp;

        public void SetFriend(Sprite head, float expValue, int level)
        {
            Head.sprite = head;

            Color levelColor;

            // Each level from 1 to 7 has its own tint; any other value, including 0 or negative
            // levels, gives white.
            switch (level)
            {
                case 1:

                    levelColor = new Color(0.3137255f, 0.65882355f, 0.8117647f);
                    break;
                case 2:
                    levelColor = new Color(0.3137255f, 0.65882355f, 0.50980395f);
                    break;
                case 3:
                    levelColor = new Color(0.5568628f, 0.7176471f, 0.3137255f);
                    break; 
                case 4:
                    levelColor = new Color(0.9529412f, 0.85882354f, 0.35686275f);
                    break;
                case 5:
                    levelColor = new Color(0.9607843f, 0.7019608f, 0.63529414f);
                    break;
                case 6:
                    levelColor = new Color(0.9254902f, 0.53333336f, 0.4f);
                    break;
                case 7:
                    levelColor = new Color(0.8392157f, 0.2509804f, 0.39215687f);
                    break;
                default:
                    levelColor = new Color(1f,1f,1f) ;
                    break;
            }

            LevelIcon.color = levelColor;

            // The value is passed straight to the Slider, which clamps it to its own min and max.
            this.Exp.value = expValue;
        }
    }
}
