/*
 * The emotion bar of the nurturance screen: a WGValueRunBar of its own type, so the screen can hold
 * it apart from the bars of the other values.
 */
namespace Fenratro.UI
{
    public class WGEmotionRunBar : WGValueRunBar
    {
    }
}
