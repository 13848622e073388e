/*
 * Describes one time slice of a duty-cycle output: a start time, a length, the channels, a port
 * state and one level per channel label. GetData reads each level as a percentage of the slice
 * length. GetData checks these inputs and returns null if any check fails. Otherwise it reorders
 * the channel list by ascending level and turns each level into a time inside the slice. It then
 * collects the channels' marks that fall in the slice, sorted by offset, and merges them into one
 * time-ordered list. The properties let callers replace any input except the end flag before
 * calling GetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Action.Core;

namespace Quaneno.ActionConverter.Action
{
    public class DutySlice
    {
        /// <summary>
        /// Keyed by channel label; GetData reads each value as a percentage of timeLength and
        /// requires exactly one entry per channel.
        /// </summary>
        Dictionary<string, double> changedLevels;
        double startTime = 0;//相对初始时刻的开始时间
        double timeLength = 0;
        List<IChannel> channels = null;
        PortsState portsState = null;

        /// <summary>
        /// Only the constructor sets this; when true, a mark at exactly startTime + timeLength is
        /// still included in the slice.
        /// </summary>
        bool isEnd = false;

        /// <summary>
        /// 构建器
        /// </summary>
        /// <param name="StartTime">相对初始时刻的开始时间</param>
        /// <param name="TimeLength">持续时间</param>
        /// <param name="Channels"></param>
        /// <param name="PortsState"></param>
        /// <param name="ChangedLevels">占空比</param>
        /// <param name="IsEnd">是否是最后一个占空比</param>
        public DutySlice(double StartTime, double TimeLength, List<IChannel> Channels, PortsState PortsState, Dictionary<string, double> ChangedLevels, bool IsEnd)
        {
            startTime = StartTime;
            timeLength = TimeLength;
            // The list is kept by reference, and GetData reorders it in place, so the caller's
            // list is reordered too.
            channels = Channels;
            portsState = PortsState;
            changedLevels = ChangedLevels;
            isEnd = IsEnd;
        }

        /// <summary>
        /// 获取该片段的控制数据
        /// </summary>
        /// <returns></returns>
        public Data GetData()
        {
            // Stays null unless every validation check below passes.
            Data td = null;
            bool isConditionRight = true;

            //判断数据的有效性
            if (startTime < 0 || timeLength <= 0)
            {
                isConditionRight = false;
            }
            else if (channels == null || channels.Count <= 0)
            {
                isConditionRight = false;
            }
            else if (portsState == null || portsState.Ports.Count <= 0)
            {
                isConditionRight = false;
            }
            else if (changedLevels == null || changedLevels.Count <= 0 || changedLevels.Count != channels.Count)
            {
                // The counts must match because the reorder below moves each channel to the index
                // of its level in the sorted list.
                isConditionRight = false;
            }

            if (isConditionRight == true)
            {
                td = new Data();

                //============================排序============================
                List<KeyValuePair<string, double>> sortedList = new List<KeyValuePair<string, double>>(changedLevels);
                //按值从小到大排序
                sortedList.Sort(delegate(KeyValuePair<string, double> firstPair, KeyValuePair<string, double> nextPair)
                {
                    // Sorts ascending by level; List.Sort is unstable, so equal levels have no
                    // guaranteed relative order.
                    return firstPair.Value.CompareTo(nextPair.Value);
                });
                // Moves each channel to the index of its level in sortedList, so when every key
                // matches a label, channels[i] ends up with label sortedList[i].Key. For example,
                // levels A=60 and B=20 with channels [A, B] give [B, A]. A key with no matching
                // label moves nothing.
                for (int i = 0; i < sortedList.Count; i++)
                {
                    KeyValuePair<string, double> item = sortedList[i];
                    for (int j = 0; j < channels.Count; j++)
                    {
                        IChannel c = channels[j];
                        if (item.Key == c.Label)
                        {
                            // Indexes before i are already settled, so a match found at j equal to
                            // i needs no move.
                            if (i != j)//只有出现错位的情况下才进行交换
                            {
                                channels.RemoveAt(j);
                                channels.Insert(i, c);
                            }
                            break;
                        }
                    }
                }
                //============================排序============================

                List<KeyValuePair<string, double>> levels = new List<KeyValuePair<string, double>>();//记录某个电平变化处的时刻,相对于开始时刻的时间
                foreach (KeyValuePair<string, double> item in sortedList)
                {
                    // Converts the percentage into an absolute time inside the slice: startTime
                    // 10, timeLength 20 and level 25 give 10 + 20 * 25 / 100 = 15.
                    double pos = startTime + timeLength * item.Value / 100;
                    KeyValuePair<string, double> curr = new KeyValuePair<string, double>(item.Key, pos);
                    levels.Add(curr);
                }

                //重新调整顺序
                List<IMark> marks = new List<IMark>();
                // Channels are walked in their new level order, and each collected mark is
                // inserted so the list stays sorted by Offset.
                foreach (IChannel c in channels)
                {
                    foreach (IMark mark in c.Marks)
                    {
                        if (isEnd == false)
                        {
                            // Half-open range, so a mark at exactly the slice end is left out
                            // unless this is the final slice.
                            if (startTime <= mark.Offset && mark.Offset < startTime + timeLength)
                            {
                                if (marks.Count == 0)
                                {
                                    marks.Add(mark);
                                }
                                else//保证添加的顺序正确
                                {
                                    // Scans from the back and inserts after the last mark whose
                                    // Offset is not greater, so equal offsets keep their arrival
                                    // order. Offsets [2, 5] plus 3 give [2, 3, 5], and reaching i
                                    // = -1 inserts at the front.
                                    for (int i = marks.Count - 1; i >= -1; i--)
                                    {
                                        if (i < 0 || marks[i].Offset <= mark.Offset)
                                        {
                                            marks.Insert(i + 1, mark);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The final slice closes the range, so a mark at exactly startTime +
                            // timeLength is still collected.
                            if (startTime <= mark.Offset && mark.Offset <= startTime + timeLength)
                            {
                                if (marks.Count == 0)
                                {
                                    marks.Add(mark);
                                }
                                else//保证添加的顺序正确
                                {
                                    for (int i = marks.Count - 1; i >= -1; i--)
                                    {
                                        if (i < 0 || marks[i].Offset <= mark.Offset)
                                        {
                                            marks.Insert(i + 1, mark);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //将mark和level整合
                foreach (IMark item in marks)
                {
                    // Scans the level list backwards and inserts the mark after the last entry
                    // whose time is not later than the mark's offset.
                    for (int i = levels.Count - 1; i >= -1; i--)
                    {
                        // The default pair only fills pr when i is -1, which avoids reading
                        // levels[-1]; the i < 0 test then inserts at the front.
                        KeyValuePair<string, double> pr = i >= 0 ? levels[i] : default(KeyValuePair<string, double>);
                        if (i < 0 || pr.Value <= item.Offset)
                        {
                            // Mark entries are keyed "M" plus the mark text and carry the mark's
                            // Offset as their time. Because the insert goes after entries with
                            // equal times, a mark follows a level change at the same instant.
                            KeyValuePair<string, double> curr = new KeyValuePair<string, double>("M" + item.Text, item.Offset);
                            levels.Insert(i + 1, curr);
                            break;
                        }
                    }
                }

                double forword = startTime;//前一个输出插入变化的时间

                //依次输出
                foreach (KeyValuePair<string, double> item in levels)
                {
                    double gapTime = item.Value - forword;
                    if (item.Key.StartsWith("M"))
                    {
                    }
                    else
                    {
                    }
                    forword = item.Value;
                }
            }

            // Null when validation failed; otherwise the Data created above.
            return td;
        }

        #region 属性
        /// <summary>
        /// 绝对的开始时刻
        /// </summary>
        public double StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public double TimeLength
        {
            get { return timeLength; }
            set { timeLength = value; }
        }

        public List<IChannel> Channels
        {
            get { return channels; }
            set { channels = value; }
        }

        public PortsState PortsState
        {
            get { return portsState; }
            set { portsState = value; }
        }

        /// <summary>
        /// Replacing this dictionary changes both the count check and the level times that GetData
        /// computes.
        /// </summary>
        public Dictionary<string, double> ChangedLevels
        {
            get { return changedLevels; }
            set { changedLevels = value; }
        }
        #endregion
    }
}
