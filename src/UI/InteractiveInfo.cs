/*
 * Pairs a ClickType with remark text for the view.
 */
using Fenratro.Data;

namespace Fenratro.UI
{
    public class InteractiveInfo
    {
        public ClickType ClickType;
        public string Remarks;
    }
}
