/*
 * Turns edited action channels, which are time and level node curves with numbered marks, into
 * packed command streams of (data, control) byte pairs. There are three outputs: one stream per
 * channel (vix), one merged stream for the pins of a port map (vdx), or SPI bytes grouped four
 * slices to a control byte for NY5+ and NY6 settings. Each conversion method deep-copies the
 * channels, applies optional reverse and invert, and passes the copies to a builder. The builder
 * cuts time into slices, turns each slice's level into duty-on and duty-off sections on the
 * time-base grid, splices mark sections in, appends end and information records, and encodes
 * counts of at most 255 time bases per data byte. Optional list files echo the result as commented
 * DW lines. The message lists and two counters are instance fields that each conversion clears or
 * resets, so conversions running at the same time on one instance would share them.
 */
using Quaneno.Signal.Core;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using INode = Quaneno.Action.Core.INode;
using Quaneno.Core;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// Stateful converter. The fields hold the messages and counters of the conversion in progress.
    /// IsOutputListFile carries the list-file choice from the settings-based entry points to the
    /// path-based Convert.
    /// </summary>
    public class NY4Converter : IConverter
    {
        public NY4Converter()
        {
        }


        /// <summary>
        /// Set from settings.OutputListFile at the start of each settings-based conversion, and
        /// read back by the path-based Convert. A path conversion therefore writes list files only
        /// when the last settings-based call on this instance asked for them; on a fresh instance
        /// the value is false.
        /// </summary>
        public bool IsOutputListFile { get; set; }


        /// <summary>
        /// Converts copies of the given channels in the way settings.Type selects, and reports Fail
        /// when a builder recorded an error. vix gives one entry per channel keyed by channel name,
        /// so two channels with the same name make Dictionary.Add throw. vdx gives a single entry
        /// keyed by the list file name. Any other type leaves convertDatas null. settings is
        /// changed in place: TimeBase is truncated here, and the builders truncate it again.
        /// </summary>
        public ConverterResult Convert(ConvertSettings settings, List<IChannel> channels, out Dictionary<string, List<byte>> convertDatas)
        {
            // The out value stays null unless one of the two known file types is handled below.
            convertDatas = null;
            // Messages from an earlier call are dropped here. Both lists are shared by every
            // builder this call uses, and the result is judged from them at the end.
            warningMessages.Clear();
            errorMessages.Clear();
            // Remembers the choice so that a later Convert(path) on this instance writes list
            // files in the same way.
            IsOutputListFile = settings.OutputListFile;
            // Truncates the time base to three decimals. For example, 0.5129 becomes (int)512.9 =
            // 512, then 0.512. All later grid alignment uses this shortened value.
            settings.TimeBase = (int)(settings.TimeBase * 1000) / 1000.0;

            // The builders work on deep copies. Reverse and invert replace Nodes and rewrite mark
            // offsets, which would otherwise change the caller's channels.
            List<IChannel> channelList = new List<IChannel>();

            foreach (IChannel ch in channels)
            {
                // Name, label and Enable are copied. Marks and nodes are rebuilt as new objects
                // below, so no object is shared with the input.
                DefaultChannel channel = new DefaultChannel(ch.Name, ch.Label);
                channel.Enable = ch.Enable;
                foreach (IMark m in ch.Marks)
                {
                    // New mark objects, so the offset mirroring done under Reverse changes only
                    // these copies.
                    DefaultMark mark = new DefaultMark();
                    mark.Number = m.Number;
                    mark.Offset = m.Offset;
                    mark.ID = m.ID;
                    channel.Marks.Add(mark);
                }

                foreach (INode n in ch.Nodes)
                {
                    // GeneralNode is built with the original node type, so spline nodes stay
                    // spline nodes in the copy and the builders can still expand them.
                    GeneralNode node = new GeneralNode(n.Time, n.Level, n.Type);
                    channel.Nodes.Add(node);
                }

                channelList.Add(channel);
            }

            // Reverse mirrors each channel's node curve in time through GUIService. It then
            // mirrors the marks about the latest end time of any channel that has at least two
            // nodes.
            if (settings.Reverse)
            {
                foreach (IChannel ch in channelList)
                {
                    // GetReverseNodes returns a node list that replaces the copy's nodes.
                    ch.Nodes = Quaneno.Action.Gui.GUIService.GetReverseNodes(ch.Nodes);
                }

                // Latest last-node time over channels with two or more nodes. The leading 0 keeps
                // Max from throwing on an empty sequence, so with no such channel the result is 0
                // and the marks stay where they are. Example: last nodes at 80 and 120 ms give
                // 120.
                double maxOffset = (new double[] { 0 }).Concat(channelList.Where(ch => ch.Nodes.Count >= 2).Select(ch => ch.Nodes[ch.Nodes.Count - 1]).Select(endNode => endNode.Time)).Max();
                if (maxOffset > 0)
                {
                    foreach (IChannel ch in channelList)
                    {
                        if (ch.Marks.Count > 0)
                        {
                            foreach (IMark mark in ch.Marks)
                            {
                                // Example with maxOffset 120: a mark at 30 ms moves to 90 ms, so
                                // it keeps its distance from the end instead of from the start.
                                mark.Offset = maxOffset - mark.Offset;
                            }
                            // Reverse is called on the mark collection after mirroring, because
                            // the mirrored offsets come out in descending order.
                            ch.Marks.Reverse();
                        }
                    }
                }
            }

            // Invert runs after reverse, so it acts on the nodes that are already mirrored. Marks
            // are not touched by it.
            if (settings.Invert)
            {
                foreach (IChannel ch in channelList)
                {
                    // GetInvertNodes returns a node list that replaces the copy's nodes.
                    ch.Nodes = Quaneno.Action.Gui.GUIService.GetInvertNodes(ch.Nodes);
                }
            }

            switch (settings.Type)
            {
                case ConvertFileType.vix:
                    // vix: each channel becomes its own entry, keyed by channel name.
                    convertDatas = new Dictionary<string, List<byte>>();
                    foreach (IChannel ch in channelList)
                    {
                        // Each channel is encoded on its own. Problems found by the builder go to
                        // errorMessages, but an exception thrown while building leaves this
                        // method.
                        List<byte> bytes = this.BuildSingleChannel(settings, ch);
                        convertDatas.Add(ch.Name, bytes);
                    }
                    break;

                case ConvertFileType.vdx:
                    // BuildMultiChannel returns null when the port map is missing or empty, and
                    // that null is stored under the list name.
                    List<byte> mBytes = this.BuildMultiChannel(settings, channelList);
                    // The key is the list file name without folder or extension. For example, a
                    // path ending in out.lst gives the key out.
                    string name = Path.GetFileNameWithoutExtension(settings.MultiChannelListFileName);
                    convertDatas = new Dictionary<string, List<byte>>() { { name, mBytes } };
                    break;
            }

            ConverterResult re;
            // Fail as soon as any builder added an error. Warnings alone still give Success.
            if (errorMessages.Count > 0)
                re = new ConverterResult(ConverterResults.Fail, warningMessages, errorMessages);
            else
                re = new ConverterResult(ConverterResults.Success, warningMessages, errorMessages);

            return re;
        }

        /// <summary>
        /// Chooses how AlignToUnit snaps a value to a grid: Round takes the nearest multiple with
        /// ties going up, RoundUp takes the next multiple above, and RoundDown takes the multiple
        /// below.
        /// </summary>
        internal enum RoundType
        {
            Round,
            RoundUp,
            RoundDown,
        }

        /// <summary>
        /// Written as the data byte of each information record. The control byte paired with it is
        /// 1 in multi-channel streams and 0 in single-channel streams.
        /// </summary>
        private const int version = 4;
        /// <summary>
        /// Filled by the builders during a conversion and cleared when the next one starts. Any
        /// entry turns the result into Fail.
        /// </summary>
        private readonly List<IMessage> errorMessages = new List<IMessage>();
        /// <summary>
        /// Cleared at the start of each conversion together with errorMessages, and passed on in
        /// the result.
        /// </summary>
        private readonly List<IMessage> warningMessages = new List<IMessage>();
        /// <summary>
        /// Header text written at the top of each list file, built from the four constants below.
        /// </summary>
        private readonly string _fullVersion = "Action Converter " + _majorVersion + '.' + _minorVersion + " [" + _buildDate + '.' + _revision + ']';
        private const string _majorVersion = "3";
        private const string _minorVersion = "54";
        private const string _buildDate = "250519";
        private const string _revision = "00";
        /// <summary>
        /// Bit width of a count byte. 2^8 - 1 = 255 time bases is the most one data byte can hold,
        /// and the builders use 255 as the full-run size.
        /// </summary>
        private const int dataWidth = 8;
        /// <summary>
        /// Bit width of the repeat field in a period byte. 2^4 - 1 = 15 is the most full runs one
        /// period byte can repeat.
        /// </summary>
        private const int periodWidth = 4;
        /// <summary>
        /// Slice list built by BuildSingleChannel_Old and then passed to its list file writer.
        /// </summary>
        private List<ActionDataSlice> singleActionDataSlices = null;
        /// <summary>
        /// Total of the differences that occur when GetMultiChannelDutyBytes replaces its rounded
        /// remainder count with the count taken from the whole duration.
        /// </summary>
        private int _addCt = 0;
        /// <summary>
        /// Running total of time-base counts that GetMultiChannelDutyBytes emits outside period
        /// mode: 255 per full byte plus the remainder.
        /// </summary>
        private int _vdxCt = 0;


        /// <summary>
        /// Path-based vix conversion. VioFile reads the file, and its extension, frame rate,
        /// invert, period, reverse and time base become the settings. Each channel is built in its
        /// own try block, so an exception becomes an error message and the remaining channels still
        /// convert. A channel that fails gets no entry in convertedData.
        /// </summary>
        private ConverterResult Convert(string path, out Dictionary<string, List<byte>> convertedData)
        {
            // The shared message lists start empty for this file.
            warningMessages.Clear();
            errorMessages.Clear();
            VioFile vix = new VioFile(path);
            // Only these file-level values are taken over. Other settings keep their defaults from
            // ConvertSettings.
            var settings = new ConvertSettings
            {
                Extension = vix.Extension,
                FrameRate = vix.FrameRate,
                Invert = vix.Invert,
                Period = vix.Period,
                Reverse = vix.Reverse,
                TimeBase = vix.TimeBase
            };
            // Same three-decimal truncation of the time base as in the settings-based overload.
            settings.TimeBase = (int)(settings.TimeBase * 1000) / 1000.0;
            // A path conversion produces per-channel vix streams in every case.
            settings.Type = ConvertFileType.vix;
            // The list-file choice comes from the last settings-based conversion on this instance.
            settings.OutputListFile = IsOutputListFile;
            // List files for this path are written next to the source file, named after each
            // channel.
            settings.ListFileDirectory = Path.GetDirectoryName(path);

            List<IChannel> channelList = new List<IChannel>();

            // Channels are deep-copied as in the settings-based overload, so reverse and invert
            // change only the copies.
            foreach (IChannel ch in vix.Channels)
            {

                DefaultChannel channel = new DefaultChannel(ch.Name, ch.Label);
                channel.Enable = ch.Enable;
                foreach (IMark m in ch.Marks)
                {
                    DefaultMark mark = new DefaultMark();
                    mark.Number = m.Number;
                    mark.Offset = m.Offset;
                    mark.ID = m.ID;
                    channel.Marks.Add(mark);
                }

                foreach (INode n in ch.Nodes)
                {
                    // The node type is kept so that spline segments can still be expanded later.
                    GeneralNode node = new GeneralNode(n.Time, n.Level, n.Type);
                    channel.Nodes.Add(node);
                }

                channelList.Add(channel);
            }

            // Same reverse handling as in the settings-based Convert: node curves are mirrored,
            // and marks are mirrored about the latest channel end time.
            if (settings.Reverse)
            {
                foreach (IChannel ch in channelList)
                {
                    ch.Nodes = Quaneno.Action.Gui.GUIService.GetReverseNodes(ch.Nodes);
                }

                // The leading 0 keeps Max defined when no channel has two nodes. In that case
                // maxOffset is 0 and the marks stay unmirrored.
                double maxOffset = (new double[] { 0 }).Concat(channelList.Where(ch => ch.Nodes.Count >= 2).Select(ch => ch.Nodes[ch.Nodes.Count - 1]).Select(endNode => endNode.Time)).Max();
                if (maxOffset > 0)
                {
                    foreach (IChannel ch in channelList)
                    {
                        if (ch.Marks.Count > 0)
                        {
                            foreach (IMark mark in ch.Marks)
                            {
                                // Example: with maxOffset 100, a mark at 25 ms moves to 75 ms.
                                mark.Offset = maxOffset - mark.Offset;
                            }
                            ch.Marks.Reverse();
                        }
                    }
                }
            }

            // Invert follows reverse, as in the other overload.
            if (settings.Invert)
            {
                foreach (IChannel ch in channelList)
                {
                    ch.Nodes = Quaneno.Action.Gui.GUIService.GetInvertNodes(ch.Nodes);
                }
            }

            // The dictionary is created before the loop, so it exists even when every channel
            // fails.
            convertedData = new Dictionary<string, List<byte>>();

            foreach (IChannel ch in channelList)
            {
                // Errors are caught per channel. A duplicate channel name makes Add throw, and
                // that is recorded as an error for that channel as well.
                try
                {
                    List<byte> bytes = this.BuildSingleChannel(settings, ch);
                    convertedData.Add(ch.Name, bytes);
                }
                catch (Exception e)
                {
                    // Only the exception message is kept, as an Error-severity message.
                    SignalMessage sm = new SignalMessage(Severity.Error, e.Message);
                    errorMessages.Add(sm);
                }
            }

            ConverterResult re;
            // Fail when at least one channel recorded an error, even if the other channels
            // converted.
            if (errorMessages.Count > 0)
                re = new ConverterResult(ConverterResults.Fail, warningMessages, errorMessages);
            else
                re = new ConverterResult(ConverterResults.Success, warningMessages, errorMessages);

            return re;
        }

        /// <summary>
        /// Level of a channel at a given time. It is found from the first node whose time is at or
        /// after that time. An exact hit returns that node's level, or, with front false, the level
        /// of the last of several nodes sharing that time, which is the level after a vertical
        /// step. Between nodes it interpolates and clamps the result to 0..100. Times before the
        /// first node or after the last node, and channels with fewer than two nodes, give 0.
        /// Example: nodes (0,0) and (10,100) at time 4 give 40.
        /// </summary>
        private double GetNodeLevel(IChannel channel, double time, bool front = true)
        {
            double level = 0;

            // A null channel, null nodes, or fewer than two nodes leave the level at 0.
            if (channel?.Nodes != null && channel.Nodes.Count >= 2)
            {
                for (int i = 0; i < channel.Nodes.Count; i++)
                {
                    INode node = channel.Nodes[i];
                    // Nodes are assumed to be in time order. The first node at or after the time
                    // decides the result, and the loop breaks right after it.
                    if (node.Time >= time)
                    {
                        if (node.Time == time)
                        {
                            // front true takes the first node at this time, which is the level
                            // reached just before any vertical step at this time.
                            if (front)
                                level = node.Level;
                            else
                            {
                                // Starts from this node and lets each following node with the same
                                // time overwrite the level. The scan stops at the first later
                                // time.
                                level = node.Level;
                                for (int j = i + 1; j < channel.Nodes.Count; j++)
                                {
                                    INode next = channel.Nodes[j];
                                    if (next.Time == node.Time)
                                        level = next.Level;
                                    else
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Reached when node i is later than the requested time. Before the
                            // first node the level stays 0.
                            if (i == 0)
                                break;
                            INode preNode = channel.Nodes[i - 1];

                            // Two general neighbours give a straight-line interpolation. Example:
                            // (10,20) to (20,60) at 15 gives 20 + 40 * 5 / 10 = 40.
                            if (preNode.Type == NodeType.General && node.Type == NodeType.General)
                            {
                                level = preNode.Level + (node.Level - preNode.Level) * (time - preNode.Time) / (node.Time - preNode.Time);
                            }
                            else
                            {
                                // When a spline node is on either side, the range widens outward
                                // to the nearest general node on each side. The curve through all
                                // the spline nodes between them is then evaluated by PathCurve
                                // instead of a straight segment.
                                int sIndex = i - 1;
                                int eIndex = i;

                                if (preNode.Type != NodeType.General)
                                {
                                    // Searches backwards from the previous node. If no general
                                    // node is found, sIndex stays at i - 1.
                                    for (int j = i - 1; j >= 0; j--)
                                    {
                                        INode n = channel.Nodes[j];
                                        if (n.Type == NodeType.General)
                                        {
                                            sIndex = j;
                                            break;
                                        }
                                    }
                                }

                                if (node.Type != NodeType.General)
                                {
                                    // Searches forward from node i. If no general node is found,
                                    // eIndex stays at i.
                                    for (int j = i; j < channel.Nodes.Count; j++)
                                    {
                                        INode next = channel.Nodes[j];
                                        if (next.Type == NodeType.General)
                                        {
                                            eIndex = j;
                                            break;
                                        }
                                    }
                                }

                                // The node range from sIndex to eIndex, both included, is
                                // collected in order.
                                List<INode> tempList = new List<INode>();
                                for (int k = sIndex; k <= eIndex; k++)
                                {
                                    INode inode = channel.Nodes[k];
                                    tempList.Add(inode);
                                }

                                // PathCurve works on dots, so the node range is copied as (time,
                                // level) pairs.
                                List<IDot> realDots = tempList.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
                                PathCurve curve = new PathCurve(realDots);
                                // GetOrdinate evaluates the curve at the requested time.
                                level = curve.GetOrdinate(time);
                            }

                            // A curve can overshoot between its points, so the level is kept
                            // inside 0..100.
                            if (level > 100)
                                level = 100;
                            else if (level < 0)
                                level = 0;
                        }

                        // Only the first node at or after the time is ever used. Once it is
                        // handled, the loop ends.
                        break;
                    }
                }
            }

            return level;
        }

        /// <summary>
        /// Same lookup as the channel overload, but on a bare node list and without the two-node
        /// check. Builders use it on node lists they are still editing. An empty list gives 0.
        /// </summary>
        private double GetNodeLevel(List<INode> nodes, double time, bool front = true)
        {
            double level = 0;

            for (int i = 0; i < nodes.Count; i++)
            {
                INode node = nodes[i];
                // Nodes are read in list order. The first one at or after the time decides the
                // result.
                if (node.Time >= time)
                {
                    if (node.Time == time)
                    {
                        if (front)
                            level = node.Level;
                        else
                        {
                            // With front false, later nodes that share this time set the level,
                            // and this node's own level is taken once a later time is found.
                            for (int j = i + 1; j < nodes.Count; j++)
                            {
                                INode next = nodes[j];
                                if (next.Time == node.Time)
                                    level = next.Level;
                                else
                                {
                                    level = node.Level;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Before the first node the level stays 0.
                        if (i == 0)
                            break;
                        INode preNode = nodes[i - 1];

                        // Two general nodes are interpolated in a straight line, as in the channel
                        // overload.
                        if (preNode.Type == NodeType.General && node.Type == NodeType.General)
                        {
                            level = preNode.Level + (node.Level - preNode.Level) * (time - preNode.Time) / (node.Time - preNode.Time);
                        }
                        else
                        {
                            // A spline neighbour widens the range to the nearest general nodes on
                            // both sides, and PathCurve evaluates the curve through them.
                            int sIndex = i - 1;
                            int eIndex = i;

                            if (preNode.Type != NodeType.General)
                            {
                                for (int j = i - 1; j >= 0; j--)
                                {
                                    INode n = nodes[j];
                                    if (n.Type == NodeType.General)
                                    {
                                        sIndex = j;
                                        break;
                                    }
                                }
                            }

                            if (node.Type != NodeType.General)
                            {
                                for (int j = i; j < nodes.Count; j++)
                                {
                                    INode next = nodes[j];
                                    if (next.Type == NodeType.General)
                                    {
                                        eIndex = j;
                                        break;
                                    }
                                }
                            }

                            List<INode> tempList = new List<INode>();
                            for (int k = sIndex; k <= eIndex; k++)
                            {
                                INode inode = nodes[k];
                                tempList.Add(inode);
                            }

                            // The range is turned into (time, level) dots for PathCurve.
                            List<IDot> realDots = tempList.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
                            PathCurve curve = new PathCurve(realDots);
                            level = curve.GetOrdinate(time);
                        }

                        // Clamped to 0..100, as in the channel overload.
                        if (level > 100)
                            level = 100;
                        else if (level < 0)
                            level = 0;
                    }

                    break;
                }

            }
            return level;
        }

        /// <summary>
        /// Writes only the DW data lines of a multi-channel slice list, with no header or comment
        /// lines. Duty sections and the end port state become rows of control-and-data words.
        /// Marks, the end code and the information record each become a single word.
        /// </summary>
        private void OutputMultiChannelDetailList2(string filePath, ConvertSettings settings, List<MultiActionDataSlice> multiActionDataSlices)
        {
            // The old file is deleted first because File.OpenWrite does not truncate. Without the
            // delete, a shorter output would leave the tail of the previous file behind.
            if (File.Exists(filePath))
                File.Delete(filePath);

            using (StreamWriter writer = new StreamWriter(File.OpenWrite(filePath)))
            {
                foreach (MultiActionDataSlice slice in multiActionDataSlices)
                {
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:

                            // Only duty and mark sections produce lines. Other section types write
                            // nothing.
                            foreach (MultiDutySection s in slice.MultiDutySections)
                            {
                                switch (s.Type)
                                {
                                    case DutySectionType.DutyOn:
                                    case DutySectionType.DutyOff:
                                        // Sections without bytes, such as zero-length ones, are
                                        // skipped.
                                        if (s.Bytes != null && s.Bytes.Count > 0)
                                        {
                                            // Each (data, control) pair prints as one word: the
                                            // control byte as one hex digit followed by the data
                                            // byte as two. For example, data 0x91 with control 0
                                            // prints 0x091.
                                            writer.Write("DW ");
                                            for (int i = 0; i < s.Bytes.Count; i += 2)
                                            {

                                                // Bytes come in (data, control) pairs, so the list
                                                // length is expected to be even.
                                                string first1 = s.Bytes[i + 1].ToString("X1");
                                                string first2 = s.Bytes[i].ToString("X2");

                                                writer.Write("0x" + first1 + first2);

                                                // Sixteen words fill a DW row. A new row starts only
                                                // when more bytes follow, and the last word ends the
                                                // line.
                                                if ((i / 2 + 1) % 16 == 0)
                                                {
                                                    writer.Write("\r\n");
                                                    if (i + 2 < s.Bytes.Count)
                                                        writer.Write("DW ");
                                                }
                                                else
                                                    writer.Write(i == s.Bytes.Count - 2 ? "\r\n" : ", ");
                                            }
                                        }

                                        break;

                                    case DutySectionType.ActionMark:

                                        if (s.Bytes != null && s.Bytes.Count > 0)
                                        {

                                            // Marks print as one number with the bytes in reverse
                                            // order. The first byte printed is the last byte and
                                            // has no padding. For example, mark bytes {5, 0x02}
                                            // print as DW 0x205.
                                            string markHex = "";
                                            for (int i = s.Bytes.Count - 1; i >= 0; i--)
                                            {
                                                if (i == s.Bytes.Count - 1)
                                                    markHex += s.Bytes[i].ToString("X");
                                                else
                                                    markHex += s.Bytes[i].ToString("X2");
                                            }

                                            writer.WriteLine("DW 0x" + markHex);

                                        }
                                        break;

                                }
                            }
                            break;


                        case ActionDataSliceType.EndPortState:

                            // The end port state holds one (state, 1) pair per group of eight
                            // channels and prints like duty data.
                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {
                                writer.Write("DW ");
                                for (int i = 0; i < slice.Bytes.Count; i += 2)
                                {
                                    string first1 = slice.Bytes[i + 1].ToString("X1");
                                    string first2 = slice.Bytes[i].ToString("X2");

                                    writer.Write("0x" + first1 + first2);

                                    if ((i / 2 + 1) % 16 == 0)
                                    {
                                        writer.Write("\r\n");
                                        if (i + 2 < slice.Bytes.Count)
                                            writer.Write("DW ");
                                    }
                                    else
                                        writer.Write(i == slice.Bytes.Count - 2 ? "\r\n" : ", ");
                                }
                            }

                            break;

                        case ActionDataSliceType.EndCode:

                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {

                                // The end code prints its bytes in reverse as one word. For
                                // example, {0x80, 0x03} prints as 0x380.
                                string endCodeHex = "";
                                for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                                {
                                    if (i == slice.Bytes.Count - 1)
                                        endCodeHex += slice.Bytes[i].ToString("X");
                                    else
                                        endCodeHex += slice.Bytes[i].ToString("X2");
                                }

                                writer.WriteLine("DW 0x" + endCodeHex);

                            }

                            break;

                        case ActionDataSliceType.Information:

                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {

                                // The information record prints the same way: the control byte
                                // first, then the version byte as two hex digits.
                                string informationHex = "";
                                for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                                {
                                    if (i == slice.Bytes.Count - 1)
                                        informationHex += slice.Bytes[i].ToString("X");
                                    else
                                        informationHex += slice.Bytes[i].ToString("X2");
                                }

                                writer.WriteLine("DW 0x" + informationHex);

                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a commented listing of a multi-channel build. The header holds the converter
        /// text, time base, frame rate and period flag. Then, for each action slice, it lists the
        /// slice time and length, each duty change with its rounded time, length and level, and
        /// each mark. The end port state, end code and information records follow. Each entry is
        /// followed by its DW data rows. Comment lines start with a semicolon.
        /// </summary>
        private void OutputMultiChannelDetailList(string filePath, ConvertSettings settings, List<MultiActionDataSlice> multiActionDataSlices)
        {
            // Deleted first because File.OpenWrite keeps the old length, so leftover bytes would
            // survive a shorter file.
            if (File.Exists(filePath))
                File.Delete(filePath);

            // The separators are a semicolon followed by 112 equal signs or 112 hyphens, built
            // once for the whole file.
            string equalSigns = ";";
            for (int i = 0; i < 112; i++)
            {
                equalSigns += "=";
            }

            string hyphens = ";";
            for (int i = 0; i < 112; i++)
            {
                hyphens += "-";
            }

            using (StreamWriter writer = new StreamWriter(File.OpenWrite(filePath)))
            {
                writer.WriteLine(equalSigns);
                writer.WriteLine(";  " + _fullVersion);
                writer.WriteLine(hyphens);
                // F3 always shows three decimals. For example, 0.512 prints as 0.512 and 1 prints
                // as 1.000.
                writer.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
                // The frame rate prints with default formatting.
                writer.WriteLine(string.Format(";  Frame Rate = {0} Hz", settings.FrameRate));
                writer.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");

                writer.WriteLine(equalSigns);

                foreach (MultiActionDataSlice slice in multiActionDataSlices)
                {
                    switch (slice.Type)
                    {
                        // Each action slice opens with its start time and length in ms, as stored
                        // on the slice.
                        case ActionDataSliceType.Action:

                            writer.WriteLine(string.Format(";  Time = {0} ms, Length = {1} ms", slice.Time, slice.Duration));
                            writer.WriteLine(hyphens);

                            // The slice's sections are written in list order, so marks appear
                            // where they were spliced between duty sections.
                            foreach (MultiDutySection s in slice.MultiDutySections)
                            {
                                switch (s.Type)
                                {
                                    case DutySectionType.DutyOn:
                                    case DutySectionType.DutyOff:
                                        if (s.Bytes != null && s.Bytes.Count > 0)
                                        {

                                            // A value with at most three decimals prints
                                            // unchanged. Otherwise it is rounded half up to three
                                            // decimals. For example, 12.3456 becomes (int)(12345.6
                                            // + 0.5) / 1000 = 12.346.
                                            double time = s.Time;
                                            if ((s.Time * 1000).ToString().Contains("."))
                                                time = (int)(s.Time * 1000 + 0.5) / 1000.0;

                                            double duration = s.Duration;
                                            if ((s.Duration * 1000).ToString().Contains("."))
                                                duration = (int)(s.Duration * 1000 + 0.5) / 1000.0;

                                            // The level uses two decimals in the same way. For
                                            // example, 33.336 becomes (int)(3333.6 + 0.5) / 100 =
                                            // 33.34.
                                            double level = s.Level;
                                            if ((s.Level * 100).ToString().Contains("."))
                                                level = (int)(s.Level * 100 + 0.5) / 100.0;

                                            if (s.Type == DutySectionType.DutyOff)
                                                writer.WriteLine(string.Format(";  Duty Change, Time = {0} ms, Length = {1} ms, Level = {2} %", time, duration, level));
                                            else
                                                writer.WriteLine(string.Format(";  Duty Change, Time = {0} ms, Length = {1} ms, Level = {2} %", time, duration, level));

                                            writer.WriteLine(hyphens);

                                            // The data rows follow the comment line: sixteen
                                            // control-and-data words per DW row.
                                            writer.Write("DW ");
                                            for (int i = 0; i < s.Bytes.Count; i += 2)
                                            {

                                                string first1 = s.Bytes[i + 1].ToString("X1");
                                                string first2 = s.Bytes[i].ToString("X2");

                                                writer.Write("0x" + first1 + first2);

                                                if ((i / 2 + 1) % 16 == 0)
                                                {
                                                    writer.Write("\r\n");
                                                    if (i + 2 < s.Bytes.Count)
                                                        writer.Write("DW ");
                                                }
                                                else
                                                    writer.Write(i == s.Bytes.Count - 2 ? "\r\n" : ", ");
                                            }
                                        }

                                        break;

                                    case DutySectionType.ActionMark:

                                        if (s.Bytes != null && s.Bytes.Count > 0)
                                        {

                                            // Mark line: the mark's number and its offset in ms,
                                            // taken from the mark object.
                                            writer.WriteLine(string.Format(";  Action Mark, Number = {0}, Time = {1} ms", s.ActionMark.Number, s.ActionMark.Offset));
                                            writer.WriteLine(hyphens);

                                            // Mark bytes print reversed as one number, control
                                            // first. For example, {5, 2} gives 0x205.
                                            string markHex = "";
                                            for (int i = s.Bytes.Count - 1; i >= 0; i--)
                                            {
                                                if (i == s.Bytes.Count - 1)
                                                    markHex += s.Bytes[i].ToString("X");
                                                else
                                                    markHex += s.Bytes[i].ToString("X2");
                                            }

                                            writer.WriteLine("DW 0x" + markHex);

                                        }
                                        break;

                                }
                                // IndexOf finds the section's position, so that the hyphen line is
                                // left out after the slice's last section.
                                int dindex = slice.MultiDutySections.IndexOf(s);
                                if (dindex != slice.MultiDutySections.Count - 1)
                                    writer.WriteLine(hyphens);
                            }

                            // The equal-sign rule closes each action slice.
                            writer.WriteLine(equalSigns);

                            break;


                        case ActionDataSliceType.EndPortState:

                            // The end port state is written only when it has bytes, that is, when
                            // at least one channel exists.
                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {

                                writer.WriteLine(";  End Port State");
                                writer.WriteLine(hyphens);

                                writer.Write("DW ");
                                for (int i = 0; i < slice.Bytes.Count; i += 2)
                                {
                                    string first1 = slice.Bytes[i + 1].ToString("X1");
                                    string first2 = slice.Bytes[i].ToString("X2");

                                    writer.Write("0x" + first1 + first2);

                                    if ((i / 2 + 1) % 16 == 0)
                                    {
                                        writer.Write("\r\n");
                                        if (i + 2 < slice.Bytes.Count)
                                            writer.Write("DW ");
                                    }
                                    else
                                        writer.Write(i == slice.Bytes.Count - 2 ? "\r\n" : ", ");
                                }

                                writer.WriteLine(equalSigns);

                            }

                            break;

                        case ActionDataSliceType.EndCode:

                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {

                                writer.WriteLine(";  End Code");
                                writer.WriteLine(hyphens);

                                // End code as one reversed hex number, followed by a closing rule.
                                string endCodeHex = "";
                                for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                                {
                                    if (i == slice.Bytes.Count - 1)
                                        endCodeHex += slice.Bytes[i].ToString("X");
                                    else
                                        endCodeHex += slice.Bytes[i].ToString("X2");
                                }

                                writer.WriteLine("DW 0x" + endCodeHex);

                                writer.WriteLine(equalSigns);
                            }

                            break;

                        case ActionDataSliceType.Information:

                            if (slice.Bytes != null && slice.Bytes.Count > 0)
                            {

                                writer.WriteLine(";  File Type And Version");
                                writer.WriteLine(hyphens);

                                // Version record as one reversed hex number, followed by a closing
                                // rule.
                                string informationHex = "";
                                for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                                {
                                    if (i == slice.Bytes.Count - 1)
                                        informationHex += slice.Bytes[i].ToString("X");
                                    else
                                        informationHex += slice.Bytes[i].ToString("X2");
                                }

                                writer.WriteLine("DW 0x" + informationHex);

                                writer.WriteLine(equalSigns);

                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Snaps Value to a multiple of Unit. z is the multiple at or below Value, found by
        /// truncation, and f = z + Unit is the next one. Round picks f when Value is at least
        /// halfway, so ties go up. RoundUp returns f even when Value already sits on the grid (2.0
        /// with unit 0.5 gives 2.5), which is why several callers test Value % Unit first. Example:
        /// 1.3 with unit 0.5 scales to 13 and 5, giving z = 10 and f = 15, which scale back to 1.0
        /// and 1.5. Since 0.3 is at least 0.2, Round gives 1.5.
        /// </summary>
        private double AlignToUnit(double Value, double Unit, RoundType type)
        {
            double re;
            // Integer-unit path, used for example with unit 1 when counting time bases: 400.4
            // gives z = 400 and f = 401.
            double z = (int)(Value / Unit) * Unit;
            double f = z + Unit;

            // The number of decimal places of Unit is read from its string form. For example,
            // 0.512 has 3.
            if (Unit.ToString().Contains("."))
            {
                string str = Unit.ToString();
                int index = str.IndexOf(".");
                int decimalNumber = str.Length - index - 1;

                // Value and Unit are both scaled by 10^decimals before dividing, so the truncation
                // works on whole numbers instead of binary fractions.
                z = (int)(Value * Math.Pow(10, decimalNumber) / (Unit * Math.Pow(10, decimalNumber))) * (Unit * Math.Pow(10, decimalNumber));
                f = (int)((Value * Math.Pow(10, decimalNumber)) / (Unit * Math.Pow(10, decimalNumber)) + 1) * (Unit * Math.Pow(10, decimalNumber));

                z = z / Math.Pow(10, decimalNumber);
                f = f / Math.Pow(10, decimalNumber);
            }

            // A type that is not listed returns Value unchanged.
            if (type == RoundType.Round)
            {
                if (Value - z >= (f - Value))
                    re = f;
                else
                    re = z;
            }
            else if (type == RoundType.RoundDown)
                re = z;
            else if (type == RoundType.RoundUp)
                re = f;
            else
                re = Value;

            return re;
        }

        /// <summary>
        /// Truncates originalValue to the number of decimal places that resolution has, without
        /// snapping it to a multiple of resolution. For example, 255 * 0.512 = 130.56 with
        /// resolution 0.512 keeps three decimals and stays 130.56. A resolution without a decimal
        /// point returns the value unchanged.
        /// </summary>
        private double AlignToResolution(double originalValue, double resolution)
        {
            double re = originalValue;
            if (resolution.ToString().Contains("."))
            {
                string str = resolution.ToString();
                int index = str.IndexOf(".");
                int decimalNumber = str.Length - (index + 1);
                // The cast to int drops the extra digits, so this truncates rather than rounds.
                re = (int)((originalValue) * Math.Pow(10, decimalNumber)) / (Math.Pow(10, decimalNumber));
            }
            return re;
        }

        /// <summary>
        /// vdx builder that places section boundaries at every distinct node time instead of on a
        /// fixed frame grid. It maps port pins to channel copies as BuildMultiChannel does, pads
        /// the channels to a common length, expands splines at frame length and merges flat runs.
        /// It then stretches sections to a minimum of one time base per active pin, cuts them into
        /// slices, and sizes the duty-on widths from each slice's own duration. It resets _addCt
        /// and _vdxCt before encoding and returns the same kind of stream, closed by the end port
        /// state, end code and information records.
        /// </summary>
        private List<byte> BuildMultiChannel_Old(ConvertSettings settings, List<IChannel> channels)
        {
            // Null settings give a null stream without an error message. The same goes for no
            // channels or an empty port map just below.
            if (settings == null)
                return null;
            // Truncates the time base to three decimals on the caller's settings object.
            settings.TimeBase = (int)(settings.TimeBase * 1000) / 1000.0;

            if (channels == null || channels.Count <= 0 || settings.PortsState == null || settings.PortsState.Ports.Count <= 0)
                return null;

            List<IChannel> channelList = new List<IChannel>();
            int emptyCount = 1;
            // One channel per pin, in port and pin order. This order fixes each channel's bit
            // position in the pin-state bytes written later.
            foreach (Port p in settings.PortsState.Ports)
            {
                foreach (Pin pin in p.Pins)
                {
                    // A pin with a label takes a copy of the first channel carrying that label. A
                    // pin without a label, or with no matching channel, gets an empty placeholder
                    // named Empty_1, Empty_2 and so on.
                    if (pin.CorrespondingActionLabel != string.Empty)
                    {
                        bool findChannel = false;
                        foreach (IChannel ch in channels)
                        {
                            if (ch.Label == pin.CorrespondingActionLabel)
                            {
                                findChannel = true;
                                DefaultChannel channel = new DefaultChannel();
                                channel.Name = ch.Name;
                                // Names must be unique because they become keys of StartLevels and
                                // EndLevels, where Dictionary.Add throws on a duplicate. A clash
                                // appends _1 until the name is free: pins mapped to channel A give
                                // A, A_1, then A_1_1.
                                if (channelList.Count > 0)
                                {
                                    foreach (IChannel c in channelList)
                                    {
                                        if (c.Name == channel.Name)
                                        {
                                            bool nameAvailable = true;
                                            string name = channel.Name + "_1";

                                            while (nameAvailable)
                                            {
                                                nameAvailable = false;
                                                foreach (IChannel ch2 in channelList)
                                                {
                                                    if (ch2.Name == name)
                                                    {
                                                        nameAvailable = true;
                                                        name += "_1";
                                                        break;
                                                    }
                                                }
                                            }

                                            channel.Name = name;
                                            break;
                                        }
                                    }
                                }

                                channel.Label = ch.Label;

                                // Marks and nodes are copied into new objects, so the padding and
                                // spline expansion below leave the input channels untouched.
                                foreach (IMark m in ch.Marks)
                                {
                                    DefaultMark mark = new DefaultMark();
                                    mark.Number = m.Number;
                                    mark.Offset = m.Offset;
                                    mark.ID = m.ID;
                                    channel.Marks.Add(mark);
                                }

                                foreach (INode n in ch.Nodes)
                                {
                                    GeneralNode node = new GeneralNode(n.Time, n.Level, n.Type);
                                    channel.Nodes.Add(node);
                                }

                                channelList.Add(channel);
                                break;
                            }
                        }

                        // An unmatched label still takes a slot, so the bit positions of later
                        // pins do not shift.
                        if (!findChannel)
                        {
                            DefaultChannel channel = new DefaultChannel();
                            channel.Name = "Empty_" + emptyCount.ToString();
                            channelList.Add(channel);
                            emptyCount++;
                        }
                    }
                    else
                    {
                        DefaultChannel channel = new DefaultChannel();
                        channel.Name = "Empty_" + emptyCount.ToString();
                        channelList.Add(channel);
                        emptyCount++;
                    }
                }
            }

            // Longest span from first to last node among channels with at least two nodes. The
            // leading 0 keeps Max defined when no channel qualifies.
            double maxOffset = (new double[] { 0 }).Concat(
                from ch in channelList
                where ch.Nodes.Count >= 2
                let startNode = ch.Nodes[0]
                let endNode = ch.Nodes[ch.Nodes.Count - 1]
                select endNode.Time - startNode.Time).Max();


            // All channels are brought to the same end. Placeholders and channels with fewer than
            // two nodes become a flat 0 line from 0 to maxOffset. A shorter channel drops to 0 at
            // its last time and stays at 0 up to maxOffset.
            foreach (IChannel ch in channelList)
            {
                if (ch.Nodes == null || ch.Nodes.Count < 2)
                {
                    ch.Nodes = new List<INode>();
                    GeneralNode startNode = new GeneralNode(0, 0);
                    GeneralNode endNode = new GeneralNode(maxOffset, 0);
                    ch.Nodes.Add(startNode);
                    ch.Nodes.Add(endNode);
                }
                else
                {
                    INode endNode = ch.Nodes[ch.Nodes.Count - 1];
                    if (endNode.Time < maxOffset)
                    {
                        // A level above 0 first gets a vertical drop to 0 at the old end time, so
                        // the padding is flat at 0 instead of a ramp.
                        if (endNode.Level > 0)
                            ch.Nodes.Add(new GeneralNode(endNode.Time, 0));
                        ch.Nodes.Add(new GeneralNode(maxOffset, 0));
                    }
                }
            }

            // Frame length in ms, rounded down to whole time bases. For example, at 30 Hz and
            // 0.512 ms, 33.333 / 0.512 = 65.1, so 65 * 0.512 = 33.28 ms. If the time base is
            // longer than a frame, the raw frame length is used.
            double frameLength = 1 / settings.FrameRate * 1000;
            double secTime = (int)(frameLength / settings.TimeBase) * settings.TimeBase;
            if (secTime <= 0)
                secTime = (1 / settings.FrameRate) * 1000;

            foreach (IChannel ch in channelList)
            {
                // Channels without a curve are left as they are.
                if (ch.Nodes.Count < 2)
                    continue;

                // secTime is passed as the step for spline node generation. The result replaces
                // the channel's nodes.
                ch.Nodes = Quaneno.Action.Gui.GUIService.GenerateCublicSplineNodes(ch.Nodes, secTime);
            }

            // The section boundaries are all distinct node times across channels, sorted
            // ascending. Each adjacent pair of times becomes one section holding every channel's
            // level at both ends.
            List<double> timelines = new List<double>();
            foreach (IChannel ch in channelList)
            {
                foreach (INode node in ch.Nodes)
                {
                    if (timelines.Count == 0)
                        timelines.Add(node.Time);
                    else
                    {
                        if (!timelines.Contains(node.Time))
                            timelines.Add(node.Time);
                    }
                }
            }

            if (timelines.Count > 0)
                timelines.Sort();

            List<MultiActionLevelChangeSection> allByChannelSections = new List<MultiActionLevelChangeSection>();
            // n distinct times give n - 1 sections. A single time gives none.
            for (int j = 0; j < timelines.Count - 1; j++)
            {
                double stime = timelines[j];
                double etime = timelines[j + 1];

                MultiActionLevelChangeSection section = new MultiActionLevelChangeSection();
                section.StartTime = stime;
                section.EndTime = etime;
                foreach (IChannel ch in channelList)
                {
                    double slevel = 0;
                    // The very first section reads start levels on the approach side of a step
                    // (front). Later sections read the far side, so a vertical step at a boundary
                    // counts as the new level of the section that starts there.
                    if (allByChannelSections.Count <= 0)
                        slevel = this.GetNodeLevel(ch, stime, true);
                    else
                        slevel = this.GetNodeLevel(ch, stime, false);

                    double elevel = this.GetNodeLevel(ch, etime);


                    section.StartLevels.Add(ch.Name, slevel);
                    section.EndLevels.Add(ch.Name, elevel);

                    // Any channel whose level changes inside the section marks the section as not
                    // horizontal.
                    if (slevel != elevel)
                        section.IsHorizontal = false;
                }
                allByChannelSections.Add(section);
            }

            // Adjacent flat sections merge when the start levels of the first equal the end levels
            // of the second. i-- re-tests the grown section against its new neighbour.
            for (int i = 0; i < allByChannelSections.Count - 1; i++)
            {
                MultiActionLevelChangeSection curSection = allByChannelSections[i];
                MultiActionLevelChangeSection nextSection = allByChannelSections[i + 1];

                if (curSection.IsHorizontal && nextSection.IsHorizontal)
                {
                    // Both sections are flat, so comparing this start with the next section's end
                    // is enough: equal levels mean the level holds across both.
                    bool sameLevel = curSection.StartLevels.All(startLevel => startLevel.Value == nextSection.EndLevels[startLevel.Key]);

                    if (sameLevel)
                    {
                        curSection.EndTime = nextSection.EndTime;
                        allByChannelSections.RemoveAt(i + 1);
                        i--;
                    }
                }
            }

            //Marks
            List<IMark> marks = new List<IMark>();
            // Marks from all channels are pooled. A mark at the same offset as one already in the
            // pool replaces it, so the mark from the later channel wins.
            foreach (IChannel ch in channelList)
            {
                foreach (IMark m in ch.Marks)
                {
                    foreach (IMark cm in marks)
                    {
                        if (cm.Offset == m.Offset)
                        {
                            int searchIndex = marks.IndexOf(cm);
                            marks.RemoveAt(searchIndex);
                            break;
                        }
                    }

                    marks.Add(m);
                }
            }


            //build data
            double secLength = 1 / settings.FrameRate * 1000;
            // Same frame length rounded down to whole time bases as secTime above, used as the
            // slice length.
            double secTime2 = (int)(secLength / settings.TimeBase) * settings.TimeBase;
            if (secTime2 <= 0)
                secTime2 = (1 / settings.FrameRate) * 1000;

            // 255, the largest count one data byte can carry.
            int max600 = (int)(Math.Pow(2, dataWidth) - 1);

            List<MultiActionDataSlice> actionDataSlices = new List<MultiActionDataSlice>();
            int extensionCount = 0;

            // Grid pass. Each section start follows the previous section's end, and both ends are
            // snapped to the time base. A section shorter than minimumDuration takes a time base
            // from the previous section when that one can spare it, or else grows at its end.
            // extensionCount records each growth, so that later sections that are long enough give
            // one time base back each.
            for (int i = 0; i < allByChannelSections.Count; i++)
            {
                MultiActionLevelChangeSection section = allByChannelSections[i];

                if (section.StartTime % settings.TimeBase != 0)
                {
                    MultiActionLevelChangeSection curSection = allByChannelSections[i - 1];
                    section.StartTime = curSection.EndTime;
                    section.StartTime = AlignToUnit(section.StartTime, settings.TimeBase, RoundType.Round);
                }
                else
                {
                    if (i - 1 >= 0)
                    {
                        MultiActionLevelChangeSection curSection = allByChannelSections[i - 1];
                        if (curSection.EndTime != section.StartTime)
                            section.StartTime = curSection.EndTime;
                    }
                }
                if (section.EndTime % settings.TimeBase != 0)
                {
                    section.EndTime = AlignToUnit(section.EndTime, settings.TimeBase, RoundType.Round);
                }


                // minimumDuration is one time base per active channel (one whose name does not
                // start with Empty_), plus one more when no channel ends at 100. For example, two
                // pins at 30 and 60 need 3 time bases.
                int pinCount = 0;
                foreach (KeyValuePair<string, double> p in section.EndLevels)
                {
                    if (!p.Key.StartsWith("Empty_"))
                        pinCount++;
                }

                bool dutyOn2 = true;
                foreach (KeyValuePair<string, double> l in section.EndLevels)
                {
                    if (l.Value >= 100)//有100%的电平通道
                    {
                        dutyOn2 = false;
                        break;
                    }
                }
                if (dutyOn2)//当每个通道不都是100%时,还得加一个0%点的通道count
                    pinCount++;

                // The minimum is snapped to the grid, for example 3 * 0.512 = 1.536 stays 1.536.
                double minimumDuration = AlignToUnit(settings.TimeBase * pinCount, settings.TimeBase, RoundType.Round);
                if (section.EndTime - section.StartTime < minimumDuration)
                {
                    while (section.EndTime - section.StartTime < minimumDuration)
                    {

                        if (i - 1 >= 0)
                        {
                            MultiActionLevelChangeSection curSection = allByChannelSections[i - 1];
                            // Borrows only if the previous section still meets the minimum after
                            // giving up one time base. Otherwise the current section grows.
                            if (curSection.EndTime - curSection.StartTime - settings.TimeBase >= minimumDuration)
                            {
                                curSection.EndTime = curSection.EndTime - settings.TimeBase;
                                curSection.EndTime = AlignToUnit(curSection.EndTime, settings.TimeBase, RoundType.Round);
                                section.StartTime = curSection.EndTime;
                            }
                            else
                            {
                                section.EndTime = section.EndTime + settings.TimeBase;
                                section.EndTime = AlignToUnit(section.EndTime, settings.TimeBase, RoundType.Round);
                                extensionCount++;
                            }
                        }
                        else
                        {
                            section.EndTime = section.EndTime + settings.TimeBase;
                            section.EndTime = AlignToUnit(section.EndTime, settings.TimeBase, RoundType.Round);
                            extensionCount++;
                        }
                    }
                }
                else
                {
                    // Sections that are long enough pay back one earlier extension each, which
                    // moves their end one time base earlier.
                    if (extensionCount > 0)
                    {
                        if (section.EndTime - section.StartTime - settings.TimeBase >= minimumDuration)
                        {
                            section.EndTime = section.EndTime - settings.TimeBase;
                            section.EndTime = AlignToUnit(section.EndTime, settings.TimeBase, RoundType.Round);
                            extensionCount--;
                        }
                    }
                }
            }
            // Slice pass. A section becomes a single whole-section slice when Period is on and
            // every channel holds steady at 0 or 100. Otherwise it becomes a run of secTime2-long
            // slices plus a shorter last slice.
            foreach (MultiActionLevelChangeSection section in allByChannelSections)
            {
                double endTime = section.EndTime;
                double startTime = section.StartTime;

                // Same minimum as in the grid pass, recomputed because the levels may have changed
                // through merging.
                int pinCount = 0;
                foreach (KeyValuePair<string, double> p in section.EndLevels)
                {
                    if (!p.Key.StartsWith("Empty_"))
                        pinCount++;
                }

                bool dutyOn2 = true;
                foreach (KeyValuePair<string, double> l in section.EndLevels)
                {
                    if (l.Value >= 100)//有100%的电平通道
                    {
                        dutyOn2 = false;
                        break;
                    }
                }
                if (dutyOn2)//当每个通道不都是100%时,还得加一个0%点的通道count
                    pinCount++;

                double minimumDuration = AlignToUnit(settings.TimeBase * pinCount, settings.TimeBase, RoundType.Round);

                // period2 stays true only when every channel starts and ends at the same level and
                // that level is 0 or 100. A channel missing from EndLevels also clears it.
                bool period2 = true;
                foreach (KeyValuePair<string, double> se in section.StartLevels)
                {
                    if (section.EndLevels.Keys.Contains(se.Key))
                    {
                        double endLevel = section.EndLevels[se.Key];
                        if (endLevel != se.Value)
                            period2 = false;
                        else
                        {
                            if (endLevel != 100 && endLevel != 0)
                                period2 = false;
                        }
                    }
                    else
                        period2 = false;

                    if (!period2)
                        break;
                }

                // Period on and steady at 0 or 100: the whole section becomes one slice. Its start
                // levels use front only when it is the first slice overall.
                if (settings.Period && period2)
                {
                    MultiActionDataSlice slice = new MultiActionDataSlice();
                    slice.Time = AlignToUnit(startTime, settings.TimeBase, RoundType.Round);
                    slice.Duration = AlignToUnit((endTime - startTime), settings.TimeBase, RoundType.Round);
                    foreach (IChannel ch in channelList)
                    {
                        double sLevel = 0;
                        if (actionDataSlices.Count <= 0)
                            sLevel = this.GetNodeLevel(ch, startTime, true);
                        else
                            sLevel = this.GetNodeLevel(ch, startTime, false);

                        double eLevel = this.GetNodeLevel(ch, endTime, true);

                        slice.StartLevels.Add(ch.Name, sLevel);
                        slice.EndLevels.Add(ch.Name, eLevel);
                    }

                    actionDataSlices.Add(slice);
                    // A single slice is also the last slice of its section.
                    actionDataSlices[actionDataSlices.Count - 1].IsSecitonLastDataSlice = true;
                }
                else
                {
                    double secLength2 = secTime2;

                    // A steady section without Period is cut into pieces of 255 time bases, the
                    // longest a single count byte holds, instead of frames.
                    if (period2)
                        secLength2 = AlignToResolution(settings.TimeBase * max600, settings.TimeBase);

                    // Full pieces are taken while they fit. Each start is re-snapped so
                    // accumulated steps stay on the grid.
                    while (startTime + secLength2 <= endTime)
                    {
                        MultiActionDataSlice slice = new MultiActionDataSlice();
                        slice.Time = AlignToUnit(startTime, settings.TimeBase, RoundType.Round);
                        slice.Duration = AlignToUnit(secLength2, settings.TimeBase, RoundType.Round);

                        foreach (IChannel ch in channelList)
                        {
                            double sLevel = this.GetNodeLevel(ch, startTime, true);

                            double eLevel = this.GetNodeLevel(ch, startTime + secLength2, true);

                            slice.StartLevels.Add(ch.Name, sLevel);
                            slice.EndLevels.Add(ch.Name, eLevel);
                        }

                        actionDataSlices.Add(slice);
                        startTime += secLength2;
                        startTime = AlignToUnit(startTime, settings.TimeBase, RoundType.Round);
                    }

                    // A leftover shorter than the minimum is stretched to the minimum, and the
                    // next section's start is moved along with it, which keeps the sections
                    // contiguous.
                    if (startTime < endTime)
                    {
                        double realDuration2 = AlignToUnit((endTime - startTime), settings.TimeBase, RoundType.Round);
                        if (realDuration2 < minimumDuration)
                        {
                            section.EndTime = startTime + minimumDuration;
                            section.EndTime = AlignToUnit(section.EndTime, settings.TimeBase, RoundType.Round);
                            endTime = section.EndTime;
                            int index = allByChannelSections.IndexOf(section);
                            if (index + 1 < allByChannelSections.Count)
                            {
                                MultiActionLevelChangeSection nextSec = allByChannelSections[index + 1];
                                nextSec.StartTime = section.EndTime;
                            }
                        }
                        MultiActionDataSlice lastSlice = new MultiActionDataSlice();
                        lastSlice.Time = AlignToUnit(startTime, settings.TimeBase, RoundType.Round);
                        lastSlice.Duration = AlignToUnit((endTime - startTime), settings.TimeBase, RoundType.Round);

                        foreach (IChannel ch in channelList)
                        {
                            double sLevel = this.GetNodeLevel(ch, startTime, true);
                            double eLevel = this.GetNodeLevel(ch, endTime, true);

                            // Past a channel's last node GetNodeLevel returns 0, so the last
                            // node's level is used instead.
                            if (endTime > ch.Nodes[ch.Nodes.Count - 1].Time)
                                eLevel = ch.Nodes[ch.Nodes.Count - 1].Level;

                            lastSlice.StartLevels.Add(ch.Name, sLevel);
                            lastSlice.EndLevels.Add(ch.Name, eLevel);
                        }

                        lastSlice.IsSecitonLastDataSlice = true;
                        actionDataSlices.Add(lastSlice);
                    }

                    // Marks the last slice made for this section, including when the loop above
                    // produced the last one.
                    actionDataSlices[actionDataSlices.Count - 1].IsSecitonLastDataSlice = true;
                }
            }

            //set marks to each data slice
            foreach (IMark mark in marks)
            {
                //to find which data slice should add the mark
                foreach (MultiActionDataSlice s in actionDataSlices)
                {
                    // Each mark goes to the first slice whose closed range [Time, Time + Duration]
                    // holds it. A mark on a shared boundary therefore lands in the earlier slice.
                    double realEndTime = s.Time + s.Duration;

                    if (s.Time <= mark.Offset && mark.Offset <= realEndTime)
                    {
                        s.ActionMarks.Add(mark);
                        break;
                    }
                }
            }

            //set duty sections to each data slice
            foreach (MultiActionDataSlice slice in actionDataSlices)
            {
                // The index identifies the final slice, whose widths round up instead of to the
                // nearest time base.
                int index = actionDataSlices.IndexOf(slice);

                // Pin state per channel: 1 when its end level is above 0. As each level step is
                // used up below, that channel's bit goes to 0 for all later sections.
                Dictionary<string, string> pinsState = new Dictionary<string, string>();
                foreach (KeyValuePair<string, double> p in slice.EndLevels)
                {
                    string pinstate = "1";
                    if (p.Value == 0)
                        pinstate = "0";
                    pinsState.Add(p.Key, pinstate);
                }
                // Channels are sorted by end level ascending, with zeros removed. All active pins
                // turn on together and drop out one by one, so each stays on for its own share.
                // Example in a 20 ms slice with A at 25 and B at 50: 5 ms on with A and B, then 5
                // ms on with B only, then 10 ms off.
                List<KeyValuePair<string, double>> levels = new List<KeyValuePair<string, double>>(slice.EndLevels);
                levels.Sort(delegate(KeyValuePair<string, double> firstPair, KeyValuePair<string, double> nextPair)
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });
                levels.RemoveAll(EndLevelWithZero);

                if (levels.Count > 0)
                {
                    double tempStart = slice.Time;
                    for (int st = 0; st < levels.Count; st++)
                    {
                        KeyValuePair<string, double> se = levels[st];
                        double currentLevel = se.Value;
                        double preLevel = 0;
                        if (st > 0)
                            preLevel = levels[st - 1].Value;
                        // realLevel is the step up from the previous level. Equal levels give 0
                        // and create no section for that channel; only its bit is cleared.
                        double realLevel = currentLevel - preLevel;

                        if (realLevel > 0)
                        {
                            // The width is the slice's own duration times the step. For example,
                            // 20 ms times 25 % is 5 ms.
                            double realDuration = slice.Duration * (realLevel / 100.0);

                            double tempTime = slice.Time + slice.Duration;
                            tempTime = AlignToUnit(tempTime, settings.TimeBase, RoundType.Round);
                            // Once the level reaches 100, the section runs to the snapped slice
                            // end.
                            if (currentLevel >= 100)//直接写满
                                realDuration = AlignToUnit(tempTime - tempStart, settings.TimeBase, RoundType.Round);
                            else
                            {
                                if (realDuration % settings.TimeBase != 0)
                                {
                                    // The last slice rounds widths up so its data is not shorter
                                    // than the curve. The other slices round to the nearest time
                                    // base. A width that rounds to 0 becomes one time base.
                                    realDuration = AlignToUnit(realDuration, settings.TimeBase, index == actionDataSlices.Count - 1 ? RoundType.RoundUp : RoundType.Round);
                                    if (realDuration <= 0)
                                        realDuration = settings.TimeBase;
                                }

                                // Room is held back: one time base for each later step, and one
                                // more for the duty-off when the top level is below 100. The width
                                // shrinks by whole time bases until it fits, but not below one
                                // time base.
                                double reservTime = (levels.Count - (st + 1)) * settings.TimeBase;//reserve time for the following duty off operations
                                tempTime = tempTime - reservTime;
                                tempTime = AlignToUnit(tempTime, settings.TimeBase, RoundType.Round);

                                if (levels[levels.Count - 1].Value < 100)
                                {
                                    tempTime = tempTime - settings.TimeBase;
                                    tempTime = AlignToUnit(tempTime, settings.TimeBase, RoundType.Round);
                                }

                                if (tempStart + realDuration > tempTime)
                                {
                                    while (tempStart + realDuration > tempTime)
                                    {
                                        realDuration = realDuration - settings.TimeBase;
                                        realDuration = AlignToUnit(realDuration, settings.TimeBase, RoundType.Round);
                                    }

                                    if (realDuration <= 0)
                                        realDuration = settings.TimeBase;
                                }
                            }

                            MultiDutySection section = new MultiDutySection();
                            section.Type = DutySectionType.DutyOn;
                            section.Time = tempStart;
                            // The next section starts where this one ends, snapped again to the
                            // grid.
                            tempStart += realDuration;
                            tempStart = AlignToUnit(tempStart, settings.TimeBase, RoundType.Round);
                            section.Duration = realDuration;
                            section.Level = currentLevel;
                            foreach (KeyValuePair<string, string> p in pinsState)
                            {
                                section.PinsState.Add(p.Key, p.Value);
                            }
                            slice.MultiDutySections.Add(section);
                        }

                        // This channel's bit is cleared for every later section of the slice, even
                        // when its step created no section.
                        pinsState[se.Key] = "0";

                    }

                    // The duty-off covers the time from the last on-step to the slice end when no
                    // channel reaches 100.
                    KeyValuePair<string, double> lastLevel = levels[levels.Count - 1];
                    if (lastLevel.Value < 100)
                    {
                        MultiDutySection section = new MultiDutySection();
                        section.Type = DutySectionType.DutyOff;
                        section.Time = tempStart;
                        section.Duration = slice.Time + slice.Duration - tempStart;
                        section.Duration = AlignToUnit(section.Duration, settings.TimeBase, RoundType.Round);
                        section.Level = 0;
                        foreach (KeyValuePair<string, string> p in pinsState)
                        {
                            section.PinsState.Add(p.Key, p.Value);
                        }
                        slice.MultiDutySections.Add(section);
                    }

                    // Each pooled mark is spliced into the first duty section of this slice whose
                    // closed range contains it. At an edge it becomes its own section before or
                    // after the duty section; inside, the section is cut into head, mark and tail.
                    List<int> usedMarkIndexes = new List<int>();
                    foreach (IMark mark in marks)
                    {
                        foreach (MultiDutySection dutySection in slice.MultiDutySections)
                        {
                            if (dutySection.Type != DutySectionType.ActionMark && dutySection.Time <= mark.Offset && mark.Offset <= dutySection.Time + dutySection.Duration)
                            {
                                int sectionIndex = slice.MultiDutySections.IndexOf(dutySection);

                                MultiDutySection markSection = new MultiDutySection();
                                markSection.Type = DutySectionType.ActionMark;
                                markSection.ActionMark = mark;
                                markSection.Time = mark.Offset;

                                // A mark on the section start goes before it, and a mark on its
                                // end goes after it, with no split.
                                if (dutySection.Time == mark.Offset || mark.Offset == dutySection.Time + dutySection.Duration)
                                {
                                    if (dutySection.Time == mark.Offset)
                                        slice.MultiDutySections.Insert(sectionIndex, markSection);
                                    else
                                        slice.MultiDutySections.Insert(sectionIndex + 1, markSection);
                                }
                                else
                                {
                                    slice.MultiDutySections.Insert(sectionIndex + 1, markSection);

                                    if (dutySection.Time + dutySection.Duration - mark.Offset > 0)
                                    {
                                        MultiDutySection tempSection = new MultiDutySection();
                                        tempSection.Time = mark.Offset;
                                        tempSection.Duration = dutySection.Time + dutySection.Duration - mark.Offset;
                                        tempSection.Level = dutySection.Level;

                                        foreach (KeyValuePair<string, string> pinstate in dutySection.PinsState)
                                        {
                                            tempSection.PinsState.Add(pinstate.Key, pinstate.Value);
                                        }

                                        slice.MultiDutySections.Insert(sectionIndex + 2, tempSection);
                                    }

                                    // The head is shortened to end at the mark. The tail section
                                    // created above covers the rest.
                                    dutySection.Duration = mark.Offset - dutySection.Time;
                                }

                                usedMarkIndexes.Add(marks.IndexOf(mark));
                                break;
                            }
                        }
                    }

                    // Marks that were placed leave the pool. They are removed from the highest
                    // index down, so the lower indexes stay valid during removal.
                    if (usedMarkIndexes.Count > 0)
                    {
                        usedMarkIndexes.Sort();
                        usedMarkIndexes.Reverse();
                        foreach (int markIndex in usedMarkIndexes)
                        {
                            marks.RemoveAt(markIndex);
                        }
                    }
                }
                else
                {
                    // No active channel: the whole slice is one duty-off, with its length
                    // truncated to three decimals.
                    MultiDutySection section = new MultiDutySection();
                    section.Type = DutySectionType.DutyOff;
                    section.Time = slice.Time;
                    section.Duration = slice.Duration;
                    section.Duration = (int)(section.Duration * 1000) / 1000.0;
                    section.Level = 0;

                    foreach (KeyValuePair<string, string> p in pinsState)
                    {
                        section.PinsState.Add(p.Key, p.Value);
                    }

                    slice.MultiDutySections.Add(section);

                    List<int> usedMarkIndexes = new List<int>();
                    foreach (IMark mark in marks)
                    {
                        foreach (MultiDutySection dutySection in slice.MultiDutySections)
                        {
                            if (dutySection.Type != DutySectionType.ActionMark && dutySection.Time <= mark.Offset && mark.Offset <= dutySection.Time + dutySection.Duration)
                            {
                                int sectionIndex = slice.MultiDutySections.IndexOf(dutySection);

                                MultiDutySection markSection = new MultiDutySection();
                                markSection.Type = DutySectionType.ActionMark;
                                markSection.ActionMark = mark;
                                markSection.Time = mark.Offset;

                                if (dutySection.Time == mark.Offset || mark.Offset == dutySection.Time + dutySection.Duration)
                                {
                                    if (dutySection.Time == mark.Offset)
                                        slice.MultiDutySections.Insert(sectionIndex, markSection);
                                    else
                                        slice.MultiDutySections.Insert(sectionIndex + 1, markSection);
                                }
                                else
                                {
                                    // The head of a split keeps the part before the mark. The tail
                                    // copies the type, the level and the pin state.
                                    if (mark.Offset - dutySection.Time > 0)
                                        dutySection.Duration = mark.Offset - dutySection.Time;

                                    slice.MultiDutySections.Insert(sectionIndex + 1, markSection);

                                    if (dutySection.Time + dutySection.Duration - mark.Offset > 0)
                                    {
                                        MultiDutySection tempSection = new MultiDutySection();
                                        tempSection.Type = dutySection.Type;
                                        tempSection.Time = mark.Offset;
                                        tempSection.Duration = dutySection.Time + dutySection.Duration - mark.Offset;
                                        tempSection.Level = dutySection.Level;

                                        foreach (KeyValuePair<string, string> pinstate in dutySection.PinsState)
                                        {
                                            tempSection.PinsState.Add(pinstate.Key, pinstate.Value);
                                        }

                                        slice.MultiDutySections.Insert(sectionIndex + 2, tempSection);
                                    }
                                }

                                usedMarkIndexes.Add(marks.IndexOf(mark));
                                break;
                            }
                        }
                    }

                    // In the final slice the last section rounds up to whole time bases.
                    if (index == actionDataSlices.Count - 1)
                    {
                        MultiDutySection tSection = slice.MultiDutySections[slice.MultiDutySections.Count - 1];
                        tSection.Duration = AlignToUnit(tSection.Duration, settings.TimeBase, RoundType.RoundUp);
                    }

                    if (usedMarkIndexes.Count > 0)
                    {
                        usedMarkIndexes.Sort();
                        usedMarkIndexes.Reverse();
                        foreach (int markIndex in usedMarkIndexes)
                        {
                            marks.RemoveAt(markIndex);
                        }
                    }
                }
            }

            // The trailer records are appended as slices, so the encoder loop and the list writer
            // handle them like any other slice.
            MultiActionDataSlice endSlice = new MultiActionDataSlice();
            endSlice.Type = ActionDataSliceType.EndPortState;
            actionDataSlices.Add(endSlice);

            MultiActionDataSlice lastEndPortStateSlice2 = new MultiActionDataSlice();
            lastEndPortStateSlice2.Type = ActionDataSliceType.EndCode;
            actionDataSlices.Add(lastEndPortStateSlice2);

            MultiActionDataSlice lastInfoSlice2 = new MultiActionDataSlice();
            lastInfoSlice2.Type = ActionDataSliceType.Information;
            actionDataSlices.Add(lastInfoSlice2);

            // The counters restart for this build, and GetMultiChannelDutyBytes adds to them.
            this._addCt = 0;
            this._vdxCt = 0;
            List<byte> spiBytes = new List<byte>();
            foreach (MultiActionDataSlice slice in actionDataSlices)
            {
                switch (slice.Type)
                {
                    // Encoder. Mark sections give (number, 2). Duty sections give pin-state bytes
                    // followed by counts through GetMultiChannelDutyBytes. Each section keeps its
                    // own bytes for the list file.
                    case ActionDataSliceType.Action:

                        foreach (MultiDutySection section in slice.MultiDutySections)
                        {
                            switch (section.Type)
                            {
                                case DutySectionType.DutyOn:
                                case DutySectionType.DutyOff:
                                    break;

                                case DutySectionType.ActionMark:

                                    List<byte> markBytes = this.GetMultiChannelActionMarkBytes(section.ActionMark.Number);
                                    section.Bytes = markBytes;
                                    if (markBytes != null)
                                        spiBytes.AddRange(markBytes);
                                    // continue skips the duty encoding below. DutyOn and DutyOff
                                    // break out of the switch to reach it.
                                    continue;

                                default:
                                    continue;
                            }

                            List<byte> dutyBytes = this.GetMultiChannelDutyBytes(section.PinsState, section.Duration, settings.TimeBase, settings.Period, settings.DiscardRemainder);
                            section.Bytes = dutyBytes;
                            if (dutyBytes != null)
                                spiBytes.AddRange(dutyBytes);
                        }
                        break;

                    case ActionDataSliceType.EndPortState:

                        List<byte> lastPortsBytes = new List<byte>();
                        string lastPortState = "";
                        // One bit per channel, 1 only when its last node is exactly 100. Bits are
                        // prepended, so the first channel lands in the lowest bit, and every eight
                        // bits make one byte with control 1. Example: three channels ending at
                        // 100, 0 and 100 give 00000101 = 0x05.
                        foreach (IChannel ch in channelList)
                        {
                            if (ch.Nodes.Count >= 2)
                            {
                                INode node = ch.Nodes[ch.Nodes.Count - 1];
                                if (node.Level == 100)
                                    lastPortState = "1" + lastPortState;
                                else
                                    lastPortState = "0" + lastPortState;
                            }
                            else
                                lastPortState = "0" + lastPortState;

                            if (lastPortState.Length == 8)
                            {
                                byte lastportByte = System.Convert.ToByte(lastPortState, 2);
                                lastPortsBytes.Add(lastportByte);
                                lastPortsBytes.Add(1);
                                lastPortState = "";
                            }
                        }

                        // A partial group is padded with leading zeros to eight bits.
                        if (lastPortState != "")//每个bit对应一个通道
                        {
                            while (lastPortState.Length % 8 != 0)
                            {
                                lastPortState = "0" + lastPortState;
                            }
                            byte lastportByte = System.Convert.ToByte(lastPortState, 2);
                            lastPortsBytes.Add(lastportByte);
                            lastPortsBytes.Add(1);
                        }

                        slice.Bytes.AddRange(lastPortsBytes);
                        spiBytes.AddRange(lastPortsBytes);
                        break;

                    case ActionDataSliceType.EndCode:

                        // End code: data byte 10000000 (0x80) with control 3.
                        string lastst = "1000";
                        lastst += "0000";
                        byte b = System.Convert.ToByte(lastst, 2);
                        List<byte> endBytes = new List<byte>() { b, 0x03 };
                        slice.Bytes.AddRange(endBytes);
                        spiBytes.AddRange(endBytes);
                        break;

                    case ActionDataSliceType.Information:

                        // Information record: the version as data byte, with control 1.
                        byte bInfo = System.Convert.ToByte(version);
                        slice.Bytes.Add(bInfo);
                        slice.Bytes.Add(0x01);
                        spiBytes.Add(bInfo);
                        spiBytes.Add(0x01);
                        break;
                }
            }


            // The list file is written only when requested and when a file name is set.
            if (settings.OutputListFile && settings.MultiChannelListFileName != string.Empty)
            {
                string filePath = settings.MultiChannelListFileName;
                OutputMultiChannelDetailList(filePath, settings, actionDataSlices);
            }

            return spiBytes;
        }

        /// <summary>
        /// Returns the minimum number of time bases a section needs: one per channel whose name
        /// does not start with Empty_, plus one for the closing duty-off when no level is 100 or
        /// more. Example: A at 20, B at 0 and Empty_1 at 0 give 2 + 1 = 3.
        /// </summary>
        private int GetDutyMinCount(Dictionary<string, double> levelDic)
        {
            int pinCount = 0;
            foreach (KeyValuePair<string, double> p in levelDic)
            {
                if (!p.Key.StartsWith("Empty_"))
                    pinCount++;
            }

            bool dutyOn2 = true;
            foreach (KeyValuePair<string, double> l in levelDic)
            {
                if (l.Value >= 100)//有100%的电平通道
                {
                    dutyOn2 = false;
                    break;
                }
            }
            if (dutyOn2)//当每个通道不都是100%时,还得加一个0%点的通道count
                pinCount++;

            return pinCount;
        }

        /// <summary>
        /// Builds the vdx stream for all port pins on a fixed frame grid. The steps run in this
        /// order: map pins to channel copies, snap nodes and marks to the time base, pad all
        /// channels to the latest end time, expand spline nodes, and cut the timeline into
        /// frame-length sections (merged when flat and Period is on). Each section then becomes
        /// slices, each slice gets staircase duty sections with its marks spliced in, and the
        /// result is encoded with the end port state, end code and information records appended.
        /// Returns null for null settings, no channels or an empty port map.
        /// </summary>
        private List<byte> BuildMultiChannel(ConvertSettings settings, List<IChannel> channels)
        {
            if (settings == null)
                return null;
            // Truncates the caller's time base to three decimals. All grid tests below compare
            // against this value.
            settings.TimeBase = (int)(settings.TimeBase * 1000) / 1000.0;

            if (channels == null || channels.Count <= 0 || settings.PortsState == null || settings.PortsState.Ports.Count <= 0)
                return null;

            List<IChannel> channelList = new List<IChannel>();
            int emptyCount = 1;
            // One channel per pin, in port and pin order. This order sets each channel's bit in
            // the pin-state bytes.
            foreach (Port p in settings.PortsState.Ports)
            {
                foreach (Pin pin in p.Pins)
                {
                    // A pin with a label takes a copy of the first channel with that label. Other
                    // pins get empty Empty_n placeholders that still hold their bit position.
                    if (pin.CorrespondingActionLabel != string.Empty)
                    {
                        bool findChannel = false;
                        foreach (IChannel ch in channels)
                        {
                            if (ch.Label == pin.CorrespondingActionLabel)
                            {
                                findChannel = true;
                                DefaultChannel channel = new DefaultChannel();
                                channel.Name = ch.Name;
                                // Names become dictionary keys in StartLevels and EndLevels, so
                                // clashes get _1 appended until unique. For example, A, A_1, A_1_1
                                // for three pins on channel A.
                                if (channelList.Count > 0)
                                {
                                    foreach (IChannel c in channelList)
                                    {
                                        if (c.Name == channel.Name)
                                        {
                                            bool nameAvailable = true;
                                            string name = channel.Name + "_1";

                                            while (nameAvailable)
                                            {
                                                nameAvailable = false;
                                                foreach (IChannel ch2 in channelList)
                                                {
                                                    if (ch2.Name == name)
                                                    {
                                                        nameAvailable = true;
                                                        name += "_1";
                                                        break;
                                                    }
                                                }
                                            }

                                            channel.Name = name;
                                            break;
                                        }
                                    }
                                }

                                channel.Label = ch.Label;

                                // Fresh mark and node objects, so snapping and padding below
                                // change only the copies.
                                foreach (IMark m in ch.Marks)
                                {
                                    DefaultMark mark = new DefaultMark();
                                    mark.Number = m.Number;
                                    mark.Offset = m.Offset;
                                    mark.ID = m.ID;
                                    channel.Marks.Add(mark);
                                }

                                foreach (INode n in ch.Nodes)
                                {
                                    GeneralNode node = new GeneralNode(n.Time, n.Level, n.Type);
                                    channel.Nodes.Add(node);
                                }

                                channelList.Add(channel);
                                break;
                            }
                        }

                        if (!findChannel)
                        {
                            DefaultChannel channel = new DefaultChannel();
                            channel.Name = "Empty_" + emptyCount.ToString();
                            channelList.Add(channel);
                            emptyCount++;
                        }
                    }
                    else
                    {
                        DefaultChannel channel = new DefaultChannel();
                        channel.Name = "Empty_" + emptyCount.ToString();
                        channelList.Add(channel);
                        emptyCount++;
                    }
                }
            }

            // Nodes are snapped to the time base. If snapping puts a spline node, or a node right
            // after a spline node, on the previous node's time, that node moves one time base
            // later, so the spline keeps distinct points. Nodes already on the grid are left
            // alone.
            foreach (IChannel ch in channelList)
            {
                for (int i = 0; i < ch.Nodes.Count; i++)
                {
                    INode node = ch.Nodes[i];

                    // % on doubles. A node at 10.25 with time base 0.5 leaves 0.25 and is snapped,
                    // by the round-half-up rule, to 10.5. A node at 10.5 leaves 0 and stays.
                    if (node.Time % settings.TimeBase != 0)
                    {
                        node.Time = AlignToUnit(node.Time, settings.TimeBase, RoundType.Round);

                        int nodeIndex = ch.Nodes.IndexOf(node);

                        if (nodeIndex - 1 >= 0)
                        {
                            INode preNode = ch.Nodes[nodeIndex - 1];
                            if (node.Type == NodeType.CubicSpline)
                            {
                                if (preNode.Time == node.Time)
                                    node.Time = preNode.Time + settings.TimeBase;
                            }
                            else
                            {
                                if (preNode.Time == node.Time && preNode.Type == NodeType.CubicSpline)
                                    node.Time = preNode.Time + settings.TimeBase;
                            }
                        }
                    }
                }

                // OptimizeNodes runs on the snapped nodes, and its result replaces the list.
                ch.Nodes = Quaneno.Action.Gui.GUIService.OptimizeNodes(ch.Nodes);
            }

            foreach (IChannel ch in channelList)
            {
                foreach (IMark mark in ch.Marks)
                {
                    // Mark offsets are snapped to the same grid, so they can be compared exactly
                    // with section and slice times later.
                    if (mark.Offset % settings.TimeBase != 0)
                        mark.Offset = AlignToUnit(mark.Offset, settings.TimeBase, RoundType.Round);
                }
            }


            // Latest last-node time among channels with two or more nodes. Channels without a
            // curve do not count.
            double maxOffset = 0;
            foreach (IChannel ch in channelList)
            {
                if (ch.Nodes.Count >= 2)
                {
                    INode endNode = ch.Nodes[ch.Nodes.Count - 1];
                    double len = endNode.Time;
                    if (len > maxOffset)
                        maxOffset = len;
                }
            }

            // Padding: a flat 0 line from 0 to maxOffset for channels without a curve, and a node
            // at maxOffset holding the last level for shorter channels.
            foreach (IChannel ch in channelList)
            {
                if (ch.Nodes == null || ch.Nodes.Count < 2)
                {
                    ch.Nodes = new List<INode>();
                    GeneralNode startNode = new GeneralNode(0, 0);
                    GeneralNode endNode = new GeneralNode(maxOffset, 0);
                    ch.Nodes.Add(startNode);
                    ch.Nodes.Add(endNode);
                }
                else
                {
                    INode endNode = ch.Nodes[ch.Nodes.Count - 1];
                    if (endNode.Time < maxOffset)
                    {
                        GeneralNode nod = new GeneralNode(maxOffset, endNode.Level);
                        ch.Nodes.Add(nod);
                    }
                }
            }


            foreach (IChannel ch in channelList)
            {
                // The nodes are optimized again after padding, because padding can add a node in
                // line with the previous ones.
                ch.Nodes = Quaneno.Action.Gui.GUIService.OptimizeNodes(ch.Nodes);
            }



            // secTime is the frame length rounded down to whole time bases, falling back to one
            // time base when a frame is shorter than that. Example: 30 Hz with 0.5 ms gives 33.333
            // / 0.5 = 66.7, so 66 * 0.5 = 33 ms.
            double frameLength = 1 / settings.FrameRate * 1000;
            double secTime = (int)(frameLength / settings.TimeBase) * settings.TimeBase;
            if (secTime <= 0)
                secTime = settings.TimeBase;

            foreach (IChannel ch in channelList)
            {
                if (ch.Nodes.Count < 2)
                    continue;

                // The time base, not secTime, is passed as the step for spline node generation.
                ch.Nodes = Quaneno.Action.Gui.GUIService.GenerateCublicSplineNodes(ch.Nodes, settings.TimeBase);
            }

            //build all time lines
            double syncTimePoint = 0;
            List<MultiActionLevelChangeSection> allByChannelSections = new List<MultiActionLevelChangeSection>();
            // Sections of secTime each, starting at 0, with the last one cut at maxOffset. For
            // example, maxOffset 80 and secTime 33 give 0-33, 33-66 and 66-80. When maxOffset is
            // 0, no section is made and the stream holds only the trailer records.
            for (; syncTimePoint < maxOffset; )
            {
                // Each end is snapped, so the sum of the steps stays on the grid.
                double nextTimePoint = AlignToUnit(syncTimePoint + secTime, settings.TimeBase, RoundType.Round);
                if (nextTimePoint > maxOffset)
                    nextTimePoint = maxOffset;

                MultiActionLevelChangeSection section = new MultiActionLevelChangeSection();
                section.StartTime = syncTimePoint;
                section.EndTime = nextTimePoint;
                foreach (IChannel ch in channelList)
                {
                    double slevel = this.GetNodeLevel(ch, syncTimePoint, true);
                    double elevel = this.GetNodeLevel(ch, nextTimePoint, true);

                    section.StartLevels.Add(ch.Name, slevel);
                    section.EndLevels.Add(ch.Name, elevel);

                    // A level change in any channel makes the section non-horizontal.
                    if (slevel != elevel)
                        section.IsHorizontal = false;
                }
                allByChannelSections.Add(section);
                syncTimePoint = nextTimePoint;
            }



            // With Period on, adjacent flat sections with equal levels merge into one long
            // section, which the slice step can then encode with period bytes.
            if (settings.Period)
            {
                for (int i = 0; i < allByChannelSections.Count - 1; i++)
                {
                    MultiActionLevelChangeSection curSection = allByChannelSections[i];
                    MultiActionLevelChangeSection nextSection = allByChannelSections[i + 1];

                    if (curSection.IsHorizontal && nextSection.IsHorizontal)
                    {
                        // Both sections are flat, so this start against the next end decides
                        // whether the level holds across them.
                        bool sameLevel = curSection.StartLevels.All(startLevel => startLevel.Value == nextSection.EndLevels[startLevel.Key]);

                        if (sameLevel)
                        {
                            curSection.EndTime = nextSection.EndTime;
                            allByChannelSections.RemoveAt(i + 1);
                            i--;
                        }
                    }
                }
            }

            //Marks
            List<IMark> marks = new List<IMark>();
            // Marks from all channels are pooled. A mark at an offset already in the pool replaces
            // the earlier one.
            foreach (IChannel ch in channelList)
            {
                foreach (IMark m in ch.Marks)
                {
                    foreach (IMark cm in marks)
                    {
                        if (cm.Offset == m.Offset)
                        {
                            int searchIndex = marks.IndexOf(cm);
                            marks.RemoveAt(searchIndex);
                            break;
                        }
                    }

                    marks.Add(m);
                }
            }


            //build data
            int max600 = (int)(Math.Pow(2, dataWidth) - 1);
            // maxLength is 255 time bases, snapped. For example, 127.5 ms at 0.5 ms.
            double maxLength = AlignToUnit(settings.TimeBase * max600, settings.TimeBase, RoundType.Round);

            List<MultiActionDataSlice> actionDataSlices = new List<MultiActionDataSlice>();


            foreach (MultiActionLevelChangeSection section in allByChannelSections)
            {
                double startTime = section.StartTime;
                double endTime = section.EndTime;

                // The section length is snapped before it is compared with maxLength.
                double length = AlignToUnit(section.EndTime - section.StartTime, settings.TimeBase, RoundType.Round);

                // With Period on, a long steady section for which IsLowHigh is true becomes one
                // slice. Its end levels are read at start + maxLength, which lies inside the flat
                // run.
                if (settings.Period && section.IsHorizontal && section.IsLowHigh() && length >= maxLength)
                {
                    MultiActionDataSlice slice = new MultiActionDataSlice();
                    slice.Time = startTime;
                    slice.Duration = AlignToUnit((endTime - startTime), settings.TimeBase, RoundType.Round);
                    foreach (IChannel ch in channelList)
                    {
                        double sLevel = this.GetNodeLevel(ch, startTime, true);

                        double eLevel = this.GetNodeLevel(ch, startTime + maxLength, true);

                        slice.StartLevels.Add(ch.Name, sLevel);
                        slice.EndLevels.Add(ch.Name, eLevel);
                    }

                    actionDataSlices.Add(slice);
                    actionDataSlices[actionDataSlices.Count - 1].IsSecitonLastDataSlice = true;
                }
                else
                {
                    // Otherwise, frame-long slices are taken while a full frame fits, and one
                    // shorter slice then covers the rest.
                    while (startTime + secTime <= endTime)
                    {
                        MultiActionDataSlice slice = new MultiActionDataSlice();
                        slice.Time = startTime;
                        slice.Duration = secTime;

                        foreach (IChannel ch in channelList)
                        {
                            double sLevel = this.GetNodeLevel(ch, startTime, true);

                            double eLevel = this.GetNodeLevel(ch, startTime + secTime, true);

                            slice.StartLevels.Add(ch.Name, sLevel);
                            slice.EndLevels.Add(ch.Name, eLevel);
                        }

                        actionDataSlices.Add(slice);
                        // The next start is snapped, so repeated additions of secTime do not drift
                        // off the grid.
                        startTime = AlignToUnit(startTime + secTime, settings.TimeBase, RoundType.Round);
                    }


                    if (startTime < endTime)
                    {
                        MultiActionDataSlice lastSlice = new MultiActionDataSlice();
                        lastSlice.Time = AlignToUnit(startTime, settings.TimeBase, RoundType.Round);
                        lastSlice.Duration = AlignToUnit((endTime - startTime), settings.TimeBase, RoundType.Round);

                        foreach (IChannel ch in channelList)
                        {
                            double sLevel = this.GetNodeLevel(ch, startTime, true);
                            double eLevel = this.GetNodeLevel(ch, endTime, true);

                            // Beyond a channel's last node GetNodeLevel gives 0, so the last
                            // node's level is used instead.
                            if (endTime > ch.Nodes[ch.Nodes.Count - 1].Time)
                                eLevel = ch.Nodes[ch.Nodes.Count - 1].Level;

                            lastSlice.StartLevels.Add(ch.Name, sLevel);
                            lastSlice.EndLevels.Add(ch.Name, eLevel);
                        }

                        lastSlice.IsSecitonLastDataSlice = true;
                        actionDataSlices.Add(lastSlice);
                    }
                    // Flags the last slice of the section, whichever branch made it.
                    actionDataSlices[actionDataSlices.Count - 1].IsSecitonLastDataSlice = true;
                }
            }



            //set marks to each data slice
            foreach (IMark mark in marks)
            {
                //to find which data slice should add the mark
                for (int i = 0; i < actionDataSlices.Count; i++)
                {
                    MultiActionDataSlice s = actionDataSlices[i];
                    // Each mark joins the first slice whose snapped closed range contains it. A
                    // mark on a boundary goes to the earlier slice.
                    double realEndTime = AlignToUnit(s.Time + s.Duration, settings.TimeBase, RoundType.Round);

                    if (s.Time <= mark.Offset && mark.Offset <= realEndTime)
                    {
                        s.ActionMarks.Add(mark);
                        break;
                    }
                }
            }

            foreach (MultiActionDataSlice slice in actionDataSlices)
            {
                // The index identifies the last slice, whose trailing duty-off is rounded up.
                int IndexOf = actionDataSlices.IndexOf(slice);

                // Pin bits start at 1 for every channel whose end level is above 0. Each bit
                // clears after that channel's level step.
                Dictionary<string, string> pinsState = new Dictionary<string, string>();
                foreach (KeyValuePair<string, double> p in slice.EndLevels)
                {
                    string pinstate = "1";
                    if (p.Value == 0)
                        pinstate = "0";
                    pinsState.Add(p.Key, pinstate);
                }
                // Levels are sorted ascending with zeros removed, so the staircase turns channels
                // off from the lowest level to the highest.
                List<KeyValuePair<string, double>> levels = new List<KeyValuePair<string, double>>(slice.EndLevels);
                levels.Sort(delegate(KeyValuePair<string, double> firstPair, KeyValuePair<string, double> nextPair)
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });
                levels.RemoveAll(EndLevelWithZero);

                // The slice end on the grid. Duty sections do not run past it.
                double realEndTime = slice.Time + slice.Duration;
                realEndTime = AlignToUnit(realEndTime, settings.TimeBase, RoundType.Round);

                if (levels.Count > 0)
                {
                    double tempStart = slice.Time;
                    // b turns false when a duty-on section had to be clipped at the slice end,
                    // which leaves no room for a duty-off.
                    bool b = true;

                    for (int i = 0; i < levels.Count; i++)
                    {
                        KeyValuePair<string, double> currentKeyValue = levels[i];
                        double currentLevel = currentKeyValue.Value;

                        double preLevel = 0;
                        if (i > 0)
                            preLevel = levels[i - 1].Value;
                        double realLevel = currentLevel - preLevel;//注意要减去最近一次的level


                        if (realLevel > 0)
                        {
                            // The widths come from the frame length, not the slice length, so a
                            // short last slice gets the same on-times as a full frame until they
                            // reach its end. Example with secTime 33 ms at 0.5 ms, A at 25 and B
                            // at 50: 8.25 rounds down to 8 ms with A and B on, then 8 ms with B
                            // only, then 17 ms off.
                            double realDuration = (double)(secTime * (realLevel / 100.0));

                            if (currentLevel >= 100)//直接写满
                                realDuration = AlignToUnit(realEndTime - tempStart, settings.TimeBase, RoundType.Round);
                            else
                            {
                                // Rounded down, but at least one time base, so a small level is
                                // not dropped.
                                realDuration = AlignToUnit(realDuration, settings.TimeBase, RoundType.RoundDown);

                                if (realDuration < settings.TimeBase)
                                    realDuration = settings.TimeBase;

                                double tE = AlignToUnit(tempStart + realDuration, settings.TimeBase, RoundType.Round);
                                // For the highest level below 100, an on-time that would reach the
                                // slice end is cut so that one time base remains for the duty-off.
                                if (i == levels.Count - 1 && currentLevel < 100 && tE >= realEndTime)//reserve one time base for the following duty off
                                    realDuration = AlignToUnit(realEndTime - settings.TimeBase - tempStart, settings.TimeBase, RoundType.Round);
                            }

                            // tX is the snapped end of this on-section, used to test it against
                            // the slice end.
                            double tX = AlignToUnit(tempStart + realDuration, settings.TimeBase, RoundType.Round);

                            if (tX >= realEndTime)//如果duty on的时间已超出slice的endtime则直接写到realEndTime
                            {
                                realDuration = AlignToUnit((realEndTime - tempStart), settings.TimeBase, RoundType.Round);
                                MultiDutySection section = new MultiDutySection();
                                section.Type = DutySectionType.DutyOn;
                                section.Time = tempStart;
                                section.Duration = realDuration;
                                section.Level = currentLevel;
                                foreach (KeyValuePair<string, string> p in pinsState)
                                {
                                    section.PinsState.Add(p.Key, p.Value);
                                }
                                slice.MultiDutySections.Add(section);
                                // Reaching the slice end stops the staircase. The channels not yet
                                // handled keep their bits set in this last section.
                                tempStart = realEndTime;
                                b = false;
                                break;
                            }
                            else
                            {
                                MultiDutySection section = new MultiDutySection();
                                section.Type = DutySectionType.DutyOn;
                                section.Time = tempStart;
                                section.Duration = realDuration;
                                section.Level = currentLevel;
                                foreach (KeyValuePair<string, string> p in pinsState)
                                {
                                    section.PinsState.Add(p.Key, p.Value);
                                }

                                slice.MultiDutySections.Add(section);
                                // The next step starts where this one ends, snapped to the grid.
                                tempStart += realDuration;
                                tempStart = AlignToUnit(tempStart, settings.TimeBase, RoundType.Round);
                            }

                            if (currentLevel >= 100)//当duty100后,表示duty被填充满,退出循环
                                break;

                        }

                        // After its step, this channel's bit is off in every later section of the
                        // slice.
                        pinsState[currentKeyValue.Key] = "0";
                    }

                    KeyValuePair<string, double> lastLevel = levels[levels.Count - 1];
                    // The duty-off runs from where the on-steps stopped to the slice end, unless
                    // an on-step already reached the end.
                    if (lastLevel.Value < 100 & b)
                    {
                        MultiDutySection section = new MultiDutySection();
                        section.Type = DutySectionType.DutyOff;
                        section.Time = tempStart;
                        section.Duration = slice.Time + slice.Duration - tempStart;
                        section.Duration = AlignToUnit(section.Duration, settings.TimeBase, RoundType.Round);
                        section.Level = 0;
                        foreach (KeyValuePair<string, string> p in pinsState)
                        {
                            section.PinsState.Add(p.Key, p.Value);
                        }
                        slice.MultiDutySections.Add(section);
                    }
                }
                else//没有任何非0电平,整段输出DutyOff
                {
                    // No channel above 0: the whole slice is a single duty-off with all bits 0.
                    MultiDutySection section = new MultiDutySection();
                    section.Type = DutySectionType.DutyOff;
                    section.Time = slice.Time;
                    section.Duration = slice.Duration;
                    section.Level = 0;

                    foreach (KeyValuePair<string, string> p in pinsState)
                    {
                        section.PinsState.Add(p.Key, p.Value);
                    }

                    slice.MultiDutySections.Add(section);

                    // The last slice rounds its duty-off up only when it is off the grid, since
                    // RoundUp would otherwise add a whole time base.
                    if (IndexOf == actionDataSlices.Count - 1)
                    {
                        MultiDutySection tSection = slice.MultiDutySections[slice.MultiDutySections.Count - 1];
                        if (tSection.Duration % settings.TimeBase != 0)
                            tSection.Duration = AlignToUnit(tSection.Duration, settings.TimeBase, RoundType.RoundUp);
                    }
                }

                //插入Action Mark动作
                foreach (IMark mark in slice.ActionMarks)
                {
                    // Each mark of the slice is placed once, at the first non-mark section it
                    // touches. At the section start it goes before the section, at its end after
                    // it. Inside it, the section is cut at the mark into head and tail with the
                    // mark between them.
                    for (int i = 0; i < slice.MultiDutySections.Count; i++)
                    {
                        MultiDutySection section = slice.MultiDutySections[i];

                        if (section.Type == DutySectionType.ActionMark)
                            continue;

                        double realEndTime2 = section.Time + section.Duration;
                        realEndTime2 = AlignToUnit(realEndTime2, settings.TimeBase, RoundType.Round);

                        if (mark.Offset == section.Time || mark.Offset == realEndTime2)
                        {
                            MultiDutySection markSection = new MultiDutySection();
                            markSection.Type = DutySectionType.ActionMark;
                            markSection.ActionMark = mark;
                            markSection.Time = mark.Offset;
                            if (mark.Offset == section.Time)
                                slice.MultiDutySections.Insert(i, markSection);
                            else
                                slice.MultiDutySections.Insert(i + 1, markSection);
                            break;
                        }
                        else if (section.Time < mark.Offset && mark.Offset < realEndTime2)
                        {
                            // The head keeps the part up to the mark. The tail copies type, level
                            // and pin state and runs to the old end.
                            section.Duration = AlignToUnit(mark.Offset - section.Time, settings.TimeBase, RoundType.Round);
                            MultiDutySection markSection = new MultiDutySection();
                            markSection.Type = DutySectionType.ActionMark;
                            markSection.ActionMark = mark;
                            markSection.Time = mark.Offset;

                            MultiDutySection tempSection = new MultiDutySection();
                            tempSection.Time = mark.Offset;
                            tempSection.Level = section.Level;
                            tempSection.Duration = AlignToUnit(realEndTime2 - mark.Offset, settings.TimeBase, RoundType.Round);
                            tempSection.Type = section.Type;

                            foreach (KeyValuePair<string, string> pinstate in section.PinsState)
                            {
                                tempSection.PinsState.Add(pinstate.Key, pinstate.Value);
                            }

                            // The tail is inserted first and the mark then goes to the same index,
                            // so the final order is head, mark, tail.
                            slice.MultiDutySections.Insert(i + 1, tempSection);
                            slice.MultiDutySections.Insert(i + 1, markSection);
                            break;
                        }
                    }
                }
            }

            MultiActionDataSlice endSlice = new MultiActionDataSlice();
            endSlice.Type = ActionDataSliceType.EndPortState;
            actionDataSlices.Add(endSlice);

            MultiActionDataSlice lastEndPortStateSlice2 = new MultiActionDataSlice();
            lastEndPortStateSlice2.Type = ActionDataSliceType.EndCode;
            actionDataSlices.Add(lastEndPortStateSlice2);

            MultiActionDataSlice lastInfoSlice2 = new MultiActionDataSlice();
            lastInfoSlice2.Type = ActionDataSliceType.Information;
            actionDataSlices.Add(lastInfoSlice2);

            List<byte> spiBytes = new List<byte>();
            foreach (MultiActionDataSlice slice in actionDataSlices)
            {
                switch (slice.Type)
                {
                    // Encoder. Marks give (number, 2) when the number is positive. Duty sections
                    // give pin-state bytes followed by counts. Each section stores its bytes for
                    // the list file.
                    case ActionDataSliceType.Action:

                        foreach (MultiDutySection section in slice.MultiDutySections)//所有的duty on/off的转换数据
                        {
                            switch (section.Type)
                            {
                                case DutySectionType.DutyOn:
                                case DutySectionType.DutyOff:
                                    break;

                                case DutySectionType.ActionMark:

                                    List<byte> markBytes = this.GetMultiChannelActionMarkBytes(section.ActionMark.Number);
                                    if (markBytes != null)
                                    {
                                        section.Bytes = markBytes;
                                        spiBytes.AddRange(markBytes);
                                    }
                                    // continue skips the duty encoding, which only DutyOn and
                                    // DutyOff reach by breaking out of the switch.
                                    continue;

                                default:
                                    continue;
                            }

                            List<byte> dutyBytes = this.GetMultiChannelDutyBytes(section.PinsState, section.Duration, settings.TimeBase, settings.Period, settings.DiscardRemainder);

                            if (dutyBytes != null)
                            {
                                // The pin-state bytes that open each duty block are skipped: one
                                // (state, 1) pair per eight channels, rounded up. For example, 10
                                // channels give 2 pairs, which is 4 bytes.
                                int pinPlugSum = section.PinsState.Count / 8;
                                if ((section.PinsState.Count != 0) & (section.PinsState.Count % 8 != 0))
                                    pinPlugSum = pinPlugSum + 1;

                                pinPlugSum = pinPlugSum * 2;
                                for (int i = pinPlugSum; i < dutyBytes.Count; i = i + 2)
                                {
                                    byte dataByte = dutyBytes[i + 0];
                                    byte controlByte = dutyBytes[i + 1];

                                    string dataBits = System.Convert.ToString(dataByte, 2);
                                    if (dataBits.Length < 8)
                                        dataBits = dataBits.PadLeft(8, '0');

                                    int count = 0;
                                    // Control 0 counts the data value directly. Any other control
                                    // here is a period byte whose low four bits count repeats of
                                    // 255. For example, 0x27 gives 7 * 255 = 1785.
                                    if (controlByte == 0)
                                    {
                                        count = System.Convert.ToInt32(dataBits, 2);
                                    }
                                    else
                                    {
                                        string lowNibbleBits = dataBits.Substring(4);
                                        count = System.Convert.ToInt32(lowNibbleBits, 2);
                                        count = count * 255;
                                    }

                                    // TimeBaseCount sums the time bases that the slice's duty data
                                    // covers.
                                    slice.TimeBaseCount = slice.TimeBaseCount + count;
                                }
                            }

                            section.Bytes = dutyBytes;
                            if (dutyBytes != null)
                                spiBytes.AddRange(dutyBytes);
                        }
                        break;

                    case ActionDataSliceType.EndPortState:

                        List<byte> lastPortsBytes = new List<byte>();
                        string lastPortState = "";
                        // One bit per channel, 1 only when the last node is exactly 100. The first
                        // channel lands in the lowest bit, and eight bits make one (byte, 1) pair.
                        // For example, three channels at 100, 0 and 100 give 0x05.
                        foreach (IChannel ch in channelList)
                        {
                            if (ch.Nodes.Count >= 2)
                            {
                                INode node = ch.Nodes[ch.Nodes.Count - 1];
                                if (node.Level == 100)
                                    lastPortState = "1" + lastPortState;
                                else
                                    lastPortState = "0" + lastPortState;
                            }
                            else
                                lastPortState = "0" + lastPortState;

                            if (lastPortState.Length == 8)
                            {
                                byte lastportByte = System.Convert.ToByte(lastPortState, 2);
                                lastPortsBytes.Add(lastportByte);
                                lastPortsBytes.Add(1);
                                lastPortState = "";
                            }
                        }

                        // The last partial group is left-padded with zeros to a full byte.
                        if (lastPortState != "")
                        {
                            while (lastPortState.Length % 8 != 0)
                            {
                                lastPortState = "0" + lastPortState;
                            }
                            byte lastportByte = System.Convert.ToByte(lastPortState, 2);
                            lastPortsBytes.Add(lastportByte);
                            lastPortsBytes.Add(1);
                        }

                        slice.Bytes.AddRange(lastPortsBytes);
                        spiBytes.AddRange(lastPortsBytes);
                        break;

                    case ActionDataSliceType.EndCode:

                        // End code 10000000 (0x80) with control 3.
                        string lastst = "1000";
                        lastst += "0000";
                        byte b = System.Convert.ToByte(lastst, 2);
                        List<byte> endBytes = new List<byte>() { b, 0x03 };
                        slice.Bytes.AddRange(endBytes);
                        spiBytes.AddRange(endBytes);
                        break;

                    case ActionDataSliceType.Information:

                        // Version byte with control 1 closes the multi-channel stream.
                        byte bInfo = System.Convert.ToByte(version);
                        slice.Bytes.Add(bInfo);
                        slice.Bytes.Add(0x01);
                        spiBytes.Add(bInfo);
                        spiBytes.Add(0x01);
                        break;
                }
            }



            // The list file is written only when requested and when a file name is given.
            if (settings.OutputListFile && settings.MultiChannelListFileName != string.Empty)
            {
                string filePath = settings.MultiChannelListFileName;
                OutputMultiChannelDetailList(filePath, settings, actionDataSlices);
            }

            return spiBytes;
        }



        /// <summary>
        /// Encodes one multi-channel duty section. The pin-state bytes come first: eight pins per
        /// byte, first pin in the lowest bit, each byte with control 1. The duration follows as
        /// counts of time bases with control 0. In period mode a long duration becomes one
        /// remainder count plus period bytes; otherwise it becomes a remainder count followed by
        /// one 255 byte per full run. Returns null when duration or timeBase is not positive.
        /// </summary>
        private List<byte> GetMultiChannelDutyBytes(Dictionary<string, string> pinsState, double duration, double timeBase, bool period, bool discardRemainder)
        {
            List<byte> bytes = null;
            if (duration > 0 && timeBase > 0)
            {
                bytes = new List<byte>();

                List<byte> pinsBytes = new List<byte>();
                string stateBits = "";
                // Example: three pins 1, 0, 1 build 101, padded to 00000101 = 0x05.
                foreach (KeyValuePair<string, string> p in pinsState)
                {
                    stateBits = p.Value + stateBits;
                    if (stateBits.Length == 8)
                    {
                        byte pinsByte = System.Convert.ToByte(stateBits, 2);
                        pinsBytes.Add(pinsByte);
                        pinsBytes.Add(1);
                        stateBits = "";
                    }
                }

                if (stateBits != "")
                {
                    while (stateBits.Length % 8 != 0)
                    {
                        stateBits = "0" + stateBits;
                    }
                    byte pinsByte = System.Convert.ToByte(stateBits, 2);
                    pinsBytes.Add(pinsByte);
                    pinsBytes.Add(1);
                }

                bytes.AddRange(pinsBytes);


                int max600 = (int)(Math.Pow(2, dataWidth) - 1);
                double maxLength = timeBase * max600;


                // Keeps maxLength at the time base's number of decimal places. For example, 255 *
                // 0.512 = 130.56.
                maxLength = AlignToResolution(maxLength, timeBase);

                // Example with 0.5 ms: maxLength is 127.5, and 1000 ms gives 7 full runs plus a
                // remainder of 107.5 ms = 215 time bases. This is written as (215, 0) followed by
                // period byte 0x27 with control 3.
                if (period && duration >= maxLength)
                {
                    int index = (int)(duration / maxLength);
                    double remainder = duration - index * maxLength;

                    int remainBase = (int)(remainder / timeBase);
                    // In period mode a remainder under one time base still costs one count.
                    // Otherwise the remainder rounds half up.
                    if (remainder < timeBase)
                    {
                        remainBase += 1;
                    }
                    else
                    {
                        double mod = remainder % timeBase;
                        if (mod >= timeBase / 2)
                            remainBase += 1;
                    }

                    // When it differs, the remainder count is replaced by the whole duration in
                    // time bases, rounded, modulo 255. The gap is added to _addCt. For example,
                    // 2000 % 255 = 215.
                    int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                    fineBase %= max600;
                    if (remainBase != fineBase)//Adjust Exceed
                    {
                        this._addCt += Math.Abs(remainBase - fineBase);
                        remainBase = fineBase;
                    }

                    // With discardRemainder a zero remainder writes nothing. Otherwise a (0, 0)
                    // pair is written as well.
                    if (discardRemainder)
                    {
                        if (remainBase > 0)
                        {
                            bytes.Add((byte)remainBase);
                            bytes.Add(0x00);
                        }
                    }
                    else
                    {
                        if (remainBase >= 0)
                        {
                            bytes.Add((byte)remainBase);
                            bytes.Add(0x00);
                        }
                    }

                    // Full runs become period bytes made of 0010 followed by a 4-bit repeat count
                    // (0x20 + count, control 3). The rest below 15 comes first, then one 0x2F per
                    // 15 runs. Example: 37 runs give 37 - 2 * 15 = 7, so 0x27, then 0x2F twice.
                    int max15 = (int)(Math.Pow(2, periodWidth) - 1);
                    int tempBase = (int)(index / max15);
                    int tempIndex = index - max15 * tempBase;//est period counts

                    if (tempIndex > 0)
                    {
                        string periodStr = System.Convert.ToString(tempIndex, 2);
                        if (periodStr.Length < periodWidth)
                            while (periodStr.Length < periodWidth)
                                periodStr = "0" + periodStr;
                        else if (periodStr.Length > periodWidth)
                            periodStr = "1111";

                        periodStr = "0010" + periodStr;
                        byte periodByte = System.Convert.ToByte(periodStr, 2);
                        bytes.Add(periodByte);
                        bytes.Add(0x03);
                    }

                    for (int i = 0; i < tempBase; i++)//255x15扩展代码
                    {
                        string periodStr = "00101111";
                        byte periodByte = System.Convert.ToByte(periodStr, 2);
                        bytes.Add(periodByte);
                        bytes.Add(0x03);
                    }
                }
                else
                {
                    // Example with 0.5 ms: 200 ms is 1 full run of 127.5 ms and 72.5 ms left,
                    // which is 145 time bases. It is written as (145, 0) and then (0xFF, 0).
                    double index = duration / (timeBase * max600);
                    int realIndex = (int)index;
                    double remainder = duration - timeBase * max600 * realIndex;

                    int remainBase = (int)(remainder / timeBase);
                    if (remainder < timeBase)
                    {
                        // Here a remainder below one time base costs a count only when it is above
                        // 0.
                        if (remainder > 0)
                            remainBase += 1;
                    }
                    else
                    {
                        double mod = remainder % timeBase;
                        if (mod >= timeBase / 2)
                            remainBase += 1;
                    }

                    // The fineBase correction runs only when a remainder was counted. For example,
                    // 127.5 ms at 0.5 ms has remainder 0 and gives just (0xFF, 0).
                    if (remainBase > 0)
                    {
                        int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                        fineBase %= max600;
                        if (remainBase != fineBase)//Adjust Exceed
                        {
                            this._addCt += Math.Abs(remainBase - fineBase);
                            remainBase = fineBase;
                        }

                        bytes.Add((byte)remainBase);
                        bytes.Add(0x00);
                    }

                    for (int i = 0; i < realIndex; i++)
                    {
                        bytes.Add(0xFF);
                        bytes.Add(0x00);
                    }

                    // _vdxCt grows by the time bases this section emits: 255 per full byte plus
                    // the remainder.
                    this._vdxCt = this._vdxCt + 255 * realIndex + remainBase;
                }
            }

            return bytes;
        }

        /// <summary>
        /// Mark record (number, 2). A mark number of 0 or less gives null, and that mark is left
        /// out of the stream. The cast keeps only the low byte of numbers over 255.
        /// </summary>
        private List<byte> GetMultiChannelActionMarkBytes(int number)
        {
            List<byte> bytes = null;

            if (number > 0)
            {
                bytes = new List<byte>() { (byte)number, 0x02 };
            }

            return bytes;
        }

        /// <summary>
        /// Predicate for RemoveAll that drops channels whose end level is exactly 0.
        /// </summary>
        private static bool EndLevelWithZero(KeyValuePair<string, double> pair)
        {
            return pair.Value == 0;
        }

        /// <summary>
        /// Encodes a single-channel duty-on length as counts with control 1. Period encoding is
        /// used only for a level of exactly 100 whose duration is more than 255 time bases. Any
        /// other case writes the remainder count first, then one (0xFF, 1) per full run. Returns
        /// null when duration or timeBase is not positive.
        /// </summary>
        private List<byte> GetActionDataSliceDutyOnBytes(double level, double duration, double timeBase, bool period)
        {
            List<byte> bytes = null;
            if (duration > 0 && timeBase > 0)
            {
                bytes = new List<byte>();

                int max600 = (int)(Math.Pow(2, dataWidth) - 1);
                double maxLength = timeBase * max600;

                if (period && level == 100 && duration > maxLength)
                {
                    // An exact multiple of 255 time bases writes one (0xFF, 1) and expresses the
                    // remaining runs as period bytes. For example, 510 ms at 0.5 ms is 4 runs:
                    // (0xFF, 1), then 0x23 with control 3.
                    if (duration % maxLength == 0)
                    {
                        //only have 600us operation
                        int index = (int)(duration / maxLength);
                        bytes.Add(0xFF);
                        bytes.Add(0x01);
                        index--;

                        // Runs beyond the first are split into a rest below 15 (0x20 + rest) and
                        // blocks of 15 (0x2F each), all with control 3.
                        int max15 = (int)(Math.Pow(2, periodWidth) - 1);
                        int tempBase = (int)(index / max15);
                        int tempIndex = index - max15 * tempBase;

                        if (tempIndex > 0)
                        {
                            string periodStr = System.Convert.ToString(tempIndex, 2);
                            if (periodStr.Length < periodWidth)
                                while (periodStr.Length < periodWidth)
                                    periodStr = "0" + periodStr;
                            else if (periodStr.Length > periodWidth)
                                periodStr = "1111";

                            periodStr = "0010" + periodStr;
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }

                        for (int i = 0; i < tempBase; i++)
                        {
                            string periodStr = "00101111";
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }
                    }
                    else
                    {
                        // Otherwise the remainder count comes first and all full runs go into
                        // period bytes. For example, 300 ms at 0.5 ms is 2 runs plus 45 ms,
                        // written as (90, 1) followed by 0x22 with control 3.
                        int index = (int)(duration / maxLength);//How Many 600us
                        double remainder = duration - index * maxLength;
                        // The remainder is rounded to three decimals before counting. For example,
                        // 44.99999 becomes 45.0.
                        remainder = (int)(remainder * 1000 + 0.5) / 1000.0;


                        int remainBase = (int)(remainder / timeBase);//How many remainder's bytes
                        // A partial time base counts as one when the remainder is under one time
                        // base. Otherwise it rounds half up.
                        if ((remainder % timeBase) != 0)
                        {
                            if (remainder < timeBase)
                                remainBase += 1;
                            else
                            {
                                double mod = remainder % timeBase;
                                if (mod >= timeBase / 2)
                                    remainBase += 1;
                            }
                        }

                        // The remainder count is finally set to the whole duration in time bases,
                        // rounded, modulo 255. For 300 ms at 0.5 ms that is 600 % 255 = 90.
                        int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                        fineBase %= max600;
                        if (remainBase != fineBase)//Adjust Exceed
                            remainBase = fineBase;




                        // A remainder of 0, for example an exact multiple, writes no remainder
                        // pair.
                        if (remainBase > 0)
                        {
                            bytes.Add((byte)remainBase);
                            bytes.Add(0x01);
                        }

                        int max15 = (int)(Math.Pow(2, periodWidth) - 1);
                        int tempBase = (int)(index / max15);
                        int tempIndex = index - max15 * tempBase;

                        if (tempIndex > 0)
                        {
                            string periodStr = System.Convert.ToString(tempIndex, 2);
                            if (periodStr.Length < periodWidth)
                                while (periodStr.Length < periodWidth)
                                    periodStr = "0" + periodStr;
                            else if (periodStr.Length > periodWidth)
                                periodStr = "1111";

                            periodStr = "0010" + periodStr;
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }

                        for (int i = 0; i < tempBase; i++)
                        {
                            string periodStr = "00101111";
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }
                    }
                }
                else
                {
                    // Non-period form. For example, 200 ms at 0.5 ms gives (145, 1) and then one
                    // (0xFF, 1).
                    double index = duration / (timeBase * max600);
                    int realIndex = (int)index;
                    double remainder = duration - timeBase * max600 * realIndex;
                    remainder = (int)(remainder * 1000 + 0.5) / 1000.0;
                    int remainBase = (int)(remainder / timeBase);
                    if ((remainder % timeBase) != 0)
                    {
                        if (remainder < timeBase)
                            remainBase += 1;
                        else
                        {
                            double mod = remainder % timeBase;
                            if (mod >= timeBase / 2)
                                remainBase += 1;
                        }
                    }

                    // As in the period branch, the final remainder count comes from the whole
                    // duration modulo 255.
                    int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                    fineBase %= max600;
                    if (remainBase != fineBase)//Adjust Exceed
                        remainBase = fineBase;



                    if (remainBase > 0)
                    {
                        bytes.Add((byte)remainBase);
                        bytes.Add(0x01);
                    }

                    // One full 255-count byte for each whole run, after the remainder.
                    for (int i = 0; i < realIndex; i++)
                    {
                        bytes.Add(0xFF);
                        bytes.Add(0x01);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// Duty-off counterpart of GetActionDataSliceDutyOnBytes. It uses the same layout with
        /// control 0, and period encoding only for a level of exactly 0 that is longer than 255
        /// time bases. Returns null when duration or timeBase is not positive.
        /// </summary>
        private List<byte> GetActionDataSliceDutyOffBytes(double level, double duration, double timeBase, bool period)
        {
            List<byte> bytes = null;

            if (duration > 0 && timeBase > 0)
            {
                bytes = new List<byte>();
                int max600 = (int)(Math.Pow(2, dataWidth) - 1);
                double maxLength = timeBase * max600;//600us最大长度的时间
                if (period && level == 0 && duration > maxLength)//如果是0电平的数据,且duration大于600的时间长度,转为255X15形式的数据,否则仍用255来表示
                {
                    // Example at 0.5 ms: 382.5 ms is exactly 3 runs, written as (0xFF, 0) followed
                    // by 0x22 with control 3.
                    if (duration % maxLength == 0)//如果正好整数倍600us的长度
                    {
                        //only have 600us operation
                        int index = (int)(duration / maxLength);//How Many 600us
                        bytes.Add(0xFF);//直接写上一个255的数据
                        bytes.Add(0x00);
                        index--;//上面已经写了一个255data

                        int max15 = (int)(Math.Pow(2, periodWidth) - 1);//最大15
                        int tempBase = (int)(index / max15);//最大15需要写的次数
                        int tempIndex = index - max15 * tempBase;//余下的个数

                        if (tempIndex > 0)
                        {
                            string periodStr = System.Convert.ToString(tempIndex, 2);
                            if (periodStr.Length < periodWidth)
                                while (periodStr.Length < periodWidth)
                                    periodStr = "0" + periodStr;
                            else if (periodStr.Length > periodWidth)
                                periodStr = "1111";

                            periodStr = "0010" + periodStr;
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }

                        for (int i = 0; i < tempBase; i++)
                        {
                            string periodStr = "00101111";
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }
                    }
                    else
                    {
                        // Example at 0.5 ms: 300 ms is 2 runs plus 45 ms, written as (90, 0)
                        // followed by 0x22 with control 3.
                        int index = (int)(duration / maxLength);//How Many 600us
                        double remainder = duration - index * maxLength;
                        // The remainder is rounded to three decimals, so small binary leftovers do
                        // not add a count.
                        remainder = (int)(remainder * 1000 + 0.5) / 1000.0;


                        int remainBase = (int)(remainder / timeBase);//How many remainder's bytes
                        if ((remainder % timeBase) != 0)
                        {
                            if (remainder < timeBase)
                                remainBase += 1;
                            else
                            {
                                double mod = remainder % timeBase;
                                if (mod >= timeBase / 2)
                                    remainBase += 1;
                            }
                        }

                        // The remainder count is set to the whole duration in time bases, rounded,
                        // modulo 255, whenever the two differ.
                        int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                        fineBase %= max600;
                        if (remainBase != fineBase)//Adjust Exceed
                            remainBase = fineBase;


                        if (remainBase > 0)
                        {
                            bytes.Add((byte)remainBase);
                            bytes.Add(0x00);
                        }

                        int max15 = (int)(Math.Pow(2, periodWidth) - 1);
                        int tempBase = (int)(index / max15);
                        int tempIndex = index - max15 * tempBase;

                        if (tempIndex > 0)
                        {
                            string periodStr = System.Convert.ToString(tempIndex, 2);
                            if (periodStr.Length < periodWidth)
                                while (periodStr.Length < periodWidth)
                                    periodStr = "0" + periodStr;
                            else if (periodStr.Length > periodWidth)
                                periodStr = "1111";

                            periodStr = "0010" + periodStr;
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }

                        for (int i = 0; i < tempBase; i++)
                        {
                            string periodStr = "00101111";
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            bytes.Add(periodByte);
                            bytes.Add(0x03);
                        }

                    }
                }
                else
                {
                    // Non-period form: the remainder count first, then one (0xFF, 0) per full run.
                    // For example, 200 ms at 0.5 ms gives (145, 0) and (0xFF, 0).
                    double index = duration / (timeBase * max600);
                    int realIndex = (int)index;
                    double remainder = duration - timeBase * max600 * realIndex;
                    remainder = (int)(remainder * 1000 + 0.5) / 1000.0;
                    int remainBase = (int)(remainder / timeBase);
                    if ((remainder % timeBase) != 0)
                    {
                        if (remainder < timeBase)
                            remainBase += 1;
                        else
                        {
                            double mod = remainder % timeBase;
                            if (mod >= timeBase / 2)
                                remainBase += 1;
                        }
                    }

                    // Same final remainder rule as the other encoders.
                    int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                    fineBase %= max600;
                    if (remainBase != fineBase)//Adjust Exceed
                        remainBase = fineBase;

                    if (remainBase > 0)
                    {
                        bytes.Add((byte)remainBase);
                        bytes.Add(0x00);
                    }

                    for (int i = 0; i < realIndex; i++)
                    {
                        bytes.Add(0xFF);
                        bytes.Add(0x00);
                    }
                }
            }

            return bytes;
        }

        /// <summary>
        /// Single-channel mark record (number, 2). A number of 0 or less gives null, so the mark is
        /// left out.
        /// </summary>
        private List<byte> GetActionDataSliceActionMarkBytes(int number)
        {
            List<byte> bytes = null;

            if (number > 0)
            {
                bytes = new List<byte>() { (byte)number, 0x02 };
            }

            return bytes;
        }

        /// <summary>
        /// Fixed two-byte record with control 3.
        /// </summary>
        private List<byte> GetSingleChannelExtensionBytes()
        {
            return new List<byte>() { 0x10, 0x03 };
        }

        /// <summary>
        /// Writes a commented single-channel listing. It starts with a header; then, for each
        /// action slice, it writes the slice's level (to 0.01), time and length, followed by each
        /// duty section's snapped time and length with its DW rows, and the mark lines. The end
        /// code and information records come last. Slices of other types write nothing.
        /// </summary>
        private void OutputSingleChannelDetailList(string filePath, ConvertSettings settings, List<ActionDataSlice> slices)
        {
            // Deleted first, since File.OpenWrite does not shorten an existing file.
            if (File.Exists(filePath))
                File.Delete(filePath);

            string equalSigns = ";";
            for (int i = 0; i < 112; i++)
            {
                equalSigns += "=";
            }

            string hyphens = ";";
            for (int i = 0; i < 112; i++)
            {
                hyphens += "-";
            }

            using (StreamWriter writer = new StreamWriter(File.OpenWrite(filePath)))
            {
                writer.WriteLine(equalSigns);
                writer.WriteLine(";  " + _fullVersion);
                writer.WriteLine(hyphens);
                writer.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
                writer.WriteLine(string.Format(";  Frame Rate = {0} Hz", settings.FrameRate));
                writer.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");

                writer.WriteLine(equalSigns);

                foreach (ActionDataSlice slice in slices)
                {
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:

                            // The level is rounded to the nearest 0.01 with ties going up. For
                            // example, 51.666 becomes 51.67.
                            double dlevel = AlignToUnit(slice.Level, 0.01, RoundType.Round);

                            writer.WriteLine(string.Format(";  Level = {0} %, Time = {1} ms, Length = {2} ms", dlevel, slice.Time, slice.Duration));
                            writer.WriteLine(hyphens);

                            foreach (DutySection s in slice.DutySections)
                            {

                                switch (s.Type)
                                {
                                    case DutySectionType.DutyOn:
                                    case DutySectionType.DutyOff:

                                        // Sections without bytes, such as zero-length ones, are
                                        // skipped without a heading.
                                        if (s.Bytes == null || s.Bytes.Count <= 0)
                                        {
                                            continue;
                                        }

                                        double startTime = s.Time;
                                        double duration = s.Duration;
                                        // Times and lengths are snapped to the time base for
                                        // display only. The stored section values are not changed.
                                        double startTime2 = AlignToUnit(startTime, settings.TimeBase, RoundType.Round);
                                        double duration2 = AlignToUnit(duration, settings.TimeBase, RoundType.Round);

                                        if (s.Type == DutySectionType.DutyOff)
                                            writer.WriteLine(string.Format(";  Duty Off, Time = {0} ms, Length = {1} ms", startTime2, duration2));
                                        else
                                            writer.WriteLine(string.Format(";  Duty On, Time = {0} ms, Length = {1} ms", startTime2, duration2));

                                        writer.WriteLine(hyphens);

                                        // Sixteen control-and-data words per DW row. Each word is
                                        // the control digit followed by two data digits, for
                                        // example 0x091.
                                        writer.Write("DW ");
                                        for (int i = 0; i < s.Bytes.Count; i += 2)
                                        {

                                            string first1 = s.Bytes[i + 1].ToString("X1");
                                            string first2 = s.Bytes[i].ToString("X2");

                                            writer.Write("0x" + first1 + first2);

                                            if ((i / 2 + 1) % 16 == 0)
                                            {
                                                writer.Write("\r\n");
                                                if (i + 2 < s.Bytes.Count)
                                                    writer.Write("DW ");
                                            }
                                            else
                                                writer.Write(i == s.Bytes.Count - 2 ? "\r\n" : ", ");
                                        }

                                        // The hyphen separator goes between sections but not after
                                        // the last one.
                                        if (slice.DutySections.IndexOf(s) != slice.DutySections.Count - 1)
                                            writer.WriteLine(hyphens);

                                        break;

                                    case DutySectionType.ActionMark:

                                        // The mark line shows the number and the offset that was
                                        // snapped when the marks were copied.
                                        writer.WriteLine(string.Format(";  Action Mark, Number = {0}, Time = {1} ms", s.ActionMark.Number, s.ActionMark.Offset));
                                        writer.WriteLine(hyphens);

                                        string markHex = "";
                                        // The mark bytes are printed reversed as one number. For
                                        // example, {5, 2} prints as 0x205.
                                        for (int i = s.Bytes.Count - 1; i >= 0; i--)
                                        {
                                            if (i == s.Bytes.Count - 1)
                                                markHex += s.Bytes[i].ToString("X");
                                            else
                                                markHex += s.Bytes[i].ToString("X2");
                                        }

                                        writer.WriteLine("DW 0x" + markHex);

                                        if (slice.DutySections.IndexOf(s) != slice.DutySections.Count - 1)
                                            writer.WriteLine(hyphens);

                                        break;

                                }
                            }

                            writer.WriteLine(equalSigns);
                            break;

                        case ActionDataSliceType.EndCode:

                            writer.WriteLine(";  End Code");
                            writer.WriteLine(hyphens);

                            string endCodeHex = "";
                            // The end code prints its two bytes reversed. For example, {0x80,
                            // 0x03} prints as 0x380.
                            for (int i = slice.EndCodeBytes.Count - 1; i >= 0; i--)
                            {
                                if (i == slice.EndCodeBytes.Count - 1)
                                    endCodeHex += slice.EndCodeBytes[i].ToString("X");
                                else
                                    endCodeHex += slice.EndCodeBytes[i].ToString("X2");
                            }

                            writer.WriteLine("DW 0x" + endCodeHex);

                            writer.WriteLine(equalSigns);

                            break;

                        case ActionDataSliceType.Information:

                            writer.WriteLine(";  File Type And Version");
                            writer.WriteLine(hyphens);

                            string informationHex = "";
                            // The information record prints reversed in the same way. In
                            // single-channel data its control byte is 0.
                            for (int i = slice.InformationBytes.Count - 1; i >= 0; i--)
                            {
                                if (i == slice.InformationBytes.Count - 1)
                                    informationHex += slice.InformationBytes[i].ToString("X");
                                else
                                    informationHex += slice.InformationBytes[i].ToString("X2");
                            }

                            writer.WriteLine("DW 0x" + informationHex);

                            writer.WriteLine(equalSigns);

                            break;
                    }
                }
                // Flush and Close are called explicitly, and the using block then disposes the
                // writer as well.
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Single-channel builder that slices between nodes instead of on a frame grid. It adds
        /// frame-spaced nodes inside long ramps, expands splines, snaps node times, and makes one
        /// slice per node gap at the later node's level. Marks become mark slices or mixed slices,
        /// and every slice is held to a minimum length. Each slice is then encoded as one duty-on
        /// and one duty-off count run, with marks splitting the mixed slices. The slice list is
        /// kept in singleActionDataSlices for the list file.
        /// </summary>
        private List<byte> BuildSingleChannel_Old(ConvertSettings settings, IChannel channel)
        {
            List<byte> bytes = null;
            // Null inputs are reported and return null. With a null channel the node-count check
            // is skipped.
            if (settings == null || channel == null)
            {
                if (settings == null)
                {
                    SignalMessage sm = new SignalMessage(Severity.Error, "Settings is null.");
                    errorMessages.Add(sm);
                }

                if (channel == null)
                {
                    SignalMessage sm = new SignalMessage(Severity.Error, "Channel is null.");
                    errorMessages.Add(sm);
                }
                else
                {
                    if (channel.Nodes.Count < 2)
                    {
                        SignalMessage sm = new SignalMessage(Severity.Error, channel.Name + " is invalid.");
                        errorMessages.Add(sm);
                    }
                }
                return null;
            }

            if (channel != null && channel.Nodes.Count >= 2)
            {
                // Frame length rounded down to whole time bases. If the time base is longer than a
                // frame, the raw frame length is used instead.
                double frameLength = 1 / settings.FrameRate * 1000;
                double secTime = (int)(frameLength / settings.TimeBase) * settings.TimeBase;
                if (secTime <= 0)
                    secTime = (1 / settings.FrameRate) * 1000;

                // NodeList is a new list over the same node objects, so the time snapping below
                // also changes the channel's own nodes.
                INode[] Nodes = channel.Nodes.ToArray();
                List<INode> NodeList = new List<INode>(Nodes);

                //每个NodeList中相邻节点的间距如果超过一个帧长度,那么重新加入节点
                List<IndexPair> indexPairs = new List<IndexPair>();
                // A pair of general neighbours is subdivided when its level changes, or when it
                // stays strictly between 0 and 100.
                for (int i = 1; i < NodeList.Count; i++)
                {
                    INode node = NodeList[i];
                    INode pNode = NodeList[i - 1];

                    if (node.Type == NodeType.General && pNode.Type == NodeType.General)
                    {
                        if (node.Time > pNode.Time)
                        {
                            bool b = false;
                            if (node.Level != pNode.Level)
                                b = true;
                            else
                            {
                                if (0 < node.Level && node.Level < 100)
                                    b = true;
                            }

                            if (b)
                            {
                                IndexPair pair = new IndexPair();
                                pair.Start = i - 1;
                                pair.End = i;
                                indexPairs.Add(pair);
                            }
                        }
                    }
                }

                if (indexPairs.Count > 0)
                {
                    // Pairs are processed from last to first, so nodes inserted into one gap do
                    // not shift the indexes of earlier pairs.
                    indexPairs.Reverse();
                    foreach (IndexPair pair in indexPairs)
                    {
                        INode startNode = NodeList[pair.Start];
                        INode endNode = NodeList[pair.End];

                        // Only gaps longer than one frame get extra nodes.
                        if (endNode.Time - startNode.Time > secTime)
                        {
                            List<INode> newNodeList = new List<INode>();

                            // New nodes every secTime from the start, each time truncated to three
                            // decimals, with linearly interpolated levels. For example, a gap from
                            // 0 to 100 ms at secTime 33 adds nodes at 33, 66 and 99.
                            for (double i = startNode.Time + secTime, count = endNode.Time; i < count; i = (int)(i * 1000) / 1000.0)
                            {
                                double level = startNode.Level + (endNode.Level - startNode.Level) * (i - startNode.Time) / (endNode.Time - startNode.Time);

                                INode newNode = new GeneralNode(i, level);

                                newNodeList.Add(newNode);

                                i += secTime;
                            }

                            if (newNodeList.Count > 0)
                                NodeList.InsertRange(pair.Start + 1, newNodeList);
                        }

                    }
                }

                // Spline expansion runs only when at least one spline node exists.
                if (NodeList.Any(nd => nd.Type == NodeType.CubicSpline))
                {
                    NodeList = GUIService.GenerateCublicSplineNodes(NodeList, secTime);
                }
                // OptimizeNodes is called on NodeList, and its return value is not assigned here.
                GUIService.OptimizeNodes(NodeList);


                // Every node time is snapped to the time base before the slices are built.
                foreach (INode node in NodeList)
                {
                    node.Time = AlignToUnit(node.Time, settings.TimeBase, RoundType.Round);
                }


                singleActionDataSlices = new List<ActionDataSlice>();
                // One slice per positive gap between neighbouring nodes, using the later node's
                // level. The final slice rounds up to the grid, and the other slices are truncated
                // to three decimals.
                for (int i = 1; i < NodeList.Count; i++)
                {
                    INode node = NodeList[i];
                    INode previousNode = NodeList[i - 1];

                    if (node.Time - previousNode.Time > 0)
                    {
                        ActionDataSlice slice = new ActionDataSlice();
                        slice.Time = previousNode.Time;
                        slice.Duration = node.Time - previousNode.Time;
                        slice.Duration = (int)(slice.Duration * 1000 + 0.5) / 1000.0;
                        if (i == NodeList.Count - 1)
                        {
                            if (slice.Duration % settings.TimeBase != 0)
                                slice.Duration = AlignToUnit(slice.Duration, settings.TimeBase, RoundType.RoundUp);
                        }
                        else
                            slice.Duration = (int)(slice.Duration * 1000) / 1000.0;

                        slice.Level = node.Level;
                        singleActionDataSlices.Add(slice);
                    }

                }

                //处理ActionMark
                if (channel.Marks.Count > 0)
                {
                    // A mark on a slice boundary gets its own ActionMark slice, inserted before a
                    // slice it starts or after a slice it ends.
                    foreach (IMark mark in channel.Marks)
                    {
                        foreach (ActionDataSlice slice in singleActionDataSlices)
                        {
                            if (slice.Time == mark.Offset || mark.Offset == (slice.Time + slice.Duration))
                            {
                                int index = singleActionDataSlices.IndexOf(slice);

                                ActionDataSlice s = new ActionDataSlice();
                                s.Type = ActionDataSliceType.ActionMark;
                                s.Time = mark.Offset;
                                s.Mark = mark;
                                if (slice.Time == mark.Offset)
                                    singleActionDataSlices.Insert(index, s);
                                else
                                    singleActionDataSlices.Insert(index + 1, s);

                                break;
                            }
                        }
                    }

                    // A mark strictly inside a slice turns that slice into Mixed and is stored
                    // with the slice, to be split out when encoding.
                    foreach (IMark mark in channel.Marks)
                    {

                        foreach (ActionDataSlice slice in singleActionDataSlices)
                        {
                            if (slice.Time < mark.Offset && mark.Offset < (slice.Time + slice.Duration))
                            {
                                slice.Type = ActionDataSliceType.Mixed;
                                slice.Marks.Add(mark);
                                break;
                            }
                        }
                    }
                }
                //处理ActionMark结束

                int diffTime = 0;
                // Slices are chained end to start on the grid. Each needs at least two time bases,
                // or one at level 100. A short slice borrows a time base from the previous slice
                // when that one can spare it, or else grows, and diffTime lets later long slices
                // give the time back.
                for (int i = 0; i < singleActionDataSlices.Count; i++)
                {
                    ActionDataSlice slice = singleActionDataSlices[i];

                    if (slice.Time % settings.TimeBase != 0)
                    {
                        ActionDataSlice preSlice = singleActionDataSlices[i - 1];
                        slice.Time = AlignToUnit(preSlice.Time + preSlice.Duration, settings.TimeBase, RoundType.Round);
                    }
                    else
                    {
                        if (i - 1 >= 0)
                        {
                            ActionDataSlice preSlice = singleActionDataSlices[i - 1];
                            slice.Time = AlignToUnit(preSlice.Time + preSlice.Duration, settings.TimeBase, RoundType.Round);
                        }
                    }
                    if (slice.Duration % settings.TimeBase != 0)
                        slice.Duration = AlignToUnit(slice.Duration, settings.TimeBase, RoundType.Round);

                    // The minimum is two time bases, enough for an on part and an off part. At 100
                    // there is no off part, so one is enough.
                    int vTime = 2;
                    if (slice.Level >= 100)
                        vTime--;


                    double minDut = AlignToUnit(settings.TimeBase * vTime, settings.TimeBase, RoundType.Round);

                    if (slice.Duration < minDut)
                    {
                        while (slice.Duration < minDut)
                        {
                            if (i - 1 >= 0)
                            {
                                ActionDataSlice preSlice = singleActionDataSlices[i - 1];
                                if (preSlice.Duration - settings.TimeBase >= minDut)
                                {
                                    preSlice.Duration = preSlice.Duration - settings.TimeBase;
                                    preSlice.Duration = AlignToUnit(preSlice.Duration, settings.TimeBase, RoundType.Round);
                                    slice.Time = AlignToUnit(preSlice.Time + preSlice.Duration, settings.TimeBase, RoundType.Round);
                                    slice.Duration = AlignToUnit(slice.Duration + settings.TimeBase, settings.TimeBase, RoundType.Round);
                                }
                                else
                                {
                                    slice.Duration = slice.Duration + settings.TimeBase;
                                    slice.Duration = AlignToUnit(slice.Duration, settings.TimeBase, RoundType.Round);
                                    diffTime++;
                                }
                            }
                            else
                            {
                                slice.Duration = slice.Duration + settings.TimeBase;
                                slice.Duration = AlignToUnit(slice.Duration, settings.TimeBase, RoundType.Round);
                                diffTime++;
                            }
                        }
                    }
                    else
                    {
                        if (diffTime > 0)
                        {
                            if (slice.Duration - settings.TimeBase >= minDut)
                            {
                                slice.Duration = slice.Duration - settings.TimeBase;
                                slice.Duration = AlignToUnit(slice.Duration, settings.TimeBase, RoundType.Round);
                                diffTime--;
                            }
                        }
                    }
                }

                bytes = new List<byte>();
                foreach (ActionDataSlice slice in singleActionDataSlices)
                {
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:
                            // Duty-on gets Duration * Level / 100 on the grid, and at least one
                            // time base for any level above 0. Duty-off gets the rest. Example: 10
                            // ms at 30 % with 0.5 ms gives 3 ms on and 7 ms off.
                            double dutyOnDuration = slice.Duration * (slice.Level / 100.0);
                            dutyOnDuration = AlignToUnit(dutyOnDuration, settings.TimeBase, RoundType.Round);
                            if (dutyOnDuration <= 0 && slice.Level > 0)
                                dutyOnDuration = settings.TimeBase;

                            List<byte> dutyOnBytes = this.GetActionDataSliceDutyOnBytes(slice.Level, dutyOnDuration, settings.TimeBase, settings.Period);

                            double dutyOffDuration = slice.Duration - dutyOnDuration;
                            dutyOffDuration = AlignToUnit(dutyOffDuration, settings.TimeBase, RoundType.Round);

                            List<byte> dutyOffBytes = this.GetActionDataSliceDutyOffBytes(slice.Level, dutyOffDuration, settings.TimeBase, settings.Period);

                            slice.DutyOnBytes = dutyOnBytes;
                            slice.DutyOffBytes = dutyOffBytes;

                            if (dutyOnBytes != null)
                            {
                                for (int i = 0; i < dutyOnBytes.Count; i += 2)
                                {
                                    byte dataByte = dutyOnBytes[i];
                                    byte controlByte = dutyOnBytes[i + 1];

                                    // Counts are tallied per slice. Control 1 (on) or 0 (off) adds
                                    // the data value, and control 3 adds (data - 32) * 255, which
                                    // is the repeat count of a period byte 0x20 + n.
                                    int sw = System.Convert.ToInt32(controlByte);
                                    int bw = System.Convert.ToInt32(dataByte);
                                    if (sw == 1)
                                        slice.TimeBaseCount = slice.TimeBaseCount + bw;
                                    else if (sw == 3)
                                        slice.PeriodCount = slice.PeriodCount + (bw - 32) * 255;
                                }
                            }

                            if (dutyOffBytes != null)
                            {
                                for (int i = 0; i < dutyOffBytes.Count; i += 2)
                                {
                                    byte dataByte = dutyOffBytes[i];
                                    byte controlByte = dutyOffBytes[i + 1];

                                    int sw = System.Convert.ToInt32(controlByte);
                                    int bw = System.Convert.ToInt32(dataByte);
                                    if (sw == 0)
                                        slice.TimeBaseCount = slice.TimeBaseCount + bw;
                                    else if (sw == 3)
                                        slice.PeriodCount = slice.PeriodCount + (bw - 32) * 255;
                                }
                            }

                            // On bytes are written before off bytes, so each slice starts high and
                            // ends low.
                            if (dutyOnBytes != null)
                                bytes.AddRange(dutyOnBytes);//加上Duty on的数据
                            if (dutyOffBytes != null)
                                bytes.AddRange(dutyOffBytes);//加上Duty off的数据

                            break;

                        case ActionDataSliceType.ActionMark:

                            // A boundary mark slice writes only (number, 2), or nothing for a
                            // non-positive number.
                            List<byte> markBytes = this.GetActionDataSliceActionMarkBytes(slice.Mark.Number);
                            slice.ActionMarkBytes = markBytes;

                            if (markBytes != null)
                                bytes.AddRange(markBytes);
                            break;

                        case ActionDataSliceType.Mixed:

                            // Mixed slices are cut at each mark. Marks inside the on part split it
                            // into on sections with mark sections between them; marks inside the
                            // off part do the same for the off part. The sections are then encoded
                            // in order.
                            double dutyOnDuration2 = slice.Duration * (slice.Level / 100.0);
                            dutyOnDuration2 = AlignToUnit(dutyOnDuration2, settings.TimeBase, RoundType.Round);
                            if (dutyOnDuration2 <= 0 && slice.Level > 0)
                                dutyOnDuration2 = settings.TimeBase;
                            double dutyOffDuration2 = slice.Duration - dutyOnDuration2;
                            dutyOffDuration2 = AlignToUnit(dutyOffDuration2, settings.TimeBase, RoundType.Round);

                            double startTime = slice.Time;
                            double realEndTime = slice.Time + dutyOnDuration2;
                            double tempStartTime = slice.Time;

                            foreach (IMark mark in slice.Marks)
                            {
                                // A mark counts for the on part when it lies after the slice start
                                // and no later than the end of the on time.
                                if (startTime < mark.Offset && mark.Offset <= realEndTime)
                                {
                                    if (mark.Offset - tempStartTime > 0)
                                    {
                                        DutySection section1 = new DutySection();
                                        section1.Type = DutySectionType.DutyOn;
                                        section1.Time = tempStartTime;
                                        section1.Duration = mark.Offset - tempStartTime;
                                        section1.Level = slice.Level;
                                        slice.DutySections.Add(section1);
                                    }

                                    DutySection section2 = new DutySection();
                                    section2.Type = DutySectionType.ActionMark;
                                    section2.ActionMark = mark;
                                    slice.DutySections.Add(section2);
                                    tempStartTime = mark.Offset;
                                }
                            }
                            // With no mark in the on part, the whole on time becomes one section.
                            // Otherwise only what follows the last mark is added.
                            if (tempStartTime == slice.Time)
                            {
                                DutySection section2 = new DutySection();
                                section2.Type = DutySectionType.DutyOn;
                                section2.Time = slice.Time;
                                section2.Duration = dutyOnDuration2;
                                section2.Level = slice.Level;
                                slice.DutySections.Add(section2);
                            }
                            else if (tempStartTime < realEndTime)
                            {
                                DutySection section2 = new DutySection();
                                section2.Type = DutySectionType.DutyOn;
                                section2.Time = tempStartTime;
                                section2.Duration = realEndTime - tempStartTime;
                                section2.Level = slice.Level;
                                slice.DutySections.Add(section2);
                            }

                            // The off part starts at the end of the on time, whatever marks were
                            // placed.
                            tempStartTime = slice.Time + dutyOnDuration2;

                            foreach (IMark mark in slice.Marks)
                            {
                                // Marks strictly inside the off part split it in the same way.
                                if (realEndTime < mark.Offset && mark.Offset < slice.Time + slice.Duration)
                                {
                                    if (mark.Offset - tempStartTime > 0)
                                    {
                                        DutySection section1 = new DutySection();
                                        section1.Type = DutySectionType.DutyOff;
                                        section1.Time = tempStartTime;
                                        section1.Duration = mark.Offset - tempStartTime;
                                        section1.Level = slice.Level;
                                        slice.DutySections.Add(section1);
                                    }

                                    DutySection section2 = new DutySection();
                                    section2.Type = DutySectionType.ActionMark;
                                    section2.ActionMark = mark;
                                    slice.DutySections.Add(section2);
                                    tempStartTime = mark.Offset;
                                }
                            }
                            // With no mark in the off part, the whole off time becomes one
                            // section. Otherwise only the rest after the last mark is added.
                            if (tempStartTime == slice.Time + dutyOnDuration2)
                            {
                                DutySection section2 = new DutySection();
                                section2.Type = DutySectionType.DutyOff;
                                section2.Time = slice.Time + dutyOnDuration2;
                                section2.Duration = dutyOffDuration2;
                                section2.Level = slice.Level;
                                slice.DutySections.Add(section2);
                            }
                            else if (tempStartTime < slice.Time + slice.Duration)
                            {
                                DutySection section2 = new DutySection();
                                section2.Type = DutySectionType.DutyOff;
                                section2.Time = tempStartTime;
                                section2.Duration = slice.Time + slice.Duration - tempStartTime;
                                section2.Level = slice.Level;
                                slice.DutySections.Add(section2);
                            }


                            // The sections are encoded in the order built, and their counts are
                            // added to the slice totals as in the plain Action case.
                            foreach (DutySection section in slice.DutySections)
                            {
                                switch (section.Type)
                                {
                                    case DutySectionType.ActionMark:

                                        List<byte> xMarkBytes = this.GetActionDataSliceActionMarkBytes(section.ActionMark.Number);
                                        section.Bytes = xMarkBytes;
                                        if (xMarkBytes != null)
                                            bytes.AddRange(xMarkBytes);

                                        break;

                                    case DutySectionType.DutyOff:

                                        List<byte> xOffBytes = this.GetActionDataSliceDutyOffBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                        section.Bytes = xOffBytes;
                                        if (xOffBytes != null)
                                            bytes.AddRange(xOffBytes);

                                        if (xOffBytes != null)
                                        {
                                            for (int i = 0; i < xOffBytes.Count; i += 2)
                                            {
                                                byte dataByte = xOffBytes[i];
                                                byte controlByte = xOffBytes[i + 1];

                                                int sw = System.Convert.ToInt32(controlByte);
                                                int bw = System.Convert.ToInt32(dataByte);
                                                if (sw == 0)
                                                    slice.TimeBaseCount = slice.TimeBaseCount + bw;
                                                else if (sw == 3)
                                                    slice.PeriodCount = slice.PeriodCount + (bw - 32) * 255;
                                            }
                                        }

                                        break;

                                    case DutySectionType.DutyOn:

                                        List<byte> xOnBytes = this.GetActionDataSliceDutyOnBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                        section.Bytes = xOnBytes;
                                        if (xOnBytes != null)
                                            bytes.AddRange(xOnBytes);

                                        if (xOnBytes != null)
                                        {
                                            for (int i = 0; i < xOnBytes.Count; i += 2)
                                            {
                                                byte dataByte = xOnBytes[i];
                                                byte controlByte = xOnBytes[i + 1];

                                                int sw = System.Convert.ToInt32(controlByte);
                                                int bw = System.Convert.ToInt32(dataByte);
                                                if (sw == 1)
                                                    slice.TimeBaseCount = slice.TimeBaseCount + bw;
                                                else if (sw == 3)
                                                    slice.PeriodCount = slice.PeriodCount + (bw - 32) * 255;
                                            }
                                        }

                                        break;
                                }
                            }

                            break;
                    }
                }

                //增加结束码
                string lastByteStr = "1";


                // The end code byte is 1, then 1 if the channel's last node is at 100 and 0
                // otherwise, then six zeros. That gives 0xC0 or 0x80, paired with control 3.
                INode lastNode = channel.Nodes[channel.Nodes.Count - 1];

                if (lastNode.Level == 100)
                    lastByteStr += "1";
                else
                    lastByteStr += "0";

                lastByteStr += "000000";
                byte lastByte = System.Convert.ToByte(lastByteStr, 2);
                bytes.Add(lastByte);
                bytes.Add(0x03);

                ActionDataSlice lastEndPortStateSlice = new ActionDataSlice();
                lastEndPortStateSlice.Type = ActionDataSliceType.EndCode;
                lastEndPortStateSlice.EndCodeBytes.Add(lastByte);
                lastEndPortStateSlice.EndCodeBytes.Add(0x03);
                singleActionDataSlices.Add(lastEndPortStateSlice);
                //结束

                //增加VER (File Type and Version)
                byte infoByte = System.Convert.ToByte(version);
                // Version byte with control 0 closes the single-channel stream.
                bytes.Add(infoByte);
                bytes.Add(0x00);

                ActionDataSlice lastInfoSlice = new ActionDataSlice();
                lastInfoSlice.Type = ActionDataSliceType.Information;
                lastInfoSlice.InformationBytes.Add(infoByte);
                lastInfoSlice.InformationBytes.Add(0x00);
                singleActionDataSlices.Add(lastInfoSlice);
                //结束
            }

            // The list file is named after the channel with a .lst extension in ListFileDirectory.
            if (settings.OutputListFile && settings.ListFileDirectory != string.Empty)
            {
                string filePath = System.IO.Path.Combine(settings.ListFileDirectory, channel.Name + ".lst");
                OutputSingleChannelDetailList(filePath, settings, singleActionDataSlices);
            }
            return bytes;
        }

        /// <summary>
        /// Builds one channel's vix stream on frame-length slices. It works on snapped copies of
        /// the nodes and marks, so the channel itself is not changed. Steady 0 or 100 spans become
        /// one slice each. Other spans are cut into frame-length slices, looking ahead across short
        /// node gaps, and each slice takes the level at its end. Each slice then gets a duty-on and
        /// a duty-off section, marks are spliced in, and end code and information records close the
        /// stream. Null inputs are reported and return null.
        /// </summary>
        private List<byte> BuildSingleChannel(ConvertSettings settings, IChannel channel)
        {
            List<byte> bytes = null;
            // Null settings or a null channel are reported and return null. A channel with too few
            // nodes is reported only when settings is also null.
            if (settings == null || channel == null)
            {
                if (settings == null)
                {
                    SignalMessage sm = new SignalMessage(Severity.Error, "Settings is null.");
                    errorMessages.Add(sm);
                }

                if (channel == null)
                {
                    SignalMessage sm = new SignalMessage(Severity.Error, "Channel is null.");
                    errorMessages.Add(sm);
                }
                else
                {
                    if (channel.Nodes.Count < 2)
                    {
                        SignalMessage sm = new SignalMessage(Severity.Error, channel.Name + " is invalid.");
                        errorMessages.Add(sm);
                    }
                }
                return null;
            }

            List<ActionDataSlice> actionDataSlices;
            {
                // Frame length rounded down to whole time bases, with one time base as the
                // fallback when a frame is shorter than that.
                double frameLength = 1 / settings.FrameRate * 1000;
                double secTime = (int)(frameLength / settings.TimeBase) * settings.TimeBase;
                if (secTime <= 0)
                    secTime = settings.TimeBase;

                // Snapped copies of the nodes. The spline expansion and node inserts below touch
                // only this list.
                List<INode> NodeList = new List<INode>();
                foreach (INode node in channel.Nodes)
                {
                    double preNodeTime = AlignToUnit(node.Time, settings.TimeBase, RoundType.Round);
                    GeneralNode gNode = new GeneralNode(preNodeTime, node.Level, node.Type);
                    NodeList.Add(gNode);
                }

                List<IMark> markList = new List<IMark>();
                // Mark offsets are snapped into new DefaultMark objects, so they compare exactly
                // with slice and section times.
                foreach (IMark mark in channel.Marks)
                {
                    double preMarkOffset = AlignToUnit(mark.Offset, settings.TimeBase, RoundType.Round);
                    DefaultMark dMark = new DefaultMark(mark.ID, mark.Number, preMarkOffset);
                    markList.Add(dMark);
                }

                // Spline nodes are expanded with secTime as the step, but only when a spline node
                // exists.
                if (NodeList.Any(nd => nd.Type == NodeType.CubicSpline))
                {
                    NodeList = GUIService.GenerateCublicSplineNodes(NodeList, secTime);
                }

                actionDataSlices = new List<ActionDataSlice>();

                for (int i = 1; i < NodeList.Count; i++)
                {
                    INode curNode = NodeList[i];
                    INode PreNode = NodeList[i - 1];

                    if (curNode.Time - PreNode.Time > 0)
                    {
                        // A gap that stays at 0 or 100 needs no frame steps and becomes a single
                        // slice for its whole length.
                        if (curNode.Level == PreNode.Level && (curNode.Level == 100 || curNode.Level == 0))
                        {
                            ActionDataSlice slice = new ActionDataSlice();
                            slice.Time = PreNode.Time;
                            slice.Level = curNode.Level;
                            slice.Duration = AlignToUnit(curNode.Time - PreNode.Time, settings.TimeBase, RoundType.Round);
                            actionDataSlices.Add(slice);
                        }
                        else
                        {
                            // A changing span is walked in frame steps from the earlier node. A
                            // slice does not extend past the later node unless the look-ahead
                            // below moves its end further.
                            double iPoint = PreNode.Time;
                            double iEndPoint = curNode.Time;
                            while (iPoint < iEndPoint)
                            {
                                double tNextPoint = AlignToUnit(iPoint + secTime, settings.TimeBase, RoundType.Round);
                                if (tNextPoint > iEndPoint)
                                {
                                    // A step that overruns the gap stops at the later node when
                                    // the gap is at least a frame long or is the last gap.
                                    if (curNode.Time - PreNode.Time >= secTime || i == NodeList.Count - 1)
                                    {
                                        tNextPoint = iEndPoint;
                                    }
                                    else
                                    {
                                        // For a short gap, the code finds the first later node at
                                        // least one frame from the earlier node. At exactly one
                                        // frame the slice ends there. Further away, a node is
                                        // inserted one frame on with the interpolated level, and i
                                        // jumps to it, so skipped nodes only shape the levels.
                                        // Example at 1 ms with 33 ms frames and nodes 0(0),
                                        // 10(50), 20(30), 50(80): a node at 33 with level 30 + 50
                                        // * 13 / 30 = 51.67 is inserted.
                                        for (int j = i + 1; j < NodeList.Count; j++)
                                        {
                                            INode iNode = NodeList[j];

                                            double diffTime = AlignToUnit(iNode.Time - PreNode.Time, settings.TimeBase, RoundType.Round);

                                            if (diffTime >= secTime)
                                            {
                                                if (diffTime == secTime)
                                                    tNextPoint = iNode.Time;
                                                else
                                                {
                                                    double node3time = AlignToUnit(PreNode.Time + secTime, settings.TimeBase, RoundType.Round);
                                                    double node3level = this.GetNodeLevel(NodeList, node3time, true);
                                                    GeneralNode n3t = new GeneralNode(node3time, node3level);
                                                    NodeList.Insert(j, n3t);
                                                    tNextPoint = node3time;
                                                }
                                                // Setting i to j makes the outer loop continue from
                                                // the gap after node j. tNextPoint is past
                                                // iEndPoint, so the while loop ends after this
                                                // slice.
                                                i = j;
                                                break;
                                            }
                                        }
                                    }
                                }
                                ActionDataSlice slice = new ActionDataSlice();
                                slice.Time = iPoint;
                                slice.Duration = AlignToUnit(tNextPoint - iPoint, settings.TimeBase, RoundType.Round);
                                // The slice level is sampled at the slice end. In the example,
                                // slice 0-33 takes 51.67 and the following slice 33-50 takes 80.
                                slice.Level = this.GetNodeLevel(NodeList, tNextPoint, true);
                                actionDataSlices.Add(slice);
                                iPoint = tNextPoint;
                            }
                        }
                    }

                }

                //处理ActionMark
                foreach (IMark mark in markList)
                {
                    // Each mark joins the first slice whose snapped closed range contains it, so a
                    // boundary mark goes to the earlier slice.
                    for (int i = 0; i < actionDataSlices.Count; i++)
                    {
                        ActionDataSlice slice = actionDataSlices[i];

                        double slicerM = AlignToUnit(slice.Time + slice.Duration, settings.TimeBase, RoundType.Round);

                        if (slice.Time <= mark.Offset && mark.Offset <= slicerM)
                        {
                            slice.Marks.Add(mark);
                            break;
                        }
                    }
                }
                //处理ActionMark结束

                foreach (ActionDataSlice slice in actionDataSlices)
                {
                    // Duty-on is the level's percentage of the frame length, or of the slice when
                    // the slice is longer. Short slices therefore get frame-sized on times clipped
                    // to the slice, and when clipped no duty-off follows. Example at 1 ms: slice
                    // 33-50 (17 ms) at 80 % wants 26.4, which rounds to 26 ms and is clipped to 17
                    // ms, so the slice is on throughout.
                    bool isEXDutyDown = true;
                    double minDut = secTime;

                    if (slice.Duration > secTime)
                        minDut = slice.Duration;

                    double dutyOnDuration = minDut * (slice.Level / 100.0);
                    dutyOnDuration = AlignToUnit(dutyOnDuration, settings.TimeBase, RoundType.Round);
                    // Any level above 0 keeps at least one time base of on time.
                    if (dutyOnDuration <= 0 && slice.Level > 0)
                        dutyOnDuration = settings.TimeBase;

                    if (dutyOnDuration > slice.Duration)
                    {
                        dutyOnDuration = AlignToUnit(slice.Duration, settings.TimeBase, RoundType.Round);
                        isEXDutyDown = false;
                    }

                    if (dutyOnDuration > 0)
                    {
                        DutySection section1 = new DutySection();
                        section1.Type = DutySectionType.DutyOn;
                        section1.Time = slice.Time;
                        section1.Duration = dutyOnDuration;
                        section1.Level = slice.Level;
                        slice.DutySections.Add(section1);
                    }

                    // The off part gets whatever the slice has left after the on time, snapped. It
                    // is added only when the level is below 100 and the on time was not clipped.
                    if (isEXDutyDown && slice.Level < 100)
                    {
                        double dutyOffDuration = slice.Duration - dutyOnDuration;
                        dutyOffDuration = AlignToUnit(dutyOffDuration, settings.TimeBase, RoundType.Round);

                        if (dutyOffDuration > 0)
                        {
                            DutySection section2 = new DutySection();
                            section2.Type = DutySectionType.DutyOff;
                            section2.Time = AlignToUnit(slice.Time + dutyOnDuration, settings.TimeBase, RoundType.Round);
                            section2.Duration = dutyOffDuration;
                            slice.DutySections.Add(section2);
                        }
                    }

                    // Marks are spliced into the first section they touch: at its start the mark
                    // goes before it, at its end after it, and inside it the section is cut.
                    foreach (IMark mark in slice.Marks)
                    {
                        for (int i = 0; i < slice.DutySections.Count; i++)
                        {
                            DutySection section = slice.DutySections[i];


                            double sectionEndTime = AlignToUnit(section.Time + section.Duration, settings.TimeBase, RoundType.Round);

                            if (mark.Offset == section.Time || mark.Offset == sectionEndTime)
                            {
                                DutySection sectionMark = new DutySection();
                                sectionMark.Type = DutySectionType.ActionMark;
                                sectionMark.Time = mark.Offset;
                                sectionMark.ActionMark = mark;
                                if (mark.Offset == section.Time)
                                    slice.DutySections.Insert(i, sectionMark);
                                else
                                    slice.DutySections.Insert(i + 1, sectionMark);


                                break;
                            }
                            else
                            if (section.Time < mark.Offset && mark.Offset <= sectionEndTime)
                            {
                                // The cut at the mark keeps the head up to the mark, and the tail
                                // runs on to the old end. The tail is inserted at i + 1 and the
                                // mark then at i + 1, which leaves head, mark, tail.
                                section.Duration = AlignToUnit(mark.Offset - section.Time, settings.TimeBase, RoundType.Round);

                                DutySection actionMarkSection = new DutySection();
                                actionMarkSection.Type = DutySectionType.ActionMark;
                                actionMarkSection.Time = mark.Offset;
                                actionMarkSection.ActionMark = mark;

                                DutySection remainingSection = new DutySection();
                                remainingSection.Type = section.Type;
                                remainingSection.Time = mark.Offset;
                                remainingSection.Level = section.Level;
                                remainingSection.Duration = AlignToUnit(sectionEndTime - mark.Offset, settings.TimeBase, RoundType.Round);

                                slice.DutySections.Insert(i + 1, remainingSection);
                                slice.DutySections.Insert(i + 1, actionMarkSection);


                                break;
                            }
                        }
                    }
                }

                //增加结束码
                ActionDataSlice lastEndPortStateSlice = new ActionDataSlice();
                // The trailer slices get their bytes in the encoding loop below, so the list file
                // sees the same bytes as the stream.
                lastEndPortStateSlice.Type = ActionDataSliceType.EndCode;
                actionDataSlices.Add(lastEndPortStateSlice);

                //增加VER (File Type and Version)
                ActionDataSlice lastInfoSlice = new ActionDataSlice();
                lastInfoSlice.Type = ActionDataSliceType.Information;
                actionDataSlices.Add(lastInfoSlice);

                bytes = new List<byte>();


                // Encoder. Each section's bytes are stored on the section, appended to the stream
                // and counted into the slice's TimeBaseCount.
                foreach (ActionDataSlice slice in actionDataSlices)
                {
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:

                            foreach (DutySection section in slice.DutySections)
                            {
                                switch (section.Type)
                                {
                                    case DutySectionType.ActionMark:

                                        List<byte> xMarkBytes = this.GetActionDataSliceActionMarkBytes(section.ActionMark.Number);
                                        section.Bytes = xMarkBytes;
                                        if (xMarkBytes != null)
                                            bytes.AddRange(xMarkBytes);

                                        break;
                                    case DutySectionType.DutyOff:

                                        List<byte> xOffBytes = this.GetActionDataSliceDutyOffBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                        section.Bytes = xOffBytes;
                                        if (xOffBytes != null)
                                            bytes.AddRange(xOffBytes);

                                        if (xOffBytes != null)
                                        {
                                            for (int i = 0; i < xOffBytes.Count; i += 2)
                                            {
                                                byte dataByte = xOffBytes[i];
                                                byte controlByte = xOffBytes[i + 1];
                                                int sw = 0;
                                                // Off data with control 0 adds its value. A period
                                                // byte (control 3) adds its low four bits times 255.
                                                // For example, 0x23 gives 765.
                                                if (controlByte == 0)
                                                    sw = System.Convert.ToInt32(dataByte);
                                                else if (controlByte == 3)
                                                {
                                                    string sBin = System.Convert.ToString(dataByte, 2);
                                                    if (sBin.Length < 8)
                                                        sBin = sBin.PadLeft(8, '0');
                                                    string sRS2 = sBin.Substring(4);
                                                    sw = System.Convert.ToInt32(sRS2, 2);
                                                    sw *= 255;//to get the real off length
                                                }

                                                slice.TimeBaseCount = slice.TimeBaseCount + sw;
                                            }
                                        }

                                        break;
                                    case DutySectionType.DutyOn:

                                        List<byte> xOnBytes = this.GetActionDataSliceDutyOnBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                        section.Bytes = xOnBytes;
                                        if (xOnBytes != null)
                                            bytes.AddRange(xOnBytes);

                                        if (xOnBytes != null)
                                        {
                                            for (int i = 0; i < xOnBytes.Count; i += 2)
                                            {
                                                byte dataByte = xOnBytes[i];
                                                byte controlByte = xOnBytes[i + 1];
                                                int sw = 0;
                                                // On data with control 1 adds its value. Period
                                                // bytes are counted from their low nibble as in the
                                                // off case.
                                                if (controlByte == 1)
                                                    sw = System.Convert.ToInt32(dataByte);
                                                else if (controlByte == 3)
                                                {
                                                    string sBin = System.Convert.ToString(dataByte, 2);
                                                    if (sBin.Length < 8)
                                                        sBin = sBin.PadLeft(8, '0');
                                                    string sRS2 = sBin.Substring(4);
                                                    sw = System.Convert.ToInt32(sRS2, 2);
                                                    sw *= 255;//to get the real on length
                                                }

                                                slice.TimeBaseCount = slice.TimeBaseCount + sw;
                                            }
                                        }

                                        break;
                                }
                            }
                            break;

                        case ActionDataSliceType.EndCode:

                            string lastByteStr = "1";


                            // The last node of the unsnapped channel. An empty node list counts as
                            // not at 100.
                            INode lastNode = channel.Nodes.Count > 0 ? channel.Nodes[channel.Nodes.Count - 1] : null;

                            if (lastNode != null && lastNode.Level == 100)
                                lastByteStr += "1";
                            else
                                lastByteStr += "0";

                            lastByteStr += "000000";
                            // 0xC0 when the channel ends at 100, 0x80 otherwise, paired with
                            // control 3.
                            byte lastByte = System.Convert.ToByte(lastByteStr, 2);
                            bytes.Add(lastByte);
                            bytes.Add(0x03);

                            slice.EndCodeBytes.Add(lastByte);
                            slice.EndCodeBytes.Add(0x03);

                            break;

                        case ActionDataSliceType.Information:

                            // Version byte with control 0.
                            byte infoByte = System.Convert.ToByte(version);
                            bytes.Add(infoByte);
                            bytes.Add(0x00);

                            slice.InformationBytes.Add(infoByte);
                            slice.InformationBytes.Add(0x00);

                            break;
                    }
                }
            }

            // The list file is written to ListFileDirectory as the channel name plus .lst.
            if (settings.OutputListFile && settings.ListFileDirectory != string.Empty)
            {
                string filePath = System.IO.Path.Combine(settings.ListFileDirectory, channel.Name + ".lst");
                OutputSingleChannelDetailList(filePath, settings, actionDataSlices);
            }
            return bytes;
        }

        /// <summary>
        /// Sums the time-base counts in a list of (data, control) byte pairs. Controls 0 and 1 add
        /// the data value, and any other control adds (data - 32) * 255; for example, 0x23 adds
        /// 765. A null list gives 0.
        /// </summary>
        private int GetSingleChannelDutyOnOffCount(List<byte> bytes)
        {
            int offAllByteCount = 0;
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Count; i += 2)
                {
                    byte dataByte = bytes[i];
                    byte controlByte = bytes[i + 1];

                    if (controlByte == 0 || controlByte == 1)
                        offAllByteCount += bytes[i];
                    else
                        offAllByteCount += (dataByte - 32) * 255;
                }
            }

            return offAllByteCount;
        }

        /// <summary>
        /// Writes an SPI listing. The header gives the IC series, time base, frame rate and period
        /// flag, followed by the time base byte and the frame rate byte. Then comes one block per
        /// four SPI slices, showing their two-bit control codes and data bytes. Here the time base
        /// byte is 4 for 1.024 ms and 1 otherwise.
        /// </summary>
        private void OutputSingleChannelSpiDataList(string filePath, IConvertSettings settings, List<SpiDataSlice> spiDataSlices)
        {
            // The old file is deleted first, because File.OpenWrite leaves any longer old content
            // in place.
            if (File.Exists(filePath))
                File.Delete(filePath);

            string equalSigns = ";";
            for (int i = 0; i < 112; i++)
            {
                equalSigns += "=";
            }

            string hyphens = ";";
            for (int i = 0; i < 112; i++)
            {
                hyphens += "-";
            }

            using (StreamWriter writer = new StreamWriter(File.OpenWrite(filePath)))
            {
                writer.WriteLine(equalSigns);
                writer.WriteLine(";  " + _fullVersion);
                writer.WriteLine(hyphens);
                // The series line appears only for the two known settings types.
                if (settings is Ny6SpiConvertSettings)
                    writer.WriteLine(";  IC Series = NY6");
                else if (settings is Ny5dSpiConvertSettings)
                    writer.WriteLine(";  IC Series = NY5+");
                writer.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
                writer.WriteLine(string.Format(";  Frame Rate = {0} Hz", settings.FrameRate));
                writer.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");

                writer.WriteLine(equalSigns);

                writer.WriteLine(";  Time Base");
                writer.WriteLine(hyphens);
                byte bTimeBase = 1;
                if (settings.TimeBase == 1.024)
                    bTimeBase = 4;
                writer.WriteLine("DW  0x" + bTimeBase.ToString("X2"));
                writer.WriteLine(equalSigns);

                writer.WriteLine(";  Frame Rate");
                writer.WriteLine(hyphens);
                // The frame rate is truncated to an integer. Convert.ToByte throws for values
                // above 255.
                byte bFramrRate = System.Convert.ToByte((int)settings.FrameRate);
                writer.WriteLine("DW  0x" + bFramrRate.ToString("X2"));
                writer.WriteLine(equalSigns);

                // Slices are shown four at a time, matching the grouping under one control byte in
                // BuildSingleChannelToSpiData.
                for (int i = 0; i < spiDataSlices.Count; i += 4)
                {

                    List<byte> bytes = new List<byte>();
                    List<string> controlCodes = new List<string>();

                    SpiDataSlice spiSlice = spiDataSlices[i];
                    SpiDataSlice spiSlice2 = null;
                    SpiDataSlice spiSlice3 = null;
                    SpiDataSlice spiSlice4 = null;

                    // Control codes print as two binary digits, for example 3 as 11 and 0 as 00.
                    string controlCode = System.Convert.ToString(spiSlice.ControlCode, 2).PadLeft(2, '0');

                    controlCodes.Add(controlCode);
                    bytes.Add(spiSlice.DataByte);

                    if (i + 1 < spiDataSlices.Count)
                    {
                        spiSlice2 = spiDataSlices[i + 1];
                        bytes.Add(spiSlice2.DataByte);
                        string controlCode2 = System.Convert.ToString(spiSlice2.ControlCode, 2).PadLeft(2, '0');
                        controlCodes.Add(controlCode2);
                    }
                    else
                    {
                        // A missing slot in the last group shows the _revision constant in place
                        // of a control code, and no data byte.
                        controlCodes.Add(_revision);
                    }

                    if (i + 2 < spiDataSlices.Count)
                    {
                        spiSlice3 = spiDataSlices[i + 2];
                        bytes.Add(spiSlice3.DataByte);
                        string controlCode3 = System.Convert.ToString(spiSlice3.ControlCode, 2).PadLeft(2, '0');
                        controlCodes.Add(controlCode3);
                    }
                    else
                    {
                        controlCodes.Add(_revision);
                    }

                    if (i + 3 < spiDataSlices.Count)
                    {
                        spiSlice4 = spiDataSlices[i + 3];
                        bytes.Add(spiSlice4.DataByte);
                        string controlCode4 = System.Convert.ToString(spiSlice4.ControlCode, 2).PadLeft(2, '0');
                        controlCodes.Add(controlCode4);
                    }
                    else
                    {
                        controlCodes.Add(_revision);
                    }


                    if (settings is Ny6SpiConvertSettings)
                        writer.WriteLine(";  Ctrl_0  Ctrl_1  Ctrl_2  Ctrl_3");
                    else if (settings is Ny5dSpiConvertSettings)
                        writer.WriteLine(";  Ctrl_3  Ctrl_2  Ctrl_1  Ctrl_0");
                    writer.WriteLine(hyphens);
                    writer.Write("Bit  ");

                    // Ny5d lists its codes in reverse slot order, which matches the Ctrl_3 to
                    // Ctrl_0 heading written above.
                    if (settings is Ny5dSpiConvertSettings)
                        controlCodes.Reverse();

                    foreach (string ccode in controlCodes)
                    {
                        writer.Write(ccode);
                        writer.Write("      ");
                    }

                    writer.Write("\r\n");

                    writer.WriteLine(hyphens);
                    writer.WriteLine(";  Data_0  Data_1  Data_2  Data_3");
                    writer.WriteLine(hyphens);
                    writer.Write("DW  ");

                    // Data bytes print as 0x followed by two hex digits, in slot order.
                    for (int j = 0; j < bytes.Count; j++)
                    {
                        string first1 = bytes[j].ToString("X2");
                        writer.Write("0x" + first1);

                        if (j < bytes.Count - 1)
                            writer.Write("    ");
                        else
                            writer.Write("\r\n");
                    }

                    writer.WriteLine(equalSigns);
                }
            }
        }

        /// <summary>
        /// SPI form of the single-channel duty encoders. It returns slices with control 1 (on) or 0
        /// (off) carrying counts, and control 3 for period bytes. Period encoding requires a level
        /// of exactly 100 for both on and off. A remainder below one time base rounds half up here,
        /// so it can become 0. Returns null when duration or timeBase is not positive.
        /// </summary>
        private List<SpiDataSlice> ConvertDutySpiDataSlice(bool isDutyOn, double level, double duration, double timeBase, bool period)
        {
            List<SpiDataSlice> spiDataSlices = null;
            if (duration > 0 && timeBase > 0)
            {
                int dutyOnOffCode = 0;
                if (isDutyOn)
                    dutyOnOffCode = 1;


                spiDataSlices = new List<SpiDataSlice>();

                int max600 = (int)(Math.Pow(2, dataWidth) - 1);
                double maxLength = timeBase * max600;

                if (period && level == 100 && duration > maxLength)
                {
                    // An exact multiple of 255 time bases gives one 0xFF slice and period slices
                    // for the remaining runs. For example, 4 runs give 0xFF and then 0x23.
                    if (duration % maxLength == 0)
                    {
                        //only have 600us operation
                        int index = (int)(duration / maxLength);
                        SpiDataSlice spidata1 = new SpiDataSlice();
                        spidata1.ControlCode = dutyOnOffCode;
                        spidata1.DataByte = 0xFF;
                        spiDataSlices.Add(spidata1);
                        index--;

                        int max15 = (int)(Math.Pow(2, periodWidth) - 1);
                        int tempBase = (int)(index / max15);
                        int tempIndex = index - max15 * tempBase;

                        if (tempIndex > 0)
                        {
                            string periodStr = System.Convert.ToString(tempIndex, 2);
                            if (periodStr.Length < periodWidth)
                                while (periodStr.Length < periodWidth)
                                    periodStr = "0" + periodStr;
                            else if (periodStr.Length > periodWidth)
                                periodStr = "1111";

                            periodStr = "0010" + periodStr;
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            SpiDataSlice spidata2 = new SpiDataSlice();
                            spidata2.ControlCode = 0x03;
                            spidata2.DataByte = periodByte;
                            spiDataSlices.Add(spidata2);
                        }

                        for (int i = 0; i < tempBase; i++)
                        {
                            string periodStr = "00101111";
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            SpiDataSlice spidata2 = new SpiDataSlice();
                            spidata2.ControlCode = 0x03;
                            spidata2.DataByte = periodByte;
                            spiDataSlices.Add(spidata2);
                        }
                    }
                    else
                    {
                        // Otherwise the remainder count comes first and all full runs go into
                        // period slices of 0x20 + count, with 0x2F for each 15 runs.
                        int index = (int)(duration / maxLength);
                        double remainder = duration - index * maxLength;
                        remainder = (int)(remainder * 1000 + 0.5) / 1000.0;
                        int remainBase = (int)(remainder / timeBase);
                        if ((remainder % timeBase) != 0)
                        {
                            double mod = remainder % timeBase;
                            if (mod >= timeBase / 2)
                                remainBase += 1;
                        }

                        // The remainder count is taken from the whole duration in time bases,
                        // rounded, modulo 255, whenever the two differ.
                        int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                        fineBase %= max600;
                        if (remainBase != fineBase)//Adjust Exceed
                            remainBase = fineBase;

                        if (remainBase > 0)
                        {
                            SpiDataSlice spidata1 = new SpiDataSlice();
                            spidata1.ControlCode = dutyOnOffCode;
                            spidata1.DataByte = (byte)remainBase;
                            spiDataSlices.Add(spidata1);
                        }

                        int max15 = (int)(Math.Pow(2, periodWidth) - 1);
                        int tempBase = (int)(index / max15);
                        int tempIndex = index - max15 * tempBase;

                        if (tempIndex > 0)
                        {
                            string periodStr = System.Convert.ToString(tempIndex, 2);
                            if (periodStr.Length < periodWidth)
                                while (periodStr.Length < periodWidth)
                                    periodStr = "0" + periodStr;
                            else if (periodStr.Length > periodWidth)
                                periodStr = "1111";

                            periodStr = "0010" + periodStr;
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            SpiDataSlice spidata2 = new SpiDataSlice();
                            spidata2.ControlCode = 0x03;
                            spidata2.DataByte = periodByte;
                            spiDataSlices.Add(spidata2);
                        }

                        for (int i = 0; i < tempBase; i++)
                        {
                            string periodStr = "00101111";
                            byte periodByte = System.Convert.ToByte(periodStr, 2);
                            SpiDataSlice spidata3 = new SpiDataSlice();
                            spidata3.ControlCode = 0x03;
                            spidata3.DataByte = periodByte;
                            spiDataSlices.Add(spidata3);
                        }
                    }
                }
                else
                {
                    // Non-period form: the remainder count first, then one 0xFF slice per full
                    // run, all with the on or off code.
                    double index = duration / (timeBase * max600);
                    int realIndex = (int)index;
                    double remainder = duration - timeBase * max600 * realIndex;
                    remainder = (int)(remainder * 1000 + 0.5) / 1000.0;
                    int remainBase = (int)(remainder / timeBase);
                    if ((remainder % timeBase) != 0)
                    {
                        double mod = remainder % timeBase;
                        if (mod >= timeBase / 2)
                            remainBase += 1;
                    }

                    int fineBase = (int)AlignToUnit((double)duration / timeBase, (double)1, RoundType.Round);
                    fineBase %= max600;
                    if (remainBase != fineBase)//Adjust Exceed
                        remainBase = fineBase;

                    if (remainBase > 0)
                    {
                        SpiDataSlice spidata1 = new SpiDataSlice();
                        spidata1.ControlCode = dutyOnOffCode;
                        spidata1.DataByte = (byte)remainBase;
                        spiDataSlices.Add(spidata1);
                    }

                    for (int i = 0; i < realIndex; i++)
                    {
                        SpiDataSlice spidata11 = new SpiDataSlice();
                        spidata11.ControlCode = dutyOnOffCode;
                        spidata11.DataByte = 0xFF;
                        spiDataSlices.Add(spidata11);
                    }
                }
            }

            return spiDataSlices;
        }

        /// <summary>
        /// Mark slice with control code 2. A number of 0 or less gives null, and the caller skips
        /// it.
        /// </summary>
        private SpiDataSlice ConvertActionMarkSpiDataSlice(int number)
        {
            SpiDataSlice spiSlice = null;

            if (number > 0)
                spiSlice = new SpiDataSlice() { ControlCode = 0x02, DataByte = (byte)number };

            return spiSlice;
        }

        /// <summary>
        /// Slices a channel for SPI output on a plain frame grid from 0 to its last node time, each
        /// slice taking the level at its end. With period on, neighbouring slices of equal level
        /// merge. Duty sections and mark splicing then follow BuildSingleChannel, and end code and
        /// information slices close the list. Returns null for a non-positive frame rate or time
        /// base, or a null channel.
        /// </summary>
        private List<ActionDataSlice> GenerateActionDataSlices(double frameRate, double timeBase, bool period, IChannel channel)
        {
            List<ActionDataSlice> actionDataSlices = null;
            if (frameRate > 0 && timeBase > 0 && channel != null)
            {
                double frameLength = 1 / frameRate * 1000;
                // Frame length rounded down to whole time bases, with one time base as the
                // fallback.
                double secTime = (int)(frameLength / timeBase) * timeBase;
                if (secTime <= 0)
                    secTime = timeBase;

                List<INode> NodeList = new List<INode>();
                foreach (INode node in channel.Nodes)
                {
                    // Node times are snapped into new GeneralNode copies, which keep their node
                    // type.
                    double preNodeTime = AlignToUnit(node.Time, timeBase, RoundType.Round);
                    GeneralNode gNode = new GeneralNode(preNodeTime, node.Level, node.Type);
                    NodeList.Add(gNode);
                }

                List<IMark> markList = new List<IMark>();

                foreach (IMark mark in channel.Marks)
                {
                    // Mark offsets are snapped into new mark objects.
                    double preMarkOffset = AlignToUnit(mark.Offset, timeBase, RoundType.Round);
                    DefaultMark dMark = new DefaultMark(mark.ID, mark.Number, preMarkOffset);
                    markList.Add(dMark);
                }

                if (NodeList.Any(nd => nd.Type == NodeType.CubicSpline))
                {
                    // Spline nodes are expanded with the time base as the step.
                    NodeList = GUIService.GenerateCublicSplineNodes(NodeList, timeBase);
                }

                actionDataSlices = new List<ActionDataSlice>();

                // The timeline starts at 0, not at the first node. For example, a last node at 80
                // ms with 33 ms frames gives slices 0-33, 33-66 and 66-80.
                double iPoint = 0;
                double iEndPoint = NodeList[NodeList.Count - 1].Time;
                while (iPoint < iEndPoint)
                {
                    double tNextPoint = AlignToUnit(iPoint + secTime, timeBase, RoundType.Round);
                    if (tNextPoint > iEndPoint)
                        tNextPoint = iEndPoint;

                    ActionDataSlice slice = new ActionDataSlice();
                    slice.Time = iPoint;
                    slice.Duration = AlignToUnit(tNextPoint - iPoint, timeBase, RoundType.Round);
                    slice.Level = this.GetNodeLevel(NodeList, tNextPoint, true);
                    actionDataSlices.Add(slice);
                    iPoint = tNextPoint;
                }

                if (period)
                {
                    //merge continual slices with the same level
                    for (int i = 0; i < actionDataSlices.Count - 1; i++)
                    {
                        ActionDataSlice slice = actionDataSlices[i];
                        ActionDataSlice nextSlice = actionDataSlices[i + 1];
                        if (slice.Level == nextSlice.Level)
                        {
                            slice.Duration = AlignToUnit(slice.Duration + nextSlice.Duration, timeBase, RoundType.Round);
                            actionDataSlices.RemoveAt(i + 1);
                            i--;
                        }
                    }
                }

                //处理ActionMark
                foreach (IMark mark in markList)
                {
                    for (int i = 0; i < actionDataSlices.Count; i++)
                    {
                        ActionDataSlice slice = actionDataSlices[i];

                        // Each mark joins the first slice whose snapped closed range contains it.
                        double slicerM = AlignToUnit(slice.Time + slice.Duration, timeBase, RoundType.Round);

                        if (slice.Time <= mark.Offset && mark.Offset <= slicerM)
                        {
                            slice.Marks.Add(mark);
                            break;
                        }
                    }
                }
                //处理ActionMark结束

                foreach (ActionDataSlice slice in actionDataSlices)
                {
                    // Duty-on is the level's percentage of the frame length, or of the slice when
                    // the slice is longer, and is clipped to the slice. When clipped, no duty-off
                    // follows.
                    bool isEXDutyDown = true;
                    double minDut = secTime;

                    if (slice.Duration > secTime)
                        minDut = slice.Duration;

                    double dutyOnDuration = minDut * (slice.Level / 100.0);
                    dutyOnDuration = AlignToUnit(dutyOnDuration, timeBase, RoundType.Round);
                    if (dutyOnDuration <= 0 && slice.Level > 0)
                        dutyOnDuration = timeBase;

                    if (dutyOnDuration > slice.Duration)
                    {
                        dutyOnDuration = AlignToUnit(slice.Duration, timeBase, RoundType.Round);
                        isEXDutyDown = false;
                    }

                    if (dutyOnDuration > 0)
                    {
                        DutySection section1 = new DutySection();
                        section1.Type = DutySectionType.DutyOn;
                        section1.Time = slice.Time;
                        section1.Duration = dutyOnDuration;
                        section1.Level = slice.Level;
                        slice.DutySections.Add(section1);
                    }

                    // The off part gets the rest of the slice when the level is below 100 and the
                    // on time was not clipped.
                    if (isEXDutyDown && slice.Level < 100)
                    {
                        double dutyOffDuration = slice.Duration - dutyOnDuration;
                        dutyOffDuration = AlignToUnit(dutyOffDuration, timeBase, RoundType.Round);

                        if (dutyOffDuration > 0)
                        {
                            DutySection section2 = new DutySection();
                            section2.Type = DutySectionType.DutyOff;
                            section2.Time = AlignToUnit(slice.Time + dutyOnDuration, timeBase, RoundType.Round);
                            section2.Duration = dutyOffDuration;
                            slice.DutySections.Add(section2);
                        }
                    }

                    // Mark splicing: at a section edge the mark is inserted before or after the
                    // section. Inside a section it cuts the section into head, mark and tail, in
                    // that order.
                    foreach (IMark mark in slice.Marks)
                    {
                        for (int i = 0; i < slice.DutySections.Count; i++)
                        {
                            DutySection section = slice.DutySections[i];

                            double sectionEndTime = AlignToUnit(section.Time + section.Duration, timeBase, RoundType.Round);

                            if (mark.Offset == section.Time || mark.Offset == sectionEndTime)
                            {
                                DutySection sectionMark = new DutySection();
                                sectionMark.Type = DutySectionType.ActionMark;
                                sectionMark.Time = mark.Offset;
                                sectionMark.ActionMark = mark;
                                if (mark.Offset == section.Time)
                                    slice.DutySections.Insert(i, sectionMark);
                                else
                                    slice.DutySections.Insert(i + 1, sectionMark);

                                break;
                            }
                            else
                                if (section.Time < mark.Offset && mark.Offset <= sectionEndTime)
                                {
                                    section.Duration = AlignToUnit(mark.Offset - section.Time, timeBase, RoundType.Round);

                                    DutySection actionMarkSection = new DutySection();
                                    actionMarkSection.Type = DutySectionType.ActionMark;
                                    actionMarkSection.Time = mark.Offset;
                                    actionMarkSection.ActionMark = mark;

                                    DutySection remainingSection = new DutySection();
                                    remainingSection.Type = section.Type;
                                    remainingSection.Time = mark.Offset;
                                    remainingSection.Level = section.Level;
                                    remainingSection.Duration = AlignToUnit(sectionEndTime - mark.Offset, timeBase, RoundType.Round);

                                    slice.DutySections.Insert(i + 1, remainingSection);
                                    slice.DutySections.Insert(i + 1, actionMarkSection);

                                    break;
                                }
                        }
                    }
                }
                // The end code and information records are appended as slices.
                // BuildSingleChannelToSpiData fills in their bytes.
                ActionDataSlice lastEndPortStateSlice = new ActionDataSlice();
                lastEndPortStateSlice.Type = ActionDataSliceType.EndCode;
                actionDataSlices.Add(lastEndPortStateSlice);

                //增加VER (File Type and Version)
                ActionDataSlice lastInfoSlice = new ActionDataSlice();
                lastInfoSlice.Type = ActionDataSliceType.Information;
                actionDataSlices.Add(lastInfoSlice);
                //结束
            }

            return actionDataSlices;
        }

        /// <summary>
        /// Turns one channel into SPI bytes. A time base byte and an integer frame rate byte come
        /// first. Then, for each group of four SPI slices, there is one control byte of four 2-bit
        /// codes followed by up to four data bytes. Returns null when errorMessages is not empty,
        /// which also covers errors recorded for earlier channels in the same call.
        /// </summary>
        private List<byte> BuildSingleChannelToSpiData(IConvertSettings settings, IChannel channel)
        {
            List<byte> bytes = null;
            if (settings == null)
            {
                SignalMessage sm = new SignalMessage(Severity.Error, "Settings is null.");
                errorMessages.Add(sm);
            }

            // A null channel is reported, and so is one with fewer than two nodes, since its
            // slices would have no length.
            if (channel == null)
            {
                SignalMessage sm = new SignalMessage(Severity.Error, "Channel is null.");
                errorMessages.Add(sm);
            }
            else
            {
                if (channel.Nodes.Count < 2)
                {
                    SignalMessage sm = new SignalMessage(Severity.Error, channel.Name + " is invalid.");
                    errorMessages.Add(sm);
                }
            }

            if (errorMessages.Count > 0)
                return bytes;

            // The slices come from GenerateActionDataSlices, with frame-grid cutting, merging in
            // period mode and marks already placed.
            List<ActionDataSlice> actionDataSlices = this.GenerateActionDataSlices(settings.FrameRate, settings.TimeBase, settings.Period, channel);

            if (actionDataSlices != null)
            {

                List<SpiDataSlice> spiDataSlices = new List<SpiDataSlice>();

                foreach (ActionDataSlice slice in actionDataSlices)
                {
                    // Each slice becomes SPI slices in order: its duty and mark sections, then the
                    // end code and information records.
                    switch (slice.Type)
                    {
                        case ActionDataSliceType.Action:

                            foreach (DutySection section in slice.DutySections)
                            {
                                switch (section.Type)
                                {
                                    case DutySectionType.ActionMark:

                                        SpiDataSlice iSlice = ConvertActionMarkSpiDataSlice(section.ActionMark.Number);
                                        if (iSlice != null)
                                            spiDataSlices.Add(iSlice);

                                        break;
                                    case DutySectionType.DutyOff:

                                        List<SpiDataSlice> offSlices = ConvertDutySpiDataSlice(false, section.Level, section.Duration, settings.TimeBase, settings.Period);
                                        if (offSlices != null)
                                            spiDataSlices.AddRange(offSlices);

                                        if (offSlices != null)
                                        {
                                            for (int i = 0; i < offSlices.Count; i++)
                                            {
                                                SpiDataSlice s = offSlices[i];
                                                // Off counts with code 0 add their value to
                                                // TimeBaseCount. Period slices with code 3 add (data
                                                // - 32) * 255 to PeriodCount.
                                                if (s.ControlCode == 0)
                                                    slice.TimeBaseCount = slice.TimeBaseCount + s.DataByte;
                                                else if (s.ControlCode == 3)
                                                    slice.PeriodCount = slice.PeriodCount + (s.DataByte - 32) * 255;
                                            }
                                        }

                                        break;
                                    case DutySectionType.DutyOn:

                                        List<SpiDataSlice> onSlices = ConvertDutySpiDataSlice(true, section.Level, section.Duration, settings.TimeBase, settings.Period);

                                        if (onSlices != null)
                                            spiDataSlices.AddRange(onSlices);

                                        if (onSlices != null)
                                        {
                                            for (int i = 0; i < onSlices.Count; i++)
                                            {
                                                SpiDataSlice s = onSlices[i];
                                                // On counts with code 1 add their value. Period
                                                // slices add their repeats times 255 to PeriodCount.
                                                if (s.ControlCode == 1)
                                                    slice.TimeBaseCount = slice.TimeBaseCount + s.DataByte;
                                                else if (s.ControlCode == 3)
                                                    slice.PeriodCount = slice.PeriodCount + (s.DataByte - 32) * 255;
                                            }
                                        }

                                        break;
                                }
                            }
                            break;


                        case ActionDataSliceType.EndCode:

                            //增加结束码
                            string lastByteStr = "1";


                            // The end code byte is 0xC0 when the original channel's last node is
                            // at 100 and 0x80 otherwise, with control 3.
                            INode lastNode = channel.Nodes[channel.Nodes.Count - 1];

                            if (lastNode.Level == 100)
                                lastByteStr += "1";
                            else
                                lastByteStr += "0";

                            lastByteStr += "000000";
                            byte lastByte = System.Convert.ToByte(lastByteStr, 2);

                            SpiDataSlice iLastSlice = new SpiDataSlice();
                            iLastSlice.ControlCode = 0x03;
                            iLastSlice.DataByte = lastByte;
                            spiDataSlices.Add(iLastSlice);
                            //结束
                            break;

                        case ActionDataSliceType.Information:
                            //增加VER (File Type and Version)
                            byte infoByte = System.Convert.ToByte(version);

                            SpiDataSlice infoSlice = new SpiDataSlice();
                            // The information record carries the version byte with control code 0.
                            infoSlice.ControlCode = 0x00;
                            infoSlice.DataByte = infoByte;
                            spiDataSlices.Add(infoSlice);
                            //结束
                            break;
                    }
                }

                bytes = new List<byte>();
                // The frame rate is truncated to an integer. Convert.ToByte throws above 255.
                int frameRate = (int)settings.FrameRate;
                byte fByte = System.Convert.ToByte(frameRate);

                byte bTimeBase = 1;
                // Time base byte: 2, 4, 8 or 16 for 0.512, 1.024, 2.048 or 4.096 ms, and 1 for any
                // other value. The comparison is exact, on the truncated time base.
                if (settings.TimeBase == 0.512)
                    bTimeBase = 2;
                else if (settings.TimeBase == 1.024)
                    bTimeBase = 4;
                else if (settings.TimeBase == 2.048)
                    bTimeBase = 8;
                else if (settings.TimeBase == 4.096)
                    bTimeBase = 16;


                bytes.Add(bTimeBase);
                bytes.Add(fByte);

                // Each group writes one control byte built from four 2-bit codes, first slot in
                // the high bits, followed by the group's data bytes. Example: codes 1, 0, 3 and 2
                // give 01001110 = 0x4E; reversed for Ny5d they give 10110001 = 0xB1.
                for (int i = 0; i < spiDataSlices.Count; i += 4)
                {

                    List<byte> mbytes = new List<byte>();
                    List<string> controlCodes = new List<string>();

                    SpiDataSlice spiSlice = spiDataSlices[i];
                    SpiDataSlice spiSlice2 = null;
                    SpiDataSlice spiSlice3 = null;
                    SpiDataSlice spiSlice4 = null;

                    string controlCode = System.Convert.ToString(spiSlice.ControlCode, 2).PadLeft(2, '0');

                    controlCodes.Add(controlCode);
                    mbytes.Add(spiSlice.DataByte);

                    if (i + 1 < spiDataSlices.Count)
                    {
                        spiSlice2 = spiDataSlices[i + 1];
                        mbytes.Add(spiSlice2.DataByte);
                        string controlCode2 = System.Convert.ToString(spiSlice2.ControlCode, 2).PadLeft(2, '0');
                        controlCodes.Add(controlCode2);
                    }
                    else
                    {
                        // The empty slots of a short last group are filled with the _revision
                        // constant, so the control string keeps eight binary digits. No data byte
                        // is added for them.
                        controlCodes.Add(_revision);
                    }

                    if (i + 2 < spiDataSlices.Count)
                    {
                        spiSlice3 = spiDataSlices[i + 2];
                        mbytes.Add(spiSlice3.DataByte);
                        string controlCode3 = System.Convert.ToString(spiSlice3.ControlCode, 2).PadLeft(2, '0');
                        controlCodes.Add(controlCode3);
                    }
                    else
                    {
                        controlCodes.Add(_revision);
                    }

                    if (i + 3 < spiDataSlices.Count)
                    {
                        spiSlice4 = spiDataSlices[i + 3];
                        mbytes.Add(spiSlice4.DataByte);
                        string controlCode4 = System.Convert.ToString(spiSlice4.ControlCode, 2).PadLeft(2, '0');
                        controlCodes.Add(controlCode4);
                    }
                    else
                    {
                        controlCodes.Add(_revision);
                    }

                    if (settings is Ny5dSpiConvertSettings)
                        controlCodes.Reverse();

                    string controls = "";
                    foreach (string ccode in controlCodes)
                    {
                        controls += ccode;
                    }

                    // The eight-digit string is parsed as binary into the control byte.
                    byte ctrlByte = System.Convert.ToByte(controls, 2);
                    bytes.Add(ctrlByte);
                    bytes.AddRange(mbytes);
                }

                // The SPI list file sits in ListFileDirectory and is named after the channel with
                // _SPI.lst.
                if (settings.OutputListFile && settings.ListFileDirectory != string.Empty)
                {
                    string filePath = System.IO.Path.Combine(settings.ListFileDirectory, channel.Name + "_SPI.lst");
                    OutputSingleChannelSpiDataList(filePath, settings, spiDataSlices);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Settings-based SPI variant with progress reporting. It copies, reverses and inverts the
        /// channels as Convert does, and reports progress 0, 10, 20 and 30 along the way. For vix
        /// it completes one progress task per channel without building data, so convertDatas is an
        /// empty dictionary. vdx records an error. Progress 100 is reported in finally, even when
        /// an exception leaves the method.
        /// </summary>
        private ConverterResult ConvertSpiData(ConvertSettings settings, List<IChannel> channels, out Dictionary<string, List<byte>> convertDatas)
        {
            settings.TotalProgress.ProgressChange(0);
            try
            {
                convertDatas = null;
                warningMessages.Clear();
                errorMessages.Clear();
                IsOutputListFile = settings.OutputListFile;
                // Three-decimal truncation of the time base, as in Convert.
                settings.TimeBase = (int)(settings.TimeBase * 1000) / 1000.0;

                List<IChannel> channelList = new List<IChannel>();

                foreach (IChannel ch in channels)
                {
                    DefaultChannel channel = new DefaultChannel(ch.Name, ch.Label);
                    channel.Enable = ch.Enable;
                    foreach (IMark m in ch.Marks)
                    {
                        DefaultMark mark = new DefaultMark();
                        mark.Number = m.Number;
                        mark.Offset = m.Offset;
                        mark.ID = m.ID;
                        channel.Marks.Add(mark);
                    }

                    foreach (INode n in ch.Nodes)
                    {
                        GeneralNode node = new GeneralNode(n.Time, n.Level, n.Type);
                        channel.Nodes.Add(node);
                    }

                    channelList.Add(channel);
                }

                settings.TotalProgress.ProgressChange(10);

                // Same reverse handling as Convert: nodes are mirrored, and marks are mirrored
                // about the latest end time.
                if (settings.Reverse)
                {
                    foreach (IChannel ch in channelList)
                    {
                        ch.Nodes = Quaneno.Action.Gui.GUIService.GetReverseNodes(ch.Nodes);
                    }

                    // The leading 0 keeps Max defined when no channel has two nodes.
                    double maxOffset = (new double[] { 0 }).Concat(channelList.Where(ch => ch.Nodes.Count >= 2).Select(ch => ch.Nodes[ch.Nodes.Count - 1]).Select(endNode => endNode.Time)).Max();
                    if (maxOffset > 0)
                    {
                        foreach (IChannel ch in channelList)
                        {
                            if (ch.Marks.Count > 0)
                            {
                                foreach (IMark mark in ch.Marks)
                                {
                                    mark.Offset = maxOffset - mark.Offset;
                                }
                                ch.Marks.Reverse();
                            }
                        }
                    }
                }

                settings.TotalProgress.ProgressChange(20);

                if (settings.Invert)
                {
                    foreach (IChannel ch in channelList)
                    {
                        ch.Nodes = Quaneno.Action.Gui.GUIService.GetInvertNodes(ch.Nodes);
                    }
                }

                settings.TotalProgress.ProgressChange(30);

                // Per-channel progress tasks come from a MultiTaskProgressProvider over
                // settings.TotalProgress, with bounds 30 and 99.
                MultiTaskProgressProvider totalProgressChannels = new MultiTaskProgressProvider(channelList.Count, new RangeProgressHandler(settings.TotalProgress, 30, 99));

                switch (settings.Type)
                {
                    case ConvertFileType.vix:
                        convertDatas = new Dictionary<string, List<byte>>();
                        foreach (IChannel ch in channelList)
                        {
                            IProgressHandler progress = totalProgressChannels.CreateWrapperHandlerForTask();
                            progress.ProgressChange(100);
                        }
                        break;

                    case ConvertFileType.vdx:
                        // vdx is reported as an error, so the result is Fail.
                        SignalMessage sm = new SignalMessage(Severity.Error, "VDX format not support.");
                        errorMessages.Add(sm);
                        break;
                }

                ConverterResult re;
                if (errorMessages.Count > 0)
                    re = new ConverterResult(ConverterResults.Fail, warningMessages, errorMessages);
                else
                    re = new ConverterResult(ConverterResults.Success, warningMessages, errorMessages);

                return re;
            }
            finally
            {
                // Runs on every exit, including exceptions, so the progress bar always ends at
                // 100.
                settings.TotalProgress.ProgressChange(100);
            }
        }

        #region IConverter 成员
        /// <summary>
        /// Path given to the last Convert(path) call.
        /// </summary>
        public string CurrentFilePath { get; private set; } = string.Empty;

        public bool Encrypt { get; set; }

        public string OutputDirectoryPath { private get; set; } = string.Empty;

        /// <summary>
        /// Bytes produced by the last conversion of a file.
        /// </summary>
        public ulong RomSize { get; private set; }

        /// <summary>
        /// Converts the file at path as vix; the data stays in memory and only its size is kept.
        /// </summary>
        public ConverterResult Convert(string path)
        {
            CurrentFilePath = path;
            var result = Convert(path, out var convertedData);
            // Sums the byte counts of all channel streams. A channel that failed has no entry and
            // adds nothing.
            RomSize = (ulong)convertedData.Values.Sum(data => (long)data.Count);
            return result;
        }

        /// <summary>
        /// SPI conversion entry point for NY5+ and NY6 settings; other settings return a Fail
        /// result immediately. The channel copies are reversed and inverted as in Convert. Each
        /// channel is built by BuildSingleChannelToSpiData and stored under its Label, so a
        /// repeated label makes Dictionary.Add throw. The result type follows the settings type.
        /// vdx only records an error.
        /// </summary>
        public IConverterResult ConvertSpiData(IConvertSettings settings, List<IChannel> channels)
        {
            IConverterResult convertResult = null;

            // An empty branch: supported settings fall through to the conversion below.
            if (settings is Ny5dSpiConvertSettings || settings is Ny6SpiConvertSettings)
            {
            }
            else
            {
                // The early Fail result is built with null lists, and its ErrorMessages is then
                // used to hold the message.
                convertResult = new ConverterResult(ConverterResults.Fail, null, null);
                SignalMessage sm = new SignalMessage(Severity.Error, "It is not supported for convert settings.");
                convertResult.ErrorMessages.Add(sm);
                return convertResult;
            }

            Dictionary<string, List<byte>> convertDatas = new Dictionary<string, List<byte>>();

            // Progress starts at 0, and the finally block below sets it to 100 whatever happens in
            // between.
            settings.TotalProgress.ProgressChange(0);
            try
            {
                this.warningMessages.Clear();
                this.errorMessages.Clear();
                IsOutputListFile = settings.OutputListFile;
                // Truncates the time base to three decimals, which the time base byte mapping in
                // BuildSingleChannelToSpiData compares against.
                settings.TimeBase = (int)(settings.TimeBase * 1000) / 1000.0;

                List<IChannel> channelList = new List<IChannel>();

                // Deep copies, so reverse and invert leave the caller's channels unchanged.
                foreach (IChannel ch in channels)
                {
                    DefaultChannel channel = new DefaultChannel(ch.Name, ch.Label);
                    channel.Enable = ch.Enable;
                    foreach (IMark m in ch.Marks)
                    {
                        DefaultMark mark = new DefaultMark();
                        mark.Number = m.Number;
                        mark.Offset = m.Offset;
                        mark.ID = m.ID;
                        channel.Marks.Add(mark);
                    }

                    foreach (INode n in ch.Nodes)
                    {
                        GeneralNode node = new GeneralNode(n.Time, n.Level, n.Type);
                        channel.Nodes.Add(node);
                    }

                    channelList.Add(channel);
                }

                settings.TotalProgress.ProgressChange(10);

                if (settings.Reverse)
                {
                    foreach (IChannel ch in channelList)
                    {
                        ch.Nodes = Quaneno.Action.Gui.GUIService.GetReverseNodes(ch.Nodes);
                    }

                    // Latest end time over channels with two or more nodes. Marks are mirrored
                    // about it only when it is above 0.
                    double maxOffset = (new double[] { 0 }).Concat(channelList.Where(ch => ch.Nodes.Count >= 2).Select(ch => ch.Nodes[ch.Nodes.Count - 1]).Select(endNode => endNode.Time)).Max();
                    if (maxOffset > 0)
                    {
                        foreach (IChannel ch in channelList)
                        {
                            if (ch.Marks.Count > 0)
                            {
                                foreach (IMark mark in ch.Marks)
                                {
                                    mark.Offset = maxOffset - mark.Offset;
                                }
                                ch.Marks.Reverse();
                            }
                        }
                    }
                }

                settings.TotalProgress.ProgressChange(20);

                // Invert runs after reverse and changes only the nodes.
                if (settings.Invert)
                {
                    foreach (IChannel ch in channelList)
                    {
                        ch.Nodes = Quaneno.Action.Gui.GUIService.GetInvertNodes(ch.Nodes);
                    }
                }

                settings.TotalProgress.ProgressChange(30);

                // Each channel gets one progress task inside the 30 to 99 range of the total.
                MultiTaskProgressProvider totalProgressChannels = new MultiTaskProgressProvider(channelList.Count, new RangeProgressHandler(settings.TotalProgress, 30, 99));

                switch (settings.Type)
                {
                    case ConvertFileType.vix:
                        foreach (IChannel ch in channelList)
                        {
                            IProgressHandler progress = totalProgressChannels.CreateWrapperHandlerForTask();

                            // A channel that fails validation gives null bytes, which are still
                            // stored under its label.
                            List<byte> bytes = this.BuildSingleChannelToSpiData(settings, ch);
                            convertDatas.Add(ch.Label, bytes);

                            progress.ProgressChange(100);
                        }
                        break;

                    case ConvertFileType.vdx:
                        SignalMessage sm = new SignalMessage(Severity.Error, "VDX format not support.");
                        errorMessages.Add(sm);
                        break;
                }
            }
            finally
            {
                settings.TotalProgress.ProgressChange(100);
            }

            // The result object matches the settings type and carries the per-label byte lists.
            if (settings is Ny6SpiConvertSettings)
            {
                convertResult = new Ny6ConverterResult();
                ((Ny6ConverterResult)convertResult).Datas = convertDatas;
            }
            else if (settings is Ny5dSpiConvertSettings)
            {
                convertResult = new Ny5dConverterResult();
                ((Ny5dConverterResult)convertResult).Datas = convertDatas;
            }

            // The result holds the converter's own message lists, not copies, so the next
            // conversion on this instance clears them.
            convertResult.ErrorMessages = this.errorMessages;
            convertResult.WarningMessages = this.warningMessages;
            // Fail when any error was recorded, including errors for a single channel or for vdx.
            if (convertResult.ErrorMessages.Count > 0) convertResult.Result = ConverterResults.Fail;
            else convertResult.Result = ConverterResults.Success;

            return convertResult;
        }
        #endregion
    }
}
