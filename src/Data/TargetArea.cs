using System.ComponentModel;

namespace Fenratro.Data
{
    public enum TargetArea
    {
        /// <summary>
        ///     直線(單體無貫穿)
        /// </summary>
        [DisplayName("直線(單體無貫穿)")] Line = 0,
        /// <summary>
        ///     扇型(群體)
        /// </summary>
        [DisplayName("扇型(群體)")] Fan = 1,
        /// <summary>
        ///     環狀
        /// </summary>
        [DisplayName("環狀")] Ring = 2,
        /// <summary>
        ///     環狀(群體)
        /// </summary>
        [DisplayName("環狀(群體)")] RingGroup = 3,
        /// <summary>
        ///     直線(群體有貫穿)
        /// </summary>
        [DisplayName("直線(群體有貫穿)")] LineGroup = 4,
        /// <summary>
        ///     直線(衝鋒)
        /// </summary>
        [DisplayName("直線(衝鋒)")] LineCharge = 5
    }
}
