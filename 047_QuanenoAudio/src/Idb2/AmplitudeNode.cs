/*
 * Holds one point of an amplitude envelope (a time, a percentage and how it joins the previous
 * point) and defines how such points sort. CompareTo ranks the later time first, then the higher
 * percentage, then a Line node ahead of a Curve node, so List.Sort yields descending order.
 */
using System;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// 振幅节点类。
    /// </summary>
    public class AmplitudeNode : IComparable<AmplitudeNode>
    {
        /// <summary>
        /// 实例化一个默认的振幅曲线节点对象。
        /// </summary>
        public AmplitudeNode()
        {
        }

        /// <summary>
        /// 实例化一个振幅曲线节点对象。
        /// </summary>
        /// <param name="time">指定本节点的时间坐标。</param>
        /// <param name="percentage">指定本节点的百分比坐标。</param>
        /// <param name="nodeType">指定本节点与前一节点的连接形式。</param>
        public AmplitudeNode(double time = 0.0, double percentage = 0.0, AmplitudeNodeType nodeType = AmplitudeNodeType.Line)
        {
            // A call with no arguments binds to the parameterless constructor above, not this one,
            // so Type defaults to Line only when at least one argument is passed.
            Time = time;
            Percentage = percentage;
            Type = nodeType;
        }

        /// <summary>
        /// 获取或设置节点的时间坐标。
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// 获取或设置节点的百分比坐标。
        /// </summary>
        public double Percentage { get; set; }

        /// <summary>
        /// 获取或设置本节点与前一节点的连接形式。
        /// </summary>
        public AmplitudeNodeType Type { get; set; }
        
        /// <summary>
        /// 与另一个节点对象比较。
        /// </summary>
        /// <param name="other">待比较的节点对象。</param>
        /// <returns>1=当前节点对象 小于 待比较节点对象；0=当前节点对象 等于 待比较节点对象；-1=当前节点对象 大于 待比较节点对象。</returns>
        public int CompareTo(AmplitudeNode other)
        {
            // double.Epsilon is the smallest positive double, so these tests hold only for exactly
            // equal coordinates.
            if (Type == other.Type && Math.Abs(Time - other.Time) < double.Epsilon &&
                Math.Abs(Percentage - other.Percentage) < double.Epsilon)
            {
                return 0;
            }
            
            // A smaller own Time returns 1 and puts this node later when sorted: with times 1.0
            // and 2.0 the sorted order is 2.0, 1.0.
            if (other.Time > Time)
            {
                return 1;
            }
            
            if (other.Time < Time)
            {
                return -1;
            }
            
            if (other.Percentage > Percentage)
            {
                return 1;
            }

            if (other.Percentage < Percentage)
            {
                return -1;
            }

            if (Type == other.Type)
            {
                return 0;
            }
            
            if (other.Type == AmplitudeNodeType.Line)
            {
                return 1;
            }
            
            if (other.Type == AmplitudeNodeType.Curve)
            {
                return -1;
            }

            return 0;
        }
    }
}
