/*
 * Shows a description text; UpdateWidget needs non-null info, since it reads Description without a
 * check.
 */
namespace Fenratro.UI
{
    public class WGIntroduction : UIWidget
    {
        [UnityEngine.SerializeField] private WGText description;

        public void UpdateWidget(IntroductionInfo introductionInfo)
        {
            description.Text = introductionInfo.Description;
            Show();
        }
    }
}
