/*
 * Turns a section of level-over-time channels into a byte stream and, when list output is on, into
 * a readable .lst record of those bytes. Convert checks the input, and AdjustLength copies the
 * channels and pads shorter ones out to the longest span. Parse then resamples each copy at
 * timeBase steps and merges runs of unchanged samples into events of 1, 2, 8 or 32 steps.
 * GenerateData turns those events into bytes and appends an end marker. The event list and the
 * debug list are instance state shared by these calls, so Parse must run before GenerateData, and
 * GenerateData must run before GenerateListFile; Convert clears the events and channel copies at
 * the end.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;

#endregion

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// Keeps the conversion settings and the working state of a single Convert call, so one
    /// instance should not run two conversions at the same time.
    /// </summary>
    public class NY9TActionConverter
    {
        #region Variables Definition

        private bool encrypt = false;
        /// <summary>
        /// When true, each Generate*Bytes call also records a debug event, and Convert writes the
        /// .lst file.
        /// </summary>
        private bool outputListFile = false;
        /// <summary>
        /// Folder for record.lst, used only when sourceFilePath is empty.
        /// </summary>
        private string outputDirectory = String.Empty;
        /// <summary>
        /// When set, the list file is placed next to this path, with ".vio" replaced by ".lst".
        /// </summary>
        private string sourceFilePath = String.Empty;
        private int uselessBitValue = 1;
        /// <summary>
        /// Sampling step handed to GenerateDataNodes, and the unit of every event length; the list
        /// header prints it in ms.
        /// </summary>
        private double timeBase = 7.8125;
        /// <summary>
        /// Grid that event levels are rounded to, and the small level inserted beside zero-level
        /// nodes; the list header prints it in %.
        /// </summary>
        private double levelBase = 0.4;
        /// <summary>
        /// Filled by Parse, turned into bytes by GeneratePWMBytes, cleared at the start of Parse
        /// and again at the end of Convert.
        /// </summary>
        private List<Ny9TSignalConvertEvent> signalConverterEvents = new List<Ny9TSignalConvertEvent>();
        /// <summary>
        /// Stays null until GenerateData creates a fresh list, which only happens when
        /// outputListFile is set; the Generate*Bytes methods append to it and GenerateListFile
        /// reads it.
        /// </summary>
        private List<Ny9TDebugEvent> debugEvents = null;
        /// <summary>
        /// Channel copies made by AdjustLength for the current Convert call.
        /// </summary>
        private List<Quaneno.Action.Core.IChannel> convertChannels = null;

        #endregion
        #region Constructors and Destructors

        /// <summary>
        /// Turns list output on by default, overriding the field initializer.
        /// </summary>
        public NY9TActionConverter()
        {
            this.encrypt = false;
            this.outputListFile = true;
        }
        #endregion
        #region Methods Definition
        
        /// <summary>
        /// Writes the recorded debug events as a commented text table, one block per event with a
        /// rule line after each; nothing is written when there are no events.
        /// </summary>
        private void GenerateListFile()
        {
            if (debugEvents != null && debugEvents.Count > 0)
            {
                string filename = String.Empty;
                if (sourceFilePath != String.Empty)
                {
                    // Only ".vio" is swapped for ".lst". A path without ".vio" gets ".lst" appended
                    // instead, so the source file itself is never deleted or overwritten.
                    filename = sourceFilePath.Replace(".vio", ".lst");
                    if (String.Equals(filename, sourceFilePath, StringComparison.OrdinalIgnoreCase)) filename = sourceFilePath + ".lst";
                }
                else
                {
                    // Without a source path, the file goes to outputDirectory under a fixed name,
                    // joined with a backslash.
                    filename = outputDirectory + "\\" + "record.lst";
                } 
                // File.OpenWrite does not truncate, so an older, longer file would otherwise leave
                // its stale tail after the new content.
                if (File.Exists(filename)) File.Delete(filename);

                // split (=) and seperate (-) are the 113-character rule lines: a ";" followed by
                // 112 copies of the character.
                string split = ";";
                for (int i = 0; i < 112; ++i)
                {
                    split += "=";
                }
                string seperate = ";";
                for (int i = 0; i < 112; ++i)
                {
                    seperate += "-";
                }

                using (StreamWriter sw = new StreamWriter(File.OpenWrite(filename)))
                {
                    sw.WriteLine(split);
                    sw.WriteLine(";  Q-Visio 1.42 Beta [011215.00]");
                    sw.WriteLine(seperate);
                    // Records the time and level steps so the event values below can be read
                    // against them.
                    sw.WriteLine(";  Time Base = {0} ms, Level Base = {1} %", this.timeBase, this.levelBase);
                    sw.WriteLine(split);

                    foreach (Ny9TDebugEvent evt in debugEvents)
                    {
                        switch (evt.Type)
                        {
                            // Output-enable row: labels OEN8 down to OEN1, then the bits of
                            // Data[0] from the most significant bit to the least.
                            case Ny9TDebugEventType.IO:
                                {
                                    sw.WriteLine(";  IO State : 0 = Off, 1 = On");
                                    sw.WriteLine(seperate);
                                    string head = "";
                                    string OEN = "OEN";
                                    string space = "  ";
                                    for (int i = 8; i >= 1; --i)
                                    {
                                        string current = OEN + i.ToString();
                                        if (i == 8)
                                        {
                                            head += current;
                                        }
                                        else
                                        {
                                            head = head + space + current;
                                        }
                                    }
                                    sw.WriteLine(";  " + head);
                                    // Pads the binary text to 8 digits so each digit lines up with
                                    // its label; for example 5 becomes "00000101", which puts 1
                                    // under OEN3 and OEN1.
                                    string bits = System.Convert.ToString(evt.Data[0], 2);
                                    if (bits.Length < 8)
                                    {
                                        for (; bits.Length < 8; )
                                        {
                                            bits = "0" + bits;
                                        }
                                    }
                                    string str = "";
                                    string values = "     ";
                                    // Each digit is followed by five spaces, giving a 6-column
                                    // pitch that matches each 4-character label plus its two
                                    // spaces.
                                    for (int i = 0; i < bits.Length; ++i)
                                    { 
                                        if (i == 0)
                                        {
                                            str += bits[i].ToString();
                                        }
                                        else
                                        {
                                            str = str + values + bits[i].ToString();
                                        }
                                    }
                                    sw.WriteLine("     " + str);
                                    break;
                                }

                            // Shows the low two bits of Data[0] as a multiplier label and as the
                            // FOSC1 and FOSC0 values.
                            case Ny9TDebugEventType.Extension:
                                {
                                    string bits = System.Convert.ToString(evt.Data[0], 2);
                                    if (bits.Length < 8)
                                    {
                                        for (; bits.Length < 8; )
                                        {
                                            bits = "0" + bits;
                                        }
                                    }
                                    // Characters 6 and 7 of the padded text are bit 1 and bit 0.
                                    string value = bits.Substring(6);
                                    // Follows the mapping in GenerateExtensionBytes: extension 0
                                    // stores bits 11 and prints x1, 1 prints x2, 2 prints x4, and
                                    // 3 prints x8.
                                    if (value == "11")
                                    {
                                        value = "x1";
                                    }
                                    else if (value == "10")
                                    {
                                        value = "x2";
                                    }
                                    else if (value == "01")
                                    {
                                        value = "x4";
                                    }
                                    else if (value == "00")
                                    {
                                        value = "x8";
                                    }
                                    sw.WriteLine(";  Extension = {0}", value);
                                    sw.WriteLine(seperate);

                                    // first is bit 0 (FOSC0) and second is bit 1 (FOSC1); they are
                                    // printed in the header's order.
                                    char first = bits[bits.Length - 1];
                                    char second = bits[bits.Length - 2];
                                    sw.WriteLine(";  FOSC1  FOSC0");
                                    sw.WriteLine("     " + second.ToString() + "      " + first.ToString());
                                    break;
                                }

                            // PWM block: event name, label, time, length and level, then a bit
                            // row.
                            case Ny9TDebugEventType.PWM:
                                {
                                    sw.WriteLine(";  Name = {0}, Label = {1}", evt.Name, evt.Label);
                                    sw.WriteLine(";  Time = {0} ms, Length = {1} ms, Level = {2} %", evt.Time, evt.Length, evt.Level);
                                    sw.WriteLine(seperate);

                                    string space = "  ";
                                    string head = "";
                                    string LEN = "LEN";
                                    // The header reads LEN1 LEN0 followed by PWM7 down to PWM0.
                                    for (int i = 1; i >= 0; --i)
                                    {
                                        string current = LEN + i.ToString();
                                        if (i == 1)
                                        {
                                            head += current;
                                        }
                                        else
                                        {
                                            head = head + space + current;
                                        }
                                    }
                                    head += space;
                                    string PWM = "PWM";
                                    for (int i = 7; i >= 0; --i)
                                    {
                                        string current = PWM + i.ToString();
                                        if (i == 7)
                                        {
                                            head += current;
                                        }
                                        else
                                        {
                                            head = head + space + current;
                                        }
                                    }
                                    sw.WriteLine(";  " + head);

                                    space = "     ";
                                    string result = "";
                                    string b = "";
                                    // Data[0] supplies the eight PWM digits, most significant bit
                                    // first.
                                    string first = System.Convert.ToString(evt.Data[0], 2);
                                    if (first.Length < 8)
                                    {
                                        for (; first.Length < 8; )
                                        {
                                            first = "0" + first;
                                        }
                                    }
                                    for (int i = 0; i < first.Length; ++i)
                                    {
                                        if (i == 0)
                                        {
                                            result += first[i].ToString();
                                        }
                                        else
                                        {
                                            result = result + space + first[i].ToString();
                                        }
                                    }
                                    // Data[1] supplies the two LEN digits, so every PWM event's
                                    // data must hold at least two bytes.
                                    string second = System.Convert.ToString(evt.Data[1], 2);
                                    if (second.Length < 8)
                                    {
                                        for (; second.Length < 8; )
                                        {
                                            second = "0" + second;
                                        }
                                    }
                                    space = "     ";
                                    // Only indices 6 and 7 are kept, which are bits 1 and 0 of the
                                    // second byte.
                                    for (int i = 6; i < second.Length; ++i)
                                    {
                                        if (i == 6)
                                        {
                                            b += second[i].ToString();
                                        }
                                        else
                                        {
                                            b = b + space + second[i].ToString();
                                        }
                                    }
                                    // LEN digits come before PWM digits; for example Data = [0x81,
                                    // 0x02] prints 1 0 then 1 0 0 0 0 0 0 1, each digit five
                                    // spaces apart.
                                    result = b + "     " + result;
                                    sw.WriteLine("     " + result);
                                    break;
                                }

                            // Uses the same LEN/PWM layout as PWM events; with the end bytes [1,
                            // 0], both LEN digits are 0 and only PWM0 is 1.
                            case Ny9TDebugEventType.End:
                                {
                                    sw.WriteLine(";  End");
                                    sw.WriteLine(seperate);
                                    string space = "  ";
                                    string head = "";
                                    string LEN = "LEN";
                                    for (int i = 1; i >= 0; --i)
                                    {
                                        string current = LEN + i.ToString();
                                        if (i == 1)
                                        {
                                            head += current;
                                        }
                                        else
                                        {
                                            head = head + space + current;
                                        }
                                    }
                                    head += space;
                                    string PWM = "PWM";
                                    for (int i = 7; i >= 0; --i)
                                    {
                                        string current = PWM + i.ToString();
                                        if (i == 7)
                                        {
                                            head += current;
                                        }
                                        else
                                        {
                                            head = head + space + current;
                                        }
                                    }
                                    sw.WriteLine(";  " + head);

                                    space = "     ";
                                    string result = "";
                                    string b = "";
                                    string first = System.Convert.ToString(evt.Data[0], 2);
                                    if (first.Length < 8)
                                    {
                                        for (; first.Length < 8; )
                                        {
                                            first = "0" + first;
                                        }
                                    }
                                    for (int i = 0; i < first.Length; ++i)
                                    {
                                        if (i == 0)
                                        {
                                            result += first[i].ToString();
                                        }
                                        else
                                        {
                                            result = result + space + first[i].ToString();
                                        }
                                    }
                                    space = "     ";

                                    string second = System.Convert.ToString(evt.Data[1], 2);
                                    if (second.Length < 8)
                                    {
                                        for (; second.Length < 8; )
                                        {
                                            second = "0" + second;
                                        }
                                    }
                                    for (int i = 6; i < second.Length; ++i)
                                    {
                                        if (i == 6)
                                        {
                                            b += second[i].ToString();
                                        }
                                        else
                                        {
                                            b = b + space + second[i].ToString();
                                        }
                                    }
                                    result = b + space + result;
                                    sw.WriteLine("     " + result);
                                    break;
                                }
                        }
                        sw.WriteLine(split);
                    }
                    sw.Flush();
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Rounds value to the nearer multiple of unit, with each multiple first rounded to one
        /// decimal. For example, value 1.1 and unit 0.4 give divide 2, min 0.8 and max 1.2; 1.1 is
        /// 0.1 from max and 0.3 from min, so the result is 1.2.
        /// </summary>
        private double GetAdjustValue(double value, double unit)
        {
            double ret = 0.0;
            // Exact multiples are returned unchanged.
            if (value % unit != 0)
            {
                int divide = (int)(value / unit);
                // Formatting with F1 and parsing back cuts float noise from the multiples, such as
                // 3 × 0.4 becoming exactly 1.2.
                string minimum = (divide * unit).ToString("F1");
                double min = System.Convert.ToDouble(minimum);
                string maximum = ((divide + 1) * unit).ToString("F1");
                double max = System.Convert.ToDouble(maximum);
                // A value exactly halfway between min and max goes to max.
                if ((value - min) < (max - value))
                {
                    ret = min;
                }
                else
                {
                    ret = max;
                }
            }
            else
            {
                ret = value;
            }
            return ret;
        }

        /// <summary>
        /// Returns a new list in which each General zero-level node that sits next to a nonzero
        /// General slope gets a levelBase node at the same time on that side. For example, (0,50),
        /// (10,0), (20,50) becomes (0,50), (10,0.4), (10,0), (10,0.4), (20,50), so the slopes end
        /// at the lowest level step and the drop to zero is vertical.
        /// </summary>
        private List<INode> AdjustAscendDescendSection(List<INode> nodes)
        {
            List<INode> list = new List<INode>();
            for (int i = 0; i < nodes.Count; ++i)
            {
                INode node = nodes[i];
                // Each node is copied, so the caller's list is left unchanged.
                INode newNode = new GeneralNode(node.Time, node.Level, node.Type);

                if (node.Type == NodeType.General && node.Level == 0 )
                {
                    INode pre = null;
                    INode post = null;
                    if ((i - 1) >= 0)
                    {
                        INode preNode = nodes[i - 1];
                        // Only an earlier, nonzero neighbour counts as a descending edge; a
                        // neighbour at the same time, or at level zero, adds nothing.
                        if (preNode.Type == NodeType.General && preNode.Time < node.Time && preNode.Level != 0)
                        {
                            pre = new GeneralNode(node.Time, this.levelBase, NodeType.General);
                        }
                    }
                    if ((i + 1) < nodes.Count)
                    {
                        INode postNode = nodes[i + 1];
                        if (postNode.Type == NodeType.General && postNode.Time > node.Time && postNode.Level != 0)
                        {
                            post = new GeneralNode(node.Time, this.levelBase, NodeType.General);
                        }
                    }
                    if (pre != null) list.Add(pre);
                    list.Add(newNode);
                    if (post != null) list.Add(post);
                }
                else
                {
                    list.Add(newNode);
                }

            }
            // The result goes through GUIService.OptimizeNodes before it is returned.
            list = GUIService.OptimizeNodes(list);
            return list;
        }

        /// <summary>
        /// Fills signalConverterEvents from the channels and returns false if any channel has fewer
        /// than two nodes. Sampled levels are compared across all channels at once, so a level
        /// change on any channel ends the current event on every channel.
        /// </summary>
        private bool Parse(List<IChannel> Channels)
        {
            bool ret = true;
            #region Calculation
            // maximum is the longest span, last node time minus first node time, of any channel.
            double maximum = 0.0;
            foreach (IChannel channel in Channels)
            {
                if (channel.Nodes.Count >= 2)
                {
                    INode node1 = channel.Nodes[0];
                    INode node2 = channel.Nodes[channel.Nodes.Count - 1];
                    if ((node2.Time - node1.Time) > maximum) maximum = node2.Time - node1.Time;
                }
                else
                {
                    ret = false;
                    break;
                }
            }
            #endregion
            #region Adjust and Calculation
            // Clearing happens before the ret check, so a failed parse leaves the event list
            // empty.
            this.signalConverterEvents.Clear();
            if (ret)
            {
                List<IChannel> newChannels = new List<IChannel>();
                foreach (IChannel channel in Channels)
                {
                    // Writes the optimized nodes back into the channel that was passed in; in
                    // Convert these are AdjustLength's copies, so the section's own channels stay
                    // as they were.
                    channel.Nodes = GUIService.OptimizeNodes(channel.Nodes);
                    IChannel newChannel = new DefaultChannel(channel.Name, channel.Label);
                    List<INode> nodes = this.AdjustAscendDescendSection(channel.Nodes);
                    // The sampling loop below reads Nodes[0] to Nodes[divide] of every new
                    // channel, so GenerateDataNodes must give each channel at least divide + 1
                    // nodes.
                    newChannel.Nodes = GUIService.GenerateDataNodes(nodes, this.timeBase);
                    newChannels.Add(newChannel);
                }

                // lastLevel holds each channel's level at the sample where the current run starts;
                // currentLevel holds the levels at sample i.
                Dictionary<String, double> lastLevel = new Dictionary<string, double>();
                Dictionary<String, double> currentLevel = new Dictionary<string, double>();
                int divide = 0;
                bool even = true;
                // divide counts whole timeBase steps in the span; for example maximum 100 with
                // timeBase 7.8125 gives 12.8, so divide is 12 and even is false, and the leftover
                // part step is handled after the loop.
                if (maximum % this.timeBase != 0)
                {
                    divide = (int)(maximum / this.timeBase);
                    even = false;
                }
                else
                {
                    divide = (int)(maximum / this.timeBase);
                }
                // count is the number of unchanged samples seen since start, the index of the
                // sample that opens the pending run.
                int count = 0;
                int start = 0;
                for (int i = 0; i <= divide; ++i)
                {
                    if (i == 0)
                    {
                        foreach (IChannel channel in newChannels)
                        {
                            lastLevel.Add(channel.Name, channel.Nodes[i].Level);
                        }
                    }
                    else // i > 0
                    {
                        currentLevel.Clear();
                        foreach (IChannel channel in newChannels)
                        {
                            currentLevel.Add(channel.Name, channel.Nodes[i].Level);
                        }
                        bool isChanged = false;
                        // Finds each channel's earlier level by name and stops at the first
                        // channel whose level differs.
                        foreach (KeyValuePair<String, double> currentPair in currentLevel)
                        {
                            foreach (KeyValuePair<String, double> lastPair in lastLevel)
                            {
                                if (currentPair.Key == lastPair.Key)
                                {
                                    if (currentPair.Value != lastPair.Value) isChanged = true;
                                    break;
                                }
                            }
                            if (isChanged) break;
                        }
                        // The run keeps growing while nothing changes and count is below 32; on
                        // the sample after count reaches 32, control moves to the else branch even
                        // when nothing changed.
                        if (!isChanged && count < 32 && i <= divide) // Not change and not too many
                        {
                            count++;
                            // At the last sample the run is never cut by a change, so it is
                            // flushed here, and the loop ends after that.
                            if (i == divide)
                            {
                                if (start < divide)
                                {
                                    // Each pass emits the largest allowed block, 32, 8, 2 or 1
                                    // steps, for every channel, then uses that many samples from
                                    // count, until count runs out or start reaches divide.
                                    for (; count > 0; )
                                    {
                                        foreach (IChannel channel in newChannels)
                                        {
                                            Ny9TSignalConvertEvent signalConverterEvent = new Ny9TSignalConvertEvent();
                                            signalConverterEvent.Channel = newChannels.IndexOf(channel);
                                            signalConverterEvent.Time = channel.Nodes[start].Time;
                                            foreach (KeyValuePair<String, double> lastPair in lastLevel)
                                            {
                                                if (lastPair.Key == channel.Name)
                                                    signalConverterEvent.Level = this.GetAdjustValue(lastPair.Value, this.levelBase);
                                            }

                                            // Lengths come only in 32, 8, 2 or 1 steps; for
                                            // example a count of 5 gives 2 × 7.8125 = 15.625.
                                            if (count == 32)
                                            {
                                                signalConverterEvent.Length = this.timeBase * 32;
                                            }
                                            else if (count >= 8)
                                            {
                                                signalConverterEvent.Length = this.timeBase * 8;
                                            }
                                            else if (count >= 2)
                                            {
                                                signalConverterEvent.Length = this.timeBase * 2;
                                            }
                                            else
                                            {
                                                signalConverterEvent.Length = this.timeBase;
                                            }
                                            signalConverterEvent.Name = channel.Name;
                                            signalConverterEvent.Label = channel.Label;
                                            this.signalConverterEvents.Add(signalConverterEvent);
                                        }
                                        if (count == 32)
                                        {
                                            count = 0;
                                            start = start + 32;
                                        }
                                        else if (count >= 8)
                                        {
                                            count = count - 8;
                                            start = start + 8;
                                        }
                                        else if (count >= 2)
                                        {
                                            count = count - 2;
                                            start = start + 2;
                                        }
                                        else
                                        {
                                            count = count - 1;
                                            start = start + 1;
                                        }
                                        if (start >= divide)
                                        {
                                            break;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        else // Change or too many or end of nodes
                        {
                            // On a change, or once 32 steps have piled up, one event per channel
                            // is emitted at the run's start time, at the level held in lastLevel.
                            foreach (IChannel channel in newChannels)
                            {
                                Ny9TSignalConvertEvent signalConverterEvent = new Ny9TSignalConvertEvent();
                                // Channel is the index of the channel in newChannels, which keeps
                                // the order of the section's channels.
                                signalConverterEvent.Channel = newChannels.IndexOf(channel);
                                signalConverterEvent.Time = channel.Nodes[start].Time;
                                foreach (KeyValuePair<String, double> lastPair in lastLevel)
                                {
                                    if (lastPair.Key == channel.Name)
                                    {
                                        signalConverterEvent.Level = this.GetAdjustValue(lastPair.Value, this.levelBase);
                                    }
                                }
                                // Length
                                if (count == 32)
                                    signalConverterEvent.Length = this.timeBase * 32;
                                else if (count >= 8)
                                    signalConverterEvent.Length = this.timeBase * 8;
                                else if (count >= 2)
                                    signalConverterEvent.Length = this.timeBase * 2;
                                else
                                    signalConverterEvent.Length = this.timeBase;
                                signalConverterEvent.Name = channel.Name;
                                signalConverterEvent.Label = channel.Label;
                                this.signalConverterEvents.Add(signalConverterEvent);
                            }
                            // Moves start past the emitted block and sets i so that the loop's ++i
                            // lands on the new start; samples left over from the run are scanned
                            // again. For example, with levels A,A,A,A,B at samples 0 to 4, the
                            // change at 4 finds count 3 and emits 2 steps from 0; samples 2 and 3
                            // are then counted again, and the change at 4 emits 2 steps from 2.
                            if (count == 32)
                            {
                                i = start + 32 - 1;
                                start = start + 32;
                            }
                            else if (count >= 8)
                            {
                                i = start + 8 - 1;
                                start = start + 8;
                            }
                            else if (count >= 2)
                            {
                                i = start + 2 - 1;
                                start = start + 2;
                            }
                            else
                            {
                                // With a count of 0 or 1, only one step is emitted; start moves by
                                // one and i is left unchanged.
                                start++;
                            }
                            count = 0;
                            // The new run is measured against the levels at the new start.
                            lastLevel.Clear();
                            foreach (IChannel channel in newChannels)
                            {
                                lastLevel.Add(channel.Name, channel.Nodes[start].Level);
                            }
                        }
                    }
                }
                // When the span is not a whole number of steps, every channel gets a closing
                // one-step event at the time and level of its last sampled node.
                if (!even)
                {
                    foreach (IChannel channel in newChannels)
                    {
                        Ny9TSignalConvertEvent signalConverterEvent = new Ny9TSignalConvertEvent();
                        signalConverterEvent.Channel = newChannels.IndexOf(channel);
                        INode theNode = channel.Nodes[channel.Nodes.Count - 1];
                        signalConverterEvent.Time = theNode.Time;
                        signalConverterEvent.Level = this.GetAdjustValue(theNode.Level, this.levelBase);
                        signalConverterEvent.Length = this.timeBase;
                        signalConverterEvent.Name = channel.Name;
                        signalConverterEvent.Label = channel.Label;
                        this.signalConverterEvents.Add(signalConverterEvent);
                    }
                }
                else
                {
                    // Otherwise a closing one-step event is added only for channels whose most
                    // recent event level differs from their last node's level.
                    foreach (IChannel channel in newChannels)
                    {
                        if (channel.Nodes.Count > 0)
                        {
                            INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
                            // Searches backwards for the channel's most recent event, matched by
                            // both name and label.
                            for (int i = this.signalConverterEvents.Count - 1; i >= 0; --i)
                            {
                                Ny9TSignalConvertEvent preEvt = this.signalConverterEvents[i];
                                if (preEvt.Label == channel.Label && preEvt.Name == channel.Name)
                                {
                                    if (preEvt.Level != lastNode.Level)
                                    {
                                        Ny9TSignalConvertEvent signalConverterEvent = new Ny9TSignalConvertEvent();
                                        signalConverterEvent.Channel = newChannels.IndexOf(channel);
                                        signalConverterEvent.Time = lastNode.Time;
                                        signalConverterEvent.Level = this.GetAdjustValue(lastNode.Level, this.levelBase);
                                        signalConverterEvent.Length = this.timeBase;
                                        signalConverterEvent.Name = channel.Name;
                                        signalConverterEvent.Label = channel.Label;
                                        this.signalConverterEvents.Add(signalConverterEvent);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            return ret;
        }

        /// <summary>
        /// Packs each channel's Enable flag into one byte, with the first channel as bit 0,
        /// followed by the fixed byte 3. For example enabled, disabled, enabled gives "101", padded
        /// to "00000101", which is the byte 5.
        /// </summary>
        private List<byte> GenerateIOBytes(List<IChannel> channels)
        {
            List<byte> datalist = new List<byte>();
            string bits = "";
            foreach (IChannel channel in channels)
            {
                if (channel.Enable)
                    bits = "1" + bits;
                else
                    bits = "0" + bits;
            }
            // Pads with leading zeros to a whole number of bytes.
            if (bits.Length % 8 != 0)
            {
                int remind = 8 - bits.Length % 8;
                for (int i = 0; i < remind; ++i)
                {
                    bits = "0" + bits;
                }
            }
            int value = System.Convert.ToInt32(bits, 2);
            // Convert.ToByte throws OverflowException when the value is over 255, which happens
            // when any channel after the eighth is enabled.
            byte first = System.Convert.ToByte(value);
            datalist.Add(first);
            datalist.Add(3);

            // Expects debugEvents to have been created already, which GenerateData does when
            // outputListFile is set.
            if (outputListFile)
            {
                Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                debugEvent.Type = Ny9TDebugEventType.IO;
                debugEvent.Data = datalist;
                this.debugEvents.Add(debugEvent);
            }
            return datalist;
        }

        /// <summary>
        /// Encodes extension 0 to 3 into the low two bits as 3 minus extension, with the top six
        /// bits set; other values keep the default 3, the same as 0. For example extension 2 gives
        /// 0x01 | 0xFC = 0xFD, followed by the fixed byte 3.
        /// </summary>
        private List<byte> GenerateExtensionBytes(int extension)
        {
            List<byte> datalist = new List<byte>();

            int value = 3;
            switch (extension)
            {
                case 0:
                    value = 0x03;
                    break;
                case 1:
                    value = 0x02;
                    break;
                case 2:
                    value = 0x01;
                    break;
                case 3:
                    value = 0x00;
                    break;
            }
            datalist.Add((byte)(value | 0xFC));
            datalist.Add(3);

            if (this.outputListFile)
            {
                Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                debugEvent.Type = Ny9TDebugEventType.Extension;
                debugEvent.Extension = extension;
                debugEvent.Data = datalist;
                this.debugEvents.Add(debugEvent);
            }
            return datalist;
        }

        /// <summary>
        /// Joins the bytes of every parsed event in list order; an event whose GenerateData returns
        /// no bytes is left out of both the output and the list file.
        /// </summary>
        private List<byte> GeneratePWMBytes()
        {
            List<byte> datalist = new List<byte>();
            foreach (Ny9TSignalConvertEvent signalConverterEvent in this.signalConverterEvents)
            {
                List<byte> data = signalConverterEvent.GenerateData();
                if (data.Count > 0)
                {
                    datalist.AddRange(data);
                    if (this.outputListFile)
                    {
                        Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                        debugEvent.Type = Ny9TDebugEventType.PWM;
                        debugEvent.Data = data;
                        debugEvent.Time = signalConverterEvent.Time;
                        debugEvent.Length = signalConverterEvent.Length;
                        debugEvent.Level = signalConverterEvent.Level;
                        debugEvent.Name = signalConverterEvent.Name;
                        debugEvent.Label = signalConverterEvent.Label;
                        this.debugEvents.Add(debugEvent);
                    }
                }
            }
            return datalist;
        }

        /// <summary>
        /// The end marker is always the two bytes 1 and 0.
        /// </summary>
        private List<byte> GenerateEndBytes()
        {
            List<byte> datalist = new List<byte>();
            datalist.Add(1);
            datalist.Add(0);

            if (this.outputListFile)
            {
                Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                debugEvent.Type = Ny9TDebugEventType.End;
                debugEvent.Data = datalist;
                this.debugEvents.Add(debugEvent);
            }
            return datalist;
        }

        /// <summary>
        /// Produces the PWM bytes for the parsed events, followed by the end marker.
        /// </summary>
        private List<byte> GenerateData(Ny9TSection section)
        {
            List<byte> datalist = new List<byte>();
            // A new debug list for each call keeps events from an earlier conversion out of this
            // list file.
            if (this.outputListFile) this.debugEvents = new List<Ny9TDebugEvent>();
            List<byte> data = this.GeneratePWMBytes();
            datalist.AddRange(data);
            List<byte> data2 = this.GenerateEndBytes();
            datalist.AddRange(data2);
            return datalist;
        }

        /// <summary>
        /// Returns copies of the channels, including Enable, nodes and marks, or null if there are
        /// no channels or any channel has fewer than two nodes. When the channel spans differ, each
        /// channel whose last node comes before the longest span is padded with zero level.
        /// </summary>
        private List<IChannel> AdjustLength(List<IChannel> channels)
        {
            List<IChannel> newChannels = null;
            bool ret = true;
            double maximum = 0.0;
            List<double> times = new List<double>();
            foreach (IChannel channel in channels)
            {
                if (channel.Nodes.Count >= 2)
                {
                    INode node1 = channel.Nodes[0];
                    INode node2 = channel.Nodes[channel.Nodes.Count - 1];
                    double res = node2.Time - node1.Time;
                    // Collects distinct spans only, so a single entry means every channel is
                    // equally long.
                    if (times.Count == 0) times.Add(res);
                    else if (!times.Contains(res)) times.Add(res);
                }
                else
                {
                    ret = false;
                    break;
                }
                if (!ret)
                    break;
            }
            if (ret)
            {
                if (times.Count > 1)
                {
                    times.Sort();
                    maximum = times[times.Count - 1];
                    newChannels = new List<IChannel>();
                    foreach (IChannel channel in channels)
                    {
                        IChannel newChannel = new DefaultChannel(channel.Name, channel.Label);
                        newChannel.Enable = channel.Enable;
                        foreach (INode node in channel.Nodes)
                        {
                            newChannel.Nodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
                        }
                        INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
                        // The last node's time is compared with the longest span. For example,
                        // spans of 100 and 60 with the short channel ending at (60, 30) add (60,
                        // 0) and (100, 0).
                        if (lastNode.Time < maximum)
                        {
                            // A channel still above zero first drops straight to zero at its own
                            // end time, then stays at zero up to the longest span.
                            if (lastNode.Level > 0)
                                newChannel.Nodes.Add(new GeneralNode(lastNode.Time, 0, NodeType.General));
                            newChannel.Nodes.Add(new GeneralNode(maximum, 0, NodeType.General));
                        }
                        foreach (IMark mark in channel.Marks)
                        {
                            IMark newMark = new DefaultMark(mark.ID, mark.Number, mark.Offset);
                            newChannel.Marks.Add(newMark);
                        }
                        newChannels.Add(newChannel);
                    }
                    return newChannels;
                }
                else if (times.Count == 1)
                {
                    // Every span is equal, so the copies are left unpadded.
                    newChannels = new List<IChannel>();
                    foreach (IChannel channel in channels)
                    {
                        IChannel newChannel = new DefaultChannel(channel.Name, channel.Label);
                        newChannel.Enable = channel.Enable;
                        foreach (INode node in channel.Nodes)
                        {
                            newChannel.Nodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
                        }
                        foreach (IMark mark in channel.Marks)
                        {
                            IMark newMark = new DefaultMark(mark.ID, mark.Number, mark.Offset);
                            newChannel.Marks.Add(newMark);
                        }
                        newChannels.Add(newChannel);
                    }
                    return newChannels;
                }
                else
                {
                    // times is empty here only when channels is empty.
                    return newChannels;
                }
            }
            else return newChannels;
        }

        #endregion
        #region Public Methods Definition

        /// <summary>
        /// Returns Success and fills convertDatas with the bytes; otherwise it returns Fail with an
        /// error message and convertDatas stays null. When list output is on, it also writes the
        /// .lst file from the debug events recorded during this call.
        /// </summary>
        public ConverterResult Convert(Ny9TSection section, out List<byte> convertDatas)
        {
            convertDatas = null;
            ConverterResult converterResult = null;
            // An empty or missing section fails at once with an error message.
            if (section == null || section.Channels.Count <= 0)
            {
                if (converterResult == null) converterResult = new ConverterResult(ConverterResults.Fail);
                IMessage message = new SignalMessage(Severity.Error, "沒有 Section 可供轉換");
                converterResult.ErrorMessages.Add(message);
                return converterResult;
            }
            // Stops at the first channel with fewer than two nodes and records an error message
            // naming that channel.
            foreach (Quaneno.Action.Core.IChannel channel in section.Channels)
            {
                if (channel.Nodes.Count >= 2)
                {
                    continue;
                }
                else
                {
                    if (converterResult == null) converterResult = new ConverterResult(ConverterResults.Fail);
                    IMessage message = new SignalMessage(Severity.Error, channel.Name + " 的 Node 數量少於 2 點");
                    converterResult.ErrorMessages.Add(message);
                    break;
                }
            }
            // Works on copies, so Parse's changes to nodes never reach the section.
            convertChannels = AdjustLength(section.Channels);
            // Parsing and byte generation run only when no check has failed.
            if (converterResult == null)
            {
            Parse(convertChannels);
            List<byte> data = GenerateData(section);
            // Any non-empty result counts as success; the bytes are copied into a new list for the
            // caller.
            if (data != null && data.Count > 0)
            {
                convertDatas = new List<byte>();
                convertDatas.AddRange(data);
                converterResult = new ConverterResult(ConverterResults.Success);
            }
            else
            {
                converterResult = new ConverterResult(ConverterResults.Fail);
                IMessage message = new SignalMessage(Severity.Error, "轉檔失敗");
                converterResult.ErrorMessages.Add(message);
            }
            // Runs after GenerateData, because it reads the debug events that GenerateData and its
            // helpers recorded.
            if (outputListFile) GenerateListFile();
            // Clears the per-call state so the next Convert on this instance starts empty.
            if (this.signalConverterEvents.Count > 0) this.signalConverterEvents.Clear();
            this.convertChannels.Clear();
            }
            return converterResult;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Encrypt 
        /// </summary>
        public bool Encrypt
        {
            get { return encrypt; }
            set { encrypt = value; }
        }

        /// <summary>
        /// OutputListFile
        /// </summary>
        public bool OutputListFile
        {
            get { return outputListFile; }
            set { outputListFile = value; }
        }

        /// <summary>
        /// OutputDirectory
        /// </summary>
        public string OutputDirectory
        {
            get { return outputDirectory; }
            set { outputDirectory = value; }
        }

        /// <summary>
        /// SourceFilePath
        /// </summary>
        public string SourceFilePath
        {
            // When this is empty, the list file is written to OutputDirectory as record.lst.
            get { return sourceFilePath; }
            set { sourceFilePath = value; }
        }

        #endregion
    }
}
