/*
 * Props details plus an equipment level, held count and blacksmith dialog line.
 */
namespace Fenratro.UI
{
    public class EquipIntroductionInfo : PropsIntroductionInfo
    {
        public int Level;
        public string HoldCount;
        public string BlacksmithDialog;
    }
}
