/*
 * Represents a hex-grid cell in cube coordinates X, Z, Y, with Y normally kept at -X-Z. It also
 * carries an "X,Z,Y" text key and can produce a packed integer form. Neighbour lookups take an
 * entry from a static table of six unit offsets, optionally scale it, and add it to this cell,
 * returning the new cell or its key. Add, Subtract and Multiply build new cells, and Length and
 * Distance count steps between cells. HexToPixel, PixelToHex and HexRound convert between cells
 * and 2D positions using an orientation's forward and inverse 2x2 matrices.
 */
using System;
using UnityEngine;

/// <summary>
/// 六边形工具类
/// </summary>
/// <remarks>
/// Hex类是用来计算六边形之间的距离，
/// 角度大小，六边形相邻坐标，往那个方向的六边形坐标的对象，
/// </remarks>
/// 
namespace Fenratro.Hexagon
{
    [Serializable]
    public class HexCoord
    {
        /// <summary>
        /// Every constructor except the string one sets Y to -X-Z, so X+Y+Z stays zero and Y
        /// follows from the other two.
        /// </summary>
        public int X, Z, Y;
        /// <summary>
        /// Formatted as "X,Z,Y", with Z before Y, which is the order the string constructor parses
        /// back; X=2, Z=-3 gives "2,-3,1".
        /// </summary>
        public string Key;

        /// <summary>
        /// Packs each component into its own decimal field, led by 1 when negative and 2 otherwise.
        /// For X=2, Y=1, Z=-3 this is 202000000 + 201000 + 103 = 202201103. Results stay distinct
        /// only while each component lies between -99 and 99.
        /// </summary>
        public int Number
        {
            get
            {
                int absX = Mathf.Abs(X) * 1000000;
                int absY = Mathf.Abs(Y) * 1000;
                int absZ = Mathf.Abs(Z);

                int number_X = X < 0 ? 100000000 + absX : 200000000 + absX;
                int number_Y = Y < 0 ? 100000 + absY : 200000 + absY;
                int number_Z = Z < 0 ? 100 + absZ : 200 + absZ;
                return number_X + number_Y + number_Z;
            }
        }

        public HexCoord(int x_, int z_, int y_)
        {
            // y_ only feeds this sum check: a bad sum is logged and construction carries on, and Y
            // is still recomputed from x_ and z_ below.
            if (x_ + y_ + z_ != 0)
            {
                Debug.LogError("error");
            }
            X = x_;
            Z = z_;
            Y = -x_ - z_;
            Key = string.Format("{0},{1},{2}", X, Z, Y);
        }

        public HexCoord(int x_, int z_)
        {
            X = x_;
            Z = z_;
            Y = -x_ - z_;
            Key = string.Format("{0},{1},{2}", X, Z, Y);
        }
        /// <summary>
        /// 输入二维的坐标，转换成三维坐标，此函数用来处理读取的三维坐标
        /// </summary>
        /// <param name="v2"></param>

        public HexCoord(Vector2 v2)
        {
            // The casts truncate toward zero, so (2.7, -1.5) becomes X=2, Z=-1, Y=-1.
            X = (int)v2.x;
            Z = (int)v2.y;
            Y = -(int)v2.x - (int)v2.y;
            Key = string.Format("{0},{1},{2}", X, Z, Y);
        }

        public HexCoord(string key)
        {
            // Expects the "X,Z,Y" layout of Key. int.Parse throws on non-numeric parts, and fewer
            // than three parts throws an index error. Y is taken as written, with no -X-Z check.
            string[] parts = key.Split(',');
            X = int.Parse(parts[0]);
            Z = int.Parse(parts[1]);
            Y = int.Parse(parts[2]);
            Key = key;
        }

        public string GetKey()
        {
            return Key;
        }

        #region 方向，邻居判断
        /// <summary>
        /// The table is indexed by the direction enum's integer value. Its entries are shared
        /// instances with public fields, and Direction(HexDirtion) returns them directly rather
        /// than as copies, so changing one changes every later neighbour lookup.
        /// </summary>
        private static readonly HexCoord[] _directions =
        {
        new HexCoord(1,0,-1), new HexCoord(0,1,-1), new HexCoord(-1,1,0),
        new HexCoord(-1,0,1), new HexCoord(0,-1,1), new HexCoord(1,-1,0)
    };

        /// <summary>
        /// 判断目标坐标与自己的相对方向
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public HexDirtion Direction(HexCoord target)
        {
            // The first matching sign pattern wins, so off-axis offsets snap to one of the six
            // directions and a zero offset falls through to down. An offset of X=1, Z=0, Y=-1
            // passes the first test and returns down.
            HexCoord offset = Subtract(target, this);
            if (offset.X > 0 && offset.Y < 0) return HexDirtion.down;//x + y = 0
            else if (offset.Z > 0 && offset.Y < 0) return HexDirtion.down_right;// y + z = 0  
            else if (offset.X < 0 && offset.Z > 0) return HexDirtion.up_right;// x + z = 0           
            else if (offset.X < 0 && offset.Y > 0) return HexDirtion.up;// x + y = 0           
            else if (offset.Z < 0 && offset.Y > 0) return HexDirtion.up_left;// y + z = 0           
            else if (offset.X > 0 && offset.Z < 0) return HexDirtion.down_left;// x + z = 0
            else return HexDirtion.down;
        }

        /// <summary>
        /// 以当前类，获取目标方向目标坐标
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public HexCoord Direction(HexDirtion direction)
        {
            return _directions[(int)direction];
        }

        /// <summary>
        /// 以当前坐标方向的坐标
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public HexCoord NeighborCoord(HexDirtion direction)
        {
            return Add(this, Direction(direction));
        }

