/*
 * Shows floating text: SetBillBoard writes the text and activates the object, and target is only
 * stored here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGJumpBlood : UIWidget
    {
        public Text text;
        public Transform target;

        public void SetBillBoard(string text)
        {
            this.text.text = text;
            gameObject.SetActive(true);
        }
    }
}
