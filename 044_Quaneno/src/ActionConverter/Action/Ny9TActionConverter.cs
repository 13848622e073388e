/*
 * Converts timed level curves on channels into a packed stream of byte pairs, and can also write a
 * readable .lst listing of that stream. Convert normalizes the settings and the channel nodes. It
 * then runs BuildSingleChannel once per channel, or BuildMultiChannel once for all channels mapped
 * onto port pins. Both builders align times to the time base, cut the timeline into slices, split
 * each slice into duty-on, duty-off and mark sections, and encode them with the Get...Bytes
 * helpers; every emitted word is a value byte followed by a type byte. Each builder then passes
 * its slice list to the matching Output...DetailList method, and errors collected in shared lists
 * decide the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Signal;

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// Per-call state lives in fields: the message lists, which Convert clears at its start, and
    /// the single-channel slice list. Two Convert calls running at once on one instance would
    /// therefore mix their messages and slices.
    /// </summary>
    public class Ny9TActionConverter
    {
        /// <summary>
        /// The four version strings feed only the _fullVersion banner at the top of each listing
        /// file.
        /// </summary>
        private const string _majorVersion = "1";

        private const string _minorVersion = "14";

        private const string _buildDate = "250519";

        private const string _revision = "00";

        /// <summary>
        /// Only Major is read. It becomes the value byte of the version word: [Major, 0x00] in
        /// single-channel output and [Major, 0x01] in multi-channel output.
        /// </summary>
        private readonly System.Version _version = new System.Version(1, 0, 0, 0);

        /// <summary>
        /// Banner text printed on the second line of every listing: the tool name, major.minor,
        /// then the build string and revision in brackets.
        /// </summary>
        private readonly string _fullVersion = 
            $"NY9T Action Converter {_majorVersion}.{_minorVersion} [{_buildDate}.{_revision}]";

        /// <summary>
        /// Frame period in milliseconds, set by Convert from the clamped frame rate. Both builders
        /// compute their own frame period from settings instead of reading this field.
        /// </summary>
        private double _cycleTime = 0;

        /// <summary>
        /// Filled by BuildSingleChannel when it rejects a channel or the settings. Convert clears
        /// it first and reports Fail when it is non-empty after building.
        /// </summary>
        private readonly List<IMessage> _errorMessages = new List<IMessage>();

        /// <summary>
        /// Cleared at the start of each Convert and passed, together with the error list, into
        /// every ConverterResult.
        /// </summary>
        private readonly List<IMessage> _warningMessages = new List<IMessage>();

        /// <summary>
        /// Slices of the channel BuildSingleChannel is currently working on. The list is replaced
        /// before each channel is sliced, extended with end-code and version slices, and then read
        /// by OutputSingleChannelDetailList, so it only ever describes the last processed channel.
        /// </summary>
        private List<ActionDataSlice> _singleActionDataSlices;

        /// <summary>
        /// Chooses which neighbouring multiple of the unit AlignToUnit returns.
        /// </summary>
        internal enum RoundType
        {
            Round, RoundUp, RoundDown
        }

        /// <summary>
        /// Snaps Value to a multiple of Unit. The down candidate is the truncated quotient times
        /// Unit, and the up candidate is one Unit above it. RoundUp therefore moves a full unit
        /// even when Value is already aligned: 7.5 with unit 0.5 gives 8.0. Round picks the nearer
        /// candidate. Because (int) truncates toward zero, negative values are not floored.
        /// </summary>
        private double AlignToUnit(double Value, double Unit, RoundType type)
        {
            double returnValue;
            // Whole units below Value. For example, Value 7.3 with Unit 0.5 gives 14, a down
            // candidate of 7.0 and an up candidate of 7.5.
            var integerPart = (int) (Value / Unit);
            double valueRoundDown = integerPart * Unit;
            var valueRoundUp = valueRoundDown + Unit;
            // For a fractional unit, both candidates are recomputed on values scaled by
            // 10^(fractional digits), so the division runs on whole-number magnitudes. The test
            // reads Unit.ToString(), which follows the current culture's decimal separator. If
            // that separator is not '.', the unscaled candidates above are kept.
            if (Unit.ToString().Contains("."))
            {
                var unitStr = Unit.ToString();
                var pointIndex = unitStr.IndexOf(".");
                // Count of digits after the point in the unit text: 1 for "0.5", 2 for "0.01".
                var subStrLen = unitStr.Length - pointIndex - 1;

                // Same truncated quotient on the scaled axis. With 7.3 and 0.5, the values become
                // 73 and 5; 73 / 5 = 14.6 truncates to 14, and 14 × 5 gives 70.
                valueRoundDown = (int) (Value * Math.Pow(10, subStrLen) /
                                        (Unit * (Math.Pow(10, subStrLen)))) *
                                 (Unit * (Math.Pow(10, subStrLen)));
                // One more whole unit on the scaled axis: (int)(14.6 + 1) = 15, and 15 × 5 gives
                // 75.
                valueRoundUp =
                    (int) (Value * Math.Pow(10, subStrLen) / (Unit * (Math.Pow(10, subStrLen))) + 1) *
                    (Unit * (Math.Pow(10, subStrLen)));
                // Both candidates are scaled back: 70 and 75 become 7.0 and 7.5.
                valueRoundDown /= Math.Pow(10, subStrLen);
                valueRoundUp /= Math.Pow(10, subStrLen);
            }

            // Round compares the distances to both candidates. For 7.3 these are 0.3 down and 0.2
            // up, so the result is 7.5.
            if (type == RoundType.Round)
            {
                // The strict < sends an exact midpoint to the up candidate: 7.25 with unit 0.5
                // returns 7.5.
                returnValue = Value - valueRoundDown < valueRoundUp - Value ? valueRoundDown : valueRoundUp;
            }
            else if (type == RoundType.RoundDown)
            {
                returnValue = valueRoundDown;
            }
            else if (type == RoundType.RoundUp)
            {
                returnValue = valueRoundUp;
            }
            else
            {
                returnValue = Value;
            }

            return returnValue;
        }

        /// <summary>
        /// Samples a channel's level (0–100) at a time. It walks the nodes in list order to the
        /// first one at or after that time. An exact hit returns that node's level; otherwise the
        /// level is interpolated between that node and its predecessor. It returns 0 for a null
        /// channel, fewer than two nodes, a time before the first node, or a time after the last
        /// node. Callers that need the final level past the end therefore read it from the last
        /// node themselves. Nodes must be in ascending time order.
        /// </summary>
        private double GetNodeLevel(IChannel channel, double time, bool front = true)
        {
            // Result for every case where no bracketing node is found.
            double tempLevel = 0;

            // 通道为空或者节点小于2返回
            if (channel?.Nodes == null || channel.Nodes.Count < 2)
            {
                return tempLevel;
            }

            for (var j = 0; j < channel.Nodes.Count; j++)
            {
                // 遍历节点: 找到时间上满足指定时间的节点,如果时间上匹配, 返回此节点的电平
                var node = channel.Nodes[j];
                // Nodes earlier than the requested time cannot bracket it, so the scan moves on.
                if (node.Time < time)
                {
                    continue;
                }

                // Exact hit. With front, which is the default and the only form used in this file,
                // the first of several nodes sharing this time supplies the level.
                if (node.Time == time)
                {
                    if (front)
                    {
                        tempLevel = node.Level;
                    }
                    else
                    {
                        for (int k = j + 1; k < channel.Nodes.Count; k++)
                        {
                            INode tempNode = channel.Nodes[k];
                            if (tempNode.Time == node.Time)
                            {
                                tempLevel = tempNode.Level;
                            }
                            else
                            {
                                tempLevel = node.Level;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The first node already lies after the requested time. There is nothing to
                    // interpolate from, so the result stays 0.
                    if (j == 0)
                    {
                        break;
                    }

                    // nextNode holds the node before j; together with node it brackets the
                    // requested time.
                    var nextNode = channel.Nodes[j - 1];
                    // When both neighbours are General, the level is interpolated along a straight
                    // line. For example, (0 ms, 0) and (10 ms, 100) give 40 at 4 ms.
                    if (nextNode.Type == NodeType.General && node.Type == NodeType.General)
                    {
                        tempLevel = nextNode.Level + ((node.Level - nextNode.Level) * (time - nextNode.Time)) /
                                    (node.Time - nextNode.Time);
                    }
                    else
                    {
                        // Otherwise a curve is fitted. The span is widened backward from the
                        // predecessor and forward from node to the nearest General nodes, so the
                        // spline part is evaluated together with its General anchors. If no
                        // General node is found in a direction, the span stays at the bracketing
                        // node on that side.
                        int st = j - 1;
                        int end = j;
                        if (nextNode.Type != NodeType.General)
                        {
                            for (int k = j - 1; k >= 0; k--)
                            {
                                INode tempNode = channel.Nodes[k];
                                if (tempNode.Type == NodeType.General)
                                {
                                    st = k;
                                    break;
                                }
                            }
                        }

                        if (node.Type != NodeType.General)
                        {
                            for (int k = j; k < channel.Nodes.Count; k++)
                            {
                                INode tempNode = channel.Nodes[k];
                                if (tempNode.Type == NodeType.General)
                                {
                                    end = k;
                                    break;
                                }
                            }
                        }

                        List<INode> curveNodes = new List<INode>();
                        for (int k = st; k <= end; k++)
                        {
                            INode curveNode = channel.Nodes[k];
                            curveNodes.Add(curveNode);
                        }

                        // The (time, level) dots of the span build a PathCurve, which is read at
                        // the requested time.
                        List<IDot> curveDots = curveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level))
                                                         .Cast<IDot>()
                                                         .ToList();
                        PathCurve curve = new PathCurve(curveDots);
                        tempLevel = curve.GetOrdinate(time);
                    }

                    // Interpolated or curve results are kept inside the 0–100 level range.
                    if (tempLevel > 100)
                    {
                        tempLevel = 100;
                    }
                    else if (tempLevel < 0)
                    {
                        tempLevel = 0;
                    }
                }
                
                // Only the first node at or after the requested time is examined. Once the loop
                // gets this far, it always stops here.
                break;
            }

            return tempLevel;
        }

        /// <summary>
        /// Encodes a duty-on duration as time-base counts in (value, type) byte pairs, or returns
        /// null when duration or timeBase is not positive. A type-1 word holds up to 255 time
        /// bases. With period set and a level of exactly 100, a duration longer than 255 bases also
        /// uses type-3 repeat words, whose low nibble counts 255-base blocks (up to 15 per word).
        /// BuildSingleChannel rebuilds each slice's TimeBaseCount from these words.
        /// </summary>
        private List<byte> GetActionDataSliceDutyOnBytes(double level, double duration, double timeBase, bool period)
        {
            List<byte> bytes = null;
            if (duration > 0 && timeBase > 0)
            {
                bytes = new List<byte>();

                // Duty序列中,任意一个Duty数据表示的最大时间长度
                int multiple = (int) (Math.Pow(2, 8) - 1);
                var timeBaseMaxTime = timeBase * multiple;
                if (period && level == 100 && duration > timeBaseMaxTime) // 电平为100且时间长度大于一个周期,产生周期
                {
                    // Exact multiple of a block. For example, time base 0.5 and duration 255 ms (2
                    // × 127.5) write [255,1] for the first block and [0x21,3] for the other one.
                    // That totals 255 + 1 × 255 = 510 time bases.
                    if (duration % timeBaseMaxTime == 0) // 时间长度刚好为周期的整数倍
                    {
                        var periodCount = (int) (duration / timeBaseMaxTime);
                        bytes.Add(255);
                        bytes.Add(1);

                        //periodCount, 第一个周期就是前面bytes [255,1]
                        periodCount--;

                        // The remaining blocks are split into full words of 15 (0x2F) plus one
                        // word for a remainder below 15.
                        int innerMultiple = (int) Math.Pow(2, 4) - 1;
                        int innerPeriodCount = periodCount / innerMultiple;
                        int lastPeriodCount = periodCount - innerMultiple * innerPeriodCount;

                        if (lastPeriodCount > 0)
                        {
                            // The remainder is left-padded to four binary digits and prefixed with
                            // 0010, so a remainder of 2 becomes 00100010 = 0x22.
                            string str = System.Convert.ToString(lastPeriodCount, 2);
                            if (str.Length < 4)
                            {
                                while (str.Length < 4)
                                {
                                    str = "0" + str;
                                }
                            }
                            else if (str.Length > 4)
                            {
                                str = "1111";
                            }

                            str = "0010" + str;
                            var tempByte = System.Convert.ToByte(str, 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }


                        // Each full group of 15 blocks becomes [0x2F, 3], written after the
                        // remainder word.
                        for (int i = 0; i < innerPeriodCount; i++)
                        {
                            string str = "00101111";
                            var aByte = System.Convert.ToByte(str, 2);
                            bytes.Add(aByte);
                            bytes.Add(3);
                        }
                    }
                    else
                    {
                        // Not an exact multiple: whole blocks plus a leftover. For example, time
                        // base 0.5 and duration 300 ms give 2 blocks (255 ms) and 45 ms left over.
                        var periodCount = (int) (duration / timeBaseMaxTime);
                        var restPeriodTime = duration - (periodCount * timeBaseMaxTime);

                        // The leftover is rounded to three decimal places before time bases are
                        // counted.
                        restPeriodTime = (int) (restPeriodTime * 1000 + 0.5) / 1000.0; // 四舍五入
                        // The leftover is counted in time bases. Any partial amount below one base
                        // becomes 1; otherwise a fraction of at least half a base rounds up. 45 ms
                        // at 0.5 gives 90.
                        var restTimeBaseCount = (int) (restPeriodTime / timeBase);
                        if (restPeriodTime % timeBase != 0)
                        {
                            if (restPeriodTime < timeBase)
                            {
                                restTimeBaseCount++;
                            }
                            else
                            {
                                double restTime = restPeriodTime % timeBase;
                                if (restTime >= (timeBase / 2))
                                {
                                    restTimeBaseCount++;
                                }
                            }
                        }

                        // The count is then forced to round(duration / timeBase) mod 255, which
                        // uses the whole duration rather than the leftover: 600 mod 255 = 90, the
                        // same as 45 / 0.5. When the duration is an exact number of blocks, this
                        // is 0 and no count word is written.
                        int need = (int) AlignToUnit(duration / timeBase, 1, RoundType.Round);
                        need %= multiple;
                        if (restTimeBaseCount != need)
                        {
                            restTimeBaseCount = need;
                        }

                        // The leftover word comes first, e.g. [90,1], followed by the block words,
                        // here [0x22,3]. The total is 90 + 2 × 255 = 600 bases, i.e. 300 ms.
                        if (restTimeBaseCount > 0)
                        {
                            bytes.Add((byte) restTimeBaseCount);
                            bytes.Add(1);
                        }

                        int innerMultiple = (int) Math.Pow(2, 4) - 1;
                        int innerPeriodCount = periodCount / innerMultiple;
                        int lastPeriodCount = periodCount - innerMultiple * innerPeriodCount;

                        if (lastPeriodCount > 0)
                        {
                            string str = System.Convert.ToString(lastPeriodCount, 2);
                            if (str.Length < 4)
                            {
                                while (str.Length < 4)
                                {
                                    str = "0" + str;
                                }
                            }
                            else if (str.Length > 4)
                            {
                                str = "1111";
                            }

                            str = "0010" + str;
                            var tempByte = System.Convert.ToByte(str, 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }


                        for (int i = 0; i < innerPeriodCount; i++)
                        {
                            var tempByte = System.Convert.ToByte("00101111", 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }
                    }
                }
                else
                {
                    // Plain path, taken when period is off, the level is not 100, or the duration
                    // fits one block. It writes a type-1 leftover word, then one [255,1] per whole
                    // block. For example, time base 0.5 and 150 ms give 1 block and 22.5 ms = 45
                    // bases, so the bytes are [45,1,255,1].
                    var tempResult = duration / (timeBase * multiple);
                    var periodCount = (int) tempResult;

                    var restTime = duration - (((timeBase * multiple) * periodCount));
                    restTime = (int) (restTime * 1000 + 0.5) / 1000.0;
                    var timeBaseCount = (int) (restTime / timeBase);
                    if (restTime % timeBase != 0)
                    {
                        if (restTime < timeBase)
                        {
                            timeBaseCount++;
                        }
                        else
                        {
                            double time = restTime % timeBase;
                            if (time >= (timeBase / 2))
                            {
                                timeBaseCount++;
                            }
                        }
                    }

                    // Same correction as on the repeat path: round(300) mod 255 = 45.
                    int need = (int) AlignToUnit(duration / timeBase, 1, RoundType.Round);
                    need %= multiple;
                    if (timeBaseCount != need)
                    {
                        timeBaseCount = need;
                    }

                    if (timeBaseCount > 0)
                    {
                        bytes.Add((byte) timeBaseCount);
                        bytes.Add(1);
                    }

                    // Here whole blocks are written individually, one [255,1] per 255 bases,
                    // instead of being folded into type-3 words.
                    for (int i = 0; i < periodCount; i++)
                    {
                        bytes.Add(255);
                        bytes.Add(1);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// Mirror of GetActionDataSliceDutyOnBytes for off time. Count words use type 0 instead of
        /// 1, and block repeat words keep type 3. The repeat form applies when period is set, the
        /// level is exactly 0, and the duration exceeds one block. The result is null for a
        /// non-positive duration or time base.
        /// </summary>
        private List<byte> GetActionDataSliceDutyOffBytes(double level, double duration, double timeBase, bool period)
        {
            List<byte> bytes = null;
            if (duration > 0 && timeBase > 0)
            {
                bytes = new List<byte>();

                // Duty序列中,任意一个Duty数据表示的最大时间长度
                int multiple = (int) (Math.Pow(2, 8) - 1);
                var timeBaseMaxTime = timeBase * multiple;
                // The repeat form applies only when period is on, the level is exactly 0, and the
                // duration is longer than 255 time bases.
                if (period && level == 0 && duration > timeBaseMaxTime) // 电平为0且时间长度大于一个周期,产生周期
                {
                    if (duration % timeBaseMaxTime == 0) // 时间长度刚好为周期的整数倍
                    {
                        // For example, time base 0.5 and 382.5 ms (3 blocks) write [255,0], then
                        // the 2 remaining blocks as [0x22,3].
                        var periodCount = (int) (duration / timeBaseMaxTime);
                        bytes.Add(255);
                        bytes.Add(0);

                        //periodCount, 第一个周期就是前面bytes [255,0]
                        periodCount--;

                        int innerMultiple = (int) Math.Pow(2, 4) - 1;
                        int innerPeriodCount = periodCount / innerMultiple;
                        int lastPeriodCount = periodCount - innerMultiple * innerPeriodCount;

                        if (lastPeriodCount > 0)
                        {
                            string str = System.Convert.ToString(lastPeriodCount, 2);
                            if (str.Length < 4)
                            {
                                while (str.Length < 4)
                                {
                                    str = "0" + str;
                                }
                            }
                            else if (str.Length > 4)
                            {
                                str = "1111";
                            }

                            str = "0010" + str;
                            var tempByte = System.Convert.ToByte(str, 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }
                        for (int i = 0; i < innerPeriodCount; i++)
                        {
                            var tempByte = System.Convert.ToByte("00101111", 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }
                    }
                    else
                    {
                        // Leftover case. For example, 200 ms at time base 0.5 is 1 block plus 72.5
                        // ms = 145 bases, giving [145,0] and then [0x21,3].
                        var periodCount = (int) (duration / timeBaseMaxTime);
                        var restPeriodTime = duration - (periodCount * timeBaseMaxTime);

                        restPeriodTime = (int) (restPeriodTime * 1000 + 0.5) / 1000.0; // 四舍五入
                        var restTimeBaseCount = (int) (restPeriodTime / timeBase);
                        if (restPeriodTime % timeBase != 0)
                        {
                            if (restPeriodTime < timeBase)
                            {
                                restTimeBaseCount++;
                            }
                            else
                            {
                                double restTime = restPeriodTime % timeBase;
                                if (restTime >= (timeBase / 2))
                                {
                                    restTimeBaseCount++;
                                }
                            }
                        }

                        // The count is replaced by round(duration / timeBase) mod 255, as in the
                        // duty-on encoder: 400 mod 255 = 145.
                        int need = (int) AlignToUnit(duration / timeBase, 1, RoundType.Round);
                        need %= multiple;
                        if (restTimeBaseCount != need)
                        {
                            restTimeBaseCount = need;
                        }

                        if (restTimeBaseCount > 0)
                        {
                            bytes.Add((byte) restTimeBaseCount);
                            bytes.Add(0);
                        }

                        int innerMultiple = (int) Math.Pow(2, 4) - 1;
                        int innerPeriodCount = periodCount / innerMultiple;
                        int lastPeriodCount = periodCount - innerMultiple * innerPeriodCount;

                        if (lastPeriodCount > 0)
                        {
                            string str = System.Convert.ToString(lastPeriodCount, 2);
                            if (str.Length < 4)
                            {
                                while (str.Length < 4)
                                {
                                    str = "0" + str;
                                }
                            }
                            else if (str.Length > 4)
                            {
                                str = "1111";
                            }

                            str = "0010" + str;
                            var tempByte = System.Convert.ToByte(str, 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }


                        for (int i = 0; i < innerPeriodCount; i++)
                        {
                            var tempByte = System.Convert.ToByte("00101111", 2);
                            bytes.Add(tempByte);
                            bytes.Add(3);
                        }
                    }
                }
                else
                {
                    // Plain path: a [count,0] word, then one [255,0] per whole block.
                    var tempResult = duration / (timeBase * multiple);
                    var periodCount = (int) tempResult;

                    var restTime = duration - (((timeBase * multiple) * periodCount));
                    restTime = (int) (restTime * 1000 + 0.5) / 1000.0;
                    var timeBaseCount = (int) (restTime / timeBase);
                    if (restTime % timeBase != 0)
                    {
                        if (restTime < timeBase)
                        {
                            timeBaseCount++;
                        }
                        else
                        {
                            double time = restTime % timeBase;
                            if (time >= (timeBase / 2))
                            {
                                timeBaseCount++;
                            }
                        }
                    }

                    int need = (int) AlignToUnit(duration / timeBase, 1, RoundType.Round);
                    need %= multiple;
                    if (timeBaseCount != need)
                    {
                        timeBaseCount = need;
                    }

                    if (timeBaseCount > 0)
                    {
                        bytes.Add((byte) timeBaseCount);
                        bytes.Add(0);
                    }

                    for (int i = 0; i < periodCount; i++)
                    {
                        bytes.Add(255);
                        bytes.Add(0);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// Fixed extension word [0x10, 0x03], the same pair BuildMultiChannel writes before action
        /// slices when Extension is on.
        /// </summary>
        private List<byte> GetSingleChannelExtensionBytes()
        {
            return new List<byte>() {0x10, 0x03} ;
        }
        /// <summary>
        /// Encodes an action mark as a single word [number, 0x02]. Returns null for numbers 0 or
        /// below, and callers skip a null result.
        /// </summary>
        private List<byte> GetActionDataSliceActionMarkBytes(int number)
        {
            List<byte> bytes = null;
            if (number > 0)
            {
                bytes = new List<byte> {(byte) number, 0x02};
            }

            return bytes;
        }

        /// <summary>
        /// Same sampling rule as the channel overload, but applied to BuildSingleChannel's working
        /// node list, so virtual nodes inserted during slicing are visible here. It has neither the
        /// empty-list guard nor the before-first-node check. Callers must therefore pass a time at
        /// or after the first node.
        /// </summary>
        private double GetNodeLevel(List<INode> nodes, double time, bool front = true)
        {
            double tempLevel = 0;
            for (int j = 0; j < nodes.Count; j++)
            {
                // 遍历节点: 找到时间上满足指定时间的节点,如果时间上匹配, 返回此节点的电平
                var node = nodes[j];
                if (node.Time < time)
                {
                    continue;
                }

                if (node.Time == time)
                {
                    if (front)
                    {
                        tempLevel = node.Level;
                    }
                    else
                    {
                        for (int k = j + 1; k < nodes.Count; k++)
                        {
                            INode tempNode = nodes[k];
                            if (tempNode.Time == node.Time)
                            {
                                tempLevel = tempNode.Level;
                            }
                            else
                            {
                                tempLevel = node.Level;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // previousNode and node bracket the requested time. Both General gives linear
                    // interpolation; otherwise a curve is built over the surrounding span, as in
                    // the other overload.
                    var previousNode = nodes[j - 1];
                    if (previousNode.Type == NodeType.General && node.Type == NodeType.General)
                    {
                        tempLevel = previousNode.Level + ((node.Level - previousNode.Level) * (time - previousNode.Time)) /
                                    (node.Time - previousNode.Time);
                    }
                    else
                    {
                        int st = j - 1;
                        int end = j;
                        if (previousNode.Type != NodeType.General)
                        {
                            for (int k = j - 1; k >= 0; k--)
                            {
                                INode tempNode = nodes[k];
                                if (tempNode.Type == NodeType.General)
                                {
                                    st = k;
                                    break;
                                }
                            }
                        }

                        if (node.Type != NodeType.General)
                        {
                            for (int k = j; k < nodes.Count; k++)
                            {
                                INode tempNode = nodes[k];
                                if (tempNode.Type == NodeType.General)
                                {
                                    end = k;
                                    break;
                                }
                            }
                        }

                        List<INode> curveNodes = new List<INode>();
                        for (int k = st; k <= end; k++)
                        {
                            INode curveNode = nodes[k];
                            curveNodes.Add(curveNode);
                        }

                        List<IDot> curveDots = curveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level))
                                                         .Cast<IDot>()
                                                         .ToList();

                        PathCurve curve = new PathCurve(curveDots);
                        tempLevel = curve.GetOrdinate(time);
                    }

                    // Keeps the interpolated level in 0–100.
                    if (tempLevel > 100)
                    {
                        tempLevel = 100;
                    }
                    else if (tempLevel < 0)
                    {
                        tempLevel = 0;
                    }
                }

                break;
            }

            return tempLevel;
        }

        /// <summary>
        /// Produces one channel's byte stream. Invalid input (null settings or channel, or fewer
        /// than two nodes) only records error messages and returns null. Otherwise the method
        /// aligns node and mark times, expands spline nodes, and cuts the timeline into action
        /// slices. It then splits each slice into duty and mark sections, encodes them, appends the
        /// end-code and version words, and can write the channel's listing. Each step works on the
        /// slices the previous step left in _singleActionDataSlices.
        /// </summary>
        private List<byte> BuildSingleChannel(ConvertSettings settings, IChannel channel)
        {
            List<byte> allBuf = null;
            // Each failing condition adds its own message, so a single call may record both a
            // settings error and a channel error.
            if (settings == null || channel == null || channel.Nodes.Count < 2)
            {
                if (settings == null)
                {
                    var message = new SignalMessage(Severity.Error, "Settings is null.");
                    _errorMessages.Add(message);
                }

                if (channel == null)
                {
                    var message = new SignalMessage(Severity.Error, "Channel is null.");
                    _errorMessages.Add(message);
                }
                else
                {
                    if (channel.Nodes.Count < 2)
                    {
                        var message = new SignalMessage(Severity.Error, $"{channel.Name} is invalid.");
                        _errorMessages.Add(message);
                    }
                }
            }
            else
            {
                // Frame period in ms, truncated down to whole time bases. 50 Hz with time base 0.5
                // gives 20 ms; with time base 3 it gives 6 × 3 = 18 ms.
                var currentFrameRateMillisecond = (1d / settings.FrameRate) * 1000; //ms, 帧率周期
                var frameRateMilliSecond = (int) (currentFrameRateMillisecond / settings.TimeBase) * settings.TimeBase;

                // A time base longer than the frame period truncates the frame to 0, so one time
                // base is used as the frame instead.
                if (frameRateMilliSecond <= 0)
                {
                    frameRateMilliSecond = settings.TimeBase;
                }
                //节点预处理: 时间基距对齐
                var nodes = new List<INode>();
                // The method works on aligned copies, so the caller's channel nodes keep their
                // original times.
                foreach (var nd in channel.Nodes)
                {
                    var alignTime = AlignToUnit(nd.Time, settings.TimeBase, RoundType.Round);
                    var gNode = new GeneralNode(alignTime, nd.Level, nd.Type);
                    nodes.Add(gNode);
                }

                //标记预处理
                var marks = new List<IMark>();
                // Marks are copied with aligned offsets in the same way.
                foreach (var mk in channel.Marks)
                {
                    var alignTime = AlignToUnit(mk.Offset, settings.TimeBase, RoundType.Round);
                    var aMark = new DefaultMark(mk.ID, mk.Number, alignTime);
                    marks.Add(aMark);
                }
                

                //如果有样条曲线节点,生成样条曲线节点
                if (nodes.Any(nd => nd.Type == NodeType.CubicSpline))
                {
                    // When any spline node is present, the working list is replaced by
                    // GUIService.GenerateCublicSplineNodes, which is given the frame period.
                    nodes = GUIService.GenerateCublicSplineNodes(nodes, frameRateMilliSecond);
                }
                
                //数据划分: 划分为按帧间隔的动作数据块
                _singleActionDataSlices = new List<ActionDataSlice>();
                // Walks consecutive node pairs. Pairs with a zero or negative time span, such as
                // vertical steps, produce no slice.
                for (int i = 1; i < nodes.Count; i++)
                {
                    var cn = nodes[i];
                    var pn = nodes[i - 1];
                    if (cn.Time - pn.Time <= 0)
                    {
                        continue;
                    }

                    // A flat span at 0 or 100 becomes one slice of its full length, which later
                    // encodes as a single duty-off or duty-on run.
                    if (cn.Level == pn.Level && (cn.Level == 100 || cn.Level == 0)) //上一个节点与当前节点电平相等,且电平为0或者100,说明是个水平线条
                    {
                        var tempSlice = new ActionDataSlice
                        {
                            Time = pn.Time, Level = cn.Level, Duration = AlignToUnit(cn.Time - pn.Time, settings.TimeBase, RoundType.Round)
                        };
                        _singleActionDataSlices.Add(tempSlice);
                    }
                    else //不是水平线条,按帧间隔分
                    {
                        // Any other span is cut into frame-length slices, each with the level
                        // sampled at its end. For example, with a 20 ms frame, nodes (0 ms, 0) to
                        // (30 ms, 60) give slices [0,20] at level 40 and [20,30] at level 60.
                        double st = pn.Time;
                        double end = cn.Time;
                        while (st < end)
                        {
                            // Each candidate slice end is aligned to the time base, so slice
                            // boundaries stay on whole time bases.
                            double dstEnd = AlignToUnit(st + frameRateMilliSecond, settings.TimeBase, RoundType.Round);
                            // The next piece would pass cn. If the whole span is shorter than a
                            // frame and more nodes follow, the slice is stretched across later
                            // nodes instead of emitting a short slice.
                            if (dstEnd > end) //动作块分割到最后一帧,但是最后一帧不足帧率时间
                            {
                                if (cn.Time - pn.Time < frameRateMilliSecond && i != (nodes.Count - 1) )//不足一个帧率,且不是最后一个节点,说明分割到后面一个节点,后面节点时间大于一个帧率
                                {
                                    // Finds the first later node at least one frame after pn. At
                                    // exactly one frame, the slice ends on that node. Beyond one
                                    // frame, a virtual node is inserted at pn + frame with the
                                    // interpolated level, and the slice ends there. Setting i = j
                                    // makes the outer loop resume with the pair that starts at
                                    // this end point.
                                    for (int j = i + 1; j < nodes.Count; j++)
                                    {
                                        var tempNd = nodes[j];
                                        var duration =
                                            AlignToUnit(tempNd.Time - pn.Time, settings.TimeBase, RoundType.Round);
                                        if (duration >= frameRateMilliSecond)
                                        {
                                            if (duration == frameRateMilliSecond)
                                            {
                                                dstEnd = tempNd.Time;
                                            }
                                            else //后面节点导致时间长度大于一个帧率,需要插入
                                            {
                                                //虚节点时间
                                                var virtualTime = AlignToUnit(pn.Time + frameRateMilliSecond,
                                                                              settings.TimeBase, RoundType.Round);
                                                var virtualLevel = GetNodeLevel(nodes, virtualTime);
                                                var virtualNode = new GeneralNode(virtualTime, virtualLevel);

                                                nodes.Insert(j, virtualNode); //插入虚节点
                                                dstEnd = virtualTime;
                                            }

                                            i = j; //索引变更
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Otherwise the final piece is clipped to cn.
                                    dstEnd = end;
                                }
                            }

                            var dataSlice = new ActionDataSlice
                            {
                                Time = st, Duration = AlignToUnit(dstEnd - st, settings.TimeBase, RoundType.Round)
                            };
                            // The level is sampled at the slice end in the working list, which
                            // already contains any virtual node.
                            dataSlice.Level = GetNodeLevel(nodes, dstEnd);
                            _singleActionDataSlices.Add(dataSlice);
                            st = dstEnd;
                        }
                    }
                }

                foreach (var mk in marks)
                {
                    for (int i = 0; i < _singleActionDataSlices.Count; i++)
                    {
                        var dataSlice = _singleActionDataSlices[i];
                        // Slice end, re-aligned so it compares cleanly with the aligned mark
                        // offsets.
                        var sliceEndTime = AlignToUnit(dataSlice.Time + dataSlice.Duration, settings.TimeBase, RoundType.Round);
                        // Each mark goes to the first slice whose closed interval [Time, end]
                        // contains it, so a mark on a shared boundary lands in the earlier slice.
                        // A mark outside every slice is dropped.
                        if (dataSlice.Time <= mk.Offset && mk.Offset <= sliceEndTime)
                        {
                            dataSlice.Marks.Add(mk);
                            break;
                        }
                    }
                }

                foreach (var dSlice in _singleActionDataSlices)
                {
                    bool needContinuousHorizontal = true;
                    // On-time is the level's share of the frame period, or of the slice length
                    // when that is longer. For example, frame 20 ms, level 40 and time base 0.5
                    // give 8 ms on and 12 ms off; a flat 100 slice of 300 ms gives 300 ms on and
                    // no off.
                    double maxTime = frameRateMilliSecond; //按照帧率时间输出
                    if (dSlice.Duration > frameRateMilliSecond)
                    {
                        maxTime = dSlice.Duration;
                    }

                    double dutyOnTime = maxTime * (dSlice.Level / 100);
                    dutyOnTime = AlignToUnit(dutyOnTime, settings.TimeBase, RoundType.Round);
                    // Any non-zero level gets at least one time base of on-time.
                    if (dutyOnTime <= 0 && dSlice.Level > 0)
                    {
                        dutyOnTime = settings.TimeBase;
                    }

                    // On-time longer than the slice is clipped to the slice, and no off section
                    // follows. This happens for short last slices: 10 ms at level 60 would need 12
                    // ms.
                    if (dutyOnTime > dSlice.Duration)
                    {
                        dutyOnTime = AlignToUnit(dSlice.Duration, settings.TimeBase, RoundType.Round);
                        needContinuousHorizontal = false;
                    }

                    if (dutyOnTime > 0)
                    {
                        var dutySectionOn = new DutySection
                        {
                            Type = DutySectionType.DutyOn, Time = dSlice.Time, Duration = dutyOnTime, Level = dSlice.Level
                        };
                        dSlice.DutySections.Add(dutySectionOn);
                    }

                    // The off section fills the rest of the slice; a level of 100 never gets one.
                    if (needContinuousHorizontal && dSlice.Level < 100)
                    {
                        var dutyOffTime = dSlice.Duration - dutyOnTime;
                        dutyOffTime = AlignToUnit(dutyOffTime, settings.TimeBase, RoundType.Round);
                        if (dutyOffTime > 0)
                        {
                            var dutySectionOff = new DutySection
                            {
                                Type = DutySectionType.DutyOff,
                                Time = AlignToUnit(dSlice.Time + dutyOnTime, settings.TimeBase, RoundType.Round),
                                Duration = dutyOffTime
                            };
                            dSlice.DutySections.Add(dutySectionOff);
                        }
                    }

                    // Places each of the slice's marks among its sections. A mark at a section's
                    // start goes before it, one at its end goes after it, and one strictly inside
                    // splits the section into two parts with the mark between.
                    foreach (var mk in dSlice.Marks)
                    {
                        for (int i = 0; i < dSlice.DutySections.Count; i++)
                        {
                            var section = dSlice.DutySections[i];
                            var sectionEndTime = AlignToUnit(section.Time + section.Duration, settings.TimeBase, RoundType.Round);
                            if (mk.Offset == section.Time || mk.Offset == sectionEndTime)
                            {
                                var markSection = new DutySection {Type = DutySectionType.ActionMark, Time = mk.Offset, ActionMark = mk};
                                if (mk.Offset == section.Time)
                                {

                                    dSlice.DutySections.Insert(i, markSection);

                                }
                                else
                                {
                                    dSlice.DutySections.Insert(i + 1, markSection);
                                }

                                break;
                            }

                            // The closed upper bound is already handled by the equality test
                            // above, so only interior offsets get here. The two inserts at i + 1
                            // leave the order section, mark, newSection.
                            if (section.Time < mk.Offset && mk.Offset <= sectionEndTime)
                            {
                                section.Duration = AlignToUnit(mk.Offset - section.Time, settings.TimeBase, RoundType.Round);
                                var markSection = new DutySection{Type = DutySectionType.ActionMark, Time = mk.Offset, ActionMark = mk};
                                var newSection = new DutySection
                                {
                                    Type = section.Type, Time = mk.Offset, Level = section.Level,
                                    Duration = AlignToUnit(sectionEndTime - mk.Offset, settings.TimeBase, RoundType.Round)
                                };
                                dSlice.DutySections.Insert(i + 1, newSection);
                                dSlice.DutySections.Insert(i + 1, markSection);
                                break;
                            }
                        }
                    }
                }

                //输出字节: 同时统计每个动作块所含有的时基数
                allBuf = new List<byte>();
                // Sections are encoded in order. Each section keeps its own bytes for the listing,
                // while allBuf receives the concatenation.
                foreach (var slice in _singleActionDataSlices)
                {
                    foreach (var section in slice.DutySections)
                    {
                        switch (section.Type)
                        {
                            case DutySectionType.ActionMark:
                                // Marks numbered 0 or below encode to null and add nothing to the
                                // stream.
                                var tempBytes = GetActionDataSliceActionMarkBytes(section.ActionMark.Number);
                                if (tempBytes != null)
                                {
                                    section.Bytes = tempBytes;
                                    allBuf.AddRange(tempBytes);
                                }

                                break;
                            case DutySectionType.DutyOff:
                                var offBytes = GetActionDataSliceDutyOffBytes(section.Level, section.Duration,
                                                                              settings.TimeBase, settings.Period);
                                if (offBytes != null)
                                {
                                    section.Bytes = offBytes;
                                    allBuf.AddRange(offBytes);
                                    // Rebuilds the slice's time-base total from the words. A
                                    // type-3 word adds its low nibble × 255; any other word adds
                                    // its value byte. For example, [90,0,0x22,3] adds 90 + 2 × 255
                                    // = 600.
                                    for (int off = 0; off < offBytes.Count; off += 2)
                                    {
                                        var aByte = offBytes[off];
                                        var bByte = offBytes[off + 1];
                                        int value = 0;
                                        if (bByte == 0x03) //周期
                                        {
                                            string str = System.Convert.ToString(aByte, 2);
                                            if (str.Length < 8)
                                            {
                                                str = str.PadLeft(8, '0');
                                            }

                                            // The low four bits of the value byte are read from
                                            // its zero-padded binary text.
                                            string lowNibbleBits = str.Substring(4);
                                            value = System.Convert.ToInt32(lowNibbleBits, 2);
                                            value *= 0xff;
                                        }
                                        else
                                        {
                                            value = aByte;
                                        }


                                        slice.TimeBaseCount = slice.TimeBaseCount + value;
                                    }
                                }

                                break;
                            case DutySectionType.DutyOn:
                                // Duty-on words are encoded and counted the same way.
                                var onBytes = GetActionDataSliceDutyOnBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                if (onBytes != null)
                                {
                                    section.Bytes = onBytes;
                                    allBuf.AddRange(onBytes);
                                    for (int on = 0; on < onBytes.Count; on += 2)
                                    {
                                        var aByte = onBytes[on];
                                        var bByte = onBytes[on + 1];
                                        int value = 0;
                                        if (bByte == 0x03) //周期
                                        {
                                            string str = System.Convert.ToString(aByte, 2);
                                            if (str.Length < 8)
                                            {
                                                str = str.PadLeft(8, '0');
                                            }

                                            string lowNibbleBits = str.Substring(4);
                                            value = System.Convert.ToInt32(lowNibbleBits, 2);
                                            value *= 0xff;
                                        }
                                        else
                                        {
                                            value = aByte;
                                        }


                                        slice.TimeBaseCount = slice.TimeBaseCount + value;
                                    }
                                }

                                break;
                        }
                    }
                }

                // end code
                // portCount =1, reserved bit,level=1000000
                string bitStr = "1";
                // The end word reflects the last node of the caller's channel, not the aligned
                // working list. A level of exactly 100 gives 11000000 = 0xC0, any other level
                // gives 10000000 = 0x80, followed by type 3.
                INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
                if (lastNode.Level == 100)
                {
                    bitStr = bitStr + "1";
                }
                else
                {
                    bitStr = bitStr + "0";
                }

                bitStr = bitStr + "000000";
                var endCode = System.Convert.ToByte(bitStr, 2);
                allBuf.Add(endCode);
                allBuf.Add(0x03);
                //文件尾
                var endCodeSlice = new ActionDataSlice {Type = ActionDataSliceType.EndCode};
                // The end and version words are also stored as their own slice types, so the
                // listing can print them after the action slices.
                endCodeSlice.EndCodeBytes.Add(endCode);
                endCodeSlice.EndCodeBytes.Add(0x03);
                _singleActionDataSlices.Add(endCodeSlice);

                // 文件类型和版本号
                var ver = System.Convert.ToByte(_version.Major);

                // The version word [Major, 0] closes the stream.
                allBuf.Add(ver);
                allBuf.Add(0);
                var verSlice = new ActionDataSlice { Type = ActionDataSliceType.Information };
                verSlice.InformationBytes.Add(ver);
                verSlice.InformationBytes.Add(0);
                _singleActionDataSlices.Add(verSlice);

                //是否输出lst文件
                if (settings.OutputListFile && settings.ListFileDirectory!=string.Empty)
                {
                    // The listing is named after the channel (<name>.lst) inside
                    // ListFileDirectory.
                    var fileName = Path.Combine(settings.ListFileDirectory, channel.Name + ".lst");
                    OutputSingleChannelDetailList(fileName, settings, _singleActionDataSlices);
                }
            }

            return allBuf;
        }

        //输出单通道的详细列表
        private void OutputSingleChannelDetailList(string filePath, ConvertSettings settings, List<ActionDataSlice> slices)
        {
            //如果文件存在, 则先删除文件
            if (File.Exists(filePath))
            {
                // File.OpenWrite opens an existing file without truncating it, so the old listing
                // is deleted first; otherwise the tail of a longer previous file would remain.
                File.Delete(filePath);
            }

            // Separator lines are ';' followed by 112 characters: '=' between blocks and '-'
            // between parts of a block.
            string equalString = ";";
            for (int i = 0; i < 112; i++)
            {
                equalString += "=";
            }

            string dashString = ";";
            int totalCount = 112;
            for (int i = 0; i < totalCount; i++)
            {
                dashString += "-";
            }

            using (var sw = new StreamWriter(File.OpenWrite(filePath)))
            {
                // Header: the banner, then the time base, frame rate and the Period and Extension
                // switches.
                sw.WriteLine(equalString);
                sw.WriteLine($";  {_fullVersion}");
                sw.WriteLine(dashString);
                sw.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
                sw.WriteLine($";  Frame Rate = {settings.FrameRate} Hz");
                sw.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");
                sw.WriteLine(settings.Extension ? ";  Extension = On" : ";  Extension = Off");

                sw.WriteLine(equalString);

                foreach (var slice in slices)
                {
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:
                            //输出每一数据块
                            var level = AlignToUnit(slice.Level, 0.01, RoundType.Round);
                            sw.WriteLine($";  Level = {level} %, Time = {slice.Time}, Length = {slice.Duration}");

                            sw.WriteLine(dashString);

                            //输出扩展字节
                            if (slice.ExtensionBytes != null && slice.ExtensionBytes.Count >=2)
                            {
                                sw.WriteLine(";  Extension");
                                sw.WriteLine(dashString);
                                string c1 = slice.ExtensionBytes[1].ToString("X1");
                                string c0 = slice.ExtensionBytes[0].ToString("X2");
                                sw.WriteLine("DW 0x" + c1 + c0);
                                sw.WriteLine(dashString);
                            }

                            //输出sections
                            for (int j = 0; j < slice.DutySections.Count; j++)
                            {
                                var section = slice.DutySections[j];
                                switch (section.Type)
                                {
                                    case DutySectionType.ActionMark:
                                        sw.WriteLine($";  Action Mark, Number = {section.ActionMark.Number}, Time = {section.Time} ms");
                                        sw.WriteLine(dashString);
                                        // Mark words print their bytes from last to first, the
                                        // last one unpadded and the rest as two hex digits: [5,
                                        // 0x02] becomes DW 0x205.
                                        var markString = "";
                                        if (section.Bytes != null && section.Bytes.Count > 0)
                                        {
                                            for (int i = section.Bytes.Count - 1; i >= 0; i--)
                                            {
                                                if (i == section.Bytes.Count - 1)
                                                {
                                                    //不补位
                                                    markString += section.Bytes[i].ToString("X");
                                                }
                                                else
                                                {
                                                    //补位
                                                    markString += section.Bytes[i].ToString("X2");
                                                }
                                            }

                                            sw.WriteLine("DW 0x" + markString);
                                            if (j != slice.DutySections.Count - 1)
                                            {
                                                sw.WriteLine(dashString);
                                            }
                                        }

                                        break;
                                    case DutySectionType.DutyOn:
                                    case DutySectionType.DutyOff:
                                        var dTime = section.Time;
                                        var dLength = section.Duration;
                                        // Duty heading with the time and length re-aligned to the
                                        // time base.
                                        var dTime2 = AlignToUnit(dTime, settings.TimeBase, RoundType.Round);
                                        var dLength2 = AlignToUnit(dLength, settings.TimeBase, RoundType.Round);
                                        sw.WriteLine(section.Type == DutySectionType.DutyOn
                                                         ? $";  Duty On, Time = {dTime2} ms, Length = {dLength2} ms"
                                                         : $";  Duty Off, Time = {dTime2} ms, Length = {dLength2} ms");
                                        sw.WriteLine(dashString);

                                        // Each (value, type) pair prints as 0x, then the type
                                        // digit, then two value digits; for example, [45, 1]
                                        // becomes 0x12D. Sixteen words go on each DW line,
                                        // separated by commas, with a line break after the last
                                        // word.
                                        sw.Write("DW ");
                                        if (section.Bytes != null && section.Bytes.Count > 0)
                                        {
                                            for (int b = 0; b < section.Bytes.Count; b += 2)
                                            {
                                                var typeHex = section.Bytes[b + 1].ToString("X1");
                                                var valueHex = section.Bytes[b].ToString("X2");
                                                sw.Write("0x" + typeHex + valueHex);
                                                if ((b / 2 + 1) % 16 == 0)
                                                {
                                                    sw.Write("\r\n");
                                                    if ((b + 2) < section.Bytes.Count)
                                                    {
                                                        sw.Write("DW ");
                                                    }
                                                }
                                                else
                                                {
                                                    if (b == section.Bytes.Count - 2)
                                                    {
                                                        sw.Write("\r\n");
                                                    }
                                                    else
                                                    {
                                                        sw.Write(", ");
                                                    }
                                                }
                                            }
                                        }

                                        // A dash separator goes between sections but not after the
                                        // last one; an equals line closes the slice.
                                        if (j != slice.DutySections.Count - 1)
                                        {
                                            sw.WriteLine(dashString);
                                        }

                                        break;
                                }
                            }


                            sw.WriteLine(equalString);
                            break;

                        case ActionDataSliceType.EndCode:
                            sw.WriteLine(";  End Code");
                            sw.WriteLine(dashString);
                            string endCodeString = "";
                            // The end code prints reversed like a mark: [0x80, 0x03] becomes DW
                            // 0x380.
                            for (int j = slice.EndCodeBytes.Count - 1; j >= 0; j--)
                            {
                                if (j == slice.EndCodeBytes.Count - 1)
                                {
                                    //不补位
                                    endCodeString += slice.EndCodeBytes[j].ToString("X");
                                }
                                else
                                {
                                    //补位
                                    endCodeString += slice.EndCodeBytes[j].ToString("X2");
                                }
                            }

                            sw.WriteLine("DW 0x" + endCodeString);
                            sw.WriteLine(equalString);
                            break;
                        case ActionDataSliceType.Information:
                            sw.WriteLine(";  File Type And Version");
                            sw.WriteLine(dashString);
                            string verString = "";
                            // The version word prints reversed the same way: [1, 0] becomes DW
                            // 0x001.
                            for (int j = slice.InformationBytes.Count - 1; j >= 0; j--)
                            {
                                if (j == slice.InformationBytes.Count - 1)
                                {
                                    verString += slice.InformationBytes[j].ToString("X");
                                }
                                else
                                {
                                    verString += slice.InformationBytes[j].ToString("X2");
                                }
                            }

                            sw.WriteLine("DW 0x" + verString);
                            sw.WriteLine(equalString);
                            break;
                        default:
                            break;
                    }
                }

                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Same mark word as in single-channel output: [number, 0x02], or null for numbers 0 or
        /// below.
        /// </summary>
        private List<byte> GetMultiChannelActionMarkBytes(int number)
        {
            List<byte> bytes = null;
            if (number > 0)
            {
                bytes = new List<byte> {(byte) number, 0x02};
            }

            return bytes;
        }

        /// <summary>
        /// Encodes one multi-channel duty section. The pin states come first, packed into type-1
        /// words, followed by the duration as type-0 count words and, when period is set, type-3
        /// repeat words. Returns null when duration or timeBase is not positive. BuildMultiChannel
        /// skips the leading pin words when totalling TimeBaseCount, so there must be exactly
        /// ceil(pins / 8) of them.
        /// </summary>
        private List<byte> GetMultiChannelDutyBytes(Dictionary<string, string> pinsState, double duration, double timeBase, bool period)
        {
            List<byte> bytes = null;
            if (duration > 0 && timeBase > 0)
            {
                bytes = new List<byte>();
                var portBytes = new List<byte>();
                var portState = "";
                // Each pin's '0' or '1' is prepended, so the first pin ends up in the lowest bit,
                // and every eight pins produce one word. For example, pins A=1, B=0, C=1 give
                // "101", padded to 00000101, i.e. [0x05, 0x01].
                foreach (var pair in pinsState)
                {
                    portState = pair.Value + portState;
                    if (portState.Length == 8)
                    {
                        var portByte = System.Convert.ToByte(portState, 2);
                        portBytes.Add(portByte);
                        portBytes.Add(0x01);
                        portState = "";
                    }
                }

                // Leftover pins are padded with leading zeros, so the unused high bits stay 0.
                if (portState != "")
                {
                    while (portState.Length % 8 != 0)
                    {
                        portState = "0" + portState;
                    }

                    var portByte = System.Convert.ToByte(portState, 2);
                    portBytes.Add(portByte);
                    portBytes.Add(0x01);
                }

                bytes.AddRange(portBytes);

                // Duty序列中,任意一个Duty数据表示的最大时间长度
                int multiple = (int) (Math.Pow(2, 8) - 1);
                var timeBaseMaxTime = timeBase * multiple;
                // The block length is truncated to two decimals; at time base 0.5 it stays 127.5.
                timeBaseMaxTime = (int) (timeBaseMaxTime * 100) / 100.0; //保留两位小数
                // When period is on, any section of at least one block uses repeat words. Unlike
                // the single-channel encoders, the level plays no part in this choice.
                if (period && duration >= timeBaseMaxTime)
                {
                    var periodCount = (int) (duration / timeBaseMaxTime); // 连续水平线条产生的周期数
                    var restPeriodTime = duration - (periodCount * timeBaseMaxTime); // 剩余时间, 不足一个周期对应的时间

                    // Leftover time bases. A leftover below one base, including zero, counts as 1
                    // here before being replaced by round(duration / timeBase) mod 255. For
                    // example, 255 ms at 0.5 gives 2 blocks and a leftover of 0, which becomes 1
                    // and then 510 mod 255 = 0, so only [0x22, 0x03] is written.
                    var timeBaseCount = (int) (restPeriodTime / timeBase);
                    if (restPeriodTime < timeBase)
                    {
                        timeBaseCount++;
                    }
                    else
                    {
                        double time = restPeriodTime % timeBase;
                        if (time >= (timeBase / 2))
                        {
                            timeBaseCount++;
                        }
                    }

                    var need = (int) AlignToUnit(duration / timeBase, 1, RoundType.Round);
                    need %= multiple;
                    if (timeBaseCount != need)
                    {
                        timeBaseCount = need;
                    }

                    if (timeBaseCount > 0)
                    {
                        bytes.Add((byte) timeBaseCount);
                        bytes.Add(0x00);
                    }


                    // Whole blocks go into repeat words: groups of 15 as 0x2F and the remainder as
                    // 0x20 + n, all with type 3.
                    int innerMultiple = (int) Math.Pow(2, 4) - 1;
                    int innerPeriodCount = periodCount / innerMultiple;
                    int lastPeriodCount = periodCount - innerMultiple * innerPeriodCount;

                    if (lastPeriodCount > 0)
                    {
                        string str = System.Convert.ToString(lastPeriodCount, 2);
                        if (str.Length < 4)
                        {
                            while (str.Length < 4)
                            {
                                str = "0" + str;
                            }
                        }
                        else if (str.Length > 4)
                        {
                            str = "1111";
                        }

                        str = "0010" + str;
                        var tempByte = System.Convert.ToByte(str, 2);
                        bytes.Add(tempByte);
                        bytes.Add(0x03);
                    }

                    for (int i = 0; i < innerPeriodCount; i++)
                    {
                        string str = "00101111";
                        var aByte = System.Convert.ToByte(str, 2);
                        bytes.Add(aByte);
                        bytes.Add(0x03);
                    }
                }
                else
                {
                    // Plain path: a leftover count word [n, 0x00], then one [255, 0x00] per whole
                    // block. For example, 100 ms at 0.5 gives 0 blocks and 200 bases, i.e. [200,
                    // 0x00].
                    var periodCount = (int) (duration / (timeBase * multiple));
                    var restTime = duration - (timeBase * multiple) * periodCount;
                    var timeBaseCount = (int) (restTime / timeBase);
                    if (restTime < timeBase)
                    {
                        // A zero leftover writes no count word. The mod-255 correction below also
                        // runs only when a count word will be written.
                        if (restTime > 0)
                        {
                            timeBaseCount++;
                        }
                    }
                    else
                    {
                        double time = restTime % timeBase;
                        if (time >= (timeBase / 2))
                        {
                            timeBaseCount++;
                        }
                    }

                    if (timeBaseCount > 0)
                    {
                        int need = (int) AlignToUnit(duration / timeBase, 1, RoundType.Round);
                        need %= multiple;
                        if (timeBaseCount != need)
                        {
                            timeBaseCount = need;
                        }

                        bytes.Add((byte) timeBaseCount);
                        bytes.Add(0x00);
                    }

                    for (int i = 0; i < periodCount; i++)
                    {
                        bytes.Add(255);
                        bytes.Add(0x00);
                    }
                }
            }

            return bytes;
        }

        //通道结束电平是否为0
        private static bool EndLevelWithZero(KeyValuePair<string, double> pair)
        {
            // Predicate for RemoveAll: drops channels whose end level is exactly 0 from the duty
            // staircase.
            return pair.Value == 0;
        }

        //输出多通道的详细列表
        private void OutputMultiChannelDetailList(string filePath, ConvertSettings settings, List<MultiActionDataSlice> multiActionDataSlices)
        {
            //如果文件存在, 则先删除文件
            if (File.Exists(filePath))
            {
                // Deleted first because File.OpenWrite does not truncate an existing file.
                File.Delete(filePath);
            }

            string equalString = ";";
            for (int i = 0; i < 112; i++)
            {
                equalString += "=";
            }

            string dashString = ";";
            for (int i = 0; i < 112; i++)
            {
                dashString += "-";
            }

            // The header matches the single-channel listing: banner, time base, frame rate, Period
            // and Extension.
            using (var sw = new StreamWriter(File.OpenWrite(filePath))) //创建文件
            {
                sw.WriteLine(equalString);
                sw.WriteLine($";  {_fullVersion}");
                sw.WriteLine(dashString);
                sw.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
                sw.WriteLine($";  Frame Rate = {settings.FrameRate} Hz");
                sw.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");
                sw.WriteLine(settings.Extension ? ";  Extension = On" : ";  Extension = Off");

                sw.WriteLine(equalString);
                //输出每个通道的所有数据块
                foreach (var slice in multiActionDataSlices)
                {
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:
                            // The multi-channel action heading has no level; levels appear on each
                            // duty section instead.
                            sw.WriteLine($";  Time = {slice.Time} ms, Length = {slice.Duration} ms");
                            sw.WriteLine(dashString);

                            //输出扩展字节
                            if (slice.ExtensionBytes != null && slice.ExtensionBytes.Count >=2)
                            {
                                sw.WriteLine(";  Extension");
                                sw.WriteLine(dashString);
                                string c1 = slice.ExtensionBytes[1].ToString("X1");
                                string c0 = slice.ExtensionBytes[0].ToString("X2");
                                sw.WriteLine("DW 0x" + c1 + c0);
                                sw.WriteLine(dashString);
                            }


                            foreach (var section in slice.MultiDutySections)
                            {
                                switch (section.Type)
                                {
                                    case DutySectionType.ActionMark:
                                        // Marks print only when they were encoded, i.e. numbered
                                        // above 0.
                                        if (section.Bytes != null && section.Bytes.Count > 0)
                                        {
                                            sw.WriteLine($";  Action Mark, Number = {section.ActionMark.Number}, Time = {section.ActionMark.Offset} ms");
                                            sw.WriteLine(dashString);
                                            string markString = "";
                                            for (int i = section.Bytes.Count - 1; i >= 0; i--)
                                            {
                                                if (i == section.Bytes.Count - 1)
                                                {
                                                    //不补位
                                                    markString += section.Bytes[i].ToString("X");
                                                }
                                                else
                                                {
                                                    //补位
                                                    markString += section.Bytes[i].ToString("X2");
                                                }
                                            }

                                            sw.WriteLine("DW 0x" + markString);
                                        }

                                        break;
                                    case DutySectionType.DutyOn:
                                    case DutySectionType.DutyOff:
                                        if (section.Bytes != null && section.Bytes.Count > 0)
                                        {
                                            var dTime = section.Time;
                                            // Time and length are rounded to three decimals, and
                                            // the level to two, only when their scaled text still
                                            // shows a fractional part. Both section types print as
                                            // "Duty Change".
                                            if ((section.Time * 1000).ToString().Contains(".")) //ms
                                            {
                                                dTime = (int) (section.Time * 1000 + 0.5) / 1000.0; //四舍五入
                                            }

                                            var dLength = section.Duration;
                                            if ((section.Duration * 1000).ToString().Contains("."))
                                            {
                                                dLength = (int) (section.Duration * 1000 + 0.5) / 1000.0; //四舍五入
                                            }

                                            var dLevel = section.Level;
                                            if ((section.Level * 100).ToString().Contains("."))
                                            {
                                                dLevel = (int) (section.Level * 100 + 0.5) / 100.0; //四舍五入
                                            }

                                            sw.WriteLine(section.Type == DutySectionType.DutyOff
                                                             ? $";  Duty Change, Time = {dTime} ms, Length = {dLength} ms, Level = {dLevel} %"
                                                             : $";  Duty Change, Time = {dTime} ms, Length = {dLength} ms, Level = {dLevel} %");
                                            sw.WriteLine(dashString);

                                            // Words print sixteen per DW line. The leading
                                            // pin-state words appear first as 0x1.. entries, ahead
                                            // of the count words.
                                            sw.Write("DW ");
                                            for (int i = 0; i < section.Bytes.Count; i += 2)
                                            {
                                                string typeHex = section.Bytes[i + 1].ToString("X1");
                                                string valueHex = section.Bytes[i].ToString("X2");
                                                sw.Write("0x" + typeHex + valueHex);
                                                if ((i / 2 + 1) % 16 == 0)
                                                {
                                                    sw.Write("\r\n");
                                                    if (i + 2 < section.Bytes.Count)
                                                    {
                                                        sw.Write("DW ");
                                                    }
                                                }
                                                else
                                                {
                                                    if (i == section.Bytes.Count - 2)
                                                    {
                                                        sw.Write("\r\n");
                                                    }
                                                    else
                                                    {
                                                        sw.Write(", ");
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                }

                                // A dash separator goes between sections, none after the last.
                                var secIndex = slice.MultiDutySections.IndexOf(section);
                                if (secIndex != slice.MultiDutySections.Count - 1)
                                {
                                    sw.WriteLine(dashString);
                                }
                            }

                            sw.WriteLine(equalString);
                            break;
                        case ActionDataSliceType.EndPortState:
                            // End port state: one pin word per eight channels, in the same word
                            // format.
                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {
                                sw.WriteLine(";  End Port State");
                                sw.WriteLine(dashString);
                                sw.Write("DW ");
                                for (int i = 0; i < slice.Bytes.Count; i += 2)
                                {
                                    string typeHex = slice.Bytes[i + 1].ToString("X1");
                                    string valueHex = slice.Bytes[i].ToString("X2");
                                    sw.Write("0x" + typeHex + valueHex);
                                    if ((i / 2 + 1) % 16 == 0)
                                    {
                                        sw.Write("\r\n");
                                        if (i + 2 < slice.Bytes.Count)
                                        {
                                            sw.Write("DW ");
                                        }
                                    }
                                    else
                                    {
                                        if (i == slice.Bytes.Count - 2)
                                        {
                                            sw.Write("\r\n");
                                        }
                                        else
                                        {
                                            sw.Write(", ");
                                        }
                                    }
                                }

                                sw.WriteLine(equalString);
                            }

                            break;
                        case ActionDataSliceType.EndCode:
                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {
                                sw.WriteLine(";  End Code");
                                sw.WriteLine(dashString);
                                // The extension word, when present, prints before the end word
                                // [0x80, 0x03], which prints as DW 0x380.
                                if (slice.ExtensionBytes != null && slice.ExtensionBytes.Count >= 2)
                                {
                                    sw.WriteLine(";  Extension");
                                    sw.WriteLine(dashString);
                                    string c1 = slice.ExtensionBytes[1].ToString("X1");
                                    string c0 = slice.ExtensionBytes[0].ToString("X2");
                                    sw.WriteLine("DW 0x" + c1 + c0);
                                    sw.WriteLine(dashString);
                                }
                                string endString = "";
                                for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                                {
                                    if (i == slice.Bytes.Count - 1)
                                    {
                                        //不补位
                                        endString += slice.Bytes[i].ToString("X");
                                    }
                                    else
                                    {
                                        //补位
                                        endString += slice.Bytes[i].ToString("X2");
                                    }
                                }

                                sw.WriteLine("DW 0x" + endString);
                                sw.WriteLine(equalString);
                            }

                            break;
                        case ActionDataSliceType.Information:
                            // The version word [Major, 0x01] prints reversed: DW 0x101.
                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {
                                sw.WriteLine(";  File Type And Version");
                                sw.WriteLine(dashString);
                                string verString = "";
                                for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                                {
                                    if (i == slice.Bytes.Count - 1)
                                    {
                                        verString += slice.Bytes[i].ToString("X");
                                    }
                                    else
                                    {
                                        verString += slice.Bytes[i].ToString("X2");
                                    }
                                }

                                sw.WriteLine("DW 0x" + verString);
                                sw.WriteLine(equalString);
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one combined stream for all port pins. Each pin gets a copy of the channel whose
        /// Label matches, or an empty channel. All copies are aligned and padded to a common end
        /// time, and the timeline is cut into frame sections, with long flat ones merged when
        /// Period is on. The sections become data slices, each split into a staircase of duty
        /// sections over the pin bits with marks inserted. End-port-state, end-code and version
        /// slices are appended, then everything is encoded. Returns null for null settings, no
        /// channels or no ports.
        /// </summary>
        private List<byte> BuildMultiChannel(ConvertSettings settings, List<IChannel> channels)
        {
            List<byte> allBuf = null;
            if (settings == null)
            {
                return null;
            }

            if (channels == null || channels.Count <= 0 || settings.PortsState == null || settings.PortsState.Ports.Count <= 0)
            {
                return null;
            }

            var newChannels = new List<IChannel>();


            //生成多路channels,无对应动作的引脚生成空通道
            int countindex = 1;
            // One working channel per pin, in port-then-pin order; EndPortState packs its bits in
            // this order. The first channel whose Label equals the pin's label is copied, so
            // several pins may share one source channel.
            foreach (var port in settings.PortsState.Ports)
            {
                foreach (var pin in port.Pins)
                {
                    if (pin.CorrespondingActionLabel != string.Empty) //有label
                    {
                        var find = false;
                        //寻找相应动作
                        foreach (var ch in channels)
                        {
                            if (ch.Label == pin.CorrespondingActionLabel)
                            {
                                find = true;
                                var newChannel = new DefaultChannel {Name = ch.Name};

                                // Channel names key the per-slice level dictionaries, whose Add
                                // rejects duplicates. A repeated name therefore gets "_1" appended
                                // until it is unique: three pins on channel Arm become Arm, Arm_1
                                // and Arm_1_1.
                                if (newChannels.Count > 0)
                                {
                                    foreach (var c in newChannels)
                                    {
                                        if (c.Name == newChannel.Name)
                                        {
                                            bool ttIsRepeated = true;
                                            var tempName = newChannel.Name + "_1";
                                            while (ttIsRepeated)
                                            {
                                                ttIsRepeated = false;
                                                foreach (var tempC in newChannels)
                                                {
                                                    if (tempC.Name == tempName)
                                                    {
                                                        ttIsRepeated = true;
                                                        tempName += "_1";
                                                        break;
                                                    }
                                                }
                                            }

                                            newChannel.Name = tempName;
                                            break;
                                        }
                                    }
                                }

                                // Marks and nodes are copied, so the alignment below changes only
                                // the working channels.
                                newChannel.Label = ch.Label;
                                foreach (var mark in ch.Marks)
                                {
                                    var newMark = new DefaultMark
                                    {
                                        Number = mark.Number, Offset = mark.Offset, ID = mark.ID
                                    };
                                    newChannel.Marks.Add(newMark);
                                }

                                foreach (var nd in ch.Nodes)
                                {
                                    var ns = new GeneralNode(nd.Time, nd.Level, nd.Type);
                                    newChannel.Nodes.Add(ns);
                                }

                                newChannels.Add(newChannel);
                                break;
                            }
                        }

                        // Pins without a label, or whose label matches no channel, get empty
                        // channels named Empty_1, Empty_2 and so on, numbered in order of
                        // appearance.
                        if (!find)
                        {
                            var newChannel = new DefaultChannel {Name = "Empty_" + countindex};
                            newChannels.Add(newChannel);
                            countindex++;
                        }
                    }
                    else
                    {
                        //没有label
                        var newChannel = new DefaultChannel {Name = "Empty_" + countindex};
                        newChannels.Add(newChannel);
                        countindex++;
                    }
                }
            }

            //节点对齐到时基
            foreach (var o in newChannels)
            {
                // Node times are snapped to the time base in place. A spline node that lands on
                // its predecessor's time, or a node that lands on a spline predecessor's time, is
                // pushed one time base later so the two stay distinct.
                for (int i = 0; i < o.Nodes.Count; i++)
                {
                    var oldNode = o.Nodes[i];
                    if (oldNode.Time % settings.TimeBase != 0)
                    {
                        oldNode.Time = AlignToUnit(oldNode.Time, settings.TimeBase, RoundType.Round);
                        var oldNodeIndex = o.Nodes.IndexOf(oldNode);
                        if (oldNodeIndex - 1 >= 0)
                        {
                            var previousNode = o.Nodes[oldNodeIndex - 1];
                            if (oldNode.Type == NodeType.CubicSpline)
                            {
                                if (previousNode.Time == oldNode.Time)
                                {
                                    oldNode.Time = previousNode.Time + settings.TimeBase;
                                }
                            }
                            else
                            {
                                if (previousNode.Time == oldNode.Time && previousNode.Type == NodeType.CubicSpline)
                                {
                                    oldNode.Time = previousNode.Time + settings.TimeBase;
                                }
                            }
                        }
                    }
                }

                //优化节点位置相同的节点
                o.Nodes = GUIService.OptimizeNodes(o.Nodes);
            }


            //标记对齐到时基
            foreach (var ch in newChannels)
            {
                // Mark offsets are snapped in place on the copies.
                foreach (var o in ch.Marks)
                {
                    if (o.Offset % settings.TimeBase != 0)
                    {
                        o.Offset = AlignToUnit(o.Offset, settings.TimeBase, RoundType.Round);
                    }
                }
            }

            //计算最大总时长
            double maxTime = 0;
            // The common end time is the latest last-node time among channels with at least two
            // nodes.
            foreach (var ch in newChannels)
            {
                if (ch.Nodes.Count >= 2)
                {
                    var eNode = ch.Nodes[ch.Nodes.Count - 1];
                    var tt = eNode.Time;
                    if (tt > maxTime)
                    {
                        maxTime = tt;
                    }
                }
            }

            //相应通道补在最后
            GeneralNode o2;
            // GetNodeLevel returns 0 past a channel's last node, so every channel is defined up to
            // maxTime. Channels with fewer than two nodes become flat 0 from 0 to maxTime; shorter
            // channels get a final node that holds their last level.
            foreach (var ch in newChannels)
            {
                if (ch.Nodes == null || ch.Nodes.Count < 2)
                {
                    ch.Nodes = new List<INode>();
                    var node1 = new GeneralNode(0, 0);
                    var node2 = new GeneralNode(maxTime, 0);
                    ch.Nodes.Add(node1);
                    ch.Nodes.Add(node2);
                }
                else
                {
                    var eNode = ch.Nodes[ch.Nodes.Count - 1];
                    if (eNode.Time < maxTime) //相应通道时间补最大时间
                    {
                        o2 = new GeneralNode(maxTime, eNode.Level);
                        ch.Nodes.Add(o2);
                    }
                }
            }

            //优化节点
            foreach (var o in newChannels)
            {
                o.Nodes = GUIService.OptimizeNodes(o.Nodes);
            }

            // 生成样条曲线节点
            double currentFrameRateMillisecond = (1.0 / settings.FrameRate) * 1000; //ms, 帧率周期
            // Frame period truncated to whole time bases, at least one time base, as in
            // BuildSingleChannel.
            double frameRateMilliSecond = (int)(currentFrameRateMillisecond / settings.TimeBase) * settings.TimeBase;
            
            if (frameRateMilliSecond <= 0)
            {
                frameRateMilliSecond = settings.TimeBase;
            }
            foreach (var ch in newChannels)
            {
                if (ch.Nodes.Count >= 2)
                {
                    // Spline expansion here is given the time base as its step, not the frame
                    // period.
                    ch.Nodes = GUIService.GenerateCublicSplineNodes(ch.Nodes, settings.TimeBase);
                }
            }

            //根据帧率分割LevelChangeSection
            double startTime = 0;
            var multiSections = new List<MultiActionLevelChangeSection>();
            // Frame sections run from 0 to maxTime, with the last one clipped: 50 ms with 20 ms
            // frames gives [0,20], [20,40] and [40,50]. A section is marked non-horizontal when
            // any channel's level differs between its two ends.
            while (startTime < maxTime)
            {
                double endTime = AlignToUnit(startTime + frameRateMilliSecond, settings.TimeBase, RoundType.Round);
                if (endTime > maxTime)
                {
                    endTime = maxTime;
                }

                var multiSection = new MultiActionLevelChangeSection {StartTime = startTime, EndTime = endTime};
                foreach (var ch in newChannels)
                {
                    var st = GetNodeLevel(ch, startTime);
                    var en = GetNodeLevel(ch, endTime);
                    multiSection.StartLevels.Add(ch.Name, st);
                    multiSection.EndLevels.Add(ch.Name, en);
                    if (st != en)
                    {
                        multiSection.IsHorizontal = false;
                    }
                }

                multiSections.Add(multiSection);

                startTime = endTime;
            }

            //根据节点和通道生成ActionMark
            var actionMarks = new List<IMark>();
            // Marks from all channels are merged into one list. A mark at an offset that is
            // already taken replaces the earlier one, so the later channel's mark wins.
            foreach (var ch in newChannels)
            {
                foreach (var mk in ch.Marks)
                {
                    foreach (var amk in actionMarks)
                    {
                        if (amk.Offset == mk.Offset)
                        {
                            var ind = actionMarks.IndexOf(amk);
                            actionMarks.RemoveAt(ind);
                            break;
                        }
                    }

                    actionMarks.Add(mk);
                }
            }

            //递归所有水平线条,增加周期
            if (settings.Period)
            {
                // With Period on, adjacent horizontal sections whose levels match are merged, and
                // i is stepped back so the grown section is compared again. Three flat 20 ms
                // sections collapse into one 60 ms section.
                for (int i = 0; i < multiSections.Count - 1; i++)
                {
                    var section = multiSections[i];
                    var nextSec = multiSections[i + 1];

                    if (section.IsHorizontal && nextSec.IsHorizontal)
                    {
                        var all = section.StartLevels.All(startLevel => (startLevel.Value == nextSec.EndLevels[startLevel.Key]));
                        if (all)
                        {
                            section.EndTime = nextSec.EndTime;
                            multiSections.RemoveAt(i + 1);
                            i--;
                        }
                    }
                }
            }

            //数据块转输出动作数据块
            //单个数据块最大时间
            var maxPeriodTime = (int) (Math.Pow(2, 8) - 1) * settings.TimeBase;
            maxPeriodTime = AlignToUnit(maxPeriodTime, settings.TimeBase, RoundType.Round);
            var slices = new List<MultiActionDataSlice>();
            foreach (var section in multiSections)
            {
                var startUnitTime = section.StartTime;
                var endUnitTime = section.EndTime;

                var needTime = AlignToUnit(section.EndTime - section.StartTime, settings.TimeBase, RoundType.Round);
                // A long flat section that satisfies IsLowHigh() becomes a single slice covering
                // the whole section, encoded later with repeat words. Its end levels are sampled
                // one block after its start.
                if (settings.Period && section.IsHorizontal && section.IsLowHigh() && needTime >= maxPeriodTime)
                {
                    var slice = new MultiActionDataSlice
                    {
                        Time = startUnitTime,
                        Duration = AlignToUnit(endUnitTime - startUnitTime, settings.TimeBase, RoundType.Round)
                    };
                    foreach (var ch in newChannels)
                    {
                        var tStart = GetNodeLevel(ch, startUnitTime);
                        var tEnd = GetNodeLevel(ch, startUnitTime + maxPeriodTime);

                        slice.StartLevels.Add(ch.Name, tStart);
                        slice.EndLevels.Add(ch.Name, tEnd);
                    }

                    slices.Add(slice);
                    slices[slices.Count - 1].IsSecitonLastDataSlice = true;
                }
                else
                {
                    // Other sections are cut into frame-length slices, plus a shorter remainder
                    // slice when needed.
                    while (startUnitTime + frameRateMilliSecond <= endUnitTime)
                    {
                        var slice = new MultiActionDataSlice {Time = startUnitTime, Duration = frameRateMilliSecond};
                        foreach (var ch in newChannels)
                        {
                            var tls = GetNodeLevel(ch, startUnitTime);
                            var tle = GetNodeLevel(ch, startUnitTime + frameRateMilliSecond);
                            slice.StartLevels.Add(ch.Name, tls);
                            slice.EndLevels.Add(ch.Name, tle);
                        }

                        slices.Add(slice);

                        startUnitTime = AlignToUnit(startUnitTime + frameRateMilliSecond, settings.TimeBase,
                                                    RoundType.Round);
                    }

                    if (startUnitTime < endUnitTime)
                    {
                        var slice = new MultiActionDataSlice
                        {
                            Time = AlignToUnit(startUnitTime, settings.TimeBase, RoundType.Round),
                            Duration = AlignToUnit(endUnitTime - startUnitTime, settings.TimeBase, RoundType.Round)
                        };
                        foreach (var ch in newChannels)
                        {
                            var tls = GetNodeLevel(ch, startUnitTime);
                            var tle = GetNodeLevel(ch, endUnitTime);
                            // Past a channel's last node GetNodeLevel yields 0, so the remainder
                            // slice reads the last node's level instead.
                            if (endUnitTime > ch.Nodes[ch.Nodes.Count - 1].Time)
                            {
                                tle = ch.Nodes[ch.Nodes.Count - 1].Level;
                            }

                            slice.StartLevels.Add(ch.Name, tls);
                            slice.EndLevels.Add(ch.Name, tle);
                        }

                        slice.IsSecitonLastDataSlice = true;
                        slices.Add(slice);
                    }

                    // The last slice of every section is flagged.
                    slices[slices.Count - 1].IsSecitonLastDataSlice = true;
                }
            }


            //把actionmark放到datasolice
            foreach (var am in actionMarks)
            {
                for (int i = 0; i < slices.Count; i++)
                {
                    var dataSlice = slices[i];
                    // Marks go to the first slice whose closed interval contains their offset;
                    // marks outside every slice are dropped.
                    var endTime = AlignToUnit(dataSlice.Time + dataSlice.Duration, settings.TimeBase, RoundType.Round);
                    if (dataSlice.Time <= am.Offset && am.Offset <= endTime)
                    {
                        dataSlice.ActionMarks.Add(am);
                        break;
                    }
                }
            }


            foreach (var slice in slices)
            {
                // Position of the slice, used to recognise the final slice.
                var index = slices.IndexOf(slice);
                // Pin bits for the slice: '1' for every channel with a non-zero end level.
                var pinsState = new Dictionary<string, string>();
                foreach (var pair in slice.EndLevels)
                {
                    var tStr = "1";
                    if (pair.Value == 0)
                    {
                        tStr = "0";
                    }

                    pinsState.Add(pair.Key, tStr);
                }

                // Non-zero end levels, sorted ascending, drive a staircase of duty-on sections.
                // Each step lasts the level increase as a share of the frame period, after which
                // that channel's bit is cleared. For example, frame 20 ms, time base 0.5, A=25 and
                // B=50 give [0,5] with A and B on, [5,10] with B on, then an off section [10,20]
                // with all bits clear.
                var sortedDict = new List<KeyValuePair<string, double>>(slice.EndLevels);
                sortedDict.Sort((firstPair, nextPair) => firstPair.Value.CompareTo(nextPair.Value));
                sortedDict.RemoveAll(EndLevelWithZero);

                var endTime = slice.Time + slice.Duration;
                endTime = AlignToUnit(endTime, settings.TimeBase, RoundType.Round);

                if (sortedDict.Count > 0)
                {
                    var currentStartTime = slice.Time;
                    var needContinuousHorizontal = true;
                    for (int i = 0; i < sortedDict.Count; i++)
                    {
                        var tPair = sortedDict[i];
                        var tLevel = tPair.Value;
                        var tLevel1 = 0.0;
                        if (i > 0)
                        {
                            tLevel1 = sortedDict[i - 1].Value;
                        }

                        // Channels with equal levels share one step and turn off together.
                        var dLevel = tLevel - tLevel1;
                        if (dLevel > 0)
                        {
                            var duration = frameRateMilliSecond * (dLevel / 100);
                            // A channel at 100 keeps its step until the end of the slice.
                            if (tLevel >= 100)
                            {
                                duration = AlignToUnit(endTime - currentStartTime, settings.TimeBase, RoundType.Round);
                            }
                            else
                            {
                                // Other steps round down to whole time bases, with a minimum of
                                // one time base.
                                duration = AlignToUnit(duration, settings.TimeBase, RoundType.RoundDown);
                                if (duration < settings.TimeBase)
                                {
                                    duration = settings.TimeBase;
                                }

                                var tempEndTime =
                                    AlignToUnit(currentStartTime + duration, settings.TimeBase, RoundType.Round);
                                // The top step of a slice whose highest level is below 100 is
                                // shortened to leave one time base for the off section.
                                if (i == sortedDict.Count - 1 && tLevel < 100 && tempEndTime >= endTime)
                                {
                                    duration = AlignToUnit(endTime - settings.TimeBase - currentStartTime,
                                                           settings.TimeBase, RoundType.Round);
                                }
                            }


                            var tEndTime = AlignToUnit(currentStartTime + duration, settings.TimeBase, RoundType.Round);
                            // A step that reaches the slice end is clipped to it and ends the
                            // staircase, with no off section.
                            if (tEndTime >= endTime)
                            {
                                duration = AlignToUnit(endTime - currentStartTime, settings.TimeBase, RoundType.Round);
                                var tSection = new MultiDutySection {Type = DutySectionType.DutyOn, Time = currentStartTime, Duration = duration, Level = tLevel};
                                foreach (var pair in pinsState)
                                {
                                    tSection.PinsState.Add(pair.Key, pair.Value);
                                }

                                slice.MultiDutySections.Add(tSection);
                                currentStartTime = endTime;
                                needContinuousHorizontal = false;
                                break;
                            }

                            var section2 = new MultiDutySection {Type = DutySectionType.DutyOn, Time = currentStartTime, Duration = duration, Level = tLevel};
                            foreach (var pair in pinsState)
                            {
                                section2.PinsState.Add(pair.Key, pair.Value);
                            }

                            slice.MultiDutySections.Add(section2);

                            currentStartTime = currentStartTime + duration;
                            currentStartTime = AlignToUnit(currentStartTime, settings.TimeBase, RoundType.Round);

                            if (tLevel >= 100)
                            {
                                break;
                            }
                        }

                        // After its step, this channel's bit is cleared for all later sections.
                        pinsState[tPair.Key] = "0";
                    }

                    var lastPair = sortedDict[sortedDict.Count - 1];
                    // An off section runs from the last step to the slice end, with every bit
                    // cleared.
                    if ((lastPair.Value < 100) & needContinuousHorizontal)
                    {
                        var tSection = new MultiDutySection {Type = DutySectionType.DutyOff};
                        tSection.Time = currentStartTime;
                        tSection.Duration = slice.Time + slice.Duration - currentStartTime;
                        tSection.Duration = AlignToUnit(tSection.Duration, settings.TimeBase, RoundType.Round);

                        tSection.Level = 0;
                        foreach (var pair in pinsState)
                        {
                            tSection.PinsState.Add(pair.Key, pair.Value);
                        }

                        slice.MultiDutySections.Add(tSection);
                    }
                }
                else
                {
                    // When all end levels are 0, one off section covers the whole slice. On the
                    // final slice, its length is rounded up to whole time bases if it is not
                    // already a multiple.
                    var section = new MultiDutySection
                    {
                        Type = DutySectionType.DutyOff, Time = slice.Time, Duration = slice.Duration
                    };
                    section.Level = 0;
                    foreach (var pair in pinsState)
                    {
                        section.PinsState.Add(pair.Key, pair.Value);
                    }

                    slice.MultiDutySections.Add(section);
                    if (index == slices.Count - 1)
                    {
                        var section2 = slice.MultiDutySections[slice.MultiDutySections.Count - 1];
                        if (section2.Duration % settings.TimeBase != 0)
                        {
                            //整除修正
                            section2.Duration = AlignToUnit(section2.Duration, settings.TimeBase, RoundType.RoundUp);
                        }
                    }
                }

                //插入mark
                foreach (var am in slice.ActionMarks)
                {
                    // Marks are inserted as in BuildSingleChannel, skipping mark sections already
                    // placed. An interior offset splits the duty section into two parts; the
                    // second part gets the same type and level and a copy of the pin states.
                    for (int i = 0; i < slice.MultiDutySections.Count; i++)
                    {
                        var section = slice.MultiDutySections[i];
                        if (section.Type == DutySectionType.ActionMark)
                        {
                            continue;
                        }

                        var sectionEndTime = AlignToUnit(section.Time + section.Duration, settings.TimeBase, RoundType.Round);
                        if (am.Offset == section.Time || am.Offset == sectionEndTime)
                        {
                            var tSection = new MultiDutySection {Type = DutySectionType.ActionMark, ActionMark = am, Time = am.Offset};

                            if (am.Offset == section.Time)
                            {
                                slice.MultiDutySections.Insert(i, tSection);
                            }
                            else
                            {
                                slice.MultiDutySections.Insert(i + 1, tSection);
                            }

                            break;
                        }

                        if (section.Time < am.Offset && am.Offset < sectionEndTime)
                        {
                            section.Duration = AlignToUnit(am.Offset - section.Time, settings.TimeBase, RoundType.Round);
                            var tSection = new MultiDutySection {Type = DutySectionType.ActionMark, ActionMark = am, Time = am.Offset};
                            var eSection = new MultiDutySection
                            {
                                Time = am.Offset,
                                Duration = AlignToUnit(sectionEndTime - am.Offset, settings.TimeBase, RoundType.Round),
                                Level = section.Level,
                                Type = section.Type
                            };
                            foreach (var pair in section.PinsState)
                            {
                                eSection.PinsState.Add(pair.Key, pair.Value);
                            }

                            slice.MultiDutySections.Insert(i + 1, eSection);
                            slice.MultiDutySections.Insert(i + 1, tSection);
                            break;
                        }
                    }
                }
            }


            //结束端口状态
            var endPortStateSlice = new MultiActionDataSlice {Type = ActionDataSliceType.EndPortState};
            // Trailer slices are appended in this order: end port state, end code, version.
            slices.Add(endPortStateSlice);

            //文件尾
            var endCodeSlice = new MultiActionDataSlice {Type = ActionDataSliceType.EndCode};
            slices.Add(endCodeSlice);

            //数据格式描述
            var verSlice = new MultiActionDataSlice {Type = ActionDataSliceType.Information};
            slices.Add(verSlice);

            allBuf = new List<byte>();

            //输出动作表数据
            foreach (var slice in slices)
            {
                switch (slice.Type)
                {
                    case ActionDataSliceType.Action:
                        // Each action slice starts with the extension word [0x10, 0x03] when
                        // Extension is on.
                        if (settings.Extension)
                        {
                            allBuf.Add(0x10);
                            allBuf.Add(0x03);
                            slice.ExtensionBytes.Add(0x10);
                            slice.ExtensionBytes.Add(0x03);
                        }

                        foreach (var section in slice.MultiDutySections)
                        {
                            switch (section.Type)
                            {
                                case DutySectionType.ActionMark:
                                    var amBytes = GetMultiChannelActionMarkBytes(section.ActionMark.Number);
                                    section.Bytes = amBytes;
                                    if (amBytes != null)
                                        allBuf.AddRange(amBytes);
                                    break;
                                case DutySectionType.DutyOff:
                                case DutySectionType.DutyOn:
                                    var tempBytes = GetMultiChannelDutyBytes(section.PinsState, section.Duration, settings.TimeBase, settings.Period);
                                    if (tempBytes != null)
                                    {
                                        // The leading pin-state words are skipped when totalling
                                        // time bases: ceil(pins / 8) words of two bytes each. For
                                        // example, 10 pins give 2 words, i.e. 4 bytes.
                                        var timComBytes = (section.PinsState.Count / 8);
                                        if (section.PinsState.Count != 0 && section.PinsState.Count % 8 != 0)
                                        {
                                            timComBytes++;
                                        }

                                        timComBytes *= 2;
                                        for (int ii = timComBytes; ii < tempBytes.Count; ii += 2)
                                        {
                                            byte aByte = tempBytes[ii];
                                            byte bByte = tempBytes[ii + 1];
                                            int value = 0;
                                            // A type-3 word adds its low nibble × 255; other words
                                            // add their value byte.
                                            if (bByte == 0x03)
                                            {
                                                string tempStr = System.Convert.ToString(aByte, 2);
                                                if (tempStr.Length < 8)
                                                {
                                                    tempStr = tempStr.PadLeft(8, '0');
                                                }

                                                string tempStr2 = tempStr.Substring(4);
                                                value = System.Convert.ToInt32(tempStr2, 2);
                                                value *= 0xff;
                                            }
                                            else
                                            {
                                                value = aByte;
                                            }

                                            slice.TimeBaseCount = slice.TimeBaseCount + value;
                                        }
                                    }

                                    section.Bytes = tempBytes;
                                    if (tempBytes != null)
                                        allBuf.AddRange(tempBytes);

                                    break;
                            }
                        }

                        break;
                    case ActionDataSliceType.EndPortState:
                        // One bit per working channel, first channel in the lowest bit, set only
                        // when its last node is exactly 100. Bits are packed eight per type-1 word
                        // and zero-padded at the top.
                        var byteList = new List<byte>();
                        var endString = "";
                        foreach (var ch in newChannels)
                        {
                            if (ch.Nodes.Count >= 2)
                            {
                                var eNode = ch.Nodes[ch.Nodes.Count - 1];
                                if (eNode.Level == 100)
                                {
                                    endString = "1" + endString;
                                }
                                else
                                {
                                    endString = "0" + endString;
                                }
                            }
                            else
                            {
                                endString = "0" + endString;
                            }

                            if (endString.Length == 8)
                            {
                                var tByte = System.Convert.ToByte(endString, 2);
                                byteList.Add(tByte);
                                byteList.Add(0x01);
                                endString = "";
                            }
                        }

                        if (endString != "")
                        {
                            while (endString.Length % 8 != 0)
                            {
                                endString = "0" + endString;
                            }

                            var tByte = System.Convert.ToByte(endString, 2);
                            byteList.Add(tByte);
                            byteList.Add(0x01);
                        }

                        slice.Bytes.AddRange(byteList);
                        allBuf.AddRange(byteList);
                        break;
                    case ActionDataSliceType.EndCode:
                        // End word 10000000 = 0x80 with type 3, preceded by the extension word
                        // when Extension is on.
                        string bitStr = "1000";
                        bitStr += "0000";
                        var endByte = System.Convert.ToByte(bitStr, 2);
                        var tBytes = new List<byte>() {endByte, 0x03};
                        if (settings.Extension)
                        {
                            allBuf.Add(0x10);
                            allBuf.Add(0x03);
                            slice.ExtensionBytes.Add(0x10);
                            slice.ExtensionBytes.Add(0x03);
                        }
                        slice.Bytes.AddRange(tBytes);
                        allBuf.AddRange(tBytes);
                        break;
                    case ActionDataSliceType.Information:

                        // Version word [Major, 0x01].
                        var verBytes = System.Convert.ToByte(_version.Major);
                        slice.Bytes.Add(verBytes);
                        slice.Bytes.Add(0x01);
                        allBuf.Add(verBytes);
                        allBuf.Add(0x01);
                        break;
                }
            }

            //是否输出lst文件
            if (settings.OutputListFile && settings.MultiChannelListFileName != string.Empty)
            {
                // The multi-channel listing takes its file name from the settings and goes in
                // ListFileDirectory.
                var fileName = Path.Combine(settings.ListFileDirectory, settings.MultiChannelListFileName);
                OutputMultiChannelDetailList(fileName, settings, slices);
            }

            return allBuf;
        }

        /// <summary>
        /// Entry point. Clears the messages, clamps the frame rate, optionally reverses and inverts
        /// the nodes, then builds output according to Type. vix returns one stream per channel,
        /// keyed by channel name; vdx returns one stream keyed by the multi-channel listing name
        /// without ".lst". The result is Fail when any error message was recorded and Success
        /// otherwise. For any other Type, both the result and convertDatas stay null.
        /// </summary>
        public ConverterResult Convert(ConvertSettings settings, List<IChannel> channels, out Dictionary<string, List<byte>> convertDatas)
        {
            convertDatas = null;
            ConverterResult result = null;
            _warningMessages.Clear();
            _errorMessages.Clear();
            // The frame rate is forced into 20–150 Hz, and the clamp is written back to the
            // caller's settings: 10 Hz becomes 20 Hz, i.e. 50 ms frames.
            if (settings.FrameRate < 20.0)
            {
                settings.FrameRate = 20.0;
            }
            else if (settings.FrameRate > 150.0)
            {
                settings.FrameRate = 150.0;
            }
            _cycleTime = 1000.0 / settings.FrameRate;
            // Reverse and Invert replace the Nodes of the caller's channel objects, so the caller
            // sees the transformed nodes afterwards. Reverse runs before invert.
            if (settings.Reverse)
            {
                foreach (var channel in channels)
                {
                    channel.Nodes = GUIService.GetReverseNodes(channel.Nodes);
                }
            }
            if (settings.Invert)
            {
                foreach (var channel in channels)
                {
                    channel.Nodes = GUIService.GetInvertNodes(channel.Nodes);
                }
            }
            switch (settings.Type)
            {
                case ConvertFileType.vix:
                    convertDatas = new Dictionary<string, List<byte>>();
                    // A channel that fails validation stores a null stream under its name.
                    // Duplicate channel names make Dictionary.Add throw.
                    foreach (var channel in channels)
                    {
                        var allBuf = BuildSingleChannel(settings, channel);
                        convertDatas.Add(channel.Name, allBuf);
                    }

                    result = _errorMessages.Count > 0
                                 ? new ConverterResult(ConverterResults.Fail, _warningMessages, _errorMessages)
                                 : new ConverterResult(ConverterResults.Success, _warningMessages, _errorMessages);
                    break;

                case ConvertFileType.vdx:
                    // A null stream is stored when BuildMultiChannel rejects its input.
                    var tempData = BuildMultiChannel(settings, channels);
                    // Replace removes every ".lst" occurrence, so "Arms.lst" becomes "Arms".
                    var tName = settings.MultiChannelListFileName.Replace(".lst", "");
                    convertDatas = new Dictionary<string, List<byte>>() {{tName, tempData}};
                    result = _errorMessages.Count > 0
                                 ? new ConverterResult(ConverterResults.Fail, _warningMessages, _errorMessages)
                                 : new ConverterResult(ConverterResults.Success, _warningMessages, _errorMessages);
                    break;
            }
            return result;
        }
    }
}
