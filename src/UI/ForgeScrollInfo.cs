/*
 * A ScrollInfo that also carries an IsNew flag.
 */
namespace Fenratro.UI
{
    public class ForgeScrollInfo : ScrollInfo
    {
        public bool IsNew;
    }
}
