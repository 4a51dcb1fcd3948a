/*
 * Icon, condition text and description shown for one book.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class BookIntroductionInfo
    {
        public Sprite Icon;
        public string ConditionDescription;
        public string Description;
    }
}
