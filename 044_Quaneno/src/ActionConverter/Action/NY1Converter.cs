/*
 * Turns a section's channels into an NY1 byte stream. Parse fills the shared Events list from each
 * enabled channel, merging long runs of equal level into 8-tick events. It then sorts the events
 * by time and channel and pads channels that end early with level-0 events, so all channels finish
 * together. The output methods encode each level or ramp event with NY1BinaryCode.Level and append
 * the end code, producing an .a1x file, a byte list or a DW listing. Every public entry point sets
 * Channels before Parse runs, and the outputs read Events only after Parse has filled it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.ActionConverter.Action
{
    public class NY1Converter : AbstractConverter
    {
        #region Constant
        /// <summary>
        /// Block size in bytes; GetSectionSize pads the encoded data up to a multiple of it.
        /// </summary>
        const int baseLength = 16;
        #endregion

        #region Property
        /// <summary>
        /// Cleared and refilled by each Parse, then read by every output method in sorted order.
        /// </summary>
        protected List<ISignalConverterEvent> Events { get; set; } = new List<ISignalConverterEvent>();
        /// <summary>
        /// Set from the section by each public entry point before parsing.
        /// </summary>
        protected List<IChannel> Channels { get; set; } = new List<IChannel>();
        /// <summary>
        /// When set, a channel whose name matches a curve is gamma-adjusted before its data nodes
        /// are generated; null leaves every channel unadjusted.
        /// </summary>
        public GammaAdjustSettings GammaAdjustSettings { get; set; } = null;
        #endregion

        #region Constructor
        public NY1Converter () : base()
        {
            // NY1 output is produced with the base converter's Encrypt option off.
            this.Encrypt = false;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// File path: records the channels and the path, then runs the base ConvertFlow. A false
        /// result becomes Fail, and both results carry the collected warnings and errors.
        /// </summary>
        public virtual ConverterResult Convert(string filePath, ISection section)
        {
            this.Channels = section.Channels;
            this.CurrentFilePath = filePath;
            if (!this.ConvertFlow())
                return new ConverterResult(ConverterResults.Fail, this.WarningMessages, this.ErrorMessages);
            return new ConverterResult(ConverterResults.Success, this.WarningMessages, this.ErrorMessages);
        }

        /// <summary>
        /// In-memory path: parses, writes a section listing named after the section when listing is
        /// on and the output directory exists, then returns the encoded bytes. converterData stays
        /// empty if parsing fails.
        /// </summary>
        public virtual ConverterResult Convert(ISection section, out List<byte> converterData)
        {
            converterData = new List<byte>();
            this.Channels = section.Channels;

            if (!this.Parse())
                return new ConverterResult(ConverterResults.Fail, this.WarningMessages, this.ErrorMessages);
            if (this.IsOutputListFile && Directory.Exists(this.OutputDirectoryPath))
            {
                string outputPath = Path.Combine(this.OutputDirectoryPath, section.Name + ".lst");
                this.OutputSectionListFile(outputPath);
            }

            if (!this.OutputConvertedData(out converterData))
                return new ConverterResult(ConverterResults.Fail, this.WarningMessages, this.ErrorMessages);
            return new ConverterResult(ConverterResults.Success, this.WarningMessages, this.ErrorMessages);
        }

        /// <summary>
        /// Returns the size the section would take once encoded, rounded up to 16-byte blocks with
        /// 0xFF filler, or 0 if parsing or encoding fails. Example: 37 bytes leaves 37 % 16 = 5, so
        /// 11 filler bytes give 48. Even an empty section encodes the end code, so a success is at
        /// least 16.
        /// </summary>
        public virtual long GetSectionSize(ISection section)
        {
            this.Channels = section.Channels;
            if (!this.Parse())
                return 0;

            if (!this.OutputConvertedData(out List<byte> converterData))
                return 0;

            if (converterData.Count % baseLength > 0)
            {
                int addLength = baseLength - converterData.Count % baseLength;
                for (int i = 0; i < addLength; i ++)
                    converterData.Add(0xFF);
            }
            return converterData.Count;
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// Reports success when a VioFile can be built from the current path; any exception during
        /// construction gives false.
        /// </summary>
        protected override bool LoadFile()
        {
            try
            {
                return !new VioFile(this.CurrentFilePath).Equals(null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds Events from scratch. One pass per enabled channel turns its data nodes into
        /// level events; the list is then sorted, padded so every channel ends at the same time,
        /// and sorted again.
        /// </summary>
        protected override bool Parse()
        {
            // The longest run of equal-level nodes merged into one event, matching the 8-tick code
            // NY1BinaryCode.Level emits.
            const int maxRepeatLength = 8;
            this.Events.Clear();
            for (int channelIndex = 0; channelIndex < this.Channels.Count; channelIndex++)
            {
                IChannel currentChannel = this.Channels[channelIndex];
       
                // Disabled channels are skipped, but channelIndex still advances, so each event's
                // Channel number keeps its channel's position in the section.
                if (!currentChannel.Enable)
                    continue;

                List<INode> dataNodes = null;

                // The first gamma curve whose Name equals the channel name is applied to the nodes
                // before GenerateDataNodes runs at the NY1 time base. With no match, or with no
                // settings, the raw nodes are used.
                if (this.GammaAdjustSettings != null)
                {
                    bool isGammaCurve = false;
                    foreach (GammaAdjustCurve item in this.GammaAdjustSettings.GammaAdjustCurves.Where(curve => curve.Name == currentChannel.Name))
                    {
                        isGammaCurve = true;
                        ICurve gammaCurve = item.Curve;
                        List<INode> gammaAdjustNodes = GUIService.GetGammaAdjustNodes(currentChannel.Nodes, gammaCurve, NY1SignalConverterDef.TimeBase);
                        dataNodes = GUIService.GenerateDataNodes(gammaAdjustNodes, NY1SignalConverterDef.TimeBase);
                        break;
                    }
                    if (!isGammaCurve)
                        dataNodes = GUIService.GenerateDataNodes(currentChannel.Nodes, NY1SignalConverterDef.TimeBase);
                }
                else
                    dataNodes = GUIService.GenerateDataNodes(currentChannel.Nodes, NY1SignalConverterDef.TimeBase);

                // Scans forward from node1, counting following nodes at the same level up to
                // maxRepeatLength, and emits one event for node1 when the run ends. A run that
                // stops short of eight followers gives node1 a one-tick event, and the next node
                // is then scanned in turn. So five equal nodes followed by a change yield five
                // one-tick events.
                for (int nodeIndex = 0; nodeIndex < dataNodes.Count; nodeIndex++)
                {
                    INode node1 = dataNodes[nodeIndex];
                    int sameLevelCount = 0;
                    for (int nextIndex = nodeIndex + 1; nextIndex < dataNodes.Count; nextIndex ++)
                    {
                        INode node2 = dataNodes[nextIndex];
                        if (node2.Time == node1.Time)
                            break;
                        // The count check sends the node after eight matched followers to the else
                        // branch, which closes an 8-tick event even if that node has the same
                        // level.
                        if (Math.Abs(node1.Level - node2.Level) < 0.000001 && (sameLevelCount != maxRepeatLength))
                        {
                            sameLevelCount ++;
                            // When the list ends during a run, the event is emitted here; a full
                            // run of eight moves nodeIndex to the last node, which ends the
                            // channel.
                            if (nextIndex == dataNodes.Count - 1)
                            {
                                ISignalConverterEvent convEvent = new SignalConverterLevelEvent();
                                convEvent.Channel = channelIndex;
                                convEvent.ChannelName = currentChannel.Name;
                                convEvent.Time = node1.Time;
                                // The level is round-tripped through an invariant-culture string
                                // and rounded half away from zero, so 48.5 becomes 49 where
                                // default rounding would give 48.
                                convEvent.Level = (int)Math.Round(double.Parse(node1.Level.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero);
                                if (sameLevelCount == maxRepeatLength)
                                {
                                    convEvent.Length = NY1SignalConverterDef.TimeBase * 8;
                                    nodeIndex = nextIndex;
                                }
                                else
                                {
                                    convEvent.Length = NY1SignalConverterDef.TimeBase;
                                }
                                this.Events.Add(convEvent);
                                break;
                            }
                        }
                        else
                        {
                            ISignalConverterEvent convEvent = new SignalConverterLevelEvent();
                            convEvent.Channel = channelIndex;
                            convEvent.ChannelName = currentChannel.Name;
                            convEvent.Time = node1.Time;
                            convEvent.Level = (int)Math.Round(double.Parse(node1.Level.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero);
                            // For a full run, nextIndex - 2 plus the loop's increment resumes at
                            // nodeIndex + 8, the first node the 8-tick event does not cover.
                            // Example: with node1 at 10, the full run is detected at nextIndex 19,
                            // and the next scan starts at node 18.
                            if (sameLevelCount == maxRepeatLength)
                            {
                                convEvent.Length = NY1SignalConverterDef.TimeBase * 8;
                                if (nextIndex < dataNodes.Count)
                                    nodeIndex = nextIndex - 2;
                                else
                                    nodeIndex = dataNodes.Count - 1;
                            }
                            else
                                convEvent.Length = NY1SignalConverterDef.TimeBase;
                            this.Events.Add(convEvent);
                            break;
                        }
                    }
                }
            }
            // Orders events by time, then by channel, so the backward scan below meets each
            // channel's latest event first.
            this.Events.Sort(new NY1EventComparer());
            // Latest end time (Time + Length) over all channels; channels with no events are not
            // tracked and get no padding.
            double totalTime = 0;
            Dictionary<int, ISignalConverterEvent> lastEvents = new Dictionary<int, ISignalConverterEvent>();
            for (int i = Events.Count - 1; i > -1; i--)
            {
                ISignalConverterEvent convEvent = this.Events[i];
                if (!lastEvents.ContainsKey(convEvent.Channel))
                {
                    lastEvents[convEvent.Channel] = convEvent;
                    totalTime = Math.Max(totalTime, convEvent.Time + convEvent.Length);
                }
            }
            // Each channel ending before totalTime gets a level-0 event filling the gap. Example:
            // if channel 0 ends at 62.5 and channel 1 at 78.125, channel 0 gets a level-0 event at
            // 62.5 of length 15.625.
            foreach (ISignalConverterEvent value in lastEvents.Values)
            {
                double lastEndTime = value.Time + value.Length;
                if (lastEndTime < totalTime)
                {
                    ISignalConverterEvent convEvent = new SignalConverterLevelEvent();
                    convEvent.Channel = value.Channel;
                    convEvent.ChannelName = value.ChannelName;
                    convEvent.Time = lastEndTime;
                    convEvent.Level = 0;
                    convEvent.Length = totalTime - lastEndTime;
                    this.Events.Add(convEvent);
                }
            }

            // Re-sorts so the padding events take their place in time order.
            this.Events.Sort(new NY1EventComparer());
            return true;
        }

        /// <summary>
        /// Writes the .a1x binary: one Level code per level or ramp event in sorted order, then the
        /// end code; mark events are skipped.
        /// </summary>
        protected override bool OutputConvertedFile()
        {
            this.OutputFilePath = this.GetOutputFilePath(".a1x");
            // The old file is deleted because File.OpenWrite does not truncate, so a shorter
            // output would otherwise keep stale trailing bytes.
            if (File.Exists(this.OutputFilePath))
                File.Delete(this.OutputFilePath);
            using(BinaryWriter binaryWriter = new BinaryWriter(File.OpenWrite(this.OutputFilePath)))
            {
                foreach (ISignalConverterEvent convEvent in this.Events.Where(signalEvent => signalEvent is SignalConverterLevelEvent || signalEvent is SignalConverterRampEvent))
                {
                    this.WriteDataToFile(binaryWriter, NY1BinaryCode.Level(convEvent.Length, convEvent.Level));
                }
                this.WriteDataToFile(binaryWriter, NY1BinaryCode.End());
            }

            return true;
        }

        /// <summary>
        /// Same encoding as the .a1x file, collected in memory; the end code is always appended, so
        /// the result is never empty.
        /// </summary>
        protected override bool OutputConvertedData(out List<byte> converterData)
        {
            converterData = new List<byte>();
            foreach (ISignalConverterEvent convEvent in this.Events)
            {
                if (convEvent is SignalConverterLevelEvent || convEvent is SignalConverterRampEvent)
                    converterData.AddRange(NY1BinaryCode.Level(convEvent.Length, convEvent.Level));
            }
            converterData.AddRange(NY1BinaryCode.End());
            return true;
        }

        /// <summary>
        /// Writes a text listing of the same bytes. Each event's codes become DW lines in uppercase
        /// hex between separator lines, and the last line is annotated with the event's channel,
        /// time, level and length. Example: level 0 over 8 ticks lists as DW 0xFF.
        /// </summary>
        protected override bool OutputListFile()
        {
            string outputPath = this.GetOutputFilePath(".lst");
            if (File.Exists(outputPath))
                File.Delete(outputPath);
            using(StreamWriter streamWriter = new StreamWriter(File.OpenWrite(outputPath)))
            {
                Data binaryCodes;
                foreach (ISignalConverterEvent convEvent in this.Events)
                {
                    if (convEvent is SignalConverterLevelEvent)
                    {
                        binaryCodes = NY1BinaryCode.Level(convEvent.Length, convEvent.Level);
                        streamWriter.WriteLine(";================================================================================================================");
                        for (int i = 0; i < binaryCodes.Count; i ++)
                        {
                            if (i == binaryCodes.Count - 1)
                            {
                                streamWriter.WriteLine($"DW 0x{binaryCodes[binaryCodes.Count - 1]:X}\t\t;Level, Channel = {convEvent.Channel}, Time = {convEvent.Time}, Level = {convEvent.Level}, Length = {convEvent.Length}");
                                streamWriter.WriteLine(";================================================================================================================");
                            }
                            else
                                streamWriter.WriteLine($"DW 0x{binaryCodes[i]:X}");
                        }
                    }
                    else if (convEvent is SignalConverterRampEvent)
                    {
                        // Ramp events use the same Level code as level events and differ only in
                        // the annotation.
                        binaryCodes = NY1BinaryCode.Level(convEvent.Length, convEvent.Level);
                        streamWriter.WriteLine(";================================================================================================================");
                        for (int i = 0; i < binaryCodes.Count; i ++)
                        {
                            if(i == binaryCodes.Count - 1)
                            {
                                streamWriter.WriteLine($"DW 0x{binaryCodes[binaryCodes.Count - 1]:X}\t\t;Ramp, Channel = {convEvent.Channel}, Time = {convEvent.Time}, Level = {convEvent.Level}, Length = {convEvent.Length}");
                                streamWriter.WriteLine(";================================================================================================================");
                            }
                            else
                                streamWriter.WriteLine($"DW 0x{binaryCodes[i]:X}");
                        }
                    }
                }
                // The end code closes the listing with its own annotated block.
                binaryCodes = NY1BinaryCode.End();
                streamWriter.WriteLine(";================================================================================================================");
                for (int i = 0; i < binaryCodes.Count; i++)
                {
                    if(i == binaryCodes.Count - 1)
                    {
                        streamWriter.WriteLine($"DW 0x{binaryCodes[binaryCodes.Count - 1]:X}\t\t;End");
                        streamWriter.WriteLine(";================================================================================================================");
                    }
                    else
                        streamWriter.WriteLine($"DW 0x{binaryCodes[i]:X}");
                }
            }

            return true;
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Per-section variant of OutputListFile used by the in-memory Convert. It has the same
        /// layout, but annotations name the channel by its name instead of its index, with O3 shown
        /// as IO3.
        /// </summary>
        private void OutputSectionListFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
            using (StreamWriter streamWriter = new StreamWriter(File.OpenWrite(filePath)))
            {
                Data binaryCodes;
                foreach (ISignalConverterEvent convEvent in this.Events)
                {
                    var channelName = convEvent.ChannelName;
                    if (channelName == "O3") channelName = "IO3";
                    if (convEvent is SignalConverterLevelEvent)
                    {
                        binaryCodes = NY1BinaryCode.Level(convEvent.Length, convEvent.Level);
                        streamWriter.WriteLine(";================================================================================================================");
                        for (int i = 0; i < binaryCodes.Count; i++)
                        {
                            if (i == binaryCodes.Count - 1)
                            {
                                streamWriter.WriteLine($"DW 0x{binaryCodes[binaryCodes.Count - 1]:X}\t\t;Level, Pin = {channelName}, Time = {convEvent.Time}, Level = {convEvent.Level}, Length = {convEvent.Length}");
                                streamWriter.WriteLine(";================================================================================================================");
                            }
                            else
                                streamWriter.WriteLine($"DW 0x{binaryCodes[i]:X}");
                        }
                    }
                    else if (convEvent is SignalConverterRampEvent)
                    {
                        binaryCodes = NY1BinaryCode.Level(convEvent.Length, convEvent.Level);
                        streamWriter.WriteLine(";================================================================================================================");
                        for (int i = 0; i < binaryCodes.Count; i++)
                        {
                            if (i == binaryCodes.Count - 1)
                            {
                                streamWriter.WriteLine($"DW 0x{binaryCodes[binaryCodes.Count - 1]:X}\t\t;Ramp, Channel = {channelName}, Time = {convEvent.Time}, Level = {convEvent.Level}, Length = {convEvent.Length}");
                                streamWriter.WriteLine(";================================================================================================================");
                            }
                            else
                                streamWriter.WriteLine($"DW 0x{binaryCodes[i]:X}");
                        }
                    }
                }
                binaryCodes = NY1BinaryCode.End();
                streamWriter.WriteLine(";================================================================================================================");
                for (int i = 0; i < binaryCodes.Count; i++)
                {
                    if (i == binaryCodes.Count - 1)
                    {
                        streamWriter.WriteLine($"DW 0x{binaryCodes[binaryCodes.Count - 1]:X}\t\t;End");
                        streamWriter.WriteLine(";================================================================================================================");
                    }
                    else
                        streamWriter.WriteLine($"DW 0x{binaryCodes[i]:X}");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Orders events by time, breaking ties by lower channel first. Within one channel and time, it
    /// returns -1 when a mark event is compared with a level or ramp event. Example: (channel 1,
    /// time 0) precedes (channel 0, time 7.8125), and (channel 0, time 0) precedes (channel 1, time
    /// 0).
    /// </summary>
    class NY1EventComparer : IComparer<ISignalConverterEvent>
    {
        public int Compare(ISignalConverterEvent event1, ISignalConverterEvent event2)
        {
            if (event1.Equals(event2))
                return 0;
            if (event1.Channel < event2.Channel)
                return event1.Time > event2.Time ? 1 : -1;
            if (event1.Channel > event2.Channel)
                return event1.Time < event2.Time ? -1 : 1;
            if (event1.Time < event2.Time)
                return -1;
            if (event1.Time > event2.Time)
                return 1;
            return (event1 is SignalConverterMarkEvent) && ((event2 is SignalConverterLevelEvent) || (event2 is SignalConverterRampEvent)) ? -1 : 0;
        }
    }
}
