// Stand-in for Unity's LayoutUtility (Unity UI): preferred size of a UI element (its Text's, else its rect's).
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            var text = rect.GetComponent<Text>();
            return text != null ? text.preferredWidth : rect.rect.width;
        }

    }
}
