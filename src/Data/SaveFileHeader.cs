namespace Fenratro.Data
{
    static class SaveFileHeader
    {
        internal const int HeaderSize = 17;
        /// <summary>
        /// 武俠學園 版本 
        /// </summary>
        internal const string WUXIASCHOOL_B_1_0 = "WUXIASCHOOL_B_1_0"; //length = 17

    }
}
