/*
 * Renders a non-negative integer as a row of digit sprites. It reuses a pool of Image children,
 * adds more when the number has more digits than the pool holds, and hides any pool entries it
 * does not need.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.FSM;

namespace Fenratro.UI
{
    public class WGNumberBillboard : UIWidget
    {
        /// <summary>
        /// The first placeholder takes the NumberType name. The second takes one digit, padded to
        /// two places, so 5 becomes "05".
        /// </summary>
        private const string battleNumberPath = "Image/UI/UIUtility/Number/UI_battlenumbers_{0}_{1:00}.png";

        /// <summary>
        /// A pool of digit images that grows as needed and is never shrunk. Entries past the
        /// current length stay hidden.
        /// </summary>
        List<Image> numbers = new List<Image>();
        public GameObject numberRender;

        public void SetBillBoard(NumberType type, int number)
        {
            if (number < 0)
            {
                Debug.LogError("Can not submit negative numbers! yet!");
                return;
            }

            // Every pooled image is hidden first, so a shorter number leaves no digits from the
            // previous one.
            for (int i = 0; i < numbers.Count; i++)
                numbers[i].gameObject.SetActive(false);

            //拿每個位數
            int length = number.ToString().Length;
            string numberText = number.ToString();
            int[] digits = new int[length];
            // Digits are taken from the decimal string, most significant first. For example, 305
            // gives [3, 0, 5].
            for (int i = 0; i < length; i++)
            {
                digits[i] = numberText[i] - '0';
            }

            for (int i = 0; i < length; i++)
            {
                // The pool grows by one per pass until it holds length images. For example, with 1
                // pooled image and a 3-digit number, two are added.
                if (length > numbers.Count)
                {
                    GameObject obj = Instantiate(numberRender, transform.position, Quaternion.identity);
                    obj.transform.SetParent(transform, false);
                    obj.transform.localPosition = Vector3.zero;
                    numbers.Add(obj.GetComponent<Image>());
                }
            }

            // number傳入 Sprite
            for (int i = 0; i < length; i++)
            {
                string path = string.Format(battleNumberPath, type.ToString(), digits[i]);
                Sprite s = Game.Resource.Load<Sprite>(path);
                numbers[i].sprite = s;
                numbers[i].gameObject.SetActive(true);
            }

            gameObject.SetActive(true);
        }
        public void ResetBillboard()
        {
            gameObject.SetActive(false);
        }
    }
}
