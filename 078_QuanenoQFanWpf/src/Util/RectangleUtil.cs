/*
 * Maps a grid of LED rows and resolution columns to rectangles on a flat canvas, and maps canvas
 * points back to cells. Columns run left to right by resolution index. Rows are flipped so that
 * LED 0 is the bottom row. Every cell shares one CellSize. CellSize, LedCount and Resolution must
 * all be set before any method is called.
 */
using System.Collections.Generic;
using System.Windows;
using Quaneno.QFan.Wpf.Core;

namespace Quaneno.QFan.Wpf.Util
{
    /// <summary>
    /// 几何矩形帮助类
    /// </summary>
    class RectangleUtil
    {
        /// <summary>
        /// Resolution
        /// </summary>
        public int Resolution { get; set; }
        /// <summary>
        /// LedCount
        /// </summary>
        public int LedCount { get; set; }

        public Size CellSize { get; set; }

        /// <summary>
        /// 坐标是否有效
        /// </summary>
        /// <param name="coo">坐标</param>
        /// <returns>有效</returns>
        public bool ValidCoordinate(CoordinateBase coo)
        {
            // Both indices are zero-based, and both upper bounds are exclusive.
            return coo.LED >= 0 && coo.LED < LedCount && coo.Resolution >= 0 && coo.Resolution < Resolution;
        }
        /// <summary>
        /// 获取矩形位置
        /// </summary>
        public Rect GetRect(int led, int resolution)
        {
            return new Rect(GetPoint(led, resolution), CellSize);
        }
        /// <summary>
        /// 获取起始顶点位置
        /// </summary>
        public Point GetPoint(int led, int resolution)
        {
            double x = resolution * CellSize.Width;
            // The row is inverted. With LedCount 8 and 10×10 cells, LED 0 at resolution 2 starts
            // at (20, 70), and LED 7 starts at y 0.
            double y = (LedCount - led - 1) * CellSize.Height;

            return new Point(x, y);
        }
        /// <summary>
        /// 获取矩阵字典
        /// </summary>
        public Dictionary<CoordinateBase, Rect> GetRectangleDictionary()
        {
            // Holds one entry per cell, LedCount × Resolution in total.
            var dic = new Dictionary<CoordinateBase, Rect>();
            for (int led = 0; led < LedCount; led++)
            {
                for (int res = 0; res < Resolution; res++)
                {
                    var coo = new CoordinateBase
                    {
                        LED = led,
                        Resolution = res
                    };
                    dic[coo] = GetRect(led, res);
                }
            }
            return dic;
        }
        /// <summary>
        /// 按位获取坐标
        /// </summary>
        /// <param name="x">坐标x</param>
        /// <param name="y">坐标y</param>
        public Coordinate GetCoordinate(double x,double y)
        {
            // This is the inverse of GetPoint, and the casts truncate. With the sizes above, (25,
            // 75) gives resolution 2 and row 7, so LED = 8 - 1 - 7 = 0. No range check is made, so
            // points beyond the grid come back with indices outside it.
            int resolution = (int)(x / CellSize.Width);
            int led = (int)(y / CellSize.Height);
            led = LedCount -1- led;
            return new Coordinate
            {
                LED = led,
                Resolution = resolution
            };
        }
    }
}
