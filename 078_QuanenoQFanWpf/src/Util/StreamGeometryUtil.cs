/*
 * Builds WPF shapes for a circular LED display. Each cell is addressed by an LED ring index and an
 * angular slot. It becomes a closed four-corner polygon between an inner and an outer radius
 * around Center. The radius, width, spacing and angle properties must be set before any shape is
 * requested. GetGeometryDictionary precomputes one frozen shape per cell, LedCount × Resolution in
 * all.
 */
using Quaneno.QFan.Wpf.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Util
{
    /// <summary>
    /// 几何图形帮助类
    /// </summary>
    class StreamGeometryUtil
    {
        public int Resolution { get; set; }
        public int LedCount { get; set; }
        /// <summary>
        /// 外部半径
        /// </summary>
        public double OutRadius { get; set; } = -1;
        /// <summary>
        /// 内部半径
        /// </summary>
        public double InRadius { get; set; } = -1;
        /// <summary>
        /// 条宽
        /// </summary>
        public double LedWidth { get; set; } = -1;
        /// <summary>
        /// 间距
        /// </summary>
        public double Spacing { get; set; } = -1;
        /// <summary>
        /// 起始角度
        /// </summary>
        public double StartAngle { get; set; }
        /// <summary>
        /// 中心位置
        /// </summary>
        public Point Center { get; set; }
        /// <summary>
        /// 按顶点创建图形
        /// </summary>
        /// <param name="points">顶点集合</param>
        public StreamGeometry GetStreamGeometry(params Point[] points)
        {
            var geometry = new StreamGeometry();
            using (var civ = geometry.Open())
            {
                // At least one point is needed. The first point starts a filled, closed figure,
                // and the rest are joined by straight segments. Closing the figure links the last
                // point back to the first.
                civ.BeginFigure(points[0], true, true);
                civ.PolyLineTo(points.Skip(1).ToArray(), true, true);
            }
            // Freezing makes the geometry immutable, so one instance can be shared by many
            // elements and read from other threads.
            geometry.Freeze();
            return geometry;
        }
        public StreamGeometry GetStreamGeometry(CoordinateBase coo)
        {
            return GetStreamGeometry(coo.LED, coo.Resolution);
        }
        /// <summary>
        /// 按坐标获取图形
        /// </summary>
        public StreamGeometry GetStreamGeometry(int led, int resolution)
        {
            // Each LED ring sits LedWidth + Spacing further out than the one before. For example,
            // InRadius 10, LedWidth 5, Spacing 1 and led 2 give an inner radius of 22 and an outer
            // radius of 27. The outer edge is then capped at OutRadius.
            double incr = this.InRadius + led * (LedWidth + Spacing);
            double otcr = incr + LedWidth;
            if (otcr > this.OutRadius)
            {
                otcr = this.OutRadius;
            }
            //单个角度
            double si = (resolution * 360.0 / Resolution + StartAngle) * Math.PI / 180;
            double so = ((resolution + 1) * 360.0 / Resolution + StartAngle) * Math.PI / 180;

            double cos_si = Math.Cos(si);
            double sin_si = Math.Sin(si);

            var cos_so = Math.Cos(so);
            var sin_so = Math.Sin(so);

            //顶点坐标
            Point p1 = new Point(incr * cos_si + Center.X, incr * sin_si + Center.Y);
            Point p2 = new Point(incr * cos_so + Center.X, incr * sin_so + Center.Y);
            Point p3 = new Point(otcr * cos_so + Center.X, otcr * sin_so + Center.Y);
            Point p4 = new Point(otcr * cos_si + Center.X, otcr * sin_si + Center.Y);

            return GetStreamGeometry(p1, p2, p3, p4);
        }
        /// <summary>
        /// 获取图形字典(只要存储一次即可)
        /// </summary>
        public Dictionary<CoordinateBase,StreamGeometry> GetGeometryDictionary()
        {
            var dic = new Dictionary<CoordinateBase, StreamGeometry>();
            for (int led = 0; led < LedCount; led++)
            {
                for (int res = 0; res < Resolution; res++)
                {
                    var coo = new CoordinateBase
                    {
                        LED = led,
                        Resolution = res
                    };
                    dic[coo] = GetStreamGeometry(coo);
                }
            }
            return dic;
        }
    }
}
