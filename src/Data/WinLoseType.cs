/*
 * Battle outcome, with None = 0 beside Win and Lose.
 */
namespace Fenratro.Data
{
	public enum WinLoseType
	{
		None = 0,
		Win = 1,
		Lose = 2
	}
}
