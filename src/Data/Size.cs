namespace Fenratro.Data
{
    /// <summary>
    ///     體型
    ///     S：小型(玲龍)
    ///     M：中型(佳儒)
    ///     L：大型(堅挺)
    ///     Free：特大型(綜合)
    ///     X：大型(結實)
    /// </summary>
    public enum Size
	{
		S, M, L, Free, X
	}
}
