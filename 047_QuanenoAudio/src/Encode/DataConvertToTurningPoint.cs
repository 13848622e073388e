/*
 * Reduces a sequence of byte levels to a shorter list of turning points, with X as the sample
 * index and Y as the level. Execute first samples every Rate-th value, collapsing each run of
 * equal levels to its first and last point and always keeping the final index. A second pass then
 * looks for monotonic staircases of samples spaced exactly Rate apart. Where every sample stays
 * within SlopeError of a straight line between the run's ends, on the 0 to 100 scale given by
 * LevelChange, only those ends are kept. Datas must be non-empty and Rate must be positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode
{
    internal class DataConvertToTurningPoint
    {
        protected List<byte> Datas { get; }
        protected int Rate { get; }
        protected byte MaxLevel { get; }

        /// <summary>
        /// Largest gap, in LevelChange units, allowed between a sample and the fitted line before a
        /// run stops counting as straight.
        /// </summary>
        private const byte SlopeError = 0x01;
        /// <summary>
        /// Largest level step, in LevelChange units, allowed between neighbouring points that join
        /// a run.
        /// </summary>
        private const byte LevelError = 100;

        internal DataConvertToTurningPoint(List<byte> datas, int rate, byte maxLevel)
        {
            Datas = datas;
            Rate = rate;
            MaxLevel = maxLevel;
        }

        public List<System.Drawing.Point> Execute()
        {
            var points = new List<System.Drawing.Point>();
            // Keeps at most two points for each run of equal values: when a new value equals the
            // last two kept Ys, the middle one is dropped before the new one is added. For Datas
            // 5,5,5,5,7 with Rate 1 this leaves (0,5), (3,5), (4,7).
            for (int i = 0; i < Datas.Count; i += Rate)
            {
                if (points.Count >= 2)
                {
                    if (Datas[i] == points[points.Count - 1].Y && Datas[i] == points[points.Count - 2].Y)
                    {
                        points.RemoveAt(points.Count - 1);
                    }
                }
                points.Add(new System.Drawing.Point(i, Datas[i]));
            }
            // When the sampling step skipped the last index, that index is appended with the same
            // collapsing rule, so the curve always ends at Datas.Count - 1; an empty Datas throws
            // here.
            if (points[points.Count-1].X != Datas.Count-1)
            {
                if (points.Count >= 2)
                {
                    if (Datas[Datas.Count - 1] == points[points.Count - 1].Y && Datas[Datas.Count - 1] == points[points.Count - 2].Y)
                    {
                        points.RemoveAt(points.Count - 1);
                    }
                }
                points.Add(new System.Drawing.Point(Datas.Count - 1, Datas[Datas.Count - 1]));
            }
            var result = new List<System.Drawing.Point>();
            // Tries each point as the start of a run; a matched line moves i to the run's end
            // point, so points already covered are not started again.
            for (int i = 0; i < points.Count - 1; i++)
            {
                var list = new List<System.Drawing.Point>();
                // A run can only start on two samples exactly Rate apart whose levels differ and
                // whose step is no larger than LevelError.
                if (points[i + 1].X - points[i].X == Rate)
                {
                    if (points[i + 1].Y - points[i].Y != 0)  //保证相邻两点不为平坦点
                    {
                        if (Math.Abs(LevelChange(points[i + 1].Y) - LevelChange(points[i].Y)) <= LevelError)
                        {
                            list.Add(points[i]);
                            var trend = points[i + 1].Y - points[i].Y > 0;
                            if (i-1>=0)  //保证左一位置没有越界
                            {
                                // A flat point just before the start joins the run, so a staircase
                                // that begins with a plateau is captured whole.
                                if (points[i - 1].Y == points[i].Y)
                                {
                                    list.Insert(0, points[i - 1]);
                                }
                            }
                            // An equal level extends the run whatever its spacing. Any other point
                            // must be exactly Rate further on, within LevelError, and must
                            // strictly continue the start's direction, or the run ends.
                            for (int j = i + 1; j < points.Count; j++)
                            {
                                if (points[j].Y == list[list.Count - 1].Y)
                                {
                                    list.Add(points[j]);
                                    continue;
                                }
                                if (points[j].X - list[list.Count - 1].X != Rate ||
                                    Math.Abs(LevelChange(points[j].Y)- LevelChange(list[list.Count - 1].Y)) > LevelError ||
                                    (trend ? points[j].Y - list[list.Count - 1].Y <= 0 : points[j].Y - list[list.Count - 1].Y >= 0))
                                {
                                    break;
                                }
                                list.Add(points[j]);
                            }
                        }
                    }
                }
                if (list.Count >= 3)
                {
                    int resultCount = result.Count;


                    // Records the width of each flat step, and 0 for each rising or falling step,
                    // but only when the run opens with a flat pair.
                    var compareList = new List<int>();
                    for (int k = 0; k < list.Count - 1; k++)
                    {
                        if (k == 0 && list[k].Y != list[k + 1].Y)
                            break;
                        if (list[k].Y == list[k + 1].Y)
                        {
                            compareList.Add(list[k + 1].X - list[k].X);
                            // Skips the second point of the pair, so each step is measured once.
                            k++;
                        }
                        else
                            compareList.Add(0);
                    }
                    if (compareList.Count >= 2)
                    {


                        // The run is discarded as irregular when the first step is the only one at
                        // or above the midpoint of the widths, or the only one below it. Widths
                        // 10, 2, 2 give a midpoint of 6 with only the first at or above it, so the
                        // list is cleared.
                        var min = compareList.Min();
                        var max = compareList.Max();
                        var median = (max - min) / 2 + min;
                        var maxc = compareList.Where(value => value >= median).Count();
                        var minc = compareList.Where(value => value < median).Count();
                        if ((maxc == 1 && compareList[0] == max) || (minc == 1 && compareList[0] == min))
                        {
                            list.Clear();
                        }
                    }
                    


                    // Tries the longest prefix first and shrinks it from the far end until every
                    // sampled position lies within SlopeError of the line from the first point. At
                    // each position the level held is that of the preceding point, until the next
                    // point is reached.
                    for (int j = list.Count - 1; j > 0; j--)
                    {
                        bool isLine = true;
                        // Slope in LevelChange units per sample index.
                        var k = (double)(LevelChange(list[j].Y) - LevelChange(list[0].Y)) / (double)(list[j].X - list[0].X);
                        for (int m = 1; m <= j; m++)
                        {
                            var n = list[m - 1].X;
                            while (n <= list[m].X)
                            {
                                if (Math.Abs(LevelChange(n == list[m].X ? list[m].Y : list[m - 1].Y) - ((n - list[0].X) * k + LevelChange(list[0].Y))) > SlopeError)
                                {
                                    isLine = false;
                                    break;
                                }
                                n += Rate;
                            }
                            if (!isLine)
                                break;
                        }
                        if (isLine)
                        {
                            if (result.Count > 0) //保证start.y == end.y时，delta值是正确的
                            {
                                if (result[result.Count - 1].Y == list[0].Y) //保证后点y值的数据与线性关系的前点y值相同
                                {
                                    result.RemoveAt(result.Count - 1);
                                }
                            }
                            bool isRedundant = false; //保证不重复添加
                            if (result.Count > 0) //保证当start.y == end.y相同时，冗余点不加入result
                            {
                                // The start is left out when it moves in the run's direction from
                                // the last kept point and that point already lies within
                                // SlopeError of the extended line, so it would add nothing.
                                var trend = list[j].Y - list[0].Y > 0;
                                var delta = list[0].Y - result[result.Count - 1].Y;
                                var diff = Math.Abs(LevelChange(result[result.Count - 1].Y) - ((result[result.Count - 1].X - list[0].X) * k + LevelChange(list[0].Y)));
                                if (delta != 0)
                                {
                                    if ((trend ? delta > 0 : delta < 0) && diff <= SlopeError)
                                    {
                                        isRedundant = true;
                                    }
                                }
                            }
                            if (!isRedundant)
                            {
                                result.Add(list[0]);
                            }
                            result.Add(list[j]);
                            // The outer i++ then resumes just after the run's end point.
                            i = points.IndexOf(list[j]);
                            break;
                        }
                    }
                    // Falls back to the start point when no line was recorded. The count can also
                    // be unchanged after a line that replaced one point, so the X check stops the
                    // end point being added twice.
                    if (resultCount == result.Count && (result.Count == 0 || result[result.Count - 1].X != points[i].X))
                        result.Add(points[i]);
                }
                else
                {
                    // A point that cannot start a run of three or more is kept as it is.
                    result.Add(points[i]);
                }
                list.Clear();
            }
            // Ensures the last sampled point closes the result.
            if (result[result.Count - 1].X != points[points.Count - 1].X)
            {
                result.Add(points[points.Count - 1]);
            }
            return result;
        }
        /// <summary>
        /// Maps a level onto the 0 to 100 scale of MaxLevel, rounding halves away from zero; with
        /// MaxLevel 63, level 32 becomes 51 because 3200 / 63 is about 50.79.
        /// </summary>
        private int LevelChange(int level)
        {
            if (MaxLevel == 100)
            {
                return level;
            }
            else return (int)Math.Round(level * 100.0 / MaxLevel, MidpointRounding.AwayFromZero);
        }
    }
}