        /// <summary>
        /// 返回邻居的key值
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public string NeighborKey(HexDirtion direction)
        {
            return Add(this, Direction(direction)).GetKey();
        }

        public string NeighborKey(HexDirtion direction, int dis)
        {
            var temp = Direction(direction);
            // Scales the unit offset by dis before adding it. From 0,0,0 with the first table
            // entry and dis 3 the key is "3,0,-3"; dis 0 gives this cell's own key.
            temp = Multiply(temp, dis);
            temp = Add(this, temp);
            return temp.GetKey();
        }

        public static bool HexContain(HexCoord a_, HexCoord b_)
        {
            if (a_ == null) return false;
            else if (b_ == null) return false;
            else if (a_.X == b_.X && a_.Y == b_.Y && a_.Z == b_.Z) return true;
            else return false;
        }

        #endregion

        #region 六边形直角坐标算法
        public static HexCoord Add(HexCoord a_, HexCoord b_)
        {
            return new HexCoord(a_.X + b_.X, a_.Z + b_.Z, a_.Y + b_.Y);
        }

        public static HexCoord Subtract(HexCoord a_, HexCoord b_)
        {
            return new HexCoord(a_.X - b_.X, a_.Z - b_.Z, a_.Y - b_.Y);
        }

        public static HexCoord Multiply(HexCoord a_, int k_)
        {
            return new HexCoord(a_.X * k_, a_.Z * k_, a_.Y * k_);
        }

        /// <summary>
        /// 返回到原点的距离
        /// </summary>
        /// <param name="h_"></param>
        /// <returns></returns>
        public static int Length(HexCoord h_)
        {
            // Because X+Y+Z=0, half the sum of the absolute components is the step count; for X=2,
            // Y=1, Z=-3 that is 6 / 2 = 3.
            return ((Mathf.Abs(h_.X) + Mathf.Abs(h_.Y) + Mathf.Abs(h_.Z)) / 2);
        }
        /// <summary>
        /// 计算两个六边形之间的距离
        /// </summary>
        /// <param name="a_"></param>
        /// <param name="b_"></param>
        /// <returns></returns>
        public static int Distance(HexCoord a_, HexCoord b_)
        {
            return Length(Subtract(a_, b_));
        }
        #endregion

        #region 六边形矩阵变换算法
        public static float HexAngle(HexOrientation orientation_)//返回矩阵oritation角度大小，用来计算distance之类的。
        {
            return orientation_.hexangle;
        }
        /// <summary>
        /// 从hex坐标返回pix坐标
        /// </summary>
        /// <param name="h_">源坐标</param>
        /// <param name="origin_">坐标偏移点</param>
        /// <param name="orientation_">计算矩阵</param>
        /// <param name="hexsize_">六边形大小</param>
        /// <returns></returns>
        public static Vector2 HexToPixel(HexCoord h_, Vector2 origin_, HexOrientation orientation_, float hexsize_)
        {
            // Only X and Z enter the matrix, since Y is implied; the result is then scaled by
            // hexsize_ and shifted by origin_.
            float x = (orientation_.f0 * h_.X + orientation_.f1 * h_.Z) * hexsize_;
            float y = (orientation_.f2 * h_.X + orientation_.f3 * h_.Z) * hexsize_;
            return new Vector2(x + origin_.x, y + origin_.y);
        }
        /// <summary>
        /// 将像素位置转换到六边形坐标得出来的数是个float型，必须转换成对应的Hex坐标
        /// </summary>
        /// <param name="p_"></param>
        /// <param name="origin_"></param>
        /// <param name="orientation_"></param>
        /// <param name="hexsize_"></param>
        /// <returns></returns>
        public static HexCoord PixelToHex(Vector2 p_, Vector2 origin_, HexOrientation orientation_, float hexsize_)
        {
            // Removes the origin shift and the size scaling; the inverse matrix b0..b3 then gives
            // fractional q and r, which become X and Z.
            Vector2 scaled = new Vector2((p_.x - origin_.x) / hexsize_, (p_.y - origin_.y) / hexsize_);
            float q = orientation_.b0 * scaled.x + orientation_.b1 * scaled.y;
            float r = orientation_.b2 * scaled.x + orientation_.b3 * scaled.y;
            // q, r, s 之间的关系 q + r + s = 0 所以s = -q - r;
            return HexRound(q, r, -q - r);
        }

        public static HexCoord HexRound(float q_, float r_, float s_)
        {
            // Mathf.Round sends exact halves to the even integer, so 0.5 becomes 0 and 1.5 becomes
            // 2.
            int rq = (int)Mathf.Round(q_);
            int rr = (int)Mathf.Round(r_);
            int rs = (int)Mathf.Round(s_);

            float q_diff = Mathf.Abs(rq - q_);
            float r_diff = Mathf.Abs(rr - r_);
            float s_diff = Mathf.Abs(rs - s_);

            // Rounding each part on its own can break q+r+s=0, so the part that moved most is
            // rebuilt from the other two. For q=0.4, r=0.4, s=-0.8 the rounded values 0,0,-1 have
            // diffs 0.4, 0.4, 0.2. The tie skips this branch, so r becomes 1, giving 0,1,-1.
            if (q_diff > r_diff && q_diff > s_diff)
            {
                rq = -rr - rs;
            }
            else if (r_diff > s_diff)
            {
                rr = -rq - rs;
            }
            else
            {
                rs = -rq - rr;
            }

            return new HexCoord(rq, rr, rs);
        }

        public static float Rotations(int dir, HexOrientation orientation_)
        {
            // Each direction step turns 60 degrees back from the start angle: a start of 30 with
            // dir 2 gives -90.
            return orientation_.start_angle - 60f * dir;
        }
        #endregion
    }

}
