/*
 * Data carrier holding the description text that WGIntroduction displays.
 */
namespace Fenratro.UI
{
	public class IntroductionInfo
	{
	    public string Description;
	}
}
