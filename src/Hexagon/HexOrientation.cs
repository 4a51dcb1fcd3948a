/*
 * The matrices of a hexagon layout: f0..f3 turn hex coordinates into pixels, b0..b3 (the inverse)
 * pixels into hex coordinates. hexangle is the y rotation of the cell prefab for the layout;
 * start_angle the y rotation that faces direction 0 (each next direction turns 60 degrees less).
 */

namespace Fenratro.Hexagon
{
    public class HexOrientation
    {
        public readonly float f0, f1, f2, f3;
        public readonly float b0, b1, b2, b3;
        public readonly float start_angle;
        public readonly float hexangle;

        public HexOrientation(float f0_, float f1_, float f2_, float f3_, float b0_, float b1_, float b2_, float b3_, float start_angle_, float hexangle_)
        {
            f0 = f0_; f1 = f1_; f2 = f2_; f3 = f3_;
            b0 = b0_; b1 = b1_; b2 = b2_; b3 = b3_;
            start_angle = start_angle_;
            hexangle = hexangle_;
        }

        static readonly float sqrt3 = System.MathF.Sqrt(3f);

        /// <summary>
        /// 尖頂佈局: 鄰格方向 0 在 +x
        /// </summary>
        public static readonly HexOrientation layout_pointy = new HexOrientation(sqrt3, sqrt3 / 2f, 0f, 3f / 2f, sqrt3 / 3f, -1f / 3f, 0f, 2f / 3f, 90f, 0f);

        /// <summary>
        /// 平頂佈局: 鄰格方向 0 在 +x 轉 30 度
        /// </summary>
        public static readonly HexOrientation layout_flat = new HexOrientation(3f / 2f, 0f, sqrt3 / 2f, sqrt3, 2f / 3f, 0f, -1f / 3f, sqrt3 / 3f, 60f, 30f);
    }
}
