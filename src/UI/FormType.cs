/*
 * The forms of the home menu's tabs, by their index in UIFormTab.OpenForm.
 */
namespace Fenratro.UI
{
    public enum FormType
    {
        Home = 0
    }
}
