/*
 * Dialog line kinds with DisplayName labels. Numbering skips 2, so the four options take values 3
 * to 6.
 */
using System.ComponentModel;
namespace Fenratro.Data
{
	public enum MessageType
	{
		[DisplayName("對話")]
		Dialog = 0,
		[DisplayName("旁白")]
		Aside = 1,
		
		[DisplayName("選項1")]
		OptionOne = 3,
		[DisplayName("選項2")]
		OptionTwo = 4,
		[DisplayName("選項3")]
		OptionThree = 5,
		[DisplayName("選項4")]
		OptionFour = 6,
	}
}
