/*
 * Turns channel level curves into PWM timing. Levels are read as percent duty, and GetNodeLevel
 * samples a channel's level at any time. Analysis2 handles a single channel: it subdivides long
 * straight spans, cuts one slice per node gap, and splits each slice into an on part and an off
 * part by its level. Analysis handles several channels together: it pads them to a common end,
 * merges flat sections, cuts fixed-length slices, and splits each slice into on parts during which
 * pins switch off one by one. In both, marks are attached to slices and, by offset, inserted as
 * zero-length ActionMark data slices.
 */
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.ActionConverter.Action;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Action.ActionConverter
{
    public static class PwmOutputAnalyzer
    {
        /// <summary>
        /// Samples a channel's level at a time and expects Nodes to be sorted by time. An exact hit
        /// on a node returns that node's level as stored. Between two General nodes the level is
        /// interpolated linearly; for example, nodes (0, 0) and (10, 100) at time 4 give 40.
        /// Otherwise a PathCurve is fitted through the run from the nearest General node before to
        /// the nearest General node after, and its ordinate is read. A channel with fewer than two
        /// nodes gives 0.
        /// </summary>
        private static double GetNodeLevel(IChannel channel, double time)
        {
            double endLevel = 0;
            if (channel?.Nodes != null && channel.Nodes.Count >= 2)
            {
                for (int i = 0; i < channel.Nodes.Count; i++)
                {
                    INode endNode = channel.Nodes[i];

                    // The first node at or after the time closes the segment. A time before the
                    // first node gives 0, as a time past the last node does.
                    if (endNode.Time >= time)
                    {
                        if (endNode.Time == time)
                            endLevel = endNode.Level;
                        else if (i > 0)
                        {
                            INode startNode = channel.Nodes[i - 1];

                            if (startNode.Type == NodeType.General && endNode.Type == NodeType.General)
                            {
                                endLevel = startNode.Level + (endNode.Level - startNode.Level) * (time - startNode.Time) / (endNode.Time - startNode.Time);
                            }
                            else
                            {
                                // If no General node is found in a direction, that bound stays at
                                // the segment's own node, so the curve run always includes at
                                // least the two nodes around the time.
                                int startGeneralNodeIndex = i - 1;
                                int endGeneralNodeIndex = i;

                                if (startNode.Type != NodeType.General)
                                {
                                    for (int nodeIndex = i - 1; nodeIndex >= 0; nodeIndex--)
                                    {
                                        INode nextToEndGeneralNode = channel.Nodes[nodeIndex];
                                        if (nextToEndGeneralNode.Type == NodeType.General)
                                        {
                                            startGeneralNodeIndex = nodeIndex;
                                            break;
                                        }
                                    }
                                }

                                if (endNode.Type != NodeType.General)
                                {
                                    for (int nodeIndex = i; nodeIndex < channel.Nodes.Count; nodeIndex++)
                                    {
                                        INode nextToEndGeneralNode = channel.Nodes[nodeIndex];
                                        if (nextToEndGeneralNode.Type == NodeType.General)
                                        {
                                            endGeneralNodeIndex = nodeIndex;
                                            break;
                                        }
                                    }
                                }

                                var curveNodes = new List<INode>();

                                for (int nodeIndex = startGeneralNodeIndex; nodeIndex <= endGeneralNodeIndex; nodeIndex++)
                                {
                                    INode curveNode = channel.Nodes[nodeIndex];
                                    curveNodes.Add(curveNode);
                                }

                                var curveDots = curveNodes.Select(curveNode => new Dot(curveNode.Time, curveNode.Level)).Cast<IDot>().ToList();
                                var curve = new PathCurve(curveDots);
                                endLevel = curve.GetOrdinate(time);
                            }

                            // Only interpolated or curve values are clamped to 0..100. An exact
                            // node hit skips this step.
                            if (endLevel > 100)
                                endLevel = 100;
                            else if (endLevel < 0)
                                endLevel = 0;
                        }
                        // Only the first node at or after the time is used; any later node with
                        // the same time is never read.
                        break;
                    }
                }
            }
            return endLevel;
        }

        /// <summary>
        /// Predicate for List.RemoveAll in Analysis. It drops channels whose end level is exactly
        /// zero, because they get no on time in a slice.
        /// </summary>
        private static bool EndLevelWithZero(KeyValuePair<string, double> pair)
        {
            return pair.Value == 0;
        }

        /// <summary>
        /// Builds PWM slices for one channel. It returns null unless the channel is non-null with
        /// at least two nodes and cycleTime is positive. The node list is copied before anything is
        /// inserted, so the inserts do not reach channel.Nodes. The steps are: subdivide long
        /// General spans, expand cubic-spline nodes, cut one slice per node gap, attach marks,
        /// split each slice into DutyOn and DutyOff parts, and then split those parts at mark
        /// offsets.
        /// </summary>
        public static List<PwmOutputSlice> Analysis2(IChannel channel, double cycleTime)
        {
            List<PwmOutputSlice> resultNodes = null;

            if (channel != null && channel.Nodes.Count >= 2 && cycleTime > 0)
            {
                // Step1: Split the channel by Polyline.
                INode[] normalNodes = channel.Nodes.ToArray();
                var nodes = new List<INode>(normalNodes);

                // find indexes of normal nodes near polylines.
                var indexes = new List<IndexPair>();

                // Collects each pair of neighbouring General nodes whose times strictly increase.
                // Pairs with equal times, or with a non-General node, are never subdivided.
                for (int i = 1; i < nodes.Count; i++)
                {
                    INode node = nodes[i];
                    INode lastNode = nodes[i - 1];
                    if (node.Type == NodeType.General && lastNode.Type == NodeType.General)
                    {
                        if (node.Time > lastNode.Time)
                        {
                            var indexPair = new IndexPair { Start = i - 1, End = i };
                            indexes.Add(indexPair);
                        }
                    }
                }

                if (indexes.Count > 0)
                {
                    // The pairs are processed from the last one back. That way, inserting nodes
                    // after one pair's start does not shift the indexes of pairs still waiting to
                    // be processed.
                    indexes.Reverse();
                    foreach (IndexPair indexPair in indexes)
                    {
                        INode pairFirstNode = nodes[indexPair.Start];
                        INode pairLastNode = nodes[indexPair.End];

                        double timeSpan = pairLastNode.Time - pairFirstNode.Time;
                        // Spans no longer than cycleTime are kept as they are. Longer spans get
                        // interpolated nodes every cycleTime, stopping before the end node. For
                        // example, a span from (0, 0) to (25, 100) with cycleTime 10 gains (10,
                        // 40) and (20, 80).
                        if (timeSpan > cycleTime)
                        {
                            var newNodeList = new List<INode>();
                            double currentTime = pairFirstNode.Time + cycleTime;
                            double timeEnd = pairLastNode.Time;
                            while (currentTime < timeEnd)
                            {
                                double level = pairFirstNode.Level + (pairLastNode.Level - pairFirstNode.Level) * (currentTime - pairFirstNode.Time) / (pairLastNode.Time - pairFirstNode.Time);
                                INode node = new GeneralNode(currentTime, level);
                                newNodeList.Add(node);

                                currentTime += cycleTime;
                            }
                            if (newNodeList.Count > 0)
                                nodes.InsertRange(indexPair.Start + 1, newNodeList);
                        }
                    }
                }


                // Spline expansion runs only when at least one CubicSpline node is present.
                // GUIService receives the already subdivided list and cycleTime.
                if (nodes.Any(nd => nd.Type == NodeType.CubicSpline))
                {
                    //进行缎线缩分。
                    nodes = GUIService.GenerateCublicSplineNodes(nodes, cycleTime);
                }

                resultNodes = new List<PwmOutputSlice>();
                for (int i = 1; i < nodes.Count; i++)
                {
                    INode curNode = nodes[i];
                    INode lastNode = nodes[i - 1];

                    // Gaps of zero or negative length give no slice. Each slice starts at the
                    // earlier node and takes the later node's level; for example, nodes (0, 20)
                    // and (10, 40) give Time 0, Duration 10, Level 40.
                    if (curNode.Time - lastNode.Time > 0)
                    {
                        var pwmOutNodes = new PwmOutputSlice
                        {
                            Time = lastNode.Time,
                            Duration = curNode.Time - lastNode.Time,
                            Level = curNode.Level
                        };

                        resultNodes.Add(pwmOutNodes);
                    }
                }

                // Each mark goes to the first slice whose closed range covers its offset. A mark
                // on a shared boundary therefore lands in the earlier slice, and a mark outside
                // every slice is attached to none.
                foreach (IMark mark in channel.Marks)
                {
                    foreach (PwmOutputSlice resultNode in resultNodes)
                    {
                        if (resultNode.Time <= mark.Offset && mark.Offset <= resultNode.Time + resultNode.Duration)
                        {
                            resultNode.Marks.Add(mark);
                            break;
                        }
                    }
                }

                // The on part is Level percent of the slice, measured from its start, and the off
                // part is the rest. Time 0, Duration 10, Level 40 gives DutyOn 0..4 and DutyOff
                // 4..10. Level 0 yields only DutyOff, and level 100 only DutyOn.
                foreach (PwmOutputSlice resultNode in resultNodes)
                {
                    if (resultNode.Level > 0)
                    {
                        var pwmDataSlice = new PwmOutputDataSlice
                        {
                            Type = PwmOutputDataSliceType.DutyOn,
                            Time = resultNode.Time,
                            Duration = resultNode.Level / 100d * resultNode.Duration,
                            Level = resultNode.Level
                        };

                        resultNode.DataSlices.Add(pwmDataSlice);
                    }

                    if (resultNode.Level < 100)
                    {
                        var pwmDataSlice = new PwmOutputDataSlice
                        {
                            Type = PwmOutputDataSliceType.DutyOff,
                            Time = resultNode.Time + resultNode.Level / 100d * resultNode.Duration
                        };
                        pwmDataSlice.Duration = resultNode.Time + resultNode.Duration - pwmDataSlice.Time;
                        pwmDataSlice.Level = resultNode.Level;
                        resultNode.DataSlices.Add(pwmDataSlice);
                    }

                    if (resultNode.Marks.Count > 0)
                    {
                        foreach (Core.IMark mark in resultNode.Marks)
                        {
                            // The loop breaks right after inserting, because changing DataSlices
                            // while enumerating it would make the next foreach step throw. Each
                            // mark is therefore placed once, in the first data slice that covers
                            // it. IndexOf is needed because foreach gives no index.
                            foreach (PwmOutputDataSlice dataSlice in resultNode.DataSlices)
                            {
                                if (dataSlice.Time <= mark.Offset && mark.Offset <= dataSlice.Time + dataSlice.Duration)
                                {
                                    int dataSliceIndex = resultNode.DataSlices.IndexOf(dataSlice);

                                    // A mark on a data slice's edge becomes a zero-length
                                    // ActionMark, placed before the slice when it sits at the
                                    // start and after it when it sits at the end. DutyOn ends
                                    // where DutyOff starts, so a mark on that shared edge is
                                    // placed after DutyOn.
                                    if (mark.Offset == dataSlice.Time ||
                                        mark.Offset == dataSlice.Time + dataSlice.Duration)
                                    {
                                        var pwmMarkDataSlice = new PwmOutputDataSlice();
                                        pwmMarkDataSlice.Type = PwmOutputDataSliceType.ActionMark;
                                        pwmMarkDataSlice.Time = mark.Offset;
                                        pwmMarkDataSlice.Mark = mark;

                                        if (mark.Offset == dataSlice.Time)
                                            resultNode.DataSlices.Insert(dataSliceIndex, pwmMarkDataSlice);
                                        else
                                            resultNode.DataSlices.Insert(dataSliceIndex + 1, pwmMarkDataSlice);
                                    }
                                    else
                                    {
                                        // An interior mark splits the slice: the original is
                                        // shortened to end at the mark, and the remainder keeps
                                        // its type and level. Both inserts use index + 1 with the
                                        // remainder inserted first, so the order becomes original,
                                        // mark, remainder. For example, DutyOn 0..4 with a mark at
                                        // 1 becomes DutyOn 0..1, an ActionMark at 1, and DutyOn
                                        // 1..4.
                                        var pwmMarkDataSlice = new PwmOutputDataSlice
                                        {
                                            Type = PwmOutputDataSliceType.ActionMark,
                                            Time = mark.Offset,
                                            Mark = mark
                                        };
                                        var lastPwmDataSlice = new PwmOutputDataSlice
                                        {
                                            Type = dataSlice.Type,
                                            Time = mark.Offset,
                                            Duration = dataSlice.Time + dataSlice.Duration - mark.Offset,
                                            Level = dataSlice.Level
                                        };

                                        dataSlice.Duration = mark.Offset - dataSlice.Time;

                                        resultNode.DataSlices.Insert(dataSliceIndex + 1, lastPwmDataSlice);
                                        resultNode.DataSlices.Insert(dataSliceIndex + 1, pwmMarkDataSlice);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return resultNodes;
        }

        /// <summary>
        /// Builds PWM slices for several channels that run together. It returns null unless
        /// channels is non-null and non-empty and cycleTime is positive. It changes the caller's
        /// channels: a channel with fewer than two nodes is given a flat zero line, and every other
        /// channel gets a node at the common end time. Channel names key every level and pin
        /// dictionary, so they must be distinct, because Dictionary.Add throws on a repeated key.
        /// </summary>
        public static List<MultiPwmOutputSlice> Analysis(List<IChannel> channels, double cycleTime)
        {
            List<MultiPwmOutputSlice> resultNodes = null;

            if (channels != null && channels.Count > 0 && cycleTime > 0)
            {

                //1.Mix all time nodes.
                //Find the longest channel
                double timeEnd = channels.Where(ch => ch.Nodes != null && ch.Nodes.Count >= 2).Select(ch => new { ch, endNode = ch.Nodes[0] }).Select(@t => @t.ch.Nodes[@t.ch.Nodes.Count - 1]).Select(endNode => endNode.Time).Concat(new double[1]).Max();
                foreach (IChannel channel in channels)
                {
                    // Because GetNodeLevel returns 0 past a channel's last node, this padding is
                    // what lets each channel keep its final level up to the common end.
                    if (channel.Nodes == null || channel.Nodes.Count < 2)
                    {
                        channel.Nodes = new List<INode>();
                        var startNode = new GeneralNode(0, 0);
                        var endNode = new GeneralNode(timeEnd, 0);
                        channel.Nodes.Add(startNode);
                        channel.Nodes.Add(endNode);
                    }
                    else
                    {
                        INode endNode = channel.Nodes[channel.Nodes.Count - 1];
                        if (endNode.Time < timeEnd)
                        {
                            var node = new GeneralNode(timeEnd, endNode.Level);
                            channel.Nodes.Add(node);
                        }
                    }
                }

                var timeOffsetList = new List<double>();
                // Every distinct node time from all channels becomes a section boundary once
                // sorted. Duplicates are detected by exact double equality.
                foreach (IChannel channel in channels)
                {
                    foreach (INode node in channel.Nodes)
                    {
                        if (timeOffsetList.Count == 0)
                            timeOffsetList.Add(node.Time);
                        else
                        {
                            if (!timeOffsetList.Contains(node.Time))
                                timeOffsetList.Add(node.Time);
                        }
                    }
                }
                if (timeOffsetList.Count > 0)
                    timeOffsetList.Sort();

                var levelChangeSections = new List<LevelChangeSection>();
                // Each section stores every channel's level at both of its boundaries. With n
                // distinct times there are n - 1 sections, so a single distinct time gives no
                // sections and no slices.
                for (int i = 0; i < timeOffsetList.Count - 1; i++)
                {
                    double sectionStartTime = timeOffsetList[i];
                    double sectionEndTime = timeOffsetList[i + 1];
                    var section = new LevelChangeSection { StartTime = sectionStartTime, EndTime = sectionEndTime };

                    foreach (IChannel channel in channels)
                    {
                        double startLevel = GetNodeLevel(channel, sectionStartTime);
                        double endLevel = GetNodeLevel(channel, sectionEndTime);
                        section.StartLevels.Add(channel.Name, startLevel);
                        section.EndLevels.Add(channel.Name, endLevel);
                    }

                    levelChangeSections.Add(section);
                }

                // Neighbouring sections that are both flat and hold the same levels are merged;
                // for example, sections 0..5 and 5..8 with every level constant and equal become
                // 0..8. The i-- re-checks the grown section against its new neighbour, so a run of
                // any length collapses into one section.
                for (int i = 0; i < levelChangeSections.Count - 1; i++)
                {
                    LevelChangeSection currentSec = levelChangeSections[i];
                    LevelChangeSection nextSec = levelChangeSections[i + 1];

                    if (currentSec.IsHorizontal() && nextSec.IsHorizontal())
                    {
                        bool lvIsTheSame =
                            currentSec.StartLevels.All(startLevel => startLevel.Value == nextSec.EndLevels[startLevel.Key]);

                        if (lvIsTheSame)
                        {
                            currentSec.EndTime = nextSec.EndTime;
                            levelChangeSections.RemoveAt(i + 1);
                            i--;
                        }
                    }
                }

                //Cut "LevelChangeSection" with fixed size. 
                resultNodes = new List<MultiPwmOutputSlice>();
                // Each section is cut from its own start into full cycleTime slices plus one
                // shorter tail, so slices line up with section boundaries rather than with a
                // global grid. For example, a section 0..25 with cycleTime 10 gives 0..10, 10..20
                // and 20..25. Each slice samples every channel's level at its start and end.
                foreach (LevelChangeSection levelChangeSection in levelChangeSections)
                {
                    double secStartTime = levelChangeSection.StartTime;
                    double secEndTime = levelChangeSection.EndTime;
                    double currTime = levelChangeSection.StartTime;
                    while (currTime + cycleTime <= secEndTime)
                    {
                        var multiPwmOutputSlice = new MultiPwmOutputSlice
                        {
                            Time = currTime,
                            Duration = cycleTime
                        };

                        foreach (IChannel ch in channels)
                        {
                            double startLevel = GetNodeLevel(ch, currTime);
                            double endLevel = GetNodeLevel(ch, currTime + cycleTime);
                            multiPwmOutputSlice.StartLevels.Add(ch.Name, startLevel);
                            multiPwmOutputSlice.EndLevels.Add(ch.Name, endLevel);
                        }
                        resultNodes.Add(multiPwmOutputSlice);

                        currTime += cycleTime;
                    }

                    if (currTime < secEndTime)
                    {
                        //last slice.
                        var multiPwmOutputSlice = new MultiPwmOutputSlice
                        {
                            Time = currTime,
                            Duration = secEndTime - currTime
                        };

                        foreach (IChannel ch in channels)
                        {
                            double startLevel = GetNodeLevel(ch, currTime);
                            double endLevel = GetNodeLevel(ch, secEndTime);
                            multiPwmOutputSlice.StartLevels.Add(ch.Name, startLevel);
                            multiPwmOutputSlice.EndLevels.Add(ch.Name, endLevel);
                        }
                        resultNodes.Add(multiPwmOutputSlice);
                    }
                }

                //Collect all marks but not to repeat
                var collectMarks = new List<IMark>();
                // Marks from all channels are pooled with one mark per offset: a later mark at an
                // offset already seen replaces the earlier one, so the last channel in order wins.
                // Breaking right after RemoveAt keeps the inner foreach from continuing over the
                // changed list.
                foreach (IChannel ch in channels)
                {
                    foreach (IMark mark in ch.Marks)
                    {
                        foreach (IMark collectMark in collectMarks)
                        {
                            if (collectMark.Offset == mark.Offset)
                            {
                                int index = collectMarks.IndexOf(collectMark);
                                collectMarks.RemoveAt(index);
                                break;
                            }
                        }

                        collectMarks.Add(mark);
                    }
                }

                var removeMarkIndexes = new List<int>();
                // Each pooled mark is attached to the first slice whose half-open range [Time,
                // Time + Duration) holds its offset. The matched indexes are gathered in ascending
                // order and removed afterwards from the highest down. This keeps the earlier
                // indexes valid and avoids changing the list during enumeration.
                foreach (IMark mark in collectMarks)
                {
                    foreach (MultiPwmOutputSlice resultNode in resultNodes)
                    {
                        if (resultNode.Time <= mark.Offset && mark.Offset < resultNode.Time + resultNode.Duration)
                        {
                            resultNode.Marks.Add(mark);

                            int markIndex = collectMarks.IndexOf(mark);
                            removeMarkIndexes.Add(markIndex);

                            break;
                        }
                    }
                }

                if (removeMarkIndexes.Count > 0)
                {
                    removeMarkIndexes.Reverse();
                    foreach (int removeMarkIndex in removeMarkIndexes)
                    {
                        collectMarks.RemoveAt(removeMarkIndex);
                    }
                }

                // Marks that fit no slice, such as one at or past the final end time, are attached
                // to the last slice but stay in collectMarks for the data slice step.
                if (collectMarks.Count > 0 && resultNodes.Count > 0)
                {
                    MultiPwmOutputSlice lastSlice = resultNodes[resultNodes.Count - 1];
                    foreach (IMark collectMark in collectMarks)
                    {
                        lastSlice.Marks.Add(collectMark);
                    }
                }

                //Add DataSlices list and ActionMark data slice.
                foreach (MultiPwmOutputSlice resultNode in resultNodes)
                {
                    #region analysis duty
                    #region analysis single data slice.
                    // nextPin starts with each channel on ("1") unless its end level is zero. Only
                    // EndLevels drive the duty here; StartLevels are not read.
                    var nextPin = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, double> endLevel in resultNode.EndLevels)
                    {
                        string dataSliceFlag = "1";
                        if (endLevel.Value == 0)
                            dataSliceFlag = "0";

                        nextPin.Add(endLevel.Key, dataSliceFlag);
                    }

                    // Sorting the non-zero end levels in ascending order gives nested on windows
                    // measured from the slice start. Each step covers lastLevel% to curLevel% of
                    // the slice, carries the pin states in force at that point, and then turns
                    // that channel's pin off. For example, with Time 0, Duration 10 and end levels
                    // A=30, B=70, C=0, the result is DutyOn 0..3 with A and B on, DutyOn 3..7 with
                    // only B on, and DutyOff 7..10 with every pin off.
                    var levels = new List<KeyValuePair<string, double>>(resultNode.EndLevels);
                    levels.Sort((firstPair, nextPair) => { return firstPair.Value.CompareTo(nextPair.Value); });

                    levels.RemoveAll(EndLevelWithZero);
                    if (levels.Count > 0)
                    {
                        for (int i = 0; i < levels.Count; i++)
                        {
                            KeyValuePair<string, double> pair = levels[i];

                            double curLevel = pair.Value;
                            double lastLevel = 0;
                            if (i > 0)
                                lastLevel = levels[i - 1].Value;

                            double duration = curLevel - lastLevel;
                            // Equal levels give a zero duration and no slice, but the pin still
                            // turns off, so channels that share a level end in the same step.
                            if (duration > 0)
                            {
                                var dataSlice = new MultiPwmOutputDataSlice();
                                dataSlice.Type = PwmOutputDataSliceType.DutyOn;

                                double dataSliceDuration = resultNode.Duration * (duration / 100);
                                double dataSliceTime = resultNode.Time + resultNode.Duration * (curLevel / 100);

                                dataSlice.Time = dataSliceTime - dataSliceDuration;
                                dataSlice.Duration = dataSliceDuration;
                                dataSlice.Level = pair.Value;

                                foreach (KeyValuePair<string, string> keyValuePair in nextPin)
                                {
                                    dataSlice.PinsStates.Add(keyValuePair.Key, keyValuePair.Value);
                                }

                                resultNode.DataSlices.Add(dataSlice);
                            }

                            nextPin[pair.Key] = "0";
                        }

                        // Adds the off tail after the highest level, by which point every pin is
                        // "0". A top level of 100 or more leaves no tail.
                        KeyValuePair<string, double> lastPair = levels[levels.Count - 1];
                        if (lastPair.Value < 100)
                        {
                            var dataSlice = new MultiPwmOutputDataSlice();
                            dataSlice.Type = PwmOutputDataSliceType.DutyOff;

                            double time = resultNode.Time + resultNode.Duration * (lastPair.Value / 100);
                            dataSlice.Time = time;
                            dataSlice.Duration = resultNode.Time + resultNode.Duration - time;
                            dataSlice.Level = 0;
                            foreach (KeyValuePair<string, string> keyValuePair in nextPin)
                            {
                                dataSlice.PinsStates.Add(keyValuePair.Key, keyValuePair.Value);
                            }

                            resultNode.DataSlices.Add(dataSlice);
                        }
                    }
                    else
                    {
                        // When every end level is zero, a single DutyOff covers the whole slice
                        // with every pin off.
                        var dataSlice = new MultiPwmOutputDataSlice();
                        dataSlice.Type = PwmOutputDataSliceType.DutyOff;
                        dataSlice.Time = resultNode.Time;
                        dataSlice.Duration = resultNode.Duration;
                        dataSlice.Level = 0;
                        foreach (KeyValuePair<string, string> keyValuePair in nextPin)
                        {
                            dataSlice.PinsStates.Add(keyValuePair.Key, keyValuePair.Value);
                        }

                        resultNode.DataSlices.Add(dataSlice);
                    }

                    #endregion
                    #endregion

                    // At this point collectMarks holds only the marks that fitted no slice's
                    // half-open range. Each one is placed in the first non-mark data slice of this
                    // slice whose closed range covers it. It is then removed once this slice is
                    // done, so later slices do not place it again.
                    var removePropertyIndexes = new List<int>();
                    foreach (var mark in collectMarks)
                    {
                        foreach (MultiPwmOutputDataSlice dataSlice in resultNode.DataSlices)
                        {
                            if (dataSlice.Type != PwmOutputDataSliceType.ActionMark)
                            {
                                if (dataSlice.Time <= mark.Offset && mark.Offset <= dataSlice.Time + dataSlice.Duration)
                                {
                                    int dataSliceIndex = resultNode.DataSlices.IndexOf(dataSlice);

                                    // An edge mark becomes a zero-length ActionMark before or
                                    // after the data slice. An interior mark puts the ActionMark
                                    // at index + 1 and the remainder at index + 2, then shortens
                                    // the original to end at the mark. The remainder copies the
                                    // pin states and is skipped when it would be empty.
                                    if (dataSlice.Time == mark.Offset || mark.Offset == dataSlice.Time + dataSlice.Duration)
                                    {
                                        var pwmMarkDataSlice = new MultiPwmOutputDataSlice
                                        {
                                            Type = PwmOutputDataSliceType.ActionMark,
                                            Mark = mark,
                                            Time = mark.Offset
                                        };

                                        if (dataSlice.Time == mark.Offset)
                                            resultNode.DataSlices.Insert(dataSliceIndex, pwmMarkDataSlice);
                                        else
                                            resultNode.DataSlices.Insert(dataSliceIndex + 1, pwmMarkDataSlice);
                                    }
                                    else
                                    {
                                        var pwmMarkDataSlice = new MultiPwmOutputDataSlice
                                        {
                                            Type = PwmOutputDataSliceType.ActionMark,
                                            Mark = mark,
                                            Time = mark.Offset
                                        };
                                        resultNode.DataSlices.Insert(dataSliceIndex + 1, pwmMarkDataSlice);

                                        if (dataSlice.Time + dataSlice.Duration - mark.Offset > 0)
                                        {
                                            var nextPwmDataSlice = new MultiPwmOutputDataSlice
                                            {
                                                Type = dataSlice.Type,
                                                Time = mark.Offset,
                                                Duration = dataSlice.Time + dataSlice.Duration - mark.Offset,
                                                Level = dataSlice.Level
                                            };

                                            foreach (KeyValuePair<string, string> keyValuePair in dataSlice.PinsStates)
                                            {
                                                nextPwmDataSlice.PinsStates.Add(keyValuePair.Key, keyValuePair.Value);
                                            }

                                            resultNode.DataSlices.Insert(dataSliceIndex + 2, nextPwmDataSlice);
                                        }

                                        dataSlice.Duration = mark.Offset - dataSlice.Time;
                                    }

                                    // Breaking after the insert avoids stepping on through
                                    // DataSlices after it has changed. The mark's index is removed
                                    // only after the outer loop, since collectMarks is still being
                                    // enumerated.
                                    int markIndex = collectMarks.IndexOf(mark);
                                    removePropertyIndexes.Add(markIndex);

                                    break;
                                }
                            }
                        }
                    }

                    if (removePropertyIndexes.Count > 0)
                    {
                        removePropertyIndexes.Reverse();
                        foreach (int removePropertyIndex in removePropertyIndexes)
                        {
                            collectMarks.RemoveAt(removePropertyIndex);
                        }
                    }
                }
            }

            return resultNodes;
        }
    }
}
