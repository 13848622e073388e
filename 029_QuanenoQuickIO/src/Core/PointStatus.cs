using System.Windows;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 錨點狀態
    /// </summary>
    internal class PointStatus
    {
        /// <summary>
        /// 錨點狀態建構
        /// </summary>
        /// <param name="point">錨點</param>
        /// <param name="polylinePoint">是否為折線錨點</param>
        internal PointStatus(Point point, bool polylinePoint = true)
        {
            // PolylinePoint defaults to true when the caller does not pass it. Level is not set
            // here, so it stays 0 until assigned.
            Point = point;
            PolylinePoint = polylinePoint;
        }

        /// <summary>
        /// 錨點
        /// </summary>
        internal Point Point
        {
            get;
            set;
        }

        /// <summary>
        /// 是否為折線錨點
        /// </summary>
        internal bool PolylinePoint
        {
            get;
            set;
        }

        /// <summary>
        /// 階層
        /// </summary>
        internal byte Level
        {
            get;
            set;
        }

    }

}
