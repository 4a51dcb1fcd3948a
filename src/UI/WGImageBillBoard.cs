/*
 * Shows a sprite at its own pixel size and activates the billboard; ResetBillboard only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI {

    public class WGImageBillBoard : UIWidget {

        public Image Image;

        public void SetBillBoard(Sprite sprite) {
            Image.sprite = sprite;
            // The image is sized to the sprite's texture rect, so it displays at 1:1 pixel size.
            Image.rectTransform.sizeDelta = new Vector2(sprite.textureRect.width, sprite.textureRect.height);
            this.gameObject.SetActive(true);
        }

        public void ResetBillboard() { 
            this.gameObject.SetActive(false);
        }
    }
}
