/*
 * Builds a five-point flag-shaped marker outline at a horizontal position and hit-tests points
 * against its bounding box.
 */
using System.Drawing;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    class Polygon
    {
        int position;
        /// <summary>
        /// 获取多边形的边
        /// </summary>
        public Point[] Points { get;private set; }
        /// <summary>
        /// 构造一个多边形
        /// </summary>
        /// <param name="position">多边形的x轴位置</param>
        public Polygon(int position)
        {
            this.position = position;
            Points = new Point[5];
            this.SetPoints(position);
        }

        /// <summary>
        /// The tip points down at y 16 and the body spans x from position-4 to position+5 and y
        /// from 1 to 11. For position 100 the points are (100,16), (105,11), (105,1), (96,1),
        /// (96,11).
        /// </summary>
        void SetPoints(int position)
        {
            Points[0] = new Point(position, 16);
            Points[1] = new Point(position + 5, 11);
            Points[2] = new Point(position + 5, 1);
            Points[3] = new Point(position - 4, 1);
            Points[4] = new Point(position - 4, 11);
        }
        /// <summary>
        /// 获取或设置多边形的位置
        /// </summary>
        public int Position
        {
            get { return position; }
            set
            {
                // The points are rebuilt only when the position actually changes.
                if (position != value)
                {
                    position = value;
                    this.SetPoints(value);
                }
            }
        }
        /// <summary>
        /// 判断多边形是否包含指定的坐标
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <returns>如果包含指定的坐标返回真，否则返回假</returns>
        public bool Contain(int x, int y)
        {
            //判断条件
            if (x <= this.Points[1].X && x >= this.Points[3].X &&
                y >= 0 && y <= this.Points[0].Y)
            {
                // The test uses the rectangle with x from position-4 to position+5 and y from 0 to
                // 16, not the pentagon itself. So (96,16), beside the tip, still counts as inside.
                return true;
            }
            return false;
        }
    }
}
