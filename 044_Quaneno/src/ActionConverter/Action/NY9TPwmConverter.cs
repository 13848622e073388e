/*
 * Converts a section of waveform channels into a byte stream of PWM drive events followed by a
 * two-byte end marker, and can also write a text listing of what was emitted. Convert validates
 * the section, AdjustLength deep-copies the channels and pads shorter ones, and Parse snaps each
 * channel to the time base and groups runs of unchanged levels into events lasting 1, 2, 8 or 32
 * steps. GenerateData then turns those events into bytes. The event list and the listing records
 * are instance fields shared across these calls, so Parse must run before GenerateData, and
 * GenerateData must run before GenerateListFile. Convert clears the event list at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Action;
using System.Windows.Forms;

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// One instance keeps the state of a conversion in its fields from the Parse call until the end
    /// of Convert, so calls to Convert on one instance must follow one another.
    /// </summary>
    public class NY9TPwmConverter
    {
        /// <summary>
        /// 輸出檔的目錄
        /// </summary>
        public string OutputDirectory { get; set; } = string.Empty;
        /// <summary>
        /// 原始波型檔的路徑
        /// </summary>
        public string SourceFilePath { get; set; } = string.Empty;
        /// <summary>
        /// 轉換的 Time Base
        /// </summary>
        private readonly double timeBase = 7.8125;
        /// <summary>
        /// 轉換的 Level Base
        /// </summary>
        private readonly double levelBase = 0.4;

        /// <summary>
        /// Records for the .lst listing. GenerateData builds a fresh list only when OutputListFile
        /// is set. GenerateListFile writes nothing while this is null or empty.
        /// </summary>
        private List<Ny9TDebugEvent> debugEvents;

        /// <summary>
        /// 要轉換的波型
        /// </summary>
        List<IChannel> convertChannels;
        /// <summary>
        /// PWM 驅動事件清單
        /// </summary>
        readonly List<Ny9TSignalConvertEvent> signalConverterEvents = new List<Ny9TSignalConvertEvent>();

        /// <summary>
        /// 建構式
        /// </summary>
        public NY9TPwmConverter()
        {
            // By default the bytes are not encrypted and a listing file is written after each
            // conversion.
            Encrypt = false;
            OutputListFile = true;
        }

        /// <summary>
        /// 產生 lst 檔
        /// </summary>
        private void GenerateListFile()
        {
            // With no recorded events no file is created and any existing listing is left as it
            // is.
            if (debugEvents != null && debugEvents.Count > 0)
            {
                string outputPath;
                // Only the extension of the source path is swapped for ".lst", so the listing
                // never shares the source path.
                if (this.SourceFilePath != string.Empty)
                    outputPath = Path.ChangeExtension(this.SourceFilePath, ".lst");
                else
                    outputPath = OutputDirectory + "\\record.lst";
                // File.OpenWrite does not truncate an existing file, so deleting first keeps a
                // shorter listing from leaving stale bytes of an older one at its end.
                if (File.Exists(outputPath))
                    File.Delete(outputPath);

                // Builds a ';' followed by 112 '=' characters, 113 characters in all. This line
                // closes every event block.
                string separator = ";";
                for (int i = 0; i < 112; i++)
                {
                    separator += "=";
                }

                // Same width as the separator but made of '-', used under each block's title line.
                string sep2 = ";";
                for (int i = 0; i < 112; i++)
                {
                    sep2 += "-";
                }

                using (Stream stream = File.OpenWrite(outputPath))
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.WriteLine(separator);
                        sw.WriteLine(";  Q-Visio 1.42 Beta [011215.00]");
                        sw.WriteLine(sep2);
                        // Records the step length and level granularity that Parse used, so the
                        // listed times and levels can be read against them.
                        sw.WriteLine(String.Format(";  Time Base = {0} ms, Level Base = {1} %", timeBase, levelBase));
                        sw.WriteLine(separator);

                        // Each record becomes a title, a column header and a row of bits, and is
                        // closed by the '=' separator. The Type field selects the layout.
                        foreach (Ny9TDebugEvent debugEvent in debugEvents)
                        {
                            switch (debugEvent.Type)
                            {
                                case Ny9TDebugEventType.IO:
                                    {
                                        sw.WriteLine(";  IO State : 0 = Off, 1 = On");
                                        sw.WriteLine(sep2);
                                       
                                        string sb11 = "";
                                        // The column labels run OEN8 down to OEN1, so the most
                                        // significant bit of the IO byte sits under OEN8.
                                        string state0 = "OEN";
                                        string space3 = "  ";
                                        for (int i = 8; i >= 1; i--)
                                        {
                                            string strSig = state0 + i.ToString();
                                            if (i == 8) sb11 += strSig;
                                            else sb11 += space3 + strSig;
                                        }
                                        sw.WriteLine(";  " + sb11);
                                        // Convert.ToString with base 2 drops leading zeros, so the
                                        // loop pads the result to eight digits. For example, 5
                                        // gives "101", which becomes "00000101".
                                        string iOStateHex = System.Convert.ToString(debugEvent.Data[0], 2);
                                        if (iOStateHex.Length < 8)
                                        {
                                            while (iOStateHex.Length < 8)
                                            {
                                                iOStateHex = "0" + iOStateHex;
                                            }
                                        }
                                        string sb12 = "";
                                        string space4 = "     ";
                                        // Each label is four characters plus a two-space gap, and
                                        // each digit is followed by five spaces, so every bit
                                        // lines up under its six-column label.
                                        for (int j = 0; j < iOStateHex.Length; j++)
                                        {
                                            if (j == 0) sb12 += iOStateHex[j];
                                            else sb12 += space4 + iOStateHex[j];
                                        }
                                        sw.WriteLine("     " + sb12);
                                    }
                                    break;
                                case Ny9TDebugEventType.Extension:
                                    {
                                        // Data[0] is the extension byte from
                                        // GenerateExtensionBytes, padded to eight binary digits in
                                        // the same way as the IO byte.
                                        string extensionValue = System.Convert.ToString(debugEvent.Data[0], 2);
                                        if (extensionValue.Length < 8)
                                        {
                                            while (extensionValue.Length < 8)
                                            {
                                                extensionValue = "0" + extensionValue;
                                            }
                                        }
                                        // Only the two lowest bits select the multiplier, which
                                        // reverses the mapping in GenerateExtensionBytes. For
                                        // example, byte 253 becomes "11111101", its last two
                                        // digits are "01", and that lists as x4.
                                        string extension = extensionValue.Substring(6);
                                        if (extension == "11") extension = "x1";
                                        else if (extension == "10") extension = "x2";
                                        else if (extension == "01") extension = "x4";
                                        else if (extension == "00") extension = "x8";
                                        sw.WriteLine(";  Extension = " + extension);
                                        sw.WriteLine(sep2);
                                        // The last digit of the padded string is bit 0, which is
                                        // shown as FOSC0, and the one before it is bit 1, shown as
                                        // FOSC1.
                                        char fosc0 = extensionValue[extensionValue.Length - 1]; //FOSC0
                                        char fosc1 = extensionValue[extensionValue.Length - 2]; //FOSC1
                                        sw.WriteLine(";  FOSC1  FOSC0");
                                        sw.WriteLine("     " + fosc1.ToString() + "      " + fosc0.ToString());
                                    }
                                    break;
                                case Ny9TDebugEventType.PWM:
                                    {
                                        // The name, label, time, length and level are copied from
                                        // the converter event in GeneratePWMBytes, so the listing
                                        // shows the snapped level rather than the raw node level.
                                        sw.WriteLine(";  Name = " + debugEvent.Name + ", Label = " + debugEvent.Label);
                                        sw.WriteLine(";  " + String.Format("Time = {0} ms, Length = {1} ms, Level = {2} %", debugEvent.Time, debugEvent.Length, debugEvent.Level));
                                        sw.WriteLine(sep2);
                                        string space = "  ";
                                        string pwm = "";
                                        string len = "LEN";
                                        // Builds the header "LEN1  LEN0  PWM7 ... PWM0": two
                                        // length-code columns, then the eight level bits from most
                                        // to least significant.
                                        for (int i = 1; i >= 0; i--)
                                        {
                                            string strSig = len + i.ToString();
                                            if (i == 1) pwm += strSig;
                                            else pwm += space + strSig;
                                        }
                                        pwm += space;
                                        string pwmstr = "PWM";
                                        for (int i = 7; i >= 0; i--)
                                        {
                                            string strSig = pwmstr + i.ToString();
                                            if (i == 7) pwm += strSig;
                                            else pwm += space + strSig;
                                        }
                                        sw.WriteLine(";  " + pwm);
                                        space = "     ";
                                        string result = "";
                                        string tmp = "";
                                        // Data[0] is the level byte from
                                        // Ny9TSignalConvertEvent.GenerateData, and all eight of
                                        // its bits are shown.
                                        string pwmHex = System.Convert.ToString(debugEvent.Data[0], 2);
                                        if (pwmHex.Length < 8)
                                        {
                                            while (pwmHex.Length < 8)
                                            {
                                                pwmHex = "0" + pwmHex;
                                            }
                                        }
                                        for (int j = 0; j < pwmHex.Length; j++)
                                        {
                                            if (j == 0) result += pwmHex[j];
                                            else result += space + pwmHex[j];
                                        }
                                        // Data[1] is the length code. Only its two lowest bits, at
                                        // string indices 6 and 7, are shown, and they are placed
                                        // before the level bits to match the header. For example,
                                        // code 2 pads to "00000010" and shows as "1     0".
                                        string lenHex = System.Convert.ToString(debugEvent.Data[1], 2);
                                        if (lenHex.Length < 8)
                                        {
                                            while (lenHex.Length < 8)
                                            {
                                                lenHex = "0" + lenHex;
                                            }
                                        }
                                        space = "     ";
                                        for (int k = 6; k < lenHex.Length; k++)
                                        {
                                            if (k == 6) tmp += lenHex[k];
                                            else tmp += space + lenHex[k];
                                        }
                                        result = tmp + "     " + result;
                                        sw.WriteLine("     " + result);
                                    }
                                    break;
                                case Ny9TDebugEventType.End:
                                    {
                                        // The end marker uses the same columns as a PWM row. Its
                                        // bytes {1, 0} list as LEN bits 0 0 and PWM bits 00000001.
                                        sw.WriteLine(";  End");
                                        sw.WriteLine(sep2);
                                        string space = "  ";
                                        string pwm = "";
                                        string len = "LEN";
                                        for (int i = 1; i >= 0; i--)
                                        {
                                            string strSig = len + i.ToString();
                                            if (i == 1) pwm += strSig;
                                            else pwm += space + strSig;
                                        }
                                        pwm += space;
                                        string pwmstr = "PWM";
                                        for (int i = 7; i >= 0; i--)
                                        {
                                            string strSig = pwmstr + i.ToString();
                                            if (i == 7) pwm += strSig;
                                            else pwm += space + strSig;
                                        }
                                        sw.WriteLine(";  " + pwm); 
                                        space = "     ";
                                        string result = "";
                                        string tmp = "";
                                        string pwmHex = System.Convert.ToString(debugEvent.Data[0], 2);
                                        if (pwmHex.Length < 8)
                                        {
                                            while (pwmHex.Length < 8)
                                            {
                                                pwmHex = "0" + pwmHex;
                                            }
                                        }
                                        for (int j = 0; j < pwmHex.Length; j++)
                                        {
                                            if (j == 0) result += pwmHex[j];
                                            else result += space + pwmHex[j];
                                        }
                                        space = "     ";
                                        string lenHex = System.Convert.ToString(debugEvent.Data[1], 2);
                                        if (lenHex.Length < 8)
                                        {
                                            while (lenHex.Length < 8)
                                            {
                                                lenHex = "0" + lenHex;
                                            }
                                        }
                                        for (int k = 6; k < lenHex.Length; k++)
                                        {
                                            if (k == 6) tmp += lenHex[k];
                                            else tmp += space + lenHex[k];
                                        }
                                        // Here `space` is five spaces, the same gap that the PWM
                                        // case writes as a literal, so both rows have the same
                                        // layout.
                                        result = tmp + space + result;
                                        sw.WriteLine("     " + result);
                                    }
                                    break;
                            }
                            // The separator is written after every block, including the last one,
                            // so the file ends with a '=' line.
                            sw.WriteLine(separator);
                        }
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 依 Unit 計算出最近的 Time 或 Level
        /// 以 Time 為例傳入的 value 為 17.8，Unit 為 7.8125，會取得 15.625 或 23.4375
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        private double GetAdjustValue(double value, double unit)
        {
            // Snaps value to the nearer of the two multiples of unit around it, and each candidate
            // is rounded to one decimal through a "F1" string. For example, 17.8 with 7.8125 gives
            // ratio 2, lower 15.625 → 15.6 and upper 23.4375 → 23.4. Since 2.2 < 5.6, the result
            // is 15.6.
            double newValue;
            // A remainder within 1e-6 counts as an exact multiple, and such a value is returned
            // without the one-decimal rounding.
            if (Math.Abs(value % unit) > 0.000001)
            {
                int ratio = (int)(value / unit);
                string strLower = (ratio * unit).ToString("F1");
                double lower = System.Convert.ToDouble(strLower);
                string strUpper = ((ratio + 1) * unit).ToString("F1");
                double upper = System.Convert.ToDouble(strUpper);
                // On an exact tie the upper candidate wins, because the comparison is strict.
                newValue = value - lower < upper - value ? lower : upper;
            }
            else
            {
                newValue = value;
            }
            return newValue;
        }

        /// <summary>
        /// 調整 ascend & descend section
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private List<INode> AdjustAscendDescendSection(List<INode> nodes)
        {
            // Copies the nodes as new GeneralNode objects. Around a default-type node at level 0,
            // it inserts nodes at the same time with level levelBase (0.4): one before it if the
            // previous default-type node is earlier and non-zero, and one after it if the next is
            // later and non-zero. For example, (0,50),(10,0),(20,50) becomes
            // (0,50),(10,0.4),(10,0),(10,0.4),(20,50).
            List<INode> oNodes = new List<INode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                INode node = nodes[i];
                INode newNode = new GeneralNode(node.Time, node.Level, node.Type);
                //斜坡含多 Node 補高低點
                if (node.Type == default(NodeType))
                {
                    if (Math.Abs(node.Level - 0) < 0.000001) //為低點
                    {
                        INode lnode = null;
                        INode hnode = null;
                        // Neighbours at the same time as the zero node do not count, because the
                        // time comparisons are strict.
                        if (i - 1 >= 0) //不是第一個 Node
                        {
                            INode prevNode = nodes[i - 1];
                            if (prevNode.Type == default(NodeType) && prevNode.Time < node.Time && Math.Abs(prevNode.Level - 0) > 0.000001)
                            {
                                lnode = new GeneralNode(node.Time, this.levelBase, NodeType.General);
                            }
                        }
                        if (i + 1 < nodes.Count) //不是最後一個 Node
                        {
                            INode nextNode = nodes[i + 1];
                            if (nextNode.Type == default(NodeType) && nextNode.Time > node.Time && Math.Abs(nextNode.Level - 0) > 0.000001)
                            {
                                hnode = new GeneralNode(node.Time, this.levelBase, NodeType.General);
                            }
                        }
                        if (lnode != null)
                            oNodes.Add(lnode);
                        oNodes.Add(newNode);
                        if (hnode != null)
                            oNodes.Add(hnode);
                    }
                    else
                    {
                        oNodes.Add(newNode);
                    }
                }
                else
                {
                    oNodes.Add(newNode);
                }
            }
            // The final list goes through GUIService.OptimizeNodes, so later steps see its output
            // rather than the raw list built here.
            oNodes = GUIService.OptimizeNodes(oNodes);
            return oNodes;
        }

        /// <summary>
        /// 解析波型檔
        /// </summary>
        /// <param name="Channels"></param>
        private void Parse(IList<IChannel> Channels)
        {
            // First pass: maxTime becomes the longest first-to-last node span among the channels.
            // A channel with fewer than two nodes stops the pass and no events are built.
            bool isSucceed = true;
            double maxTime = 0;
            foreach (IChannel channel in Channels)
            {
                if (channel.Nodes.Count >= 2)
                {
                    INode hNode = channel.Nodes[0];
                    INode lNode = channel.Nodes[channel.Nodes.Count - 1];
                    if (lNode.Time - hNode.Time > maxTime)
                    {
                        maxTime = lNode.Time - hNode.Time;
                    }
                }
                else
                {
                    isSucceed = false;
                    break;
                }
            }
            // The event list is cleared even when the pass fails, so events from an earlier call
            // never carry over.
            this.signalConverterEvents.Clear();
            if (isSucceed)
            {
                //調整 Node
                List<IChannel> channels = new List<IChannel>();
                
                foreach (IChannel channel in Channels)
                {
                    // This replaces the Nodes of the incoming channel, which after Convert is the
                    // copy made by AdjustLength. The new channel gets nodes from GenerateDataNodes
                    // with the time base as its step.
                    channel.Nodes = GUIService.OptimizeNodes(channel.Nodes);
                    IChannel newChannel = new DefaultChannel(channel.Name, channel.Label);
                    List<INode> nodes = AdjustAscendDescendSection(channel.Nodes);
                    // The loop below reads Nodes[i] for each step i from 0 to endProcessTime, so
                    // each channel's data nodes are indexed by time step.
                    newChannel.Nodes = GUIService.GenerateDataNodes(nodes, this.timeBase);
                    channels.Add(newChannel);
                }

                //解析 PWM 驅動事件
                Dictionary<string, double> prevChannelLevels = new Dictionary<string, double>();
                Dictionary<string, double> nextChannelLevels = new Dictionary<string, double>();
                bool isMultipleTime = true;
                int endProcessTime;
                // endProcessTime is the number of whole steps in maxTime, and isMultipleTime
                // records whether a fractional tail is left. For example, 100 ms / 7.8125 = 12.8
                // gives 12 steps with a tail, while 62.5 ms gives exactly 8.
                if (Math.Abs(maxTime % this.timeBase) > 0.000001)
                {
                    endProcessTime = (int)(maxTime / this.timeBase);
                    isMultipleTime = false;
                }
                else
                {
                    endProcessTime = (int)(maxTime / this.timeBase);
                }

                // triggerCounter counts the steps since the start of the current run in which no
                // channel changed level. sameLevelDiffNodesCounter is the step index where that
                // run began.
                int triggerCounter = 0;
                int sameLevelDiffNodesCounter = 0;
                for (int i = 0; i <= endProcessTime; i++)
                {
                    if (i == 0)
                    {
                        foreach (IChannel channel in channels)
                        {
                            // Channel names are the dictionary keys, so two channels with the same
                            // name make Add throw ArgumentException.
                            prevChannelLevels.Add(channel.Name, channel.Nodes[i].Level);
                        }
                    }
                    else
                    {
                        nextChannelLevels.Clear();
                        foreach (IChannel channel in channels)
                        {
                            nextChannelLevels.Add(channel.Name, channel.Nodes[i].Level);
                        }
                        // A level change is flagged as soon as any channel differs from its
                        // run-start level by more than 1e-6. The inner break stops scanning after
                        // the matching key.
                        bool isChangeLevel = false;
                        foreach (KeyValuePair<string, double> nextChannelLevel in nextChannelLevels)
                        {
                            foreach (KeyValuePair<string, double> prevChannelLevel in prevChannelLevels)
                            {
                                if (nextChannelLevel.Key == prevChannelLevel.Key)
                                {
                                    if (Math.Abs(nextChannelLevel.Value - prevChannelLevel.Value) > 0.000001)
                                        isChangeLevel = true;
                                    break;
                                }
                            }
                            if (isChangeLevel)
                            {
                                break;
                            }
                        }
                        // An unchanged step only lengthens the run while fewer than 32 steps are
                        // counted. Once the run reaches 32, the else branch emits it.
                        if (!isChangeLevel && triggerCounter < 32 && i <= endProcessTime)
                        {
                            triggerCounter++;
                            // At the last step, the pending run is flushed instead of waiting for
                            // a level change.
                            if (i == endProcessTime)
                            {
                                if(sameLevelDiffNodesCounter < endProcessTime)
                                {
                                    // The flush splits triggerCounter greedily into chunks of 32,
                                    // 8, 2 and 1 steps, and emits one event per channel for each
                                    // chunk. For example, 11 becomes chunks of 8, 2 and 1,
                                    // starting at run steps s, s+8 and s+10.
                                    while (triggerCounter > 0)
                                    {
                                        foreach (IChannel channel in channels)
                                        {
                                            Ny9TSignalConvertEvent scEvent = new Ny9TSignalConvertEvent();
                                            scEvent.Channel = channels.IndexOf(channel);
                                            // Flushed events take their time from the step index
                                            // times timeBase, not from a node's time.
                                            scEvent.Time = sameLevelDiffNodesCounter * this.timeBase;
                                            foreach (KeyValuePair<string, double> prevChannelLevel in prevChannelLevels)
                                            {
                                                if(prevChannelLevel.Key == channel.Name)
                                                    scEvent.Level = GetAdjustValue(prevChannelLevel.Value, this.levelBase);
                                            }
                                            if (triggerCounter == 32)
                                            {
                                                scEvent.Length = this.timeBase * 32;
                                            }
                                            else if (triggerCounter >= 8)
                                            {
                                                scEvent.Length = this.timeBase * 8;
                                            }
                                            else if (triggerCounter >= 2)
                                            {
                                                scEvent.Length = this.timeBase * 2;
                                            }
                                            else
                                            {
                                                scEvent.Length = this.timeBase;
                                            }
                                            scEvent.Name = channel.Name;
                                            scEvent.Label = channel.Label;
                                            this.signalConverterEvents.Add(scEvent);
                                        }
                                        if (triggerCounter == 32)
                                        {
                                            triggerCounter = 0;
                                            sameLevelDiffNodesCounter += 32;
                                        }
                                        else if (triggerCounter >= 8)
                                        {
                                            triggerCounter -= 8;
                                            sameLevelDiffNodesCounter += 8;
                                        }
                                        else if (triggerCounter >= 2)
                                        {
                                            triggerCounter -= 2;
                                            sameLevelDiffNodesCounter += 2;
                                        }
                                        else
                                        {
                                            triggerCounter--;
                                            sameLevelDiffNodesCounter++;
                                        }
                                        // The flush stops once the chunks reach the last step,
                                        // even if counted steps are left over.
                                        if(sameLevelDiffNodesCounter >= endProcessTime)
                                        {
                                            break;
                                        }
                                    }
                                }
                            
                                // This leaves the step loop, since the last step has been handled.
                                break;
                            }
                        }
                        else
                        {
                            // On a level change, or after 32 steady steps, one chunk is emitted
                            // per channel at the run-start node's time. Its length is the largest
                            // of 32, 8, 2 or 1 steps that fits triggerCounter.
                            foreach (IChannel channel in channels)
                            {
                                Ny9TSignalConvertEvent scEvent = new Ny9TSignalConvertEvent();
                                scEvent.Channel = channels.IndexOf(channel);
                                scEvent.Time = channel.Nodes[sameLevelDiffNodesCounter].Time;
                                foreach (KeyValuePair<string, double> prevChannelLevel in prevChannelLevels)
                                {
                                    if (prevChannelLevel.Key == channel.Name)
                                    {
                                        scEvent.Level = GetAdjustValue(prevChannelLevel.Value, this.levelBase);
                                    }
                                }
                                // A triggerCounter of 0 or 1 gives a one-step event. This happens
                                // when the level changes on the step right after the run starts.
                                if (triggerCounter == 32)
                                    scEvent.Length = this.timeBase * 32;
                                else if (triggerCounter >= 8)
                                    scEvent.Length = this.timeBase * 8;
                                else if (triggerCounter >= 2)
                                    scEvent.Length = this.timeBase * 2;
                                else
                                    scEvent.Length = this.timeBase;
                                scEvent.Name = channel.Name;
                                scEvent.Label = channel.Label;
                                this.signalConverterEvents.Add(scEvent);
                            }
                            // i is moved to the last step of the emitted chunk, so the loop's
                            // increment resumes right after it and any uncovered steps of the run
                            // are scanned again. For example, with triggerCounter 5 a 2-step event
                            // is emitted and scanning restarts at s+2.
                            if (triggerCounter == 32)
                            {
                                i = sameLevelDiffNodesCounter + 32 - 1;
                                sameLevelDiffNodesCounter += 32;
                            }
                            else if (triggerCounter >= 8)
                            {
                                i = sameLevelDiffNodesCounter + 8 - 1;
                                sameLevelDiffNodesCounter += 8;
                            }
                            else if (triggerCounter >= 2)
                            {
                                i= sameLevelDiffNodesCounter + 2 - 1;
                                sameLevelDiffNodesCounter += 2;
                            }
                            else
                                sameLevelDiffNodesCounter++;
                            // A new run always starts with an empty count.
                            triggerCounter = 0;
                            // The levels at the next run start become the reference for the
                            // next comparison. Note that this reads the position after the
                            // counter moves on.
                            prevChannelLevels.Clear();
                            foreach (IChannel channel in channels)
                            {
                                prevChannelLevels.Add(channel.Name, channel.Nodes[sameLevelDiffNodesCounter].Level);
                            }
                        }
                    }
                }
                // With a fractional tail, each channel gets a final one-step event at its last
                // node's time and snapped level.
                if (!isMultipleTime)
                {
                    //補 Channel 的最後一個 Node
                    foreach (IChannel channel in channels)
                    {
                        Ny9TSignalConvertEvent tEvent = new Ny9TSignalConvertEvent();
                        tEvent.Channel = channels.IndexOf(channel);
                        INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
                        tEvent.Time = lastNode.Time;
                        tEvent.Level = GetAdjustValue(lastNode.Level, this.levelBase);
                        tEvent.Length = this.timeBase;
                        tEvent.Name = channel.Name;
                        tEvent.Label = channel.Label;
                        this.signalConverterEvents.Add(tEvent);
                    }
                }
                else
                {
                    //補 Channel 的最後一個 Node
                    foreach (IChannel channel in channels)
                    {
                        // On an exact multiple, the last event for the channel, matched by Name
                        // and Label and searched from the end, is compared with the last node. A
                        // final event is added only when their levels differ by more than 1e-6.
                        if (channel.Nodes.Count > 0)
                        {
                            INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
                            for (int i = this.signalConverterEvents.Count - 1; i >= 0; i--)
                            {
                                Ny9TSignalConvertEvent scEvent = this.signalConverterEvents[i];
                                if(scEvent.Label == channel.Label && scEvent.Name == channel.Name)
                                {
                                    // The stored event level has already been snapped by
                                    // GetAdjustValue, while lastNode.Level is the raw node value.
                                    if(Math.Abs(scEvent.Level - lastNode.Level) > 0.000001)
                                    {
                                        Ny9TSignalConvertEvent tEvent = new Ny9TSignalConvertEvent();
                                        tEvent.Channel = channels.IndexOf(channel);
                                        tEvent.Time = lastNode.Time;
                                        tEvent.Level = GetAdjustValue(lastNode.Level, this.levelBase);
                                        tEvent.Length = this.timeBase;
                                        tEvent.Name = channel.Name;
                                        tEvent.Label = channel.Label;
                                        this.signalConverterEvents.Add(tEvent);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 產生 IO Bytes
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        private List<byte> GenerateIOBytes(IEnumerable<IChannel> channels)
        {
            // Each channel's Enable flag becomes one bit. Inserting at the front makes the first
            // channel the lowest bit. The string is left-padded with zeros to a multiple of eight.
            List<byte> ioDatas = new List<byte>();
            StringBuilder sb = new StringBuilder();

            foreach (IChannel channel in channels)
            {
                if (channel.Enable)
                    sb.Insert(0, "1");
                else
                    sb.Insert(0, "0");
            }
            if (sb.Length % 8 != 0)
            {
                // For example, three channels that are enabled, disabled and enabled give "101",
                // which is padded to "00000101" and becomes byte 5.
                int addZeroCount = 8 - sb.Length % 8;
                for (int i = 0; i < addZeroCount; i++)
                {
                    sb.Insert(0, "0");
                }
            }

            string hex = sb.ToString();
            int iB = System.Convert.ToInt32(hex, 2);
            // Convert.ToByte throws OverflowException when the value is above 255. That can only
            // happen with more than eight channels.
            byte iBtye = System.Convert.ToByte(iB);

            ioDatas.Add(iBtye);             //IO state
            ioDatas.Add(3);                      //8bit for IO State
            if (OutputListFile)
            {
                // The listing record holds the same list object that is returned, so its Data is
                // the two bytes written out.
                Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                debugEvent.Type = Ny9TDebugEventType.IO;
                debugEvent.Data = ioDatas;
                this.debugEvents.Add(debugEvent);
            }
            return ioDatas;
        }

        /// <summary>
        /// 產生 Extension Bytes
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        private List<byte> GenerateExtensionBytes(int extension)
        {
            List<byte> parameterDatas = new List<byte>();
            // Starts at 0b11 (x1), so an extension value outside 0 to 3 is encoded as x1.
            int extensionNum = 0b00000011;
            switch (extension)
            {
                case 0:
                    extensionNum = 0b00000011;      //x1
                    break;
                case 1:
                    extensionNum = 0b00000010;      //x2
                    break;
                case 2:
                    extensionNum = 0b00000001;      //x4
                    break;
                case 3:
                    extensionNum = 0b00000000;      //x8
                    break;
            }
            // The upper six bits are forced to 1. For example, extension 2 gives 0b01 | 0b11111100
            // = 0b11111101 = 253.
            extensionNum = extensionNum | 0b11111100;
            parameterDatas.Add(System.Convert.ToByte(extensionNum));        //Extension select
            parameterDatas.Add(3);                      //Fill 8bit useless code
            if (OutputListFile)
            {
                Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                debugEvent.Type = Ny9TDebugEventType.Extension;
                debugEvent.Extension = extension;
                debugEvent.Data = parameterDatas;
                this.debugEvents.Add(debugEvent);
            }
            return parameterDatas;
        }

        /// <summary>
        /// 產生 PWM Bytes
        /// </summary>
        /// <returns></returns>
        private IEnumerable<byte> GeneratePWMBytes()
        {
            // An event whose GenerateData returns no bytes adds nothing to the output and gets no
            // listing record. That happens when the level has no mapping or the length is not 1,
            // 2, 8 or 32 steps.
            List<byte> datas = new List<byte>();
            for (int i = 0; i < this.signalConverterEvents.Count; i++)
            {
                Ny9TSignalConvertEvent scEvent = this.signalConverterEvents[i];
                // Each non-empty event adds two bytes: the mapped level, then a length code of 3,
                // 2, 1 or 0 for 32, 8, 2 or 1 steps.
                List<byte> pwmData = scEvent.GenerateData();
                if (pwmData.Count > 0)
                {
                    datas.AddRange(pwmData);
                    if (OutputListFile)
                    {
                        Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                        debugEvent.Type = Ny9TDebugEventType.PWM;
                        debugEvent.Data = pwmData;
                        debugEvent.Time = scEvent.Time;
                        debugEvent.Length = scEvent.Length;
                        debugEvent.Level = scEvent.Level;
                        debugEvent.Name = scEvent.Name;
                        debugEvent.Label = scEvent.Label;
                        this.debugEvents.Add(debugEvent);
                    }
                }
            }
            return datas;
        }

        /// <summary>
        /// 產生 End Bytes
        /// </summary>
        /// <returns></returns>
        private IEnumerable<byte> GenerateEndBytes()
        {
            // The end marker is always the two bytes 1 and 0, appended after all PWM bytes.
            List<byte> endDatas = new List<byte>()
            {
                0b00000001, 0b00000000
            };
            if (OutputListFile)
            {
                Ny9TDebugEvent debugEvent = new Ny9TDebugEvent();
                debugEvent.Type = Ny9TDebugEventType.End;
                debugEvent.Data = endDatas;
                this.debugEvents.Add(debugEvent);
            }
            return endDatas;
        }

        /// <summary>
        /// 產生資料
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private List<byte> GenerateData(Ny9TSection section)
        {
            // The listing records are recreated before any generator runs, so a listing covers
            // only this call. The byte order is all PWM events, then the end marker.
            List<byte> datas = new List<byte>();
            if (OutputListFile)
                debugEvents = new List<Ny9TDebugEvent>();
            IEnumerable<byte> pwmDatas = GeneratePWMBytes();
            datas.AddRange(pwmDatas);
            IEnumerable<byte> endDatas = GenerateEndBytes();
            datas.AddRange(endDatas);
            return datas;
        }

        /// <summary>
        /// 將所有波型的長度調整成一樣
        /// 目前是調整成最長的時間，波型長度不同時以最後一個點拉水平補長的線段
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        private List<IChannel> AdjustLength(List<IChannel> channels)
        {
            //檢查 Channels 中是否有波型的 Node 少於 2 點，有的話結束
            bool isBreak = true;
            // lengthList collects the distinct first-to-last spans. A channel with fewer than two
            // nodes stops the scan, and the method then returns null.
            List<double> lengthList = new List<double>();
            foreach (IChannel channel in channels)
            {
                if (channel.Nodes.Count >= 2)
                {
                    INode hNode = channel.Nodes[0];
                    INode lNode = channel.Nodes[channel.Nodes.Count - 1];
                    double length = lNode.Time - hNode.Time;
                    if (lengthList.Count == 0)
                        lengthList.Add(length);
                    else
                    {
                        if (!lengthList.Contains(length))
                            lengthList.Add(length);
                    }
                }
                else
                    isBreak = false;
                if (!isBreak)
                {
                    break;
                }
            }
            if (isBreak)
            {
                // When the spans differ, each channel is deep-copied and, if it ends before the
                // longest span, padded at level 0. A non-zero last node first drops to 0 at its
                // own time. For example, a channel ending at (50, 30) with a longest span of 80
                // gains (50,0) and (80,0).
                if (lengthList.Count > 1)//依 Channel 時間補時間長度到同一長度
                {
                    lengthList.Sort();
                    double maxLength = lengthList[lengthList.Count - 1];
                    List<IChannel> oChannels = new List<IChannel>();
                    foreach (IChannel ch in channels)
                    {
                        IChannel newCh = new DefaultChannel(ch.Name, ch.Label);
                        newCh.Enable = ch.Enable;
                        foreach (INode node in ch.Nodes)
                        {
                            newCh.Nodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
                        }
                        INode lNode = ch.Nodes[ch.Nodes.Count - 1];
                        if (lNode.Time < maxLength)
                        {
                            if (lNode.Level > 0)
                                newCh.Nodes.Add(new GeneralNode(lNode.Time, 0, NodeType.General));
                            newCh.Nodes.Add(new GeneralNode(maxLength, 0, NodeType.General));
                        }
                        // Marks are copied as new DefaultMark objects, so the returned channels
                        // share no nodes or marks with the section.
                        foreach (IMark mark in ch.Marks)
                        {
                            IMark newMark = new DefaultMark(mark.ID, mark.Number, mark.Offset);
                            newCh.Marks.Add(newMark);
                        }
                        oChannels.Add(newCh);
                    }
                    return oChannels;
                }
                else if (lengthList.Count == 1)//所有 Channel 時間長度都一樣
                {
                    // When all spans are equal, the channels are copied unchanged with their
                    // Enable flags and marks.
                    List<IChannel> oChannels = new List<IChannel>();
                    foreach (IChannel ch in channels)
                    {
                        IChannel newCh = new DefaultChannel(ch.Name, ch.Label);
                        newCh.Enable = ch.Enable;
                        foreach (INode node in ch.Nodes)
                        {
                            newCh.Nodes.Add(new GeneralNode(node.Time, node.Level, node.Type));
                        }
                        foreach (IMark mark in ch.Marks)
                        {
                            IMark newMark = new DefaultMark(mark.ID, mark.Number, mark.Offset);
                            newCh.Marks.Add(newMark);
                        }
                        oChannels.Add(newCh);
                    }
                    return oChannels;
                }
                else
                {
                    // This is reached only with an empty channel list, where no span is recorded.
                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// 轉換
        /// </summary>
        /// <param name="section"></param>
        /// <param name="convertDatas"></param>
        /// <returns></returns>
        public ConverterResult Convert(Ny9TSection section, out List<byte> convertDatas)
        {
            // result stays null while every check passes. Any failure creates a Fail result and
            // adds one error message per problem.
            convertDatas = null;
            ConverterResult result = null;
            if (section == null || section.Channels.Count <= 0)
            {
                if (result == null)
                    result = new ConverterResult(ConverterResults.Fail, null, null);
                IMessage msg = new SignalMessage(Severity.Error, "沒有 Section 可供轉換");
                result.ErrorMessages.Add(msg);
            }
            // A null section returns the Fail result at once. An empty channel list keeps going,
            // but parsing is skipped because result is already set.
            if (section == null)
                return result;
            // Only the first channel with fewer than two nodes is reported.
            foreach (IChannel channel in section.Channels)
            {
                if (channel.Nodes.Count >= 2)
                {
                    continue;
                }
                else
                {
                    if (result == null)
                        result = new ConverterResult(ConverterResults.Fail, null, null);
                    IMessage msg = new SignalMessage(Severity.Error, channel.Name + " 的 Node 數量少於 2 點");
                    result.ErrorMessages.Add(msg);
                    break;
                }
            }
            // When result is still null, every channel has at least two nodes, so AdjustLength
            // returns a list rather than null.
            this.convertChannels = AdjustLength(section.Channels);
            if (result == null)
            {
                //解析波型
                Parse(this.convertChannels);

                // GenerateData reads the events that Parse just filled.
                List<byte> dataList = GenerateData(section);
                if (dataList != null && dataList.Count > 0)
                {
                    convertDatas = new List<byte>();
                    convertDatas.AddRange(dataList);
                    result = new ConverterResult(ConverterResults.Success, null, null);
                }
                else
                {
                    result = new ConverterResult(ConverterResults.Fail, null, null);
                    IMessage msg = new SignalMessage(Severity.Error, "轉檔失敗");
                    result.ErrorMessages.Add(msg);
                }
                // The listing is written after the bytes, because the byte generators are what
                // fill the listing records.
                if (OutputListFile)
                    GenerateListFile();

                // Clearing the events and the adjusted channels leaves no state from this
                // conversion for the next call.
                if (this.signalConverterEvents.Count > 0)
                    this.signalConverterEvents.Clear();
                this.convertChannels.Clear();
            }

            return result;
        }
        /// <summary>
        /// 是否加密
        /// </summary>
        public bool Encrypt { get; set; }
        /// <summary>
        /// 是否輸出 lst
        /// </summary>
        public bool OutputListFile { get; set; }
    }

    /// <summary>
    /// Channels starts empty. Extension starts at 1, which GenerateExtensionBytes maps to x2.
    /// </summary>
    public class Ny9TSection
    {
        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public List<IChannel> Channels { get; set; }
        public int Extension { get; set; } = 1;
        public Ny9TSection()
        {
            this.Extension = 1;
            this.Channels = new List<IChannel>();
        }
    }
}
