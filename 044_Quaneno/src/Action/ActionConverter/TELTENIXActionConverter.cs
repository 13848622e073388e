/*
 * Turns channels of timed level nodes (levels 0 to 100) and numbered marks into a compact byte
 * stream, and can also write a readable .lst listing of that stream. Most bytes carry a two-bit
 * tag and a six-bit tick count. Single-channel conversion aligns nodes and marks to the time base,
 * cuts the curve into frame-length slices, splits each slice into duty-on and duty-off sections by
 * level, and inserts mark sections. It then encodes the sections between a header byte and an end
 * byte. Multi-channel conversion copies every pin's channel, pads all channels to a common end,
 * and lays out per slice stepped sections carrying pin bitmasks behind a ports byte. AlignToUnit,
 * TicksRoundedUp and GetNodeLevel serve both paths.
 */
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.ActionConverter.Action;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Action.ActionConverter
{   
    public class TELTENIXActionConverter
    {
        private const string _majorVersion = "1";
        private const string _minorVersion = "14";
        private const string _buildDate = "250519";
        /// <summary>
        /// Two binary digits used in three places: as the high bits of the single-channel header
        /// byte, as the low bits of the end byte, and as the tag of plain duty-off count bytes.
        /// They are also compared when decoding duty-off bytes, so changing the value changes all
        /// of these encodings together. It must stay exactly two characters of 0 and 1, or the
        /// eight-digit strings built from it stop being valid for Convert.ToByte.
        /// </summary>
        private const string _revision = "00";
        /// <summary>
        /// Only Major is read. It becomes the six low bits of the header byte in both single- and
        /// multi-channel output, written in binary, left-padded with zeros, and saturated to 111111
        /// when it needs more than six digits. Major 1 gives 000001.
        /// </summary>
        private readonly System.Version _formatVersion = new(1, 0, 0, 0);
        /// <summary>
        /// Printed as the first text line after the top rule in both the single-channel and
        /// multi-channel list files.
        /// </summary>
        private readonly string _fullVersion = "TELTENIX Action Converter 1.14 [250519.00]";
        /// <summary>
        /// ConvertSingleChannel_Old fills and overwrites this list on every call and then hands it
        /// to the list writer. ConvertSingleChannel and both multi-channel methods keep their
        /// slices in local lists instead, so their results do not touch this field.
        /// </summary>
        private List<ActionDataSlice> _actDataSlices = [];
        private List<MultiActionDataSlice> _multiActDataSlices = [];

        /// <summary>
        /// Exclusive upper bound for mark numbers. The constructor recomputes it as 2 to the power
        /// _actionMarkNumberBits, so with 5 bits the numbers 0 to 31 are written as they are and
        /// any number from 32 up is written as 31.
        /// </summary>
        private double _actionMarkMaxNumber = 32;
        /// <summary>
        /// Width of the mark number field. Together with the three-bit 111 prefix added by the mark
        /// encoder it must total eight binary digits, otherwise Convert.ToByte receives a string
        /// longer than a byte.
        /// </summary>
        private readonly int _actionMarkNumberBits = 5;
        /// <summary>
        /// Largest number of ports the ports byte can describe. Ports beyond this count are removed
        /// from the caller's list before any pin is read.
        /// </summary>
        private readonly int _maxPortCount = 4;

        public TELTENIXActionConverter()
        {
            // Derives the cap from the bit width, so changing _actionMarkNumberBits alone keeps
            // the cap and the field width in step.
            _actionMarkMaxNumber = Math.Pow(2, _actionMarkNumberBits);
        }

        /// <summary>
        /// Converts one channel without aligning times to the time base. It subdivides straight
        /// ramps into frame-interval steps, makes one slice per node gap, turns marks into separate
        /// or mixed slices, then encodes. Its slices are kept in _actDataSlices. It returns null
        /// when settings is null, and no bytes are produced when the channel holds fewer than two
        /// nodes.
        /// </summary>
        private List<byte>? ConvertSingleChannel_Old(TelteNixConvertSettings settings, IChannel channel)
        {
            List<byte>? converted = null;
            if (settings == null)
                return converted;
            if (channel != null && channel.Nodes.Count >= 2)
            {
                // Frame interval in milliseconds: a FrameRate of 50 gives 1 / 50 × 1000 = 20 ms.
                // This is the step used below to subdivide ramps.
                double minTime = 1.0 / settings.FrameRate * 1000.0;
                INode[] nodes = channel.Nodes.ToArray();
                List<INode> enlargedNodes = new(nodes);
                List<IndexPair> indexPairs = [];
                // Collects index pairs of adjacent General nodes with rising time whose level
                // changes, or which hold a steady level strictly between 0 and 100. Flat stretches
                // at exactly 0 or 100, vertical steps and segments touching spline nodes are left
                // undivided.
                for (int i = 1; i < enlargedNodes.Count; i++)
                {
                    INode node1 = enlargedNodes[i];
                    INode node0 = enlargedNodes[i - 1];
                    if (node1.Type != NodeType.General || node0.Type != NodeType.General)
                    {
                        continue;
                    }
                    if (node1.Time <= node0.Time)
                    {
                        continue;
                    }
                    bool add = false;
                    if (node1.Level != node0.Level)
                    {
                        add = true;
                    }
                    else
                    {
                        if (0 < node1.Level && node1.Level < 100)
                        {
                            add = true;
                        }
                    }
                    if (add)
                    {
                        IndexPair item = new() { Start = i - 1, End = i };
                        indexPairs.Add(item);
                    }
                }
                if (indexPairs.Count > 0)
                {
                    // Pairs are handled from last to first, so that nodes inserted after a later
                    // pair never shift the indices of the earlier pairs still waiting in the list.
                    indexPairs.Reverse();
                    foreach (IndexPair index in indexPairs)
                    {
                        INode node0 = enlargedNodes[index.Start];
                        INode node1 = enlargedNodes[index.End];
                        // Gaps no longer than one frame interval need no extra nodes.
                        if (node1.Time - node0.Time > minTime)
                        {
                            List<INode> addNodes = [];
                            // Adds linearly interpolated nodes every minTime after node0, strictly
                            // before node1. For node0 (0 ms, 0), node1 (50 ms, 100) and minTime 20
                            // this adds (20 ms, 40) and (40 ms, 80).
                            double time = node0.Time + minTime;
                            double endTime = node1.Time;
                            while (time < endTime)
                            {
                                double level = node0.Level + ((node1.Level - node0.Level) * (time - node0.Time) / (node1.Time - node0.Time));
                                INode addNode = new GeneralNode(time, level);
                                addNodes.Add(addNode);
                                time = time + minTime;
                            }
                            // Inserting directly after index.Start keeps the working list ordered
                            // by time.
                            if (addNodes.Count > 0)
                                enlargedNodes.InsertRange(index.Start + 1, addNodes);
                        }
                    }
                }
                // When any spline node is present, the working list is replaced by the GUI
                // service's result, which is given minTime as its step argument.
                if (enlargedNodes.Any(nd => nd.Type == NodeType.CubicSpline))
                {
                    enlargedNodes = GUIService.GenerateCublicSplineNodes(enlargedNodes, minTime);
                }
                // Each positive node gap becomes one slice that carries the level of its ending
                // node, so the 0–20 ms slice of the example above has level 40. Zero-length gaps
                // from nodes sharing a time produce no slice.
                _actDataSlices = [];
                for (int i = 1; i < enlargedNodes.Count; i++)
                {
                    INode node1 = enlargedNodes[i];
                    INode node0 = enlargedNodes[i - 1];
                    if (node1.Time - node0.Time > 0)
                    {
                        ActionDataSlice dataSlice = new() 
                        { 
                            Time = node0.Time, 
                            Duration = node1.Time - node0.Time, 
                            Level = node1.Level 
                        };
                        _actDataSlices.Add(dataSlice);
                    }
                }
                if (channel.Marks.Count > 0)
                {
                    // A mark lying exactly on a slice edge becomes its own ActionMark slice,
                    // placed before the slice it starts or after the slice it ends. The break
                    // right after Insert stops at the first match and keeps the foreach enumerator
                    // from advancing over the changed list.
                    foreach (IMark mark in channel.Marks)
                    {
                        foreach (ActionDataSlice dataSlice in _actDataSlices)
                        {
                            if (dataSlice.Time == mark.Offset || mark.Offset == dataSlice.Time + dataSlice.Duration)
                            {
                                int pos = _actDataSlices.IndexOf(dataSlice);
                                ActionDataSlice actionMark = new()
                                {
                                    Type = ActionDataSliceType.ActionMark,
                                    Time = mark.Offset,
                                    Mark = mark
                                };
                                if (dataSlice.Time == mark.Offset)
                                    _actDataSlices.Insert(pos, actionMark);
                                else
                                    _actDataSlices.Insert(pos + 1, actionMark);
                                break;
                            }
                        }
                    }
                    // Marks strictly inside a slice turn that slice into a Mixed slice that lists
                    // them. Marks already placed on an edge do not pass this strict test, and
                    // marks outside every slice are dropped.
                    foreach (IMark mark in channel.Marks)
                    {
                        foreach (ActionDataSlice dataSlice in _actDataSlices)
                        {
                            if (dataSlice.Time < mark.Offset && mark.Offset < dataSlice.Time + dataSlice.Duration)
                            {
                                dataSlice.Type = ActionDataSliceType.Mixed;
                                dataSlice.Marks.Add(mark);
                                break;
                            }
                        }
                    }
                }
                // The end and header slices are added only after mark placement, so the mark loops
                // never see them. The header ends up first and the end byte last.
                ActionDataSlice endCodeDataSlice = new() { Type = ActionDataSliceType.EndCode };
                _actDataSlices.Add(endCodeDataSlice);
                ActionDataSlice infoDataSlice = new() { Type = ActionDataSliceType.Information };
                _actDataSlices.Insert(0, infoDataSlice);
                converted = [];
                // Bytes are emitted in slice order: header byte, then action, mark and mixed bytes
                // in time order, then the end byte.
                foreach (ActionDataSlice dataSlice in _actDataSlices)
                {
                    switch (dataSlice.Type)
                    {
                        case ActionDataSliceType.Action:
                            // A plain slice is split by its level. A 20 ms slice at level 40 gets
                            // 8 ms of on time and 12 ms of off time, and each part is encoded
                            // separately.
                            double dutyOnDuration = dataSlice.Duration * (dataSlice.Level / 100);
                            List<byte> dutyOnBytes = GetActionDataSliceDutyOnBytes(dataSlice.Level, dutyOnDuration, settings.TimeBase, settings.Period);
                            double dutyOffDuration = dataSlice.Duration - dutyOnDuration;
                            List<byte> dutyOffBytes = GetActionDataSliceDutyOffBytes(dataSlice.Level, dutyOffDuration, settings.TimeBase, settings.Period);
                            dataSlice.DutyOnBytes = dutyOnBytes;
                            dataSlice.DutyOffBytes = dutyOffBytes;
                            // With Extension on, the fixed extension byte goes in front of this
                            // slice's count bytes and is also recorded on the slice.
                            if (settings.Extension)
                            {
                                byte extension = GetSingleChannelExtensionByte();
                                converted.Add(extension);
                                dataSlice.ExtensionBytes.Add(extension);
                            }
                            if (dutyOnBytes != null)
                                converted.AddRange(dutyOnBytes);
                            if (dutyOffBytes != null)
                                converted.AddRange(dutyOffBytes);
                            break;
                        case ActionDataSliceType.ActionMark:
                            // A mark on a slice edge becomes a single mark byte between the byte
                            // groups of the neighbouring slices.
                            byte actionMarkByte = GetActionDataSliceActionMarkByte(dataSlice.Mark.Number);
                            dataSlice.ActionMarkBytes.Add(actionMarkByte);
                            converted.Add(actionMarkByte);
                            break;
                        case ActionDataSliceType.Mixed:
                            // A Mixed slice is rebuilt as ordered sections. On-time pieces are
                            // separated by marks that fall within (start, start + on], and
                            // off-time pieces by marks within (start + on, end). For a 20 ms slice
                            // at level 50 with a mark at 5 ms the result is on 0–5, the mark, on
                            // 5–10, then off 10–20.
                            double onDuration = dataSlice.Duration * (dataSlice.Level / 100);
                            double offDuration = dataSlice.Duration - onDuration;
                            double startTime = dataSlice.Time;
                            double endTime = dataSlice.Time + onDuration;
                            double prePhaseStartTime = dataSlice.Time;
                            foreach (IMark mark in dataSlice.Marks)
                            {
                                if (startTime < mark.Offset && mark.Offset <= endTime)
                                {
                                    if (mark.Offset - prePhaseStartTime > 0)
                                    {
                                        DutySection ds = new()
                                        {
                                            Type = DutySectionType.DutyOn,
                                            Time = prePhaseStartTime,
                                            Duration = mark.Offset - prePhaseStartTime,
                                            Level = dataSlice.Level
                                        };
                                        dataSlice.DutySections.Add(ds);
                                    }
                                    DutySection markSlic = new()
                                    {
                                        Type = DutySectionType.ActionMark,
                                        ActionMark = mark
                                    };
                                    dataSlice.DutySections.Add(markSlic);
                                    prePhaseStartTime = mark.Offset;
                                }
                            }
                            // If no mark split the on part, a single on section covers it.
                            // Otherwise only the piece after the last mark is added, and only when
                            // some on time remains.
                            if (prePhaseStartTime == dataSlice.Time)
                            {
                                DutySection ds = new()
                                {
                                    Type = DutySectionType.DutyOn,
                                    Time = dataSlice.Time,
                                    Duration = onDuration,
                                    Level = dataSlice.Level
                                };
                                dataSlice.DutySections.Add(ds);
                            }
                            else
                            {
                                if (prePhaseStartTime < endTime)
                                {
                                    DutySection ds = new()
                                    {
                                        Type = DutySectionType.DutyOn,
                                        Time = prePhaseStartTime,
                                        Duration = endTime - prePhaseStartTime,
                                        Level = dataSlice.Level
                                    };
                                    dataSlice.DutySections.Add(ds);
                                }
                            }
                            // The off phase restarts its cursor at the end of the on part, so
                            // marks handled in the on phase are not counted again.
                            prePhaseStartTime = dataSlice.Time + onDuration;
                            foreach (IMark mark in dataSlice.Marks)
                            {
                                if (endTime < mark.Offset && mark.Offset < dataSlice.Time + dataSlice.Duration)
                                {
                                    if (mark.Offset - prePhaseStartTime > 0)
                                    {
                                        DutySection ds = new()
                                        {
                                            Type = DutySectionType.DutyOff,
                                            Time = prePhaseStartTime,
                                            Duration = mark.Offset - prePhaseStartTime,
                                            Level = dataSlice.Level
                                        };
                                        dataSlice.DutySections.Add(ds);
                                    }
                                    DutySection markSlic = new()
                                    {
                                        Type = DutySectionType.ActionMark,
                                        ActionMark = mark
                                    };
                                    dataSlice.DutySections.Add(markSlic);
                                    prePhaseStartTime = mark.Offset;
                                }
                            }
                            // Same as the on phase: the whole off section when no mark cut it,
                            // otherwise only the tail after the last mark, if any is left.
                            if (prePhaseStartTime == (dataSlice.Time + onDuration))
                            {
                                DutySection ds = new()
                                {
                                    Type = DutySectionType.DutyOff,
                                    Time = dataSlice.Time + onDuration,
                                    Duration = offDuration,
                                    Level = dataSlice.Level
                                };
                                dataSlice.DutySections.Add(ds);
                            }
                            else
                            {
                                if (prePhaseStartTime < (dataSlice.Time + dataSlice.Duration))
                                {
                                    DutySection ds = new()
                                    {
                                        Type = DutySectionType.DutyOff,
                                        Time = prePhaseStartTime,
                                        Duration = (dataSlice.Time + dataSlice.Duration) - prePhaseStartTime,
                                        Level = dataSlice.Level
                                    };
                                    dataSlice.DutySections.Add(ds);
                                }
                            }
                            // The extension byte is emitted after the sections are built but
                            // before their bytes, so it still precedes the slice's output.
                            if (settings.Extension)
                            {
                                byte extension = GetSingleChannelExtensionByte();
                                converted.Add(extension);
                                dataSlice.ExtensionBytes.Add(extension);
                            }
                            foreach (DutySection ds in dataSlice.DutySections)
                            {
                                switch (ds.Type)
                                {
                                    case DutySectionType.ActionMark:
                                        byte sectionMarkByte = GetActionDataSliceActionMarkByte(ds.ActionMark.Number);
                                        ds.Bytes.Add(sectionMarkByte);
                                        converted.Add(sectionMarkByte);
                                        break;
                                    case DutySectionType.DutyOff:
                                        List<byte> sectionOffBytes = GetActionDataSliceDutyOffBytes(ds.Level, ds.Duration, settings.TimeBase, settings.Period);
                                        ds.Bytes = sectionOffBytes;
                                        if (sectionOffBytes != null)
                                            converted.AddRange(sectionOffBytes);
                                        break;
                                    case DutySectionType.DutyOn:
                                        List<byte> sectionOnBytes = GetActionDataSliceDutyOnBytes(ds.Level, ds.Duration, settings.TimeBase, settings.Period);
                                        ds.Bytes = sectionOnBytes;
                                        if (sectionOnBytes != null)
                                            converted.AddRange(sectionOnBytes);
                                        break;
                                }
                            }
                            break;
                        case ActionDataSliceType.EndCode:
                            // End byte: the five bits 11001, then one bit that is 1 only when the
                            // channel's final node is at level 100, then the two _revision bits.
                            string endCodeStr = "11001";
                            INode finalNode = channel.Nodes[channel.Nodes.Count - 1];
                            if (finalNode.Level == 100)
                                endCodeStr += "1";
                            else
                                endCodeStr += "0";
                            endCodeStr += _revision;
                            byte endCode = Convert.ToByte(endCodeStr, 2);
                            dataSlice.EndCodeBytes.Add(endCode);
                            converted.Add(endCode);
                            break;
                        case ActionDataSliceType.Information:
                            // Header byte: the two _revision bits followed by the format major
                            // version as six binary digits, left-padded and saturated to 111111.
                            string typeStr = _revision;
                            string majorVersionStr = Convert.ToString(_formatVersion.Major, 2);
                            if (majorVersionStr.Length < 6)
                            {
                                while (majorVersionStr.Length < 6)
                                    majorVersionStr = "0" + majorVersionStr;
                            }
                            else if (majorVersionStr.Length > 6)
                                majorVersionStr = "111111";
                            string str = typeStr + majorVersionStr;
                            byte information = Convert.ToByte(str, 2);
                            dataSlice.InformationBytes.Add(information);
                            converted.Add(information);
                            break;
                    }
                }
            }
            // The list file takes its name from the channel and is written to ListFileDirectory
            // only when listing is on and a directory is set.
            if (settings.OutputListFile && settings.ListFileDirectory != string.Empty)
            {
                string listFileName = channel.Name + ".lst";
                string listFilePath = Path.Combine(settings.ListFileDirectory, listFileName);
                OutputSingleChannelDetailList(listFilePath, settings, _actDataSlices);
            }
            return converted;
        }

        /// <summary>
        /// Converts one channel to bytes and returns null only when settings is null. Node and mark
        /// copies with tick-aligned times feed, in order, slicing, mark attachment, on/off
        /// splitting and mark insertion. Encoding then wraps the slices in a header byte and an end
        /// byte. The channel passed in is only read, because every node and mark used later is a
        /// newly built copy.
        /// </summary>
        public List<byte>? ConvertSingleChannel(TelteNixConvertSettings settings, IChannel channel)
        {
            List<byte> converted = null;
            if (settings == null)
                return converted;
            // Minimum slice length: the frame interval trimmed to whole ticks. FrameRate 50 with
            // TimeBase 0.3 gives 20 ms, and (int)(66.6…) × 0.3 = 19.8 ms.
            double minTime = 1.0 / settings.FrameRate * 1000.0;
            double dutyMinDuration = (int)(minTime / settings.TimeBase) * settings.TimeBase;
            // A time base longer than the frame interval truncates the minimum to 0, so the
            // minimum falls back to one tick.
            if (dutyMinDuration <= 0)
                dutyMinDuration = settings.TimeBase;
            List<INode> nodesTmp = [];
            foreach (INode node in channel.Nodes)
            {
                // Node times are rounded to the nearest time-base multiple (ties round upward)
                // before slicing, so slice and section edges built from them fall on whole ticks.
                double time = AlignToUnit(node.Time, settings.TimeBase, RoundType.Round);
                GeneralNode newNode = new(time, node.Level, node.Type);
                nodesTmp.Add(newNode);
            }
            List<IMark> marksTmp = [];
            foreach (IMark mark in channel.Marks)
            {
                // Mark offsets get the same rounding so they can later be tested for exact
                // equality with tick-aligned slice and section edges.
                double time = AlignToUnit(mark.Offset, settings.TimeBase, RoundType.Round);
                DefaultMark newMark = new(mark.ID, mark.Number, time);
                marksTmp.Add(newMark);
            }
            if (nodesTmp.Any(nd => nd.Type == NodeType.CubicSpline))
            {
                // When any spline node exists, the aligned copy is replaced by the GUI service's
                // result, which is given dutyMinDuration as its step argument.
                nodesTmp = GUIService.GenerateCublicSplineNodes(nodesTmp, dutyMinDuration);
            }
            // A fresh local list per call, so this method keeps no state on the instance.
            List<ActionDataSlice> actDataSlices = [];
            for (int i = 1; i < nodesTmp.Count; i++)
            {
                INode node1 = nodesTmp[i];
                INode node0 = nodesTmp[i - 1];
                // Nodes sharing a time produce no slice. The level jump shows up in the following
                // slice through its end level.
                if (node1.Time - node0.Time > 0)
                {
                    // A gap held flat at exactly 0 or 100 becomes one slice of any length. It
                    // needs no duty split, and long lengths are encoded later as several count
                    // bytes.
                    if (node1.Level == node0.Level && (node1.Level == 100 || node1.Level == 0))
                    {
                        ActionDataSlice dataSlice = new()
                        {
                            Time = node0.Time,
                            Level = node1.Level,
                            Duration = AlignToUnit(node1.Time - node0.Time, settings.TimeBase, RoundType.Round)
                        };
                        actDataSlices.Add(dataSlice);
                    }
                    else
                    {
                        // Ramps and intermediate levels are cut into dutyMinDuration steps, each
                        // slice taking the curve's level at its end. Nodes (0, 0) and (50, 100)
                        // with a 20 ms minimum and a 1 ms tick give 0–20 at 40, 20–40 at 80 and a
                        // short 40–50 at 100.
                        double time = node0.Time;
                        double endTime = node1.Time;
                        while (time < endTime)
                        {
                            double end = AlignToUnit(time + dutyMinDuration, settings.TimeBase, RoundType.Round);
                            if (end > endTime)
                            {
                                // A gap shorter than one minimum step that is not the last gap
                                // looks ahead for the first later node whose aligned distance from
                                // node0 reaches dutyMinDuration. This keeps the slice from being
                                // shorter than a frame.
                                if (node1.Time - node0.Time < dutyMinDuration && i != nodesTmp.Count - 1)
                                {
                                    for (int j = i + 1; j < nodesTmp.Count; j++)
                                    {
                                        INode nodet = nodesTmp[j];
                                        double timeT = AlignToUnit(nodet.Time - node0.Time, settings.TimeBase, RoundType.Round);
                                        if (timeT >= dutyMinDuration)
                                        {
                                            // A node exactly one minimum step away ends the slice
                                            // there. Otherwise an interpolated node is inserted at
                                            // node0 + dutyMinDuration in front of that node and
                                            // the slice ends at it. Setting i to j makes the outer
                                            // loop resume from the slice's end point, skipping the
                                            // nodes the slice swallowed.
                                            if (timeT == dutyMinDuration)
                                                end = nodet.Time;
                                            else
                                            {
                                                double alignTimeT = AlignToUnit(node0.Time + dutyMinDuration, settings.TimeBase, RoundType.Round);
                                                double levelT = GetNodeLevel(nodesTmp, alignTimeT);
                                                GeneralNode insertNode = new(alignTimeT, levelT);
                                                nodesTmp.Insert(j, insertNode);
                                                end = alignTimeT;
                                            }
                                            i = j;
                                            break;
                                        }
                                    }
                                }
                                else
                                    end = endTime;
                            }
                            ActionDataSlice newSection = new()
                            {
                                Time = time,
                                Duration = AlignToUnit(end - time, settings.TimeBase, RoundType.Round)
                            };
                            // The level is read at the slice end from the working list, which may
                            // now contain the node inserted above.
                            newSection.Level = GetNodeLevel(nodesTmp, end);
                            actDataSlices.Add(newSection);
                            time = end;
                        }
                    }
                }
            }
            if (marksTmp.Count > 0)
            {
                // Each mark joins the first slice whose closed range [Time, aligned end] contains
                // it, so a mark on the edge between two slices goes to the earlier slice. Marks
                // outside every slice are left out.
                foreach (IMark mark in marksTmp)
                {
                    for (int i = 0; i < actDataSlices.Count; i++)
                    {
                        ActionDataSlice dataSlice = actDataSlices[i];
                        double dataSliceEndTime = AlignToUnit(dataSlice.Time + dataSlice.Duration, settings.TimeBase, RoundType.Round);
                        if (dataSlice.Time <= mark.Offset && mark.Offset <= dataSliceEndTime)
                        {
                            dataSlice.Marks.Add(mark);
                            break;
                        }
                    }
                }
            }
            foreach (ActionDataSlice dataSlice in actDataSlices)
            {
                bool isSplitted = true;
                double dutySectionMinDuration = dutyMinDuration;
                // The duty ratio is applied to at least dutyMinDuration. A 20 ms slice at level 40
                // gets an 8 ms on section and a 12 ms off section, while a flat slice longer than
                // the minimum uses its own length.
                if (dataSlice.Duration > dutyMinDuration)
                    dutySectionMinDuration = dataSlice.Duration;
                double firstDutySectionDuration = dutySectionMinDuration * (dataSlice.Level / 100.0);
                firstDutySectionDuration = AlignToUnit(firstDutySectionDuration, settings.TimeBase, RoundType.Round);
                // A non-zero level keeps at least one tick of on time. Level 1 on 20 ms rounds 0.2
                // down to 0 and is raised to one tick.
                if (firstDutySectionDuration <= 0 && dataSlice.Level > 0)
                    firstDutySectionDuration = settings.TimeBase;
                // A slice shorter than the minimum step can ask for more on time than it lasts. A
                // 10 ms tail at level 80 asks for 16 ms, so it becomes on time throughout and no
                // off section follows.
                if (firstDutySectionDuration > dataSlice.Duration)
                {
                    firstDutySectionDuration = AlignToUnit(dataSlice.Duration, settings.TimeBase, RoundType.Round);
                    isSplitted = false;
                }
                // A zero on time, as for level 0, creates no on section.
                if (firstDutySectionDuration > 0)
                {
                    DutySection ds = new ()
                    {
                        Type = DutySectionType.DutyOn,
                        Time = dataSlice.Time,
                        Duration = firstDutySectionDuration,
                        Level = dataSlice.Level
                    };
                    dataSlice.DutySections.Add(ds);
                }
                // Level 100 slices get no off section. Otherwise the off section takes whatever
                // the on section left of the slice and starts right after it.
                if (isSplitted && dataSlice.Level < 100)
                {
                    double secondDutySectionDuration = dataSlice.Duration - firstDutySectionDuration;
                    secondDutySectionDuration = AlignToUnit(secondDutySectionDuration, settings.TimeBase, RoundType.Round);
                    if (secondDutySectionDuration > 0)
                    {
                        DutySection ds = new()
                        {
                            Type = DutySectionType.DutyOff,
                            Time = AlignToUnit(dataSlice.Time + firstDutySectionDuration, settings.TimeBase, RoundType.Round),
                            Duration = secondDutySectionDuration,
                        };
                        dataSlice.DutySections.Add(ds);
                    }
                }
                // Marks are placed within their own slice's sections. On a section edge the mark
                // section is inserted before or after that section. Inside a section the section
                // is cut at the mark and followed by the mark and a new section of the same type
                // for the remainder.
                foreach (IMark mark in dataSlice.Marks)
                {
                    for (int i = 0; i < dataSlice.DutySections.Count; i++)
                    {
                        DutySection section = dataSlice.DutySections[i];
                        double sectionEndTime = AlignToUnit(section.Time + section.Duration, settings.TimeBase, RoundType.Round);
                        if (mark.Offset == section.Time || mark.Offset == sectionEndTime)
                        {
                            DutySection actionMarkSection = new() 
                            { 
                                Type = DutySectionType.ActionMark,
                                Time = mark.Offset,
                                ActionMark = mark 
                            };
                            if (mark.Offset == section.Time)
                                dataSlice.DutySections.Insert(i, actionMarkSection);
                            else
                                dataSlice.DutySections.Insert(i + 1, actionMarkSection);
                            // Breaking right after an insert keeps the index loop from walking the
                            // shifted list and placing the same mark twice.
                            break;
                        }
                        else if (section.Time < mark.Offset && mark.Offset <= sectionEndTime)
                        {
                            section.Duration = AlignToUnit(mark.Offset - section.Time, settings.TimeBase, RoundType.Round);
                            DutySection actionMarkSection = new()
                            {
                                Type = DutySectionType.ActionMark,
                                Time = mark.Offset,
                                ActionMark = mark,
                            };
                            DutySection appendSelection = new()
                            {
                                Type = section.Type,
                                Time = mark.Offset,
                                Level = section.Level,
                                Duration = AlignToUnit(sectionEndTime - mark.Offset, settings.TimeBase, RoundType.Round)
                            };
                            // Both inserts go to i + 1, so the remainder is pushed behind the mark
                            // once the mark is inserted, giving section, mark, remainder.
                            dataSlice.DutySections.Insert(i + 1, appendSelection);
                            dataSlice.DutySections.Insert(i + 1, actionMarkSection);
                            break;
                        }
                        else
                            continue;
                    }
                }
            }
            // Header and end slices are added only now, after every loop that inspects slice times
            // and levels.
            ActionDataSlice endCodeDataSlice = new() { Type = ActionDataSliceType.EndCode };
            actDataSlices.Add(endCodeDataSlice);
            ActionDataSlice infoDataSlice = new() { Type = ActionDataSliceType.Information };
            actDataSlices.Insert(0, infoDataSlice);
            converted = [];
            foreach (ActionDataSlice dataSlice in actDataSlices)
            {
                switch (dataSlice.Type)
                {
                    case ActionDataSliceType.Action:
                        // With Extension on, the extension byte precedes each action slice's
                        // section bytes.
                        if (settings.Extension)
                        {
                            byte extension = GetSingleChannelExtensionByte();
                            converted.Add(extension);
                            dataSlice.ExtensionBytes.Add(extension);
                        }
                        foreach (DutySection section in dataSlice.DutySections)
                        {
                            switch (section.Type)
                            {
                                case DutySectionType.ActionMark:
                                    byte actionMarkByte = GetActionDataSliceActionMarkByte(section.ActionMark.Number);
                                    section.Bytes.Add(actionMarkByte);
                                    converted.Add(actionMarkByte);
                                    break;
                                case DutySectionType.DutyOff:
                                    List<byte>? dutyOffBytes = GetActionDataSliceDutyOffBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                    section.Bytes = dutyOffBytes;
                                    if (dutyOffBytes != null)
                                        converted.AddRange(dutyOffBytes);
                                    if (dutyOffBytes != null)
                                    {
                                        // TimeBaseCount totals the ticks represented by the
                                        // emitted bytes, read from each byte's low six bits. Bytes
                                        // tagged with the _revision bits count as they are, and
                                        // bytes tagged 10 count in units of 63, so 10000010 adds
                                        // 126.
                                        for (int i = 0; i < dutyOffBytes.Count; i++)
                                        {
                                            byte b = dutyOffBytes[i];
                                            // Each byte is turned back into eight binary digits to
                                            // split it into its tag and count.
                                            string str = Convert.ToString(b, 2);
                                            if (str.Length < 8)
                                                str = str.PadLeft(8, '0');
                                            string typeStr = str.Substring(0, 2);
                                            int count = 0;
                                            if (typeStr == _revision)
                                            {
                                                string countStr = str.Substring(2);
                                                count = Convert.ToInt32(countStr, 2);
                                            }
                                            else if (typeStr == "10")
                                            {
                                                string countStr = str.Substring(2);
                                                count = Convert.ToInt32(countStr, 2);
                                                count *= 63;
                                            }
                                            dataSlice.TimeBaseCount += count;
                                        }
                                    }
                                    break;
                                case DutySectionType.DutyOn:
                                    List<byte> dutyOnBytes = GetActionDataSliceDutyOnBytes(section.Level, section.Duration, settings.TimeBase, settings.Period);
                                    section.Bytes = dutyOnBytes;
                                    if (dutyOnBytes != null)
                                        converted.AddRange(dutyOnBytes);
                                    if (dutyOnBytes != null)
                                    {
                                        // For on bytes, tag 01 counts ticks directly and tag 10
                                        // counts units of 63, so the full block 10111111 adds 63 ×
                                        // 63 = 3969.
                                        for (int i = 0; i < dutyOnBytes.Count; i++)
                                        {
                                            byte b = dutyOnBytes[i];
                                            string str = Convert.ToString(b, 2);
                                            if (str.Length < 8)
                                                str = str.PadLeft(8, '0');
                                            string typeStr = str.Substring(0, 2);
                                            int count = 0;
                                            if (typeStr == "01")
                                            {
                                                string countStr = str.Substring(2);
                                                count = Convert.ToInt32(countStr, 2);
                                            }
                                            else if (typeStr == "10")
                                            {
                                                string countStr = str.Substring(2);
                                                count = Convert.ToInt32(countStr, 2);
                                                count *= 63;
                                            }
                                            dataSlice.TimeBaseCount += count;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case ActionDataSliceType.EndCode:
                        string endCodeStr = "11001";
                        // An empty node list is treated like a final level below 100, giving 0 in
                        // the level bit.
                        INode? finalNode = channel.Nodes.Count > 0 ? channel.Nodes[channel.Nodes.Count - 1] : null;
                        if (finalNode != null && finalNode.Level == 100)
                            endCodeStr += "1";
                        else
                            endCodeStr += "0";
                        endCodeStr += _revision;
                        byte endCode = Convert.ToByte(endCodeStr, 2);
                        dataSlice.EndCodeBytes.Add(endCode);
                        converted.Add(endCode);
                        break;
                    case ActionDataSliceType.Information:
                        string infoTypeStr = _revision;
                        string majorVersionStr = Convert.ToString(_formatVersion.Major, 2);
                        if (majorVersionStr.Length < 6)
                        {
                            while (majorVersionStr.Length < 6)
                            {
                                majorVersionStr = "0" + majorVersionStr;
                            }
                        }
                        else if (majorVersionStr.Length > 6)
                            majorVersionStr = "111111";
                        string infoStr = infoTypeStr + majorVersionStr;
                        byte information = Convert.ToByte(infoStr, 2);
                        dataSlice.InformationBytes.Add(information);
                        converted.Add(information);
                        break;
                }
            }
            // The listing receives the local slice list, including the header and end slices.
            if (settings.OutputListFile && settings.ListFileDirectory != string.Empty)
            {
                string listFileName = channel.Name + ".lst";
                string listFilePath = Path.Combine(settings.ListFileDirectory, listFileName);
                OutputSingleChannelDetailList(listFilePath, settings, actDataSlices);
            }
            return converted;
        }

        /// <summary>
        /// Number of whole ticks of timeBase in duration, rounded up when a partial tick remains.
        /// The arithmetic is done in decimal.
        /// </summary>
        private static int TicksRoundedUp(double duration, double timeBase)
        {
            // Working in decimal avoids binary remainders. For 0.3 ms on a 0.1 ms base the decimal
            // quotient is exactly 3 with no remainder, whereas the double remainder 0.3 % 0.1 is
            // just under 0.1 and would add a fourth tick.
            int count = (int)((decimal)duration / (decimal)timeBase);
            if ((decimal)duration % (decimal)timeBase != 0)
                count += 1;
            return count;
        }

        /// <summary>
        /// Encodes a duty-on length as count bytes whose top two bits are a tag and whose low six
        /// bits hold up to 63. Tag 01 counts ticks and tag 10 counts blocks of 63 ticks. A zero
        /// duration gives an empty list, and the level only matters for choosing period packing.
        /// </summary>
        private List<byte> GetActionDataSliceDutyOnBytes(double level, double duration, double timeBase, bool period)
        {
            List<byte> bytes = [];
            // Largest count one byte can hold: 2^6 − 1 = 63.
            int countMaxInOneByte = (int)(Math.Pow(2, 6) - 1);
            double periodMinDuration = timeBase * countMaxInOneByte;
            // Period packing applies only to fully-on lengths strictly longer than 63 ticks.
            // Exactly 63 ticks take the plain branch and become a single 01111111.
            if (period && level == 100 && duration > periodMinDuration)
            {
                // For an exact multiple of 63 ticks, the first block is written as a full tick
                // byte and the remaining blocks as 10-tagged counts. 126 ticks give 01111111, then
                // 10000001, that is 63 + 1 × 63.
                if (duration % periodMinDuration == 0)
                {
                    int periodTimeBaseCount = (int)(duration / periodMinDuration);
                    string str = "01111111";
                    byte b = Convert.ToByte(str, 2);
                    bytes.Add(b);
                    // The leading full byte already covers one block, so one block is taken off
                    // before counting the rest.
                    periodTimeBaseCount -= 1;
                    int maxPeriodRatio = (int)Math.Pow(2, 6) - 1;
                    // Block counts above 63 are split. The part below 63 comes first as one
                    // 10-tagged byte, then one 10111111 follows for each full 63 blocks.
                    int periodRatio = periodTimeBaseCount / maxPeriodRatio;
                    int periodRemainCount = periodTimeBaseCount - maxPeriodRatio * periodRatio;
                    if (periodRemainCount > 0)
                    {
                        string periodStr = Convert.ToString(periodRemainCount, 2);
                        if (periodStr.Length < 6)
                        {
                            while (periodStr.Length < 6)
                            {
                                periodStr = "0" + periodStr;
                            }
                        }
                        else if (periodStr.Length > 6)
                            periodStr = "111111";
                        periodStr = "10" + periodStr;
                        byte periodByte = Convert.ToByte(periodStr, 2);
                        bytes.Add(periodByte);
                    }
                    for (int i = 0; i < periodRatio; i++)
                    {
                        string fullBlockStr = "10111111";
                        byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                        bytes.Add(fullBlockByte);
                    }
                }
                else
                {
                    // For a length that is not a whole number of blocks, the leftover is written
                    // first in ticks (rounded up), then the blocks. 130 ticks give 01000100 (4)
                    // and 10000010 (2 × 63).
                    int periodDurationCount = (int)(duration / periodMinDuration);
                    double remainDuration = duration - periodDurationCount * periodMinDuration;
                    int remainCount = TicksRoundedUp(remainDuration, timeBase);
                    // A leftover that rounds to zero ticks writes no byte.
                    if (remainCount > 0)
                    {
                        string str = Convert.ToString(remainCount, 2);
                        if (str.Length < 6)
                        {
                            while (str.Length < 6)
                            {
                                str = "0" + str;
                            }
                        }
                        else if (str.Length > 6)
                            str = "111111";
                        str = "01" + str;
                        byte b = Convert.ToByte(str, 2);
                        bytes.Add(b);
                    }
                    int maxPeriodRatio = (int)Math.Pow(2, 6) - 1;
                    int periodRatio = periodDurationCount / maxPeriodRatio;
                    int periodRemainCount = periodDurationCount - maxPeriodRatio * periodRatio;
                    if (periodRemainCount > 0)
                    {
                        string periodStr = Convert.ToString(periodRemainCount, 2);
                        if (periodStr.Length < 6)
                        {
                            while (periodStr.Length < 6)
                            {
                                periodStr = "0" + periodStr;
                            }
                        }
                        else if (periodStr.Length > 6)
                            periodStr = "111111";
                        periodStr = "10" + periodStr;
                        byte periodByte = Convert.ToByte(periodStr, 2);
                        bytes.Add(periodByte);
                    }
                    for (int i = 0; i < periodRatio; i++)
                    {
                        string fullBlockStr = "10111111";
                        byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                        bytes.Add(fullBlockByte);
                    }
                }
            }
            else
            {
                // Plain branch: the tick remainder comes first, then one 01111111 per full 63
                // ticks. With a 1 ms base, 130 ms gives 01000100 followed by two 01111111 bytes, 4
                // + 63 + 63 = 130.
                double countRatio = duration / (timeBase * countMaxInOneByte);
                int countRatioVal = (int)countRatio;
                double countRemainDuration = duration - timeBase * countMaxInOneByte * countRatioVal;
                // Rounding the remainder up pads a length that is not a whole number of ticks to
                // the next tick.
                int countRemainVal = TicksRoundedUp(countRemainDuration, timeBase);
                if (countRemainVal > 0)
                {
                    string str = Convert.ToString(countRemainVal, 2);
                    if (str.Length < 6)
                    {
                        while (str.Length < 6)
                        {
                            str = "0" + str;
                        }
                    }
                    else if (str.Length > 6)
                        str = "111111";
                    str = "01" + str;
                    byte b = Convert.ToByte(str, 2);
                    bytes.Add(b);
                }
                for (int i = 0; i < countRatioVal; i++)
                {
                    string fullBlockStr = "01111111";
                    byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                    bytes.Add(fullBlockByte);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Off-time counterpart of the on encoder. Plain counts carry the _revision bits as their
        /// tag, full tick bytes are 00111111, and period packing needs level 0 instead of 100. The
        /// 10-tagged block bytes and the 63-tick limits are the same as for on time.
        /// </summary>
        private List<byte> GetActionDataSliceDutyOffBytes(double level, double duration, double timeBase, bool period)
        {
            List<byte> bytes = [];
            int countMaxInOneByte = (int)(Math.Pow(2, 6) - 1);
            double periodMinDuration = timeBase * countMaxInOneByte;
            // For level 0 and more than 63 ticks, an exact multiple starts with one 00111111 and
            // anything else starts with the rounded-up tick remainder. Both continue with
            // 10-tagged block counts as in the on encoder.
            if (period && level == 0 && duration > periodMinDuration)
            {
                if (duration % periodMinDuration == 0)
                {
                    int dutyOffTimeBaseCount = (int)(duration / periodMinDuration);
                    string str = "00111111";
                    byte b = Convert.ToByte(str, 2);
                    bytes.Add(b);
                    // The leading full byte stands for one block, so it is subtracted before the
                    // remaining blocks are counted.
                    dutyOffTimeBaseCount -= 1;
                    int maxDuratioRatio = (int)Math.Pow(2, 6) - 1;
                    int durationRatio = dutyOffTimeBaseCount / maxDuratioRatio;
                    int durationRemainCount = dutyOffTimeBaseCount - maxDuratioRatio * durationRatio;
                    if (durationRemainCount > 0)
                    {
                        string durationStr = Convert.ToString(durationRemainCount, 2);
                        if (durationStr.Length < 6)
                        {
                            while (durationStr.Length < 6)
                            {
                                durationStr = "0" + durationStr;
                            }
                        }
                        else if (durationStr.Length > 6)
                            durationStr = "111111";
                        durationStr = "10" + durationStr;
                        byte durationByte = Convert.ToByte(durationStr, 2);
                        bytes.Add(durationByte);
                    }
                    for (int i = 0; i < durationRatio; i++)
                    {
                        string fullBlockStr = "10111111";
                        byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                        bytes.Add(fullBlockByte);
                    }
                }
                else
                {
                    int dutyOffDurationCount = (int)(duration / periodMinDuration);
                    double remainDuration = duration - dutyOffDurationCount * periodMinDuration;
                    int remainCount = TicksRoundedUp(remainDuration, timeBase);
                    if (remainCount > 0)
                    {
                        string str = Convert.ToString(remainCount, 2);
                        if (str.Length < 6)
                        {
                            while (str.Length < 6)
                            {
                                str = "0" + str;
                            }
                        }
                        else if (str.Length > 6)
                            str = "111111";
                        str = _revision + str;
                        byte b = Convert.ToByte(str, 2);
                        bytes.Add(b);
                    }
                    int maxDutyOffcountRatio = (int)Math.Pow(2, 6) - 1;
                    int durationRatio = dutyOffDurationCount / maxDutyOffcountRatio;
                    int durationRemainCount = dutyOffDurationCount - maxDutyOffcountRatio * durationRatio;
                    if (durationRemainCount > 0)
                    {
                        string durationStr = Convert.ToString(durationRemainCount, 2);
                        if (durationStr.Length < 6)
                        {
                            while (durationStr.Length < 6)
                            {
                                durationStr = "0" + durationStr;
                            }
                        }
                        else if (durationStr.Length > 6)
                            durationStr = "111111";
                        durationStr = "10" + durationStr;
                        byte durationByte = Convert.ToByte(durationStr, 2);
                        bytes.Add(durationByte);
                    }
                    for (int i = 0; i < durationRatio; i++)
                    {
                        string fullBlockStr = "10111111";
                        byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                        bytes.Add(fullBlockByte);
                    }
                }
            }
            else
            {
                double countRatio = duration / (timeBase * countMaxInOneByte);
                int countRatioVal = (int)countRatio;
                double countRemainDuration = duration - timeBase * countMaxInOneByte * countRatioVal;
                // The remainder is rounded up to whole ticks and written before the full 00111111
                // bytes. 70 ticks give a remainder byte for 7 and one full byte.
                int countRemainVal = TicksRoundedUp(countRemainDuration, timeBase);
                if (countRemainVal > 0)
                {
                    string str = Convert.ToString(countRemainVal, 2);
                    if (str.Length < 6)
                    {
                        while (str.Length < 6)
                        {
                            str = "0" + str;
                        }
                    }
                    else if (str.Length > 6)
                        str = "111111";
                    str = _revision + str;
                    byte b = Convert.ToByte(str, 2);
                    bytes.Add(b);
                }
                for (int i = 0; i < countRatioVal; i++)
                {
                    string fullBlockStr = "00111111";
                    byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                    bytes.Add(fullBlockByte);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Fixed byte that precedes each single-channel action slice and is placed in front of the
        /// multi-channel end sequence when Extension is on.
        /// </summary>
        private byte GetSingleChannelExtensionByte()
        {
            string str = "11000001";
            return Convert.ToByte(str, 2);
        }
        /// <summary>
        /// Mark byte: "111" followed by the number as five binary digits, with numbers above 31
        /// capped at 31.
        /// </summary>
        private byte GetActionDataSliceActionMarkByte(int number)
        {
            if (number >= _actionMarkMaxNumber)
                number = (int)_actionMarkMaxNumber - 1;
            string str = Convert.ToString(number, 2);
            // Left-padding to the field width keeps the 111 prefix in the top three bits. Number 5
            // becomes 111 00101.
            str = str.PadLeft(_actionMarkNumberBits, '0');
            str = "111" + str;
            return Convert.ToByte(str, 2);
        }


        /// <summary>
        /// Writes the single-channel listing: a header block with the settings, then for each slice
        /// a title line and DW lines holding its bytes, separated by ';'-prefixed rule lines.
        /// </summary>
        private void OutputSingleChannelDetailList(string filePath, TelteNixConvertSettings settings, List<ActionDataSlice> slices)
        {
            // An existing file is deleted first because File.OpenWrite does not truncate, so a
            // shorter listing would otherwise keep the tail of the previous file.
            bool isExisted = File.Exists(filePath);
            if (isExisted)
                File.Delete(filePath);
            // Rule lines are ';' followed by 112 '=' (between blocks) or 112 '-' (inside a block),
            // so every text line other than DW lines starts with ';'.
            string line = ";";
            int equalsRuleLength = 112;
            for (int i = 0; i < equalsRuleLength; i++)
            {
                line += "=";
            }
            string dashLine = ";";
            int dashRuleLength = 112;
            for (int i = 0; i < dashRuleLength; i++)
            {
                dashLine += "-";
            }
            using StreamWriter writer = new(File.OpenWrite(filePath));
            writer.WriteLine(line);
            writer.WriteLine(";  " + _fullVersion);
            writer.WriteLine(dashLine);
            // Time base is printed with three decimals, and the frame rate with its default
            // formatting.
            writer.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
            writer.WriteLine($";  Frame Rate = {settings.FrameRate} Hz");
            writer.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");
            writer.WriteLine(settings.Extension ? ";  Extension = On" : ";  Extension = Off");
            int total = 0;
            foreach (ActionDataSlice slice in slices)
            {
                total += slice.TimeBaseCount;
                total += slice.PeriodCount * 255;
            }
            writer.WriteLine(line);

            foreach (ActionDataSlice slice in slices)
            {
                switch (slice.Type)
                {
                    case ActionDataSliceType.Action:
                        // Slice level is shown rounded to hundredths by AlignToUnit.
                        double adjustVal = AlignToUnit(slice.Level, 0.01, RoundType.Round);
                        writer.WriteLine($";  Level = {adjustVal} %, Time = {slice.Time} ms, Length = {slice.Duration} ms");
                        writer.WriteLine(dashLine);
                        foreach (DutySection section in slice.DutySections)
                        {
                            switch (section.Type)
                            {
                                case DutySectionType.ActionMark:
                                    writer.WriteLine($";  Action Mark, Number = {section.ActionMark.Number}, Time = {section.Time} ms");
                                    writer.WriteLine(dashLine);
                                    string value = "";
                                    // Bytes are printed last to first as one hex number, the first
                                    // without padding and the rest with two digits. A single mark
                                    // byte 0xE5 prints as DW 0xE5.
                                    for (int i = section.Bytes.Count - 1; i >= 0; i--)
                                    {
                                        if (i == section.Bytes.Count - 1)
                                            value += section.Bytes[i].ToString("X");
                                        else
                                            value += section.Bytes[i].ToString("X2");
                                    }
                                    writer.WriteLine("DW 0x" + value);
                                    // No dash rule follows a slice's last section, because the
                                    // slice closes with the '=' rule.
                                    if (slice.DutySections.IndexOf(section) != slice.DutySections.Count - 1)
                                        writer.WriteLine(dashLine);
                                    break;
                                case DutySectionType.DutyOff:
                                case DutySectionType.DutyOn:
                                    // Sections whose encoding produced no bytes get no text at
                                    // all.
                                    if (section.Bytes != null && section.Bytes.Count > 0)
                                    {
                                        double time = section.Time;
                                        double durationT = section.Duration;
                                        if (section.Type == DutySectionType.DutyOn)
                                            writer.WriteLine($";  Duty On, Time = {time} ms, Length = {durationT} ms");
                                        else
                                            writer.WriteLine($";  Duty Off, Time = {time} ms, Length = {durationT} ms");
                                        writer.WriteLine(dashLine);
                                        writer.Write("DW ");
                                        for (int i = 0; i < section.Bytes.Count; i++)
                                        {
                                            // Each count byte is printed as one hex digit for its
                                            // two-bit tag followed by two hex digits for its
                                            // six-bit count, so 01000100 appears as 0x104.
                                            string str = Convert.ToString(section.Bytes[i], 2);
                                            if (str.Length < 8)
                                            {
                                                while (str.Length < 8)
                                                {
                                                    str = "0" + str;
                                                }
                                            }
                                            string typeHex = Convert.ToInt32(str.Substring(0, 2), 2).ToString("X");
                                            string countHex = Convert.ToInt32(str.Substring(2), 2).ToString("X2");
                                            writer.Write("0x" + typeHex + countHex);
                                            if ((i / 2 + 1) % 16 == 0)
                                            {
                                                writer.Write("\r\n");
                                                if (i + 2 < section.Bytes.Count)
                                                    writer.Write("DW ");
                                            }
                                            else
                                            {
                                                if (i == section.Bytes.Count - 1)
                                                    writer.Write("\r\n");
                                                else
                                                    writer.Write(", ");
                                            }
                                        }
                                        if (slice.DutySections.IndexOf(section) != slice.DutySections.Count - 1)
                                            writer.WriteLine(dashLine);
                                    }
                                    break;
                            }
                        }
                        writer.WriteLine(line);
                        break;
                    case ActionDataSliceType.EndCode:
                        // The end byte is printed under its own title, in the same reversed-hex
                        // style as mark bytes.
                        writer.WriteLine(";  End Code");
                        writer.WriteLine(dashLine);
                        string value1 = "";
                        for (int i = slice.EndCodeBytes.Count - 1; i >= 0; i--)
                        {
                            if (i == slice.EndCodeBytes.Count - 1)
                                value1 += slice.EndCodeBytes[i].ToString("X");
                            else
                                value1 += slice.EndCodeBytes[i].ToString("X2");
                        }
                        writer.WriteLine("DW 0x" + value1);
                        writer.WriteLine(line);
                        break;
                    case ActionDataSliceType.Information:
                        // The header byte is printed under a file-type title in the same
                        // reversed-hex style.
                        writer.WriteLine(";  File Type And Version");
                        writer.WriteLine(dashLine);
                        string value2 = "";
                        for (int i = slice.InformationBytes.Count - 1; i >= 0; i--)
                        {
                            if (i == slice.InformationBytes.Count - 1)
                                value2 += slice.InformationBytes[i].ToString("X");
                            else
                                value2 += slice.InformationBytes[i].ToString("X2");
                        }
                        writer.WriteLine("DW 0x" + value2);
                        writer.WriteLine(line);
                        break;
                }
            }
            writer.Flush();
            writer.Close();
        }


        /// <summary>
        /// Formats with the default ToString and switches to three fixed decimals only when more
        /// than three digits follow the point. 1.23456 gives 1.235, and 1.5 stays 1.5.
        /// </summary>
        private string GetAdjustValue(double value)
        {
            string con = value.ToString();
            int pos = con.LastIndexOf(".");
            if (pos != -1)
            {
                int num = con.Length - (pos + 1);
                if (num > 3)
                    con = value.ToString("F3");
            }
            return con;
        }
        /// <summary>
        /// Rounds to the nearest multiple of TimeBase, with ties going up. 7 on base 3 gives 6, and
        /// 7.5 gives 9. The quotient is truncated through int.
        /// </summary>
        private double AlignToTimeBase(double Value, double TimeBase)
        {
            double lowerMultiple = (int)(Value / TimeBase) * TimeBase;
            double upperMultiple = lowerMultiple + TimeBase;
            double alignVal;
            if (Value - lowerMultiple < upperMultiple - Value)
                alignVal = lowerMultiple;
            else
                alignVal = upperMultiple;
            return alignVal;
        }

        /// <summary>
        /// Returns a channel's level at a given time. The result is 0 for a null channel, fewer
        /// than two nodes, a time before the first node, or a time after the last node. Otherwise
        /// it comes from the first node at or after the time, interpolated from the node before it
        /// when that node lies later.
        /// </summary>
        private double GetNodeLevel(IChannel channel, double time, bool front = true)
        {
            double lv = 0;
            if (channel?.Nodes == null || channel.Nodes.Count < 2)
                return lv;
            for (int i = 0; i < channel.Nodes.Count; i++)
            {
                INode node = channel.Nodes[i];
                if (node.Time >= time)
                {
                    if (node.Time == time)
                    {
                        // With front set, a node exactly at the requested time gives its own
                        // level, which is the first of several nodes sharing that time.
                        if (front)
                            lv = node.Level;
                        else
                        {
                            for (int j = i + 1; j < channel.Nodes.Count; j++)
                            {
                                INode temp = channel.Nodes[j];
                                if (temp.Time == node.Time)
                                    lv = temp.Level;
                                else
                                {
                                    lv = node.Level;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A time before the first node leaves the level at 0.
                        if (i == 0)
                            break;
                        INode prev = channel.Nodes[i - 1];
                        if (prev.Type == NodeType.General && node.Type == NodeType.General)
                        {
                            // Between two General nodes the level is linear. Prev (10 ms, 20) and
                            // node (20 ms, 60) give 20 + 40 × 5 / 10 = 40 at 15 ms.
                            lv = prev.Level + (node.Level - prev.Level) * (time - prev.Time) / (node.Time - prev.Time);
                        }
                        else
                        {
                            // If either neighbour is not General, the range widens back to the
                            // nearest earlier General node and forward to the nearest General node
                            // at or after i. The level is then read from a PathCurve through those
                            // points.
                            int firstStart = i - 1;
                            int endEnd = i;
                            if (prev.Type != NodeType.General)
                            {
                                for (int k = i - 1; k >= 0; k--)
                                {
                                    INode temp = channel.Nodes[k];
                                    if (temp.Type == NodeType.General)
                                    {
                                        firstStart = k;
                                        break;
                                    }
                                }
                            }
                            if (node.Type != NodeType.General)
                            {
                                for (int k = i; k < channel.Nodes.Count; k++)
                                {
                                    INode temp = channel.Nodes[k];
                                    if (temp.Type == NodeType.General)
                                    {
                                        endEnd = k;
                                        break;
                                    }
                                }
                            }
                            List<INode> curveNodes = [];
                            for (int n = firstStart; n <= endEnd; n++)
                            {
                                INode tmp = channel.Nodes[n];
                                curveNodes.Add(tmp);
                            }
                            List<IDot> dots = curveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
                            PathCurve curve = new(dots);
                            lv = curve.GetOrdinate(time);
                        }
                        // Curve readings are clamped to the 0–100 level range.
                        if (lv > 100)
                            lv = 100;
                        else if (lv < 0)
                            lv = 0;
                    }
                    break;
                }
                else
                    continue;
            }
            return lv;
        }

        /// <summary>
        /// Same lookup on a bare node list, used on ConvertSingleChannel's working copy. It has no
        /// guard for short lists, and it reads the node before the first match, so requested times
        /// must not lie before the first node.
        /// </summary>
        private double GetNodeLevel(List<INode> nodes, double time, bool front = true)
        {
            double lv = 0;
            for (int i = 0; i < nodes.Count; i++)
            {
                INode node = nodes[i];
                if (node.Time >= time)
                {
                    if (node.Time == time)
                    {
                        if (front)
                            lv = node.Level;
                        else
                        {
                            for (int j = i + 1; j < nodes.Count; j++)
                            {
                                INode temp = nodes[j];
                                if (temp.Time == node.Time)
                                    lv = temp.Level;
                                else
                                {
                                    lv = node.Level;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        INode prev = nodes[i - 1];
                        if (prev.Type == NodeType.General && node.Type == NodeType.General)
                        {
                            lv = prev.Level + (node.Level - prev.Level) * (time - prev.Time) / (node.Time - prev.Time);
                        }
                        else
                        {
                            int firstStart = i - 1;
                            int endEnd = i;
                            if (prev.Type != NodeType.General)
                            {
                                for (int k = i - 1; k >= 0; k--)
                                {
                                    INode temp = nodes[k];
                                    if (temp.Type == NodeType.General)
                                    {
                                        firstStart = k;
                                        break;
                                    }
                                }
                            }
                            if (node.Type != NodeType.General)
                            {
                                for (int k = i; k < nodes.Count; k++)
                                {
                                    INode temp = nodes[k];
                                    if (temp.Type == NodeType.General)
                                    {
                                        endEnd = k;
                                        break;
                                    }
                                }
                            }
                            List<INode> curveNodes = [];
                            for (int n = firstStart; n <= endEnd; n++)
                            {
                                INode tmp = nodes[n];
                                curveNodes.Add(tmp);
                            }
                            List<IDot> dots = curveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
                            PathCurve curve = new (dots);
                            lv = curve.GetOrdinate(time);
                        }
                        if (lv > 100)
                            lv = 100;
                        else if (lv < 0)
                            lv = 0;
                    }
                    break;
                }
                else
                    continue;
            }
            return lv;
        }

        /// <summary>
        /// Ascending comparison of level pairs by value, shaped for List.Sort. Equal levels compare
        /// as 0.
        /// </summary>
        private static int CompareActionLevel(KeyValuePair<string, double> lv1, KeyValuePair<string, double> lv2)
        {
            if (lv1.Value < lv2.Value)
                return -1;
            else if (lv1.Value > lv2.Value)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Ascending comparison of marks by offset, shaped for List.Sort.
        /// </summary>
        private static int ComapareActionMarkTime(IMark mark1, IMark mark2)
        {
            if (mark1.Offset < mark2.Offset)
                return -1;
            else if (mark1.Offset > mark2.Offset)
                return 1;
            else
                return 0;
        }


        /// <summary>
        /// Multi-channel conversion that splits the timeline at every distinct node time of every
        /// channel and slices each section at the frame interval. Each slice becomes stepped on
        /// sections that end at the point of the slice set by each channel's level. Returns null
        /// for null settings or an empty or null port list.
        /// </summary>
        private List<byte> ConvertMultiChannel_Old(TelteNixConvertSettings settings, List<TelteNixPort> ports)
        {
            if (settings == null)
                return null;
            if (ports == null || ports.Count <= 0)
                return null;
            // The ports byte holds one set bit per port, filled from the low end: two ports give
            // 0011, padded to 00000011. With more than _maxPortCount ports it becomes 1111 and the
            // caller's list is shortened to that count.
            string portsStr = ports.Aggregate("", (current, port) => current + "1");
            if (portsStr.Length < _maxPortCount)
            {
                while (portsStr.Length < _maxPortCount)
                {
                    portsStr = "0" + portsStr;
                }
            }
            else if (portsStr.Length > _maxPortCount)
            {
                portsStr = "";
                while (portsStr.Length < _maxPortCount)
                {
                    portsStr = "1" + portsStr;
                }
                ports.RemoveRange(_maxPortCount, ports.Count - _maxPortCount);
            }
            // The high four bits of the ports byte are always 0.
            portsStr = "0000" + portsStr;
            byte portsByte = Convert.ToByte(portsStr, 2);
            List<IChannel> channels = [];
            int emptyUnusedCount = 1;
            foreach (TelteNixPort port in ports)
            {
                foreach (TelteNixPin pin in port.Pins)
                {
                    if (pin.Channel != null)
                    {
                        // Each pin's channel is copied node by node and mark by mark, so the steps
                        // below work only on the copies.
                        DefaultChannel channel = new() { Name = pin.Channel.Name, Label = pin.Channel.Label };
                        foreach (IMark mark in pin.Channel.Marks)
                        {
                            DefaultMark markTemp = new() { Number = mark.Number, Offset = mark.Offset, ID = mark.ID };
                            channel.Marks.Add(markTemp);
                        }
                        foreach (INode node in pin.Channel.Nodes)
                        {
                            GeneralNode nodeTemp = new(node.Time, node.Level, node.Type);
                            channel.Nodes.Add(nodeTemp);
                        }
                        // Channel names key every level and pin-state dictionary below, so a
                        // clashing name gets _2 appended until it is unique. A second A becomes
                        // A_2, and a third becomes A_2_2.
                        foreach (IChannel ch in channels)
                        {
                            if (ch.Name == channel.Name)
                            {
                                channel.Name = channel.Name + "_2";
                                break;
                            }
                        }
                        bool isConflict = false;
                        foreach (IChannel ch in channels)
                        {
                            if (ch.Name == channel.Name)
                            {
                                isConflict = true;
                                break;
                            }
                        }
                        if (isConflict)
                        {
                            while (isConflict)
                            {
                                isConflict = false;
                                foreach (IChannel ch in channels)
                                {
                                    if (ch.Name == channel.Name)
                                    {
                                        isConflict = true;
                                        channel.Name = channel.Name + "_2";
                                        break;
                                    }
                                }
                            }
                        }
                        channels.Add(channel);
                    }
                    else
                    {
                        // Pins without a channel still take a bit position, named Empty_1, Empty_2
                        // and so on, and have no nodes until the padding step.
                        DefaultChannel channel = new() { Name = "Empty_" + emptyUnusedCount.ToString() };
                        channels.Add(channel);
                        emptyUnusedCount += 1;
                    }
                }
            }
            // Longest span from first to last node over channels with at least two nodes.
            double longestDuration = 0;
            foreach (IChannel ch in channels)
            {
                if (ch.Nodes.Count < 2)
                    continue;
                INode firstNode = ch.Nodes[0];
                INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
                double duration = lastNode.Time - firstNode.Time;
                if (duration > longestDuration)
                    longestDuration = duration;
            }
            // Padding: channels with fewer than two nodes become flat 0 from 0 to the longest
            // span, and shorter channels get a final node repeating their last level. After this
            // every channel can be read up to the same end.
            foreach (IChannel ch in channels)
            {
                if (ch.Nodes == null || ch.Nodes.Count < 2)
                {
                    ch.Nodes = [];
                    GeneralNode startNode = new(0, 0);
                    GeneralNode finalNode = new(longestDuration, 0);
                    ch.Nodes.Add(startNode);
                    ch.Nodes.Add(finalNode);
                }
                else
                {
                    INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
                    if (lastNode.Time < longestDuration)
                    {
                        GeneralNode appendNode = new(longestDuration, lastNode.Level);
                        ch.Nodes.Add(appendNode);
                    }
                }
            }
            // Every distinct node time across all channels becomes a section boundary once sorted.
            List<double> nodesTime = [];
            foreach (IChannel ch in channels)
            {
                foreach (INode node in ch.Nodes)
                {
                    if (nodesTime.Count == 0)
                        nodesTime.Add(node.Time);
                    else
                    {
                        if (!nodesTime.Contains(node.Time))
                            nodesTime.Add(node.Time);
                    }
                }
            }
            if (nodesTime.Count > 0)
                nodesTime.Sort();
            List<MultiActionLevelChangeSection> multiActionLCSections = [];
            for (int i = 0; i < nodesTime.Count - 1; i++)
            {
                double startTime = nodesTime[i];
                double endTime = nodesTime[i + 1];
                MultiActionLevelChangeSection section = new() { StartTime = startTime, EndTime = endTime };
                // A section is horizontal only if no channel changes level across it. The first
                // section reads its start level with the default lookup.
                foreach (IChannel ch in channels)
                {
                    double startLv = 0;
                    if (multiActionLCSections.Count <= 0)
                        startLv = GetNodeLevel(ch, startTime);
                    else
                        startLv = GetNodeLevel(ch, startTime, false);
                    double endLv = GetNodeLevel(ch, endTime);
                    section.StartLevels.Add(ch.Name, startLv);
                    section.EndLevels.Add(ch.Name, endLv);
                    if (startLv != endLv)
                        section.IsHorizontal = false;
                }
                multiActionLCSections.Add(section);
            }
            // Neighbouring horizontal sections with matching levels are merged. Stepping i back
            // re-tests the grown section against its new neighbour, so a long flat run collapses
            // into one section.
            for (int i = 0; i < multiActionLCSections.Count - 1; i++)
            {
                MultiActionLevelChangeSection currentSec = multiActionLCSections[i];
                MultiActionLevelChangeSection nextSec = multiActionLCSections[i + 1];
                if (currentSec.IsHorizontal && nextSec.IsHorizontal)
                {
                    bool isEqual = true;
                    foreach (KeyValuePair<string, double> startLevel in currentSec.StartLevels)
                    {
                        if (startLevel.Value != nextSec.EndLevels[startLevel.Key])
                        {
                            isEqual = false;
                            break;
                        }
                    }
                    if (isEqual)
                    {
                        currentSec.EndTime = nextSec.EndTime;
                        multiActionLCSections.RemoveAt(i + 1);
                        i -= 1;
                    }
                }
            }
            // All channels' marks go into one list. A later mark at the same offset replaces the
            // earlier one, so one mark survives per offset.
            List<IMark> totalActionMarks = [];
            foreach (IChannel ch in channels)
            {
                foreach (IMark mark in ch.Marks)
                {
                    foreach (IMark tMark in totalActionMarks)
                    {
                        if (tMark.Offset == mark.Offset)
                        {
                            int index = totalActionMarks.IndexOf(tMark);
                            totalActionMarks.RemoveAt(index);
                            break;
                        }
                    }
                    totalActionMarks.Add(mark);
                }
            }
            double interval = 1.0 / settings.FrameRate * 1000.0;
            List<MultiActionDataSlice> multiActDataSlices = [];
            foreach (MultiActionLevelChangeSection levelChangeSection in multiActionLCSections)
            {
                double secStartTime = levelChangeSection.StartTime;
                double secEndTime = levelChangeSection.EndTime;
                double time = levelChangeSection.StartTime;
                // Each section is cut into frame-interval slices plus one shorter remainder. With
                // a 20 ms interval, 0–50 gives 0–20, 20–40 and 40–50.
                while (time + interval <= secEndTime)
                {
                    MultiActionDataSlice slice = new() { Time = time, Duration = interval };
                    foreach (IChannel ch in channels)
                    {
                        double startLevel = GetNodeLevel(ch, time);
                        double endLevel = GetNodeLevel(ch, time + interval);
                        slice.StartLevels.Add(ch.Name, startLevel);
                        slice.EndLevels.Add(ch.Name, endLevel);
                    }
                    multiActDataSlices.Add(slice);
                    time += interval;
                }
                if (time < secEndTime)
                {
                    MultiActionDataSlice slice = new() { Time = time, Duration = secEndTime - time };
                    foreach (IChannel ch in channels)
                    {
                        double startLevel = GetNodeLevel(ch, time);
                        double endLevel = GetNodeLevel(ch, secEndTime);
                        slice.StartLevels.Add(ch.Name, startLevel);
                        slice.EndLevels.Add(ch.Name, endLevel);
                    }
                    multiActDataSlices.Add(slice);
                }
            }
            foreach (IMark mark in totalActionMarks)
            {
                foreach (MultiActionDataSlice slice in multiActDataSlices)
                {
                    double endTime = slice.Time + slice.Duration;
                    // Each mark joins the first slice whose closed range contains it.
                    if (slice.Time <= mark.Offset && mark.Offset <= endTime)
                    {
                        slice.ActionMarks.Add(mark);
                        break;
                    }
                }
            }
            foreach (MultiActionDataSlice slice in multiActDataSlices)
            {
                // Pin state starts as 1 for every channel whose end level is not 0.
                Dictionary<string, string> pinsState = [];
                foreach (KeyValuePair<string, double> pair in slice.EndLevels)
                {
                    string state = "1";
                    if (pair.Value == 0)
                        state = "0";
                    pinsState.Add(pair.Key, state);
                }
                List<KeyValuePair<string, double>> endLevelsTmp =
                [
                    .. slice.EndLevels
                ];
                // Levels are sorted ascending with zeros removed, so each step switches off the
                // lowest channel still on.
                endLevelsTmp.Sort((firstPair, nextPair) =>
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });
                endLevelsTmp.RemoveAll(EndLevelWithZero);
                if (endLevelsTmp.Count > 0)
                {
                    for (int i = 0; i < endLevelsTmp.Count; i++)
                    {
                        KeyValuePair<string, double> pair = endLevelsTmp[i];
                        double lv = pair.Value;
                        double preLV = 0;
                        if (i > 0)
                            preLV = endLevelsTmp[i - 1].Value;
                        double lvDelta = lv - preLV;
                        if (lvDelta > 0)
                        {
                            // Each step's on section covers the level difference and ends at the
                            // slice point given by the level. In a 20 ms slice with A at 25 and B
                            // at 75, A and B are on for 0–5, then B alone for 5–15.
                            double onDuration = slice.Duration * (lvDelta / 100.0);
                            double time = slice.Time + (slice.Duration * (lv / 100.0));
                            MultiDutySection multiOnSection = new()
                            {
                                Type = DutySectionType.DutyOn,
                                Time = time - onDuration,
                                Duration = onDuration,
                                Level = pair.Value
                            };
                            foreach (KeyValuePair<string, string> p in pinsState)
                            {
                                multiOnSection.PinsState.Add(p.Key, p.Value);
                            }
                            slice.MultiDutySections.Add(multiOnSection);
                        }
                        // The channel just served turns off for every later section of this slice.
                        pinsState[pair.Key] = "0";
                    }
                    // The highest level decides whether an off section with all pins 0 fills the
                    // rest of the slice, 15–20 in the example. At level 100 there is none.
                    KeyValuePair<string, double> firstPair = endLevelsTmp[endLevelsTmp.Count - 1];
                    if (firstPair.Value < 100)
                    {
                        MultiDutySection multiOffSection = new() { Type = DutySectionType.DutyOff };
                        double time = slice.Time + (slice.Duration * (firstPair.Value / 100.0));
                        multiOffSection.Time = time;
                        multiOffSection.Duration = slice.Time + slice.Duration - time;
                        multiOffSection.Level = 0;
                        foreach (KeyValuePair<string, string> pair in pinsState)
                        {
                            multiOffSection.PinsState.Add(pair.Key, pair.Value);
                        }
                        slice.MultiDutySections.Add(multiOffSection);
                    }
                    // Marks are placed in this slice's sections, and each placed mark's index is
                    // recorded. The recorded marks are removed afterwards in descending index
                    // order, so RemoveAt never shifts an index still waiting and each mark is
                    // placed only once overall.
                    List<int> removeNumbers = [];
                    foreach (IMark mark in totalActionMarks)
                    {
                        foreach (MultiDutySection secTmp in slice.MultiDutySections)
                        {
                            if (secTmp.Type != DutySectionType.ActionMark)
                            {
                                double markTime = secTmp.Time + secTmp.Duration;
                                if (secTmp.Time <= mark.Offset && mark.Offset <= markTime)
                                {
                                    int index = slice.MultiDutySections.IndexOf(secTmp);
                                    // A mark on a section edge is inserted before or after that
                                    // section without cutting it.
                                    if (secTmp.Time == mark.Offset || mark.Offset == markTime)
                                    {
                                        MultiDutySection currentSec = new()
                                        {
                                            Type = DutySectionType.ActionMark,
                                            ActionMark = mark,
                                            Time = mark.Offset,
                                        };
                                        if (secTmp.Time == mark.Offset)
                                            slice.MultiDutySections.Insert(index, currentSec);
                                        else
                                            slice.MultiDutySections.Insert(index + 1, currentSec);
                                    }
                                    else
                                    {
                                        // An interior mark shortens the section to end at the
                                        // mark. The mark is inserted next, then a remainder
                                        // section with the same level and pin state.
                                        if (mark.Offset - secTmp.Time > 0)
                                            secTmp.Duration = mark.Offset - secTmp.Time;
                                        MultiDutySection currentSec = new()
                                        {
                                            Type = DutySectionType.ActionMark,
                                            ActionMark = mark,
                                            Time = mark.Offset,
                                        };
                                        slice.MultiDutySections.Insert(index + 1, currentSec);
                                        if (secTmp.Time + secTmp.Duration - mark.Offset > 0)
                                        {
                                            MultiDutySection nextSec = new()
                                            {
                                                Time = mark.Offset,
                                                Duration = secTmp.Time + secTmp.Duration - mark.Offset,
                                                Level = secTmp.Level
                                            };
                                            foreach (KeyValuePair<string, string> pair in secTmp.PinsState)
                                            {
                                                nextSec.PinsState.Add(pair.Key, pair.Value);
                                            }
                                            slice.MultiDutySections.Insert(index + 2, nextSec);
                                        }
                                    }
                                    int totalIndex = totalActionMarks.IndexOf(mark);
                                    removeNumbers.Add(totalIndex);
                                    break;
                                }
                            }
                        }
                    }
                    if (removeNumbers.Count > 0)
                    {
                        removeNumbers.Sort();
                        removeNumbers.Reverse();
                        foreach (int number in removeNumbers)
                        {
                            totalActionMarks.RemoveAt(number);
                        }
                    }
                }
                else
                {
                    // When every channel is at 0, the slice becomes one off section with all pins
                    // 0, and marks are placed in it the same way.
                    MultiDutySection multiOffSection = new() 
                    { 
                        Type = DutySectionType.DutyOff,
                        Time = slice.Time,
                        Duration = slice.Duration,
                        Level = 0,
                    };
                    foreach (KeyValuePair<string, string> pair in pinsState)
                    {
                        multiOffSection.PinsState.Add(pair.Key, pair.Value);
                    }
                    slice.MultiDutySections.Add(multiOffSection);
                    List<int> removeNumbers = [];
                    foreach (IMark mark in totalActionMarks)
                    {
                        foreach (MultiDutySection secTmp in slice.MultiDutySections)
                        {
                            if (secTmp.Type != DutySectionType.ActionMark)
                            {
                                double markTime = secTmp.Time + secTmp.Duration;
                                if (secTmp.Time <= mark.Offset && mark.Offset <= markTime)
                                {
                                    int index = slice.MultiDutySections.IndexOf(secTmp);
                                    if (secTmp.Time == mark.Offset || mark.Offset == markTime)
                                    {
                                        MultiDutySection currentSec = new()
                                        {
                                            Type = DutySectionType.ActionMark,
                                            ActionMark = mark,
                                            Time = mark.Offset,
                                        };
                                        if (secTmp.Time == mark.Offset)
                                            slice.MultiDutySections.Insert(index, currentSec);
                                        else
                                            slice.MultiDutySections.Insert(index + 1, currentSec);
                                    }
                                    else
                                    {
                                        if (mark.Offset - secTmp.Time > 0)
                                            secTmp.Duration = mark.Offset - secTmp.Time;
                                        MultiDutySection currentSec = new()
                                        {
                                            Type = DutySectionType.ActionMark,
                                            ActionMark = mark,
                                            Time = mark.Offset,
                                        };
                                        slice.MultiDutySections.Insert(index + 1, currentSec);
                                        if (secTmp.Time + secTmp.Duration - mark.Offset > 0)
                                        {
                                            MultiDutySection nextSec = new()
                                            {
                                                Time = mark.Offset,
                                                Duration = secTmp.Time + secTmp.Duration - mark.Offset,
                                                Level = secTmp.Level,
                                                Type = secTmp.Type,
                                            };
                                            foreach (KeyValuePair<string, string> pair in secTmp.PinsState)
                                            {
                                                nextSec.PinsState.Add(pair.Key, pair.Value);
                                            }
                                            slice.MultiDutySections.Insert(index + 2, nextSec);
                                        }
                                    }
                                    int totalIndex = totalActionMarks.IndexOf(mark);
                                    removeNumbers.Add(totalIndex);
                                    break;
                                }
                            }
                        }
                    }
                    if (removeNumbers.Count > 0)
                    {
                        removeNumbers.Sort();
                        removeNumbers.Reverse();
                        foreach (int number in removeNumbers)
                        {
                            totalActionMarks.RemoveAt(number);
                        }
                    }
                }
            }
            // Header and end slices are added only after all section building.
            MultiActionDataSlice endCodeSlice = new() { Type = ActionDataSliceType.EndCode };
            multiActDataSlices.Add(endCodeSlice);
            MultiActionDataSlice infomationSlice = new() { Type = ActionDataSliceType.Information };
            multiActDataSlices.Insert(0, infomationSlice);
            List<byte> converted = [];
            foreach (MultiActionDataSlice slice in multiActDataSlices)
            {
                switch (slice.Type)
                {
                    case ActionDataSliceType.Action:
                        foreach (MultiDutySection sec in slice.MultiDutySections)
                        {
                            switch (sec.Type)
                            {
                                case DutySectionType.ActionMark:
                                    byte actionMarkByte = GetMultiChannelActionMarkByte(sec.ActionMark.Number);
                                    sec.Bytes.Add(actionMarkByte);
                                    converted.Add(actionMarkByte);
                                    break;
                                case DutySectionType.DutyOff:
                                case DutySectionType.DutyOn:
                                    // Each duty section is written as the ports byte, then the
                                    // pin-state bytes, then the count bytes. A non-positive
                                    // duration yields null, so nothing is written for that
                                    // section.
                                    List<byte> bytes = GetMultiChannelDutyBytes(sec.PinsState, sec.Duration, settings.TimeBase, settings.Period);
                                    bytes?.Insert(0, portsByte);
                                    sec.Bytes = bytes;
                                    if (bytes != null)
                                        converted.AddRange(bytes);
                                    break;
                            }
                        }
                        break;
                    case ActionDataSliceType.EndCode:
                        // End sequence: the ports byte and 11001000, preceded by the extension
                        // byte when Extension is on.
                        List<byte> endCode = [portsByte];
                        byte endCodeByte = Convert.ToByte("11001000", 2);
                        endCode.Add(endCodeByte);
                        if (settings.Extension)
                        {
                            byte extendByte = Convert.ToByte("11000001", 2);
                            endCode.Insert(0, extendByte);
                        }
                        slice.Bytes.AddRange(endCode);
                        converted.AddRange(endCode);
                        break;
                    case ActionDataSliceType.Information:
                        // Multi-channel header byte: tag 01 plus the format major version in six
                        // bits.
                        string majorVersionStr = Convert.ToString(_formatVersion.Major, 2);
                        if (majorVersionStr.Length < 6)
                        {
                            while (majorVersionStr.Length < 6)
                            {
                                majorVersionStr = "0" + majorVersionStr;
                            }
                        }
                        else if (majorVersionStr.Length > 6)
                            majorVersionStr = "111111";
                        string str = "01" + majorVersionStr;
                        byte information = Convert.ToByte(str, 2);
                        slice.Bytes.Add(information);
                        converted.Add(information);
                        break;
                }
            }
            // The listing is written only when listing is on and a file name is set. Its path
            // joins ListFileDirectory with that name.
            if (settings.OutputListFile && settings.MultiChannelListFileName != string.Empty)
            {
                string listFilePath = Path.Combine(settings.ListFileDirectory, settings.MultiChannelListFileName);
                OutputMultiChannelDetailList(listFilePath, settings, multiActDataSlices);
            }
            return converted;
        }

        /// <summary>
        /// Snaps Value to a multiple of Unit. Round takes the nearer neighbour with ties going up,
        /// and RoundDown takes the lower multiple. RoundUp takes the upper one, which for a value
        /// already on a multiple is one unit higher: 2 with unit 1 gives 3.
        /// </summary>
        private double AlignToUnit(double Value, double Unit, RoundType type)
        {
            double lowerMultiple = (int)(Value / Unit) * Unit;
            double upperMultiple = lowerMultiple + Unit;
            // For a fractional unit, both multiples are recomputed with Value and Unit scaled by
            // ten to the number of decimals in Unit.ToString(). Value 2.37 with unit 0.1 gives
            // 23.7 / 1, truncated to 23, so the multiples are 2.3 and 2.4 and Round picks 2.4.
            if (Unit.ToString().Contains("."))
            {
                string str = Unit.ToString();
                int pos = str.IndexOf(".");
                int count = str.Length - pos - 1;
                lowerMultiple = (int)(Value * Math.Pow(10, count) / (Unit * Math.Pow(10, count))) * (Unit * Math.Pow(10, count));
                upperMultiple = (int)(Value * Math.Pow(10, count) / (Unit * Math.Pow(10, count)) + 1) * (Unit * Math.Pow(10, count));
                lowerMultiple /= Math.Pow(10, count);
                upperMultiple /= Math.Pow(10, count);
            }
            double alignVal;
            if (type == RoundType.Round)
                alignVal = Value - lowerMultiple < upperMultiple - Value ? lowerMultiple : upperMultiple;
            else if (type == RoundType.RoundDown)
                alignVal = lowerMultiple;
            else if (type == RoundType.RoundUp)
                alignVal = upperMultiple;
            else
                alignVal = Value;
            return alignVal;
        }
        /// <summary>
        /// Multi-channel conversion on a fixed grid. Channels are copied, aligned to the time base
        /// and padded to a common end, and the timeline is cut into frame-length sections, merged
        /// when Period is on. Each slice is encoded as stepped duty sections with pin-state masks.
        /// Returns null for null settings or an empty or null port list.
        /// </summary>
        public List<byte>? ConvertMultiChannel(TelteNixConvertSettings settings, List<TelteNixPort> ports)
        {
            if (settings == null)
                return null;
            if (ports == null || ports.Count <= 0)
                return null;
            // Same ports byte rule as above: one low bit per port, and at most _maxPortCount
            // ports, with extra ports removed from the caller's list.
            string portsStr = ports.Aggregate("", (current, port) => current + "1");
            if (portsStr.Length < _maxPortCount)
            {
                while (portsStr.Length < _maxPortCount)
                {
                    portsStr = "0" + portsStr;
                }
            }
            else if (portsStr.Length > _maxPortCount)
            {
                portsStr = "";
                while (portsStr.Length < _maxPortCount)
                {
                    portsStr = "1" + portsStr;
                }
                ports.RemoveRange(_maxPortCount, ports.Count - _maxPortCount);
            }
            portsStr = "0000" + portsStr;
            byte portsByte = Convert.ToByte(portsStr, 2);
            List<IChannel> channels = [];
            int emptyUnusedCount = 1;
            foreach (TelteNixPort port in ports)
            {
                foreach (TelteNixPin pin in port.Pins)
                {
                    if (pin.Channel != null)
                    {
                        // Copies keep the caller's channels untouched while node times and mark
                        // offsets are changed in place below.
                        DefaultChannel channel = new() { Name = pin.Channel.Name, Label = pin.Channel.Label };
                        foreach (IMark mark in pin.Channel.Marks)
                        {
                            DefaultMark markTemp = new() { Number = mark.Number, Offset = mark.Offset, ID = mark.ID };
                            channel.Marks.Add(markTemp);
                        }
                        foreach (INode node in pin.Channel.Nodes)
                        {
                            GeneralNode nodeTemp = new(node.Time, node.Level, node.Type);
                            channel.Nodes.Add(nodeTemp);
                        }
                        // Clashing names get _2 appended until unique, because names key the level
                        // and pin-state dictionaries.
                        foreach (IChannel ch in channels)
                        {
                            if (ch.Name == channel.Name)
                            {
                                channel.Name = channel.Name + "_2";
                                break;
                            }
                        }
                        bool isConflict = false;
                        foreach (IChannel ch in channels)
                        {
                            if (ch.Name == channel.Name)
                            {
                                isConflict = true;
                                break;
                            }
                        }
                        if (isConflict)
                        {
                            while (isConflict)
                            {
                                isConflict = false;
                                foreach (IChannel ch in channels)
                                {
                                    if (ch.Name == channel.Name)
                                    {
                                        isConflict = true;
                                        channel.Name = channel.Name + "_2";
                                        break;
                                    }
                                }
                            }
                        }
                        channels.Add(channel);
                    }
                    else
                    {
                        // Empty pins get numbered placeholder channels, which the padding step
                        // fills with flat level 0.
                        DefaultChannel channel = new() { Name = "Empty_" + emptyUnusedCount.ToString() };
                        channels.Add(channel);
                        emptyUnusedCount += 1;
                    }
                }
            }
            // Node times off the tick grid are snapped in place on the copies. When snapping puts
            // a node on the same time as its predecessor and a spline node is involved, the node
            // is pushed one tick later so the times stay distinct.
            foreach (IChannel ch in channels)
            {
                for (int i = 0; i < ch.Nodes.Count; i++)
                {
                    INode node = ch.Nodes[i];
                    if (node.Time % settings.TimeBase != 0)
                    {
                        node.Time = AlignToUnit(node.Time, settings.TimeBase, RoundType.Round);
                        int pos = ch.Nodes.IndexOf(node);
                        if (pos - 1 >= 0)
                        {
                            INode lastNode = ch.Nodes[pos - 1];
                            if (node.Type == NodeType.CubicSpline)
                            {
                                if (lastNode.Time == node.Time)
                                    node.Time = lastNode.Time + settings.TimeBase;
                            }
                            else
                            {
                                if (lastNode.Time == node.Time && lastNode.Type == NodeType.CubicSpline)
                                    node.Time = lastNode.Time + settings.TimeBase;
                            }
                        }
                    }
                }
                // The channel's nodes are replaced by the GUI service's optimized list.
                ch.Nodes = GUIService.OptimizeNodes(ch.Nodes);
            }
            foreach (IChannel ch in channels)
            {
                foreach (IMark mark in ch.Marks)
                {
                    // Marks off the tick grid are snapped to the nearest tick.
                    if (mark.Offset % settings.TimeBase != 0)
                        mark.Offset = AlignToUnit(mark.Offset, settings.TimeBase, RoundType.Round);
                }
            }
            // The common end is the latest last-node time measured from 0.
            double longestDuration = 0;
            foreach (IChannel ch in channels)
            {
                if (ch.Nodes.Count < 2)
                    continue;
                INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
                double duration = lastNode.Time;
                if (duration > longestDuration)
                    longestDuration = duration;
            }
            // Channels with fewer than two nodes become flat 0 from 0 to the common end, and
            // shorter channels get a final node holding their last level.
            foreach (IChannel ch in channels)
            {
                if (ch.Nodes == null || ch.Nodes.Count < 2)
                {
                    ch.Nodes = [];
                    GeneralNode startNode = new(0, 0);
                    GeneralNode finalNode = new(longestDuration, 0);
                    ch.Nodes.Add(startNode);
                    ch.Nodes.Add(finalNode);
                }
                else
                {
                    INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
                    if (lastNode.Time < longestDuration)
                    {
                        GeneralNode appendNode = new(longestDuration, lastNode.Level);
                        ch.Nodes.Add(appendNode);
                    }
                }
            }
            foreach (IChannel ch in channels)
            {
                // After padding, every node list is passed through the optimizer again.
                ch.Nodes = GUIService.OptimizeNodes(ch.Nodes);
            }
            // dutyMinTime is the frame interval trimmed to whole ticks, with one tick as the
            // floor. FrameRate 50 on a 1 ms tick gives 20 ms.
            double interval = 1.0 / settings.FrameRate * 1000.0;
            double dutyMinTime = (int)(interval / settings.TimeBase) * settings.TimeBase;
            if (dutyMinTime <= 0)
                dutyMinTime = settings.TimeBase;
            foreach (IChannel ch in channels)
            {
                // Spline expansion is given the time base as its step argument and runs after
                // padding, so every channel has at least two nodes.
                if (ch.Nodes.Count >= 2)
                    ch.Nodes = GUIService.GenerateCublicSplineNodes(ch.Nodes, settings.TimeBase);
            }
            double time = 0.0;
            List<MultiActionLevelChangeSection> multiActionLCSections = [];
            // Builds dutyMinTime-long sections from 0, the last one cut at the common end. A
            // section stays horizontal only if no channel changes level across it.
            while (time < longestDuration)
            {
                double endTime = AlignToUnit(time + dutyMinTime, settings.TimeBase, RoundType.Round);
                if (endTime > longestDuration)
                    endTime = longestDuration;
                MultiActionLevelChangeSection section = new() { StartTime = time, EndTime = endTime };
                foreach (IChannel ch in channels)
                {
                    double startLv = GetNodeLevel(ch, time);
                    double endLv = GetNodeLevel(ch, endTime);
                    section.StartLevels.Add(ch.Name, startLv);
                    section.EndLevels.Add(ch.Name, endLv);
                    if (startLv != endLv)
                        section.IsHorizontal = false;
                }
                multiActionLCSections.Add(section);
                time = endTime;
            }
            // One merged mark list, where a later mark at the same offset replaces the earlier
            // one.
            List<IMark> totalActionMarks = [];
            foreach (IChannel ch in channels)
            {
                foreach (IMark mark in ch.Marks)
                {
                    foreach (IMark tMark in totalActionMarks)
                    {
                        if (tMark.Offset == mark.Offset)
                        {
                            int index = totalActionMarks.IndexOf(tMark);
                            totalActionMarks.RemoveAt(index);
                            break;
                        }
                    }
                    totalActionMarks.Add(mark);
                }
            }
            // With Period on, runs of flat sections with unchanged levels merge into single
            // sections. Each merge is re-tested against the next neighbour, so a whole flat
            // stretch becomes one candidate for a period slice.
            if (settings.Period)
            {
                for (int i = 0; i < multiActionLCSections.Count - 1; i++)
                {
                    MultiActionLevelChangeSection currentSec = multiActionLCSections[i];
                    MultiActionLevelChangeSection nextSec = multiActionLCSections[i + 1];
                    if (currentSec.IsHorizontal && nextSec.IsHorizontal)
                    {
                        bool isEqual = currentSec.StartLevels.All(startLevel => startLevel.Value == nextSec.EndLevels[startLevel.Key]);
                        if (isEqual)
                        {
                            currentSec.EndTime = nextSec.EndTime;
                            multiActionLCSections.RemoveAt(i + 1);
                            i -= 1;
                        }
                    }
                }
            }
            // One period unit is 63 ticks, the most one count byte can hold.
            var periodMaxDuration = Math.Pow(2, 6) - 1;
            var periodDurationUnit = AlignToUnit((int)periodMaxDuration * settings.TimeBase, settings.TimeBase, RoundType.Round);
            List<MultiActionDataSlice> multiActDataSlices = [];
            foreach (MultiActionLevelChangeSection levelChangeSection in multiActionLCSections)
            {
                double secStartTime = levelChangeSection.StartTime;
                double secEndTime = levelChangeSection.EndTime;
                double secTimeLength = AlignToUnit(levelChangeSection.EndTime - levelChangeSection.StartTime, settings.TimeBase, RoundType.Round);
                // A merged flat section that passes IsLowHigh and lasts at least one period unit
                // becomes one slice over its whole length. Its end levels are sampled one period
                // unit in, and the slice's long sections can then use 10-tagged block counts.
                if (settings.Period && levelChangeSection.IsHorizontal && levelChangeSection.IsLowHigh() && secTimeLength >= periodDurationUnit)
                {
                    MultiActionDataSlice slice = new() { Time = secStartTime, Duration = AlignToUnit(secEndTime - secStartTime, settings.TimeBase, RoundType.Round) };
                    foreach (IChannel ch in channels)
                    {
                        double startLevel = GetNodeLevel(ch, secStartTime);
                        double endLevel = GetNodeLevel(ch, secStartTime + periodDurationUnit);
                        slice.StartLevels.Add(ch.Name, startLevel);
                        slice.EndLevels.Add(ch.Name, endLevel);
                    }
                    multiActDataSlices.Add(slice);
                    multiActDataSlices[multiActDataSlices.Count - 1].IsSecitonLastDataSlice = true;
                    continue;
                }
                // Any other section is cut into dutyMinTime slices stepped on the tick grid, with
                // levels sampled at each slice end. A merged section 0–50 with 20 ms steps gives
                // 0–20, 20–40 and a remainder 40–50.
                for (time = secStartTime; time + dutyMinTime <= secEndTime; time = AlignToUnit(time + dutyMinTime, settings.TimeBase, RoundType.Round))
                {
                    MultiActionDataSlice slice = new() { Time = time, Duration = dutyMinTime };
                    foreach (IChannel ch in channels)
                    {
                        double startLevel = GetNodeLevel(ch, time);
                        double endLevel = GetNodeLevel(ch, time + dutyMinTime);
                        slice.StartLevels.Add(ch.Name, startLevel);
                        slice.EndLevels.Add(ch.Name, endLevel);
                    }
                    multiActDataSlices.Add(slice);
                }
                if (time < secEndTime)
                {
                    MultiActionDataSlice slice = new()
                    {
                        Time = AlignToUnit(time, settings.TimeBase, RoundType.Round),
                        Duration = AlignToUnit(secEndTime - time, settings.TimeBase, RoundType.Round)
                    };
                    foreach (IChannel ch in channels)
                    {
                        double startLevel = GetNodeLevel(ch, time);
                        double endLevel = GetNodeLevel(ch, secEndTime);
                        // GetNodeLevel returns 0 past the last node, so a remainder slice ending
                        // beyond it takes the last node's level instead.
                        if (secEndTime > ch.Nodes[ch.Nodes.Count - 1].Time)
                            endLevel = ch.Nodes[ch.Nodes.Count - 1].Level;
                        slice.StartLevels.Add(ch.Name, startLevel);
                        slice.EndLevels.Add(ch.Name, endLevel);
                    }
                    slice.IsSecitonLastDataSlice = true;
                    multiActDataSlices.Add(slice);
                }
                // The last slice of every section is flagged, including when the stepping loop
                // landed exactly on the section end.
                multiActDataSlices[multiActDataSlices.Count - 1].IsSecitonLastDataSlice = true;
            }
            foreach (IMark mark in totalActionMarks)
            {
                for (int i = 0; i < multiActDataSlices.Count; i++)
                {
                    MultiActionDataSlice slice = multiActDataSlices[i];
                    // Each mark joins the first slice whose closed, tick-aligned range contains
                    // it, so a mark on a shared edge goes to the earlier slice.
                    double endTime = AlignToUnit(slice.Time + slice.Duration, settings.TimeBase, RoundType.Round);
                    if (slice.Time <= mark.Offset && mark.Offset <= endTime)
                    {
                        slice.ActionMarks.Add(mark);
                        break;
                    }
                }
            }
            foreach (MultiActionDataSlice slice in multiActDataSlices)
            {
                // The slice's index is used only to recognise the very last slice when it is all
                // off.
                int index = multiActDataSlices.IndexOf(slice);
                Dictionary<string, string> pinsState = [];
                // Pin state starts as 1 for every non-zero channel, and each step clears the
                // channel just served. The result is a staircase in which higher levels stay on
                // longer.
                foreach (KeyValuePair<string, double> pair in slice.EndLevels)
                {
                    string state = "1";
                    if (pair.Value == 0)
                        state = "0";
                    pinsState.Add(pair.Key, state);
                }
                List<KeyValuePair<string, double>> endLevelsTmp =
                [
                    .. slice.EndLevels
                ];
                endLevelsTmp.Sort((firstPair, nextPair) =>
                {
                    return firstPair.Value.CompareTo(nextPair.Value);
                });
                // Zero-level channels are dropped from the steps because their pins are already 0.
                endLevelsTmp.RemoveAll(EndLevelWithZero);
                double sliceEndTime = (slice.Time + slice.Duration);
                sliceEndTime = AlignToUnit(sliceEndTime, settings.TimeBase, RoundType.Round);
                if (endLevelsTmp.Count > 0)
                {
                    // allocateTime walks through the slice as on sections are laid end to end from
                    // its start.
                    double allocateTime = slice.Time;
                    bool lastSection = true;
                    for (int i = 0; i < endLevelsTmp.Count; i++)
                    {
                        KeyValuePair<string, double> pair = endLevelsTmp[i];
                        double lv = pair.Value;
                        double preLV = 0;
                        if (i > 0)
                            preLV = endLevelsTmp[i - 1].Value;
                        double lvDelta = lv - preLV;
                        if (lvDelta > 0)
                        {
                            // On time per step is the level difference applied to dutyMinTime,
                            // rounded down to ticks with a floor of one tick, and a channel at 100
                            // takes the rest of the slice. With 20 ms, a 1 ms tick, A at 25 and B
                            // at 75: A and B are on for 0–5, B alone for 5–15, then all pins are
                            // off for 15–20.
                            double onDuration = dutyMinTime * (lvDelta / 100.0);
                            if (lv >= 100)
                                onDuration = AlignToUnit(sliceEndTime - allocateTime, settings.TimeBase, RoundType.Round);
                            else
                            {
                                onDuration = AlignToUnit(onDuration, settings.TimeBase, RoundType.RoundDown);
                                if (onDuration < settings.TimeBase)
                                    onDuration = settings.TimeBase;
                                double tmpTime = AlignToUnit(allocateTime + onDuration, settings.TimeBase, RoundType.Round);
                                // If the top level is below 100 but its on section would reach the
                                // slice end, it is shortened to stop one tick before the end so
                                // some off time remains.
                                if (i == endLevelsTmp.Count - 1 && lv < 100 && tmpTime >= sliceEndTime)
                                    onDuration = AlignToUnit(sliceEndTime - settings.TimeBase - allocateTime, settings.TimeBase, RoundType.Round);
                            }
                            double totalDuration = AlignToUnit(allocateTime + onDuration, settings.TimeBase, RoundType.Round);
                            // An on section that still reaches the slice end is clipped to it and
                            // the steps stop. Setting lastSection to false suppresses the trailing
                            // off section.
                            if (totalDuration >= sliceEndTime)
                            {
                                onDuration = AlignToUnit(sliceEndTime - allocateTime, settings.TimeBase, RoundType.Round);
                                MultiDutySection clippedOnSection = new()
                                {
                                    Type = DutySectionType.DutyOn,
                                    Time = allocateTime,
                                    Duration = onDuration,
                                    Level = pair.Value
                                };
                                foreach (KeyValuePair<string, string> p in pinsState)
                                {
                                    clippedOnSection.PinsState.Add(p.Key, p.Value);
                                }
                                slice.MultiDutySections.Add(clippedOnSection);
                                allocateTime = sliceEndTime;
                                lastSection = false;
                                break;
                            }
                            MultiDutySection multiOnSection = new()
                            {
                                Type = DutySectionType.DutyOn,
                                Time = allocateTime,
                                Duration = onDuration,
                                Level = pair.Value
                            };
                            foreach (KeyValuePair<string, string> p in pinsState)
                            {
                                multiOnSection.PinsState.Add(p.Key, p.Value);
                            }
                            slice.MultiDutySections.Add(multiOnSection);
                            allocateTime += onDuration;
                            allocateTime = AlignToUnit(allocateTime, settings.TimeBase, RoundType.Round);
                            // A channel at 100 ends the steps, since its section already runs to
                            // the slice end.
                            if (lv >= 100)
                            {
                                break;
                            }
                        }
                        // The served channel's pin reads 0 in every later section of this slice.
                        pinsState[pair.Key] = "0";
                    }
                    KeyValuePair<string, double> firstPair = endLevelsTmp[endLevelsTmp.Count - 1];
                    // A top level below 100 leaves an off section, with all pins 0, from the last
                    // allocation to the slice end.
                    if (firstPair.Value < 100 && lastSection)
                    {
                        MultiDutySection multiOffSection = new() { Type = DutySectionType.DutyOff };
                        multiOffSection.Time = allocateTime;
                        multiOffSection.Duration = slice.Time + slice.Duration - allocateTime;
                        multiOffSection.Duration = AlignToUnit(multiOffSection.Duration, settings.TimeBase, RoundType.Round);
                        multiOffSection.Level = 0;
                        foreach (KeyValuePair<string, string> pair in pinsState)
                        {
                            multiOffSection.PinsState.Add(pair.Key, pair.Value);
                        }
                        slice.MultiDutySections.Add(multiOffSection);
                    }
                }
                else
                {
                    // When all channels are at 0 the slice is one off section. On the very last
                    // slice a length off the tick grid is rounded up, behind a remainder check
                    // because RoundUp of an exact multiple would add a tick.
                    double durationValue = slice.Duration;
                    MultiDutySection multiOffSection = new() 
                    { 
                        Type = DutySectionType.DutyOff, 
                        Time = slice.Time, 
                        Duration = durationValue,
                    };
                    multiOffSection.Level = 0;
                    foreach (KeyValuePair<string, string> pair in pinsState)
                    {
                        multiOffSection.PinsState.Add(pair.Key, pair.Value);
                    }
                    slice.MultiDutySections.Add(multiOffSection);
                    if (index == multiActDataSlices.Count - 1)
                    {
                        MultiDutySection lastSection = slice.MultiDutySections[slice.MultiDutySections.Count - 1];
                        if (lastSection.Duration % settings.TimeBase != 0)
                            lastSection.Duration = AlignToUnit(lastSection.Duration, settings.TimeBase, RoundType.RoundUp);
                    }
                }
                // Marks split this slice's sections. On an edge the mark goes before or after the
                // section. Inside a section the section is cut, followed by the mark and a
                // remainder that keeps the section's type, level and pin state.
                foreach (IMark mark in slice.ActionMarks)
                {
                    for (int i = 0; i < slice.MultiDutySections.Count; i++)
                    {
                        MultiDutySection secTmp = slice.MultiDutySections[i];
                        if (secTmp.Type == DutySectionType.ActionMark)
                            continue;
                        double markTime = secTmp.Time + secTmp.Duration;
                        markTime = AlignToUnit(markTime, settings.TimeBase, RoundType.Round);
                        if (mark.Offset == secTmp.Time || mark.Offset == markTime)
                        {
                            MultiDutySection currentSec = new()
                            {
                                Type = DutySectionType.ActionMark,
                                ActionMark = mark,
                                Time = mark.Offset,
                            };
                            if (mark.Offset == secTmp.Time)
                                slice.MultiDutySections.Insert(i, currentSec);
                            else
                                slice.MultiDutySections.Insert(i + 1, currentSec);
                            break;
                        }
                        else if (secTmp.Time < mark.Offset && mark.Offset < markTime)
                        {
                            secTmp.Duration = AlignToUnit(mark.Offset - secTmp.Time, settings.TimeBase, RoundType.Round);
                            MultiDutySection currentSec = new()
                            {
                                Type = DutySectionType.ActionMark,
                                ActionMark = mark,
                                Time = mark.Offset,
                            };
                            MultiDutySection nextSec = new()
                            {
                                Time = mark.Offset,
                                Duration = AlignToUnit(markTime - mark.Offset, settings.TimeBase, RoundType.Round),
                                Level = secTmp.Level,
                                Type = secTmp.Type,
                            };
                            foreach (KeyValuePair<string, string> pair in secTmp.PinsState)
                            {
                                nextSec.PinsState.Add(pair.Key, pair.Value);
                            }
                            // Both inserts go to i + 1, so the remainder ends up behind the mark:
                            // section, mark, remainder.
                            slice.MultiDutySections.Insert(i + 1, nextSec);
                            slice.MultiDutySections.Insert(i + 1, currentSec);
                            break;
                        }
                        else
                            continue;
                    }
                }
            }
            // Header and end slices are added after every loop that reads slice times.
            MultiActionDataSlice endCodeSlice = new() { Type = ActionDataSliceType.EndCode };
            multiActDataSlices.Add(endCodeSlice);
            MultiActionDataSlice infomationSlice = new() { Type = ActionDataSliceType.Information };
            multiActDataSlices.Insert(0, infomationSlice);
            List<byte> converted = [];
            foreach (MultiActionDataSlice slice in multiActDataSlices)
            {
                int index = multiActDataSlices.IndexOf(slice);
                switch (slice.Type)
                {
                    case ActionDataSliceType.Action:
                        foreach (MultiDutySection sec in slice.MultiDutySections)
                        {
                            switch (sec.Type)
                            {
                                case DutySectionType.ActionMark:
                                    byte actionMarkByte = GetMultiChannelActionMarkByte(sec.ActionMark.Number);
                                    sec.Bytes.Add(actionMarkByte);
                                    converted.Add(actionMarkByte);
                                    break;
                                case DutySectionType.DutyOff:
                                case DutySectionType.DutyOn:
                                    List<byte> bytes = GetMultiChannelDutyBytes(sec.PinsState, sec.Duration, settings.TimeBase, settings.Period);
                                    if (bytes != null)
                                    {
                                        // Pin-state bytes, one per eight pins rounded up, sit at
                                        // the front and are skipped when summing ticks. Ten pins
                                        // mean two bytes are skipped.
                                        int bytesInPortsCount = 0;
                                        bytesInPortsCount = sec.PinsState.Count / 8;
                                        if (sec.PinsState.Count != 0 && sec.PinsState.Count % 8 != 0)
                                            bytesInPortsCount += 1;
                                        int countTmp = 0;
                                        for (int i = bytesInPortsCount; i < bytes.Count; i++)
                                        {
                                            byte b = bytes[i];
                                            string bitStr = Convert.ToString(b, 2);
                                            if (bitStr.Length < 8)
                                                bitStr = bitStr.PadLeft(8, '0');
                                            string typeStr = bitStr.Substring(0, 2);
                                            string countStr = bitStr.Substring(2);
                                            int count = 0;
                                            // Tag 01 counts ticks directly and tag 10 counts units
                                            // of 63, as in the single-channel totals.
                                            if (typeStr == "01")
                                            {
                                                count = Convert.ToInt32(countStr, 2);
                                            }
                                            else if (typeStr == "10")
                                            {
                                                count = Convert.ToInt32(countStr, 2);
                                                count *= 63;
                                            }
                                            slice.TimeBaseCount += count;
                                            countTmp += count;
                                        }
                                    }
                                    // The ports byte is put in front only after counting, giving
                                    // ports byte, pin-state bytes, then count bytes.
                                    bytes?.Insert(0, portsByte);
                                    sec.Bytes = bytes;
                                    if (bytes != null)
                                        converted.AddRange(bytes);
                                    break;
                            }
                        }
                        break;
                    case ActionDataSliceType.EndCode:
                        // End sequence: the ports byte and 11001000, with the extension byte in
                        // front when Extension is on.
                        List<byte> endCode = [portsByte];
                        byte endCodeByte = Convert.ToByte("11001000", 2);
                        endCode.Add(endCodeByte);
                        if (settings.Extension)
                        {
                            byte extendByte = Convert.ToByte("11000001", 2);
                            endCode.Insert(0, extendByte);
                        }
                        slice.Bytes.AddRange(endCode);
                        converted.AddRange(endCode);
                        break;
                    case ActionDataSliceType.Information:
                        string majorVersionStr = Convert.ToString(_formatVersion.Major, 2);
                        if (majorVersionStr.Length < 6)
                        {
                            while (majorVersionStr.Length < 6)
                            {
                                majorVersionStr = "0" + majorVersionStr;
                            }
                        }
                        else if (majorVersionStr.Length > 6)
                            majorVersionStr = "111111";
                        // Header byte: tag 01 followed by the six-bit major version.
                        string str = "01" + majorVersionStr;
                        byte information = Convert.ToByte(str, 2);
                        slice.Bytes.Add(information);
                        converted.Add(information);
                        break;
                }
            }
            if (settings.OutputListFile && settings.MultiChannelListFileName != string.Empty)
            {
                string listFilePath = Path.Combine(settings.ListFileDirectory, settings.MultiChannelListFileName);
                OutputMultiChannelDetailList(listFilePath, settings, multiActDataSlices);
            }
            return converted;
        }

        /// <summary>
        /// RemoveAll predicate that drops channels at level 0, which get no on step of their own.
        /// </summary>
        private static bool EndLevelWithZero(KeyValuePair<string, double> pair)
        {
            return pair.Value == 0;
        }

        /// <summary>
        /// Same layout as the single-channel mark byte: "111" followed by the number as five
        /// binary digits, with numbers capped at 31.
        /// </summary>
        private byte GetMultiChannelActionMarkByte(int number)
        {
            return GetActionDataSliceActionMarkByte(number);
        }

        /// <summary>
        /// Builds one duty section's bytes: pin-state bytes followed by tick counts. Returns null
        /// when duration or timeBase is not positive, and callers then write nothing for the
        /// section.
        /// </summary>
        private List<byte> GetMultiChannelDutyBytes(Dictionary<string, string> pinsState, double duration, double timeBase, bool period)
        {
            List<byte> sectionBytes = null;
            if (duration > 0 && timeBase > 0)
            {
                sectionBytes = [];
                List<byte> pinsBytes = [];
                string stateBits = "";
                // Each pin's bit is prepended, so the first pin in enumeration order lands in the
                // lowest bit. Every eight pins are flushed as one byte, and a partial group is
                // left-padded with zeros: pins A=1, B=0, C=1 give 00000101.
                foreach (KeyValuePair<string, string> ps in pinsState)
                {
                    stateBits = ps.Value + stateBits;
                    if (stateBits.Length == 8)
                    {
                        byte pinsByte = Convert.ToByte(stateBits, 2);
                        pinsBytes.Add(pinsByte);
                        stateBits = "";
                    }
                }
                if (stateBits != "")
                {
                    while (stateBits.Length % 8 != 0)
                    {
                        stateBits = "0" + stateBits;
                    }
                    byte pinsByte = Convert.ToByte(stateBits, 2);
                    pinsBytes.Add(pinsByte);
                }
                sectionBytes.AddRange(pinsBytes);
                double maxDuration = (Math.Pow(2, 6) - 1);
                double intervalDuration = timeBase * maxDuration;
                // Tick counts carry tag 01 for on and off alike, and period packing depends only
                // on Period and length, not on level. With a 1 ms base, 200 ticks give 01001011
                // (11) then 10000011 (3 × 63).
                if (period && duration > intervalDuration)
                {
                    int ratio = (int)(duration / intervalDuration);
                    double remainDuration = duration - ratio * intervalDuration;
                    int remainCount = TicksRoundedUp(remainDuration, timeBase);
                    if (remainCount > 0)
                    {
                        string str = Convert.ToString(remainCount, 2);
                        if (str.Length < 6)
                        {
                            while (str.Length < 6)
                            {
                                str = "0" + str;
                            }
                        }
                        else if (str.Length > 6)
                            str = "111111";
                        str = "01" + str;
                        byte b = Convert.ToByte(str, 2);
                        sectionBytes.Add(b);
                    }
                    // Block counts above 63 are split into a partial 10-tagged byte and one
                    // 10111111 for each full 63 blocks.
                    int maxRatio = (int)Math.Pow(2, 6) - 1;
                    int ratioVal = ratio / maxRatio;
                    int ratioRemainVal = ratio - maxRatio * ratioVal;
                    if (ratioRemainVal > 0)
                    {
                        string str = Convert.ToString(ratioRemainVal, 2);
                        if (str.Length < 6)
                        {
                            while (str.Length < 6)
                            {
                                str = "0" + str;
                            }
                        }
                        else if (str.Length > 6)
                            str = "111111";
                        str = "10" + str;
                        byte b = Convert.ToByte(str, 2);
                        sectionBytes.Add(b);
                    }
                    for (int i = 0; i < ratioVal; i++)
                    {
                        string fullBlockStr = "10111111";
                        byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                        sectionBytes.Add(fullBlockByte);
                    }
                }
                else
                {
                    // Without packing, the tick remainder comes first, then one 01111111 per full
                    // 63 ticks.
                    double ratio = duration / (timeBase * maxDuration);
                    int ratioInt = (int)ratio;
                    double remainDuration = duration - timeBase * maxDuration * ratioInt;
                    int remainCount = TicksRoundedUp(remainDuration, timeBase);
                    if (remainCount > 0)
                    {
                        string str = Convert.ToString(remainCount, 2);
                        if (str.Length < 6)
                        {
                            while (str.Length < 6)
                            {
                                str = "0" + str;
                            }
                        }
                        else if (str.Length > 6)
                            str = "111111";
                        str = "01" + str;
                        byte b = Convert.ToByte(str, 2);
                        sectionBytes.Add(b);
                    }
                    for (int i = 0; i < ratioInt; i++)
                    {
                        string fullBlockStr = "01111111";
                        byte fullBlockByte = Convert.ToByte(fullBlockStr, 2);
                        sectionBytes.Add(fullBlockByte);
                    }
                }
            }
            return sectionBytes;
        }

        /// <summary>
        /// Writes the multi-channel listing: the same header block, then for each slice its time
        /// and length. Each section follows as a mark line or a duty line with its level, plus its
        /// bytes as DW values. Sections without bytes get no text.
        /// </summary>
        private void OutputMultiChannelDetailList(string filePath, TelteNixConvertSettings settings, List<MultiActionDataSlice> multiActionDataSlices)
        {
            // The old file is deleted because File.OpenWrite does not truncate existing content.
            bool isExisted = File.Exists(filePath);
            if (isExisted)
                File.Delete(filePath);
            string line = ";";
            for (int i = 0; i < 112; i++)
            {
                line += "=";
            }
            string line1 = ";";
            for (int i = 0; i < 112; i++)
            {
                line1 += "-";
            }
            using StreamWriter writer = new(File.OpenWrite(filePath));
            writer.WriteLine(line);
            writer.WriteLine(";  " + _fullVersion);
            writer.WriteLine(line1);
            writer.WriteLine(";  Time Base = " + settings.TimeBase.ToString("F3") + " ms");
            writer.WriteLine($";  Frame Rate = {settings.FrameRate} Hz");
            writer.WriteLine(settings.Period ? ";  Period = On" : ";  Period = Off");
            writer.WriteLine(settings.Extension ? ";  Extension = On" : ";  Extension = Off");
            int total = 0;
            foreach (MultiActionDataSlice slice in multiActionDataSlices)
            {
                total += slice.TimeBaseCount;
            }
            writer.WriteLine(line);
            foreach (MultiActionDataSlice slice in multiActionDataSlices)
            {
                switch (slice.Type)
                {
                    case ActionDataSliceType.Action:
                        writer.WriteLine($";  Time = {slice.Time} ms, Length = {slice.Duration} ms");
                        writer.WriteLine(line1);
                        foreach (MultiDutySection section in slice.MultiDutySections)
                        {
                            switch (section.Type)
                            {
                                case DutySectionType.ActionMark:
                                    if (section.Bytes != null && section.Bytes.Count > 0)
                                    {
                                        // The mark line shows the mark's own offset, and the byte
                                        // is printed in reversed-hex style.
                                        writer.WriteLine($";  Action Mark, Number = {section.ActionMark.Number}, Time = {section.ActionMark.Offset} ms");
                                        writer.WriteLine(line1);
                                        string value1 = "";
                                        for (int i = section.Bytes.Count - 1; i >= 0; i--)
                                        {
                                            if (i == section.Bytes.Count - 1)
                                                value1 += section.Bytes[i].ToString("X");
                                            else
                                                value1 += section.Bytes[i].ToString("X2");
                                        }
                                        writer.WriteLine("DW 0x" + value1);
                                    }
                                    break;
                                case DutySectionType.DutyOff:
                                case DutySectionType.DutyOn:
                                    if (section.Bytes != null && section.Bytes.Count > 0)
                                    {
                                        // Both branches print the same Duty Change text, with the
                                        // level rounded to hundredths.
                                        double lv = AlignToUnit(section.Level, 0.01, RoundType.Round);
                                        if (section.Type == DutySectionType.DutyOff)
                                            writer.WriteLine($";  Duty Change, Time = {section.Time} ms, Length = {section.Duration} ms, Level = {lv} %");
                                        else
                                            writer.WriteLine($";  Duty Change, Time = {section.Time} ms, Length = {section.Duration} ms, Level = {lv} %");
                                        writer.WriteLine(line1);
                                        writer.Write("DW ");
                                        for (int i = 0; i < section.Bytes.Count; i++)
                                        {
                                            // Every byte, including the ports and pin-state bytes,
                                            // is printed as plain two-digit hex.
                                            string strTemp = section.Bytes[i].ToString("X2");
                                            writer.Write("0x" + strTemp);
                                            if ((i / 2 + 1) % 16 == 0)
                                            {
                                                writer.Write("\r\n");
                                                if (i + 1 < section.Bytes.Count)
                                                    writer.Write("DW ");
                                            }
                                            else
                                            {
                                                if (i == section.Bytes.Count - 1)
                                                    writer.Write("\r\n");
                                                else
                                                    writer.Write(", ");
                                            }
                                        }
                                    }
                                    break;
                            }
                            // A dash rule separates sections, except after a slice's last section.
                            int index = slice.MultiDutySections.IndexOf(section);
                            if (index != slice.MultiDutySections.Count - 1)
                                writer.WriteLine(line1);
                        }
                        writer.WriteLine(line);
                        break;
                    case ActionDataSliceType.EndCode:
                        // End and header entries print their bytes last to first as one hex
                        // number, so [extension, ports, end] reads with the end byte first.
                        if (slice.Bytes != null && slice.Bytes.Count > 0)
                        {
                            writer.WriteLine(";  End Code");
                            writer.WriteLine(line1);
                            string value1 = "";
                            for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                            {
                                if (i == slice.Bytes.Count - 1)
                                    value1 += slice.Bytes[i].ToString("X");
                                else
                                    value1 += slice.Bytes[i].ToString("X2");
                            }
                            writer.WriteLine("DW 0x" + value1);
                            writer.WriteLine(line);
                        }
                        break;
                    case ActionDataSliceType.Information:
                        if (slice.Bytes != null && slice.Bytes.Count > 0)
                        {
                            writer.WriteLine(";  File Type And Version");
                            writer.WriteLine(line1);
                            string value2 = "";
                            for (int i = slice.Bytes.Count - 1; i >= 0; i--)
                            {
                                if (i == slice.Bytes.Count - 1)
                                    value2 += slice.Bytes[i].ToString("X");
                                else
                                    value2 += slice.Bytes[i].ToString("X2");
                            }
                            writer.WriteLine("DW 0x" + value2);
                            writer.WriteLine(line);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rounding modes for AlignToUnit.
        /// </summary>
        internal enum RoundType
        {
            /// <summary>
            /// Nearest multiple, with ties going to the upper one.
            /// </summary>
            Round,
            /// <summary>
            /// Next multiple up, which is one unit higher even when the value is already aligned.
            /// </summary>
            RoundUp,
            /// <summary>
            /// Multiple at or below the value, found by truncating the quotient.
            /// </summary>
            RoundDown,
        }
    }
}
