/*
 * Converts channels of timed level curves (nodes with a time in ms and a level in percent, plus
 * numbered marks) into a stream of two-byte command words, in sample or slope mode, and can write
 * an annotated listing. ConvertPwmIO validates the input, copies the channels, snaps nodes and
 * marks to the sample-period grid, and hands them to a builder chosen by mode and channel count.
 * Builders return ordered PwmIoEvent or PwmIoSection records that carry their encoded bytes. The
 * caller adds header, signal-number, initial-level and end-code records and concatenates the
 * bytes. Convert* helpers build each command from binary strings, and Output*LstFile methods print
 * the records.
 */
using Quaneno.Action.Core;
using Quaneno.Action.Gui;
using Quaneno.Signal;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Quaneno.ActionConverter.Action
{
  /// <summary>
  /// Keeps no per-call state beyond read-only settings, so one instance can run repeated
  /// conversions. ConvertPwmIO is its only public conversion method.
  /// </summary>
  public class IxbeZoConverter
  {
    /// <summary>
    /// Kinds of records in event lists. Type tells which encoder filled Bytes and what the listing
    /// prints. Marker/ShortMarker records feed the marker-number maximum and
    /// LongDeltaTime/ShortDeltaTime records feed the delta-time maximum.
    /// </summary>
    private enum PwmIoEventType
    { EndCode, Header, LongDeltaTime, Marker, OutputHigh, OutputLow, SetDuty, ShortDeltaTime, ShortMarker, SignalNumber, Slope }
    /// <summary>
    /// Kinds of records in a sample-mode section list. Mark and DeltaTime sections feed the
    /// reported maxima, and Duty sections carry one duty word per channel.
    /// </summary>
    private enum PwmIoSectionType
    { DeltaTime, Duty, EndCode, Header, Mark, SignalNumber }
    /// <summary>
    /// A run of node indices, StartIndex through EndIndex inclusive, to be cut out of a channel and
    /// replaced by Nodes; -1 means not yet set. ConvertPwmIO collects these while scanning a
    /// channel and applies them afterwards, starting from the back.
    /// </summary>
    private class ReplaceNodePair
    {
      public int StartIndex { get; set; } = -1;
      public int EndIndex { get; set; } = -1;
      public List<INode> Nodes { get; set; } = new List<INode>();

    }
    /// <summary>
    /// One record of sample-mode output. Duty sections span StartTime to EndTime and hold per-label
    /// levels at both ends. Mark sections hold the mark and its channel index. DeltaTime sections
    /// use EndTime minus StartTime as their length.
    /// </summary>
    private class PwmIoSection
    {
      public PwmIoSectionType Type { get; set; } = PwmIoSectionType.Duty;
      public double StartTime { get; set; } = 0;
      public double EndTime { get; set; } = 0;
      /// <summary>
      /// Keyed by channel label. The listing code numbers channels in this dictionary's enumeration
      /// order, and the end-code encoders turn each entry into one flag bit.
      /// </summary>
      public Dictionary<string, double> StartLevels { get; set; } = null;
      public Dictionary<string, double> EndLevels { get; set; } = null;
      public IMark Mark { get; set; } = null;
      public int Channel { get; set; } = 0;
      public List<byte> Bytes { get; set; } = null;

      /// <summary>
      /// Creates empty collections so builders can add entries directly. An object initializer that
      /// sets Bytes replaces the empty list.
      /// </summary>
      public PwmIoSection()
      {
        StartLevels = new Dictionary<string, double>();
        EndLevels = new Dictionary<string, double>();
        Bytes = new List<byte>();
      }
    }
    /// <summary>
    /// One record of event-list output. Only the fields that its Type needs are filled: Channel for
    /// per-channel commands, DeltaTime for delta events, Mark for markers, EndLevels for the end
    /// code, and ChannelCount for signal-number and header records.
    /// </summary>
    private class PwmIoEvent
    {
      public PwmIoEventType Type { get; set; } = PwmIoEventType.Slope;
      public int Channel { get; set; } = 0;
      public int ChannelCount { get; set; } = 0;
      public double StartTime { get; set; } = 0;
      public double EndTime { get; set; } = 0;
      /// <summary>
      /// Length in ms covered by a delta-time event. Later steps add it to a following gap to merge
      /// the two, and it is compared when computing DeltaTimeMaximum.
      /// </summary>
      public double DeltaTime { get; set; } = 0;
      public double StartLevel { get; set; } = 0;
      public double EndLevel { get; set; } = 0;
      public double Slope { get; set; } = 0;
      public IMark Mark { get; set; } = null;
      /// <summary>
      /// Used by end-code events: the last level per channel label, in channel order, which the
      /// end-code encoders turn into one flag bit each.
      /// </summary>
      public Dictionary<string, double> EndLevels { get; set; } = null;
      public List<byte> Bytes { get; set; } = null;

      public PwmIoEvent()
      {
        EndLevels = new Dictionary<string, double>();
        Bytes = new List<byte>();
      }
    }
    private const string _majorVersion = "1";
    private const string _minorVersion = "1";
    private const string _buildDate = "250519";
    /// <summary>
    /// Parsed with Convert.ToByte(..., 2) wherever a command needs its filler byte, and written as
    /// the first header byte. It must stay a string of binary digits no longer than eight
    /// characters, or those calls throw.
    /// </summary>
    private const string _revision = "00";
    /// <summary>
    /// Accepted sample periods in ms. samplePeriod must equal one of them exactly, because
    /// List.Contains compares the doubles by value. The validation message joins them with slashes.
    /// </summary>
    private List<double> _samplePeriods = new List<double> { 5.12, 10.24, 15.36, 20.48 };
    /// <summary>
    /// First text line of every listing file.
    /// </summary>
    private readonly string _fullVersion = $"NY5+ PWM IO Converter {_majorVersion}.{_minorVersion} [{_buildDate}.{_revision}]";



    /// <summary>
    /// Sets nothing; each conversion call builds its own working data.
    /// </summary>
    public IxbeZoConverter()
    { }

    /// <summary>
    /// Wraps one channel in a list and runs the multi-channel path, so single-channel input gets
    /// the multi-channel encoding here.
    /// </summary>
    private ConverterResult ConvertPwmIO2(IChannel channel, ConvertMode mode, double samplePeriod, out List<byte> convertBytes, string lstFilePath = null)
    {
      List<IChannel> channels = new List<IChannel> { channel };
      return ConvertPwmIO2(channels, mode, samplePeriod, out convertBytes, lstFilePath);
    }
    /// <summary>
    /// Converts channels into one byte list returned through convertBytes. After validation it
    /// copies the channels, gives duplicate labels numeric suffixes, and extends shorter channels
    /// flat to the latest end time. It then snaps node and mark times to the grid and tidies the
    /// nodes. Sample mode resamples every channel once per period and emits a duty section per
    /// period, with marks placed before it. Slope mode turns spline runs into sampled nodes, adds
    /// nodes at mark times, and emits level, slope and delta-time events between consecutive
    /// distinct times. A non-null lstFilePath receives a listing.
    /// </summary>
    private ConverterResult ConvertPwmIO2(List<IChannel> channels, ConvertMode mode, double samplePeriod, out List<byte> convertBytes, string lstFilePath = null)
    {
      // Stays null when validation returns early. An unsupported mode leaves it as the empty list
      // created just before the mode check.
      convertBytes = null;

      ConverterResult result = new ConverterResult(ConverterResults.Success);
      // 檢查輸入參數, 數量限制.
      if (channels.Count <= 0 || channels.Count > 15)
      {
        // The command encoders write channel indices in four bits, and this check keeps the
        // indices at 0 through 14.
        result.Result = ConverterResults.Fail;
        SignalMessage message = new SignalMessage(Severity.Error, "Converted channel count must be between 1 ~ 15.");
        result.ErrorMessages.Add(message);
        return result;
      }
      // 檢查輸入參數, 標籤與名稱必須有效.
      List<string> labels = new List<string>();
      // Reports only the first channel with an empty label or name, because the loop breaks after
      // it. A message with the same severity and text that is already in the list is not added
      // again.
      foreach (IChannel ch in channels)
      {
        if (String.IsNullOrEmpty(ch.Label) || String.IsNullOrEmpty(ch.Name))
        {
          if (result.Result != ConverterResults.Success)
            result.Result = ConverterResults.Fail;
          SignalMessage message = new SignalMessage(Severity.Error, "Action label or name cann't be null or empty.");
          bool bExist = false;
          foreach (IMessage msg in result.ErrorMessages)
          {
            if (msg.Severity == message.Severity
              && msg.Message == message.Message)
            {
              bExist = true;
              break;
            }
          }
          if (!bExist)
            result.ErrorMessages.Add(message);
          break;
        }
      }
      // 檢查輸入參數, 採樣週期必須介於指定時間.
      if (!_samplePeriods.Contains(samplePeriod))
      {
        if (result.Result != ConverterResults.Success)
          result.Result = ConverterResults.Fail;
        // Builds the allowed-period text from the list as declared, for example
        // "5.12/10.24/15.36/20.48".
        string message = _samplePeriods[0].ToString();
        for (int i = 1; i < _samplePeriods.Count; i++)
        {
          message += $"/{_samplePeriods[i]}";
        }
        SignalMessage message2 = new SignalMessage(Severity.Error, $"SamplePeriod must be {message} ms.");
        result.ErrorMessages.Add(message2);
      }
      // 匯合失敗時, 回傳錯誤訊息.
      if (result.Result == ConverterResults.Fail)
        return result;

      // 內部複製一份 Channel 資料, 對時間為負的 class 進行處理.
      List<IChannel> work_channels = new List<IChannel>();
      double endTime = 0;
      // Copies marks and nodes into new DefaultMark and GeneralNode objects, so every grid and
      // clean-up step below edits the copies. endTime becomes the latest last-node time over
      // channels with at least two nodes. Channels with fewer nodes neither count toward it nor
      // get extended later.
      foreach (IChannel ch in channels)
      {
        DefaultChannel work_channel = new DefaultChannel { Enable = ch.Enable, Label = ch.Label, Name = ch.Name };
        foreach (IMark ori_mark in ch.Marks)
        {
          DefaultMark work_mark = new DefaultMark { Number = ori_mark.Number, Offset = ori_mark.Offset, ID = ori_mark.ID };
          work_channel.Marks.Add(work_mark);
        }
        foreach (INode ori_node in ch.Nodes)
        {
          // The copy keeps each node's Type, so CubicSpline runs are still recognised as curves
          // further on.
          GeneralNode work_node = new GeneralNode(ori_node.Time, ori_node.Level, ori_node.Type);
          work_channel.Nodes.Add(work_node);
        }

        work_channels.Add(work_channel);

        // 紀錄最長的曲線時間.
        if (ch.Nodes.Count >= 2)
        {
          INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
          if (lastNode.Time > endTime)
            endTime = lastNode.Time;
        }
      }
      // 若任何一個 label 為重複, 直接改其後綴數字.
      List<string> labels2 = new List<string>();
      // Gives each duplicate label the first free numeric suffix, checked against the labels
      // already kept. Labels A, A, A become A, A_1, A_2, and a later channel literally labelled
      // A_1 then becomes A_1_1. Unique labels matter because later steps key dictionaries by
      // label.
      foreach (IChannel channel2 in work_channels)
      {
        if (!labels2.Contains(channel2.Label))
          labels2.Add(channel2.Label);
        else
        {
          int index = 1;
          string new_label = channel2.Label + "_" + index.ToString();
          bool bRename = true;
          while (bRename)
          {
            bRename = false;
            if (labels2.Contains(new_label))
            {
              bRename = true;
              index++;
              new_label = channel2.Label + "_" + index.ToString();
            }
          }
          channel2.Label = new_label;
          labels2.Add(new_label);
        }
      }
      // 繞一圈所有的 Channel, 把每個 Channel 的 End Node 時間都換成最長的時間.
      foreach (IChannel channel2 in work_channels)
      {
        // Appends a flat node at endTime carrying the channel's last level. Every channel with two
        // or more nodes then ends at the same time, and the conversion loops see all channels over
        // the full span.
        if (channel2.Nodes.Count >= 2)
        {
          INode lastNode = channel2.Nodes[channel2.Nodes.Count - 1];
          if (lastNode.Time < endTime)
          {
            GeneralNode endNode = new GeneralNode(endTime, lastNode.Level);
            channel2.Nodes.Add(endNode);
          }
        }
      }
      // 繞一圈所有的 Channel, 把每個 Channel 的節點時間對齊TimeBase.
      foreach (IChannel channel2 in work_channels)
      {
        // Moves each off-grid node onto the grid with GUIService.AlignToTimeBase. If a CubicSpline
        // node lands on its predecessor's time, or any node lands on the time of a preceding
        // CubicSpline node, it is pushed one period later so the curve keeps distinct abscissas.
        // Stacked General nodes stay as vertical steps.
        for (int i = 0; i < channel2.Nodes.Count; i++)
        {
          INode curNode = channel2.Nodes[i];
          if (curNode.Time % samplePeriod != 0)
          {
            curNode.Time = GUIService.AlignToTimeBase(curNode.Time, samplePeriod);
            int curIndex = channel2.Nodes.IndexOf(curNode);
            if (curIndex - 1 >= 0)
            {
              INode preNode = channel2.Nodes[curIndex - 1];
              if (curNode.Type == NodeType.CubicSpline)
              {
                if (preNode.Time == curNode.Time)
                  curNode.Time = preNode.Time + samplePeriod;
              }
              else
              {
                if (preNode.Time == curNode.Time && preNode.Type == NodeType.CubicSpline)
                  curNode.Time = preNode.Time + samplePeriod;
              }
            }
          }
        }
        // GUIService.OptimizeNodes tidies each channel after its times moved. Its rules are those
        // of GUIService, not those of the private OptimizeNodes in this class.
        channel2.Nodes = GUIService.OptimizeNodes(channel2.Nodes);
      }
      // 繞一圈所有的 Channel, 把每個 Channel 的 Mark 位置設成TimeBase整數倍.
      foreach (IChannel channel2 in work_channels)
      {
        foreach (IMark mark in channel2.Marks)
        {
          // Marks use the same grid, so the conversion loops can match mark offsets to section and
          // event start times with exact equality.
          if (mark.Offset % samplePeriod != 0)
            mark.Offset = GUIService.AlignToTimeBase(mark.Offset, samplePeriod);
        }
      }
      // 將交錯的線段優化.
      foreach (IChannel channel2 in work_channels)
      {
        channel2.Nodes = GUIService.OptimizeNodes(channel2.Nodes);
      }
      // 開始進行轉換.
      convertBytes = new List<byte>();
      // Sample mode
      if (mode == ConvertMode.Sample)
      {
        // 把所有的 Channel 曲線轉換成TimeBase的整數倍.
        foreach (IChannel channel2 in work_channels)
        {
          // Replaces each channel with one node per grid step from time 0 to its last node. A
          // second node is added wherever a stacked pair forms a vertical step.
          channel2.Nodes = GenerateNodesByTimeBase(channel2.Nodes, samplePeriod);
        }
        // 轉換Channel, 快取在內部.
        List<PwmIoSection> sections = new List<PwmIoSection>();
        // lastTime is the latest end over channels with at least two nodes; after the earlier
        // extension it is the shared end time.
        double lastTime = 0;
        foreach (IChannel channel2 in work_channels)
        {
          if (channel2.Nodes.Count >= 2)
          {
            INode lastNode = channel2.Nodes[channel2.Nodes.Count - 1];
            if (lastNode.Time > lastTime)
              lastTime = lastNode.Time;
          }
        }
        // Number of whole periods to emit. With lastTime 10.24 and period 5.12 this is 2, giving
        // sections for i = 0 and 1, each spanning [i·T, (i+1)·T].
        int count = (int)(lastTime / samplePeriod);
        for (int i = 0; i < count; i++)
        {
          // Both bounds are re-aligned so that floating-point products such as i * samplePeriod
          // compare equal to node times aligned by the same function.
          double startTime = GUIService.AlignToTimeBase(i * samplePeriod, samplePeriod);                // 新增此段第一個點的時間
          double sectionEndTime = GUIService.AlignToTimeBase((i + 1) * samplePeriod, samplePeriod);     // 新增此段第二個點的時間
          // 加入mark訊息
          foreach (IChannel channel2 in work_channels)
          {
            // Mark sections for marks at this step's start are added before the step's duty
            // section, so each marker command comes before the duty words of its step.
            foreach (IMark mark in channel2.Marks)
            {
              if (mark.Offset == startTime)
              {
                PwmIoSection workSection = new PwmIoSection { Type = PwmIoSectionType.Mark, Mark = mark, StartTime = GUIService.AlignToTimeBase(mark.Offset, samplePeriod), Channel = work_channels.IndexOf(channel2) };
                int ch = work_channels.IndexOf(channel2);
                workSection.Bytes = ConvertMark(ch, mark);
                sections.Add(workSection);
              }
            }
          }
          // 加入Duty訊息
          PwmIoSection section = new PwmIoSection { Type = PwmIoSectionType.Duty, StartTime = startTime, EndTime = sectionEndTime };
          foreach (IChannel channel2 in work_channels)
          {
            // Finds the node at startTime. If the next node shares that time (a vertical step),
            // the level after the step is used, and get_index moves past the pair so the end-level
            // search starts behind it.
            int get_index = -1;
            foreach (INode node in channel2.Nodes)
            {
              if (node.Time == startTime)
              {
                double t_level = node.Level;
                get_index = channel2.Nodes.IndexOf(node);
                // 避免有重複的時間訊息
                if (get_index + 1 < channel2.Nodes.Count)
                {
                  INode tempNode = channel2.Nodes[get_index + 1];
                  if (tempNode.Time == node.Time)
                  {
                    t_level = tempNode.Level;
                    get_index++;
                  }
                }
                section.StartLevels.Add(channel2.Label, t_level);
                break;
              }
            }
            // Looks for a node exactly at sectionEndTime after the start node. A channel without
            // such a node has no end level in this section.
            for (int j = get_index + 1; j < channel2.Nodes.Count; j++)
            {
              INode node2 = channel2.Nodes[j];
              if (node2.Time == sectionEndTime)
              {
                section.EndLevels.Add(channel2.Label, node2.Level);
                break;
              }
            }
          }
          // Emits one two-byte duty word per channel found at startTime, in StartLevels order. A
          // channel with no node at startTime adds no word.
          foreach (KeyValuePair<string, double> chDuty in section.StartLevels)
          {
            List<byte> bytes = ConvertDuty(chDuty.Value);
            section.Bytes.AddRange(bytes);
          }
          sections.Add(section);
          // 檢查是否到達最後一個點
          if (i == count - 1)
          {
            // On the last step, marks exactly at the final grid time are added after the last duty
            // section, because no later step starts there.
            foreach (IChannel channel2 in work_channels)
            {
              foreach (IMark mark in channel2.Marks)
              {
                if (mark.Offset == sectionEndTime)
                {
                  PwmIoSection workSection = new PwmIoSection { Type = PwmIoSectionType.Mark, Mark = mark, StartTime = GUIService.AlignToTimeBase(mark.Offset, samplePeriod), Channel = work_channels.IndexOf(channel2) };
                  int ch = work_channels.IndexOf(channel2);
                  workSection.Bytes = ConvertMark(ch, mark);
                  sections.Add(workSection);
                }
              }
            }
          }
        }
        // 加入Signal Number訊息
        PwmIoSection sectionSignalNumber = new PwmIoSection { Type = PwmIoSectionType.SignalNumber, StartTime = 0 };
        // This section goes first in the output. Its StartLevels hold each channel's first level
        // only so the listing can print StartLevels.Count as the channel number; the bytes use
        // work_channels.Count.
        foreach (IChannel channel2 in work_channels)
        {
          if (channel2.Nodes.Count >= 2)
          {
            INode node = channel2.Nodes[0];
            sectionSignalNumber.StartLevels.Add(channel2.Label, node.Level);
          }
        }
        sectionSignalNumber.Bytes = ConvertSampleModeSignalNumber(work_channels.Count);
        sections.Insert(0, sectionSignalNumber);
        // 加入結尾訊息
        PwmIoSection endCodeSection = new PwmIoSection { Type = PwmIoSectionType.EndCode, StartTime = GUIService.AlignToTimeBase(lastTime, samplePeriod) };
        // The end code takes each channel's final level. ConvertSampleModeEndCode turns each level
        // into one flag bit, set when the level is 100 or more.
        foreach (IChannel channel2 in work_channels)
        {
          if (channel2.Nodes.Count >= 2)
          {
            INode node = channel2.Nodes[channel2.Nodes.Count - 1];
            endCodeSection.StartLevels.Add(channel2.Label, node.Level);
          }
        }
        endCodeSection.Bytes = ConvertSampleModeEndCode(endCodeSection.StartLevels);
        sections.Add(endCodeSection);
        // 把快取內容轉成Byte List.
        foreach (PwmIoSection sec in sections)
        {
          // The byte stream is the concatenation of section bytes in list order.
          convertBytes.AddRange(sec.Bytes);
        }
        // output lst file
        if (lstFilePath != null)
          OutputSampleLstFile(sections, mode, samplePeriod, convertBytes, lstFilePath);
      }
      // Slope mode
      else if (mode == ConvertMode.Slope)
      {

        // Replaces each run around a CubicSpline node with General nodes sampled on the grid. The
        // run reaches back to the nearest General node (or index 0) and forward to the next
        // General node (or the last index). A PathCurve through those nodes is sampled at each
        // interior grid time, levels are clamped to 0..100, and the interior nodes are swapped for
        // the samples. The foreach is left after each replacement because the list changed, and
        // the while loop rescans until a pass finds no CubicSpline node.
        foreach (IChannel channel2 in work_channels)
        {
          bool bLoop = true;
          while (bLoop)
          {
            bLoop = false;
            foreach (INode node in channel2.Nodes)
            {
              if (node.Type == NodeType.CubicSpline)
              {
                bLoop = true;
                int index = channel2.Nodes.IndexOf(node);
                int startIndex = 0, endIndex = channel2.Nodes.Count - 1;
                for (int i = index - 1; i >= 0; i--)
                {
                  if (channel2.Nodes[i].Type == NodeType.General
                    || i == 0
                    )
                  {
                    startIndex = i;
                    break;
                  }
                }
                for (int i = index + 1; i < channel2.Nodes.Count; i++)
                {
                  if (channel2.Nodes[i].Type == NodeType.General
                    || i == channel2.Nodes.Count - 1)
                  {
                    endIndex = i;
                    break;
                  }
                }
                List<IDot> dots = new List<IDot>();
                for (int i = startIndex; i <= endIndex; i++)
                {
                  Dot dot = new Dot(channel2.Nodes[i].Time, channel2.Nodes[i].Level);
                  dots.Add(dot);
                }
                PathCurve lineSeg = new PathCurve(dots);
                // Indices of the interior samples. With run ends at 0 and 20.48 and period 5.12,
                // chTimeStart is 0 and chTimeEnd is 4, so samples are taken at 5.12, 10.24 and
                // 15.36, and both end nodes are kept.
                int chTimeStart = (int)(channel2.Nodes[startIndex].Time / samplePeriod);
                int chTimeEnd = (int)(channel2.Nodes[endIndex].Time / samplePeriod);
                List<INode> workNodes = new List<INode>();
                for (int i = chTimeStart + 1; i < chTimeEnd; i++)
                {
                  double timePick = i * samplePeriod;
                  double level = lineSeg.GetOrdinate(timePick);
                  // Curve overshoot is clamped because levels are percentages.
                  if (level < 0) level = 0;
                  else if (level > 100) level = 100;
                  GeneralNode node2 = new GeneralNode(timePick, level);
                  workNodes.Add(node2);
                }
                workNodes = GUIService.OptimizeNodes(workNodes);
                // Removes only the nodes strictly between startIndex and endIndex, then inserts
                // the samples in their place.
                channel2.Nodes.RemoveRange(startIndex + 1, endIndex - startIndex - 1);
                channel2.Nodes.InsertRange(startIndex + 1, workNodes);
                break;
              }
            }
          }
        }
        // 找出所有的 Channel 的所有 Mark, 若任一 Mark 的位置上無節點,
        // 則以前後兩節點進行線性分割補上該節點. 
        foreach (IChannel ch in work_channels)
        {
          foreach (IMark mark in ch.Marks)
          {
            bool bSkip = false;
            foreach (INode node in ch.Nodes)
            {
              if (node.Time == mark.Offset)
              {
                bSkip = true;
                break;
              }
            }
            if (!bSkip)
            {
              for (int i = 0; i < ch.Nodes.Count; i++)
              {
                INode node = ch.Nodes[i];
                if (node.Time > mark.Offset)
                {
                  INode node1 = ch.Nodes[i - 1];
                  double level = node1.Level + (mark.Offset - node1.Time) * (node.Level - node1.Level) / (node.Time - node1.Time);
                  GeneralNode markNode = new GeneralNode(mark.Offset, level);
                  ch.Nodes.Insert(i, markNode);
                  break;
                }
              }
            }

          }
        }
        // 找出所有的 Channel 的節點時間存於一個清單之中, 最後
        // 依序對這些時間繞一圈所有的 Channel 的變化結點, 再依序
        // 根據這些結點的資訊轉換成該轉換的格式.
        List<double> allChTimes = new List<double>();
        // Union of all node times over all channels, sorted. Each pair of consecutive times
        // becomes one interval of events.
        foreach (IChannel ch in work_channels)
        {
          foreach (INode node in ch.Nodes)
          {
            if (!allChTimes.Contains(node.Time))
              allChTimes.Add(node.Time);
          }
        }
        allChTimes.Sort();
        // 把檢測出來的節點對應上各個 Channel 不同的時間, 根據時間能決定是否要
        // 轉換成 DeltaTime 或 ShortMarker 或 產生 Marker.
        List<PwmIoEvent> events = new List<PwmIoEvent>();
        double maxPwmIoValue = Math.Pow(2, 11) - 1;
        double maxDeltaTime = Math.Pow(2, 7) - 1;
        double maxDeltaTimeByLongDeltaTime = maxPwmIoValue * samplePeriod;
        double maxDeltaTimeByShortDeltaTime = maxDeltaTime * samplePeriod;
        // For each interval: markers at its start come first. Then, for each channel, the node at
        // curTime decides the OutputHigh, step and slope events. Delta-time events covering the
        // interval length come last.
        for (int i = 0; i < allChTimes.Count - 1; i++)
        {
          double curTime = allChTimes[i];
          double nextTime = allChTimes[i + 1];
          foreach (IChannel ch in work_channels)
          {
            foreach (IMark mark in ch.Marks)
            {
              if (mark.Offset == curTime)
              {
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, StartTime = mark.Offset, Channel = work_channels.IndexOf(ch), Mark = mark };
                ev.Bytes = ConvertMark(ev.Channel, mark);
                events.Add(ev);
              }
            }
          }
          bool bReplaceDeltaTime = false;
          foreach (IChannel ch in work_channels)
          {
            foreach (INode node in ch.Nodes)
            {
              if (node.Time == curTime)
              {
                int curIndex = ch.Nodes.IndexOf(node);
                // Reads the following node. The loop never reaches the last time of allChTimes,
                // which is the shared end time for channels with two or more nodes.
                INode tempNode = ch.Nodes[curIndex + 1];
                double chStartTime = ch.Nodes[curIndex].Time;
                double chStartLevel = ch.Nodes[curIndex].Level;
                double chEndTime = ch.Nodes[curIndex + 1].Time;
                double chEndLevel = ch.Nodes[curIndex + 1].Level;
                //
                // 如果起點為 100 時, 且上一個點不是 100 時, 才做.
                // 
                if (node.Level == 100)
                {
                  // An OutputHigh event is added when a channel reaches 100 from a different level
                  // at an earlier time, so full-on is set explicitly at that point.
                  if (curIndex - 1 >= 0)
                  {
                    INode preNode = ch.Nodes[curIndex - 1];
                    // 如果前點時間 < 目前點時, 且前點值 != 目前值, 注入 OutputHigh 事件.
                    if (preNode.Time < node.Time && preNode.Level != node.Level)
                    {
                      PwmIoEvent outHigEvent = new PwmIoEvent { Type = PwmIoEventType.OutputHigh, Channel = work_channels.IndexOf(ch), StartTime = chStartTime, StartLevel = chStartLevel };
                      outHigEvent.Bytes = ConvertOutputHigh(outHigEvent.Channel);
                      events.Add(outHigEvent);
                    }
                  }
                }
                // 如果起點與終點相同的時間代表為設定位準值, 只需使用起點的資訊即可.
                if (node.Time == tempNode.Time)
                {
                  // A stacked pair at curTime is a vertical step. The event takes the level after
                  // the step, and the segment that follows runs from the node after the pair
                  // (curIndex + 2). A step to 0 gives OutputLow, a step to 100 gives OutputHigh,
                  // and any other level gives SetDuty.
                  chStartTime = ch.Nodes[curIndex + 1].Time;
                  chStartLevel = ch.Nodes[curIndex + 1].Level;
                  chEndTime = ch.Nodes[curIndex + 2].Time;
                  chEndLevel = ch.Nodes[curIndex + 2].Level;
                  PwmIoEvent newEv = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = work_channels.IndexOf(ch), StartTime = chStartTime, StartLevel = chStartLevel, EndTime = chEndTime, EndLevel = chEndLevel };
                  if (tempNode.Level == 0)
                  {
                    newEv.Type = PwmIoEventType.OutputLow;
                    newEv.Bytes = ConvertOutputLow(newEv.Channel);
                  }
                  else if (tempNode.Level == 100)
                  {
                    newEv.Type = PwmIoEventType.OutputHigh;
                    newEv.Bytes = ConvertOutputHigh(newEv.Channel);
                  }
                  else
                    newEv.Bytes = ConvertSetDuty(newEv.Channel, chStartLevel);
                  events.Add(newEv);

                }
                // 如果起點與終點不相同的時間代表為暫態過程, 註入 Slope 指令.
                if (chStartLevel != chEndLevel)
                {
                  // A level change across the segment gives a Slope event over its duration. After
                  // a step, the comparison uses the post-step level.
                  PwmIoEvent newEv = new PwmIoEvent { Type = PwmIoEventType.Slope, Channel = work_channels.IndexOf(ch), StartTime = chStartTime, StartLevel = chStartLevel, EndTime = chEndTime, EndLevel = chEndLevel };
                  double duration = chEndTime - chStartTime;
                  newEv.Bytes = ConvertSlope(newEv.Channel, duration, chStartLevel, chEndLevel, samplePeriod);
                  events.Add(newEv);
                }
                else
                {   // 2025.01.09, issue#35158: 兩個值一樣以及時間不同的兩個點則直接輸出.
                  // A flat segment after time 0 adds no command of its own, so it is flagged for
                  // merging with a preceding delta event.
                  if (node.Time != tempNode.Time
                    && node.Time > 0)
                  {   // 為了優化.
                    bReplaceDeltaTime = true;
                  }
                }
                break;
              }
            }
          }
          //
          // 如果該段沒有 Node 活動事件, 但是需要插入 Delta Time 事件.
          //
          bool bInsertEventsReplaceDeltaTime = false;
          // Merging applies only when a flat segment was seen and the last event is itself a delta
          // event. Example: a 10.24 ms ShortDeltaTime starting at 20.48, followed by a flat 5.12
          // ms interval, is replaced by delta events for 15.36 ms starting at 20.48.
          if (bReplaceDeltaTime && events.Count > 0)
          {
            PwmIoEvent ev = events[events.Count - 1];
            if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
              bInsertEventsReplaceDeltaTime = true;
          }
          if (bInsertEventsReplaceDeltaTime)
          {
            PwmIoEvent lastDeltaTimeEvent = events[events.Count - 1];
            double newEventsDeltaTime = GUIService.AlignToTimeBase(lastDeltaTimeEvent.DeltaTime + (nextTime - curTime), samplePeriod);
            List<PwmIoEvent> workEvents = ConvertToDeltaTimeEvents(lastDeltaTimeEvent.StartTime, newEventsDeltaTime, samplePeriod);
            events.RemoveAt(events.Count - 1);
            events.AddRange(workEvents);
          }
          else
          {
            List<PwmIoEvent> workEvents = ConvertToDeltaTimeEvents(curTime, nextTime - curTime, samplePeriod);
            events.AddRange(workEvents);
          }
          // After the last interval, marks at the final time are appended, since that time starts
          // no interval of its own.
          if (i + 1 == allChTimes.Count - 1)
          {
            foreach (IChannel ch in work_channels)
            {
              foreach (IMark mark in ch.Marks)
              {
                // 如果下一個時間與yCh的mark offset相等, 則需插入該 mark 的資訊.
                if (mark.Offset == nextTime)
                {
                  PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, StartTime = mark.Offset, Channel = work_channels.IndexOf(ch), Mark = mark };
                  ev.Bytes = ConvertMark(ev.Channel, mark);
                  events.Add(ev);
                }
              }
            }
          }
        }
        // Append all channel setting level, in header.
        for (int i = work_channels.Count - 1; i >= 0; i--)
        {
          // Initial levels are inserted at index 0 in reverse channel order, so channel 0's record
          // ends up first among them. The signal number inserted next then comes before all of
          // them.
          IChannel ch = work_channels[i];
          INode node = ch.Nodes[0];
          PwmIoEvent newEv = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = i, StartTime = node.Time, StartLevel = node.Level };
          if (node.Level == 0)
          {
            newEv.Type = PwmIoEventType.OutputLow;
            newEv.Bytes = ConvertOutputLow(i);
          }
          else if (node.Level == 100)
          {
            newEv.Type = PwmIoEventType.OutputHigh;
            newEv.Bytes = ConvertOutputHigh(i);
          }
          else
            newEv.Bytes = ConvertSetDuty(i, node.Level);
          events.Insert(0, newEv);
        }
        // Append signal number at first, header
        PwmIoEvent signalNumberEv = new PwmIoEvent { Type = PwmIoEventType.SignalNumber, ChannelCount = work_channels.Count };
        signalNumberEv.Bytes = ConvertSlopeModeSignalNumber(work_channels.Count);
        events.Insert(0, signalNumberEv);
        // Append end code, by all channel labels and levels.
        PwmIoEvent endCodeEv = new PwmIoEvent { Type = PwmIoEventType.EndCode };
        // EndLevels keeps channel order. StartTime ends up as the last channel's final node time.
        for (int i = 0; i < work_channels.Count; i++)
        {
          IChannel ch = work_channels[i];
          INode node = ch.Nodes[ch.Nodes.Count - 1];
          endCodeEv.EndLevels.Add(ch.Label, node.Level);
          endCodeEv.StartTime = node.Time;
        }
        endCodeEv.Bytes = ConvertSlopeModeEndCode(endCodeEv.EndLevels);
        events.Add(endCodeEv);
        // Convert in the end.
        foreach (PwmIoEvent ev in events)
        {
          convertBytes.AddRange(ev.Bytes);
        }
        // output lst
        if (lstFilePath != null)
          OutputSlopeLstFile(events, mode, samplePeriod, work_channels, lstFilePath);
      }
      else
      {
        // Any mode other than Sample or Slope fails here, after the channels were already
        // prepared.
        result.Result = ConverterResults.Fail;
        SignalMessage message = new SignalMessage(Severity.Error, "Convert Mode doesn't support this mode.");
        result.ErrorMessages.Add(message);
        return result;
      }
      return result;
    }

    /// <summary>
    /// Public conversion entry. It validates the channel count (1..15), labels, names and sample
    /// period, then works on copies of the channels. Duplicate labels get suffixes, shorter
    /// channels are extended to the latest end, spline runs become sampled nodes, off-grid nodes
    /// collapse into step nodes at the next grid point, and the end time and marks are aligned. It
    /// then dispatches by mode and channel count and adds the framing records. The bytes go into
    /// result.Datas, along with the largest marker number and delta time seen. Errors come back as
    /// messages, with Result set to Fail.
    /// </summary>
    public Ny5dPwmIoConverterResult ConvertPwmIO(List<IChannel> channels, ConvertMode mode, double samplePeriod, string lstFilePath = null)
    {
      Ny5dPwmIoConverterResult result = new Ny5dPwmIoConverterResult();
      // 檢查輸入參數, 數量限制.
      if (channels.Count <= 0 || channels.Count > 15)
      {
        result.Result = ConverterResults.Fail;
        SignalMessage message = new SignalMessage(Severity.Error, "Converted channel count must be between 1 ~ 15.");
        result.ErrorMessages.Add(message);
        return result;
      }
      // 檢查輸入參數, 標籤與名稱必須有效.
      foreach (IChannel ch in channels)
      {
        // Reports the first invalid channel only and sets Result to Fail. The duplicate check
        // keeps the message from being listed twice.
        if (String.IsNullOrEmpty(ch.Label) || String.IsNullOrEmpty(ch.Name))
        {
          if (result.Result == ConverterResults.Success)
            result.Result = ConverterResults.Fail;
          SignalMessage message = new SignalMessage(Severity.Error, "Action label or name cann't be null or empty.");
          bool bExist = false;
          foreach (IMessage msg in result.ErrorMessages)
          {
            if (msg.Severity == message.Severity
              && msg.Message == message.Message)
            {
              bExist = true;
              break;
            }
          }
          if (!bExist)
            result.ErrorMessages.Add(message);
          break;
        }
      }
      // 檢查輸入參數, 採樣週期必須介於指定時間.
      if (!_samplePeriods.Contains(samplePeriod))
      {
        if (result.Result == ConverterResults.Success)
          result.Result = ConverterResults.Fail;
        string message = _samplePeriods[0].ToString();
        for (int i = 1; i < _samplePeriods.Count; i++)
        {
          message += $"/{_samplePeriods[i]}";
        }
        SignalMessage message2 = new SignalMessage(Severity.Error, $"SamplePeriod must be {message} ms.");
        result.ErrorMessages.Add(message2);
      }
      // 匯合失敗時, 回傳錯誤訊息.
      if (result.Result == ConverterResults.Fail)
        return result;

      // 內部複製一份 Channel 資料, 對時間為負的 class 進行處理.
      List<IChannel> work_channels = new List<IChannel>();
      double endTime = 0;
      // Copies each channel's marks and nodes into new objects, so the alignment steps below
      // change the copies only. endTime tracks the latest last-node time among channels with two
      // or more nodes.
      foreach (IChannel ch in channels)
      {
        DefaultChannel work_channel = new DefaultChannel { Enable = ch.Enable, Label = ch.Label, Name = ch.Name };
        foreach (IMark ori_mark in ch.Marks)
        {
          DefaultMark work_mark = new DefaultMark { Number = ori_mark.Number, Offset = ori_mark.Offset, ID = ori_mark.ID };
          work_channel.Marks.Add(work_mark);
        }
        foreach (INode ori_node in ch.Nodes)
        {
          GeneralNode work_node = new GeneralNode(ori_node.Time, ori_node.Level, ori_node.Type);
          work_channel.Nodes.Add(work_node);
        }

        work_channels.Add(work_channel);

        // 紀錄最長的曲線時間.
        if (ch.Nodes.Count >= 2)
        {
          INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
          if (lastNode.Time > endTime)
            endTime = lastNode.Time;
        }
      }
      // 若任何一個 label 為重複, 直接改其後綴數字.
      List<string> labels = new List<string>();
      // Duplicate labels get the first unused _N suffix, so A, A becomes A, A_1. Labels must be
      // unique because result and section dictionaries are keyed by them.
      foreach (IChannel channel in work_channels)
      {
        if (!labels.Contains(channel.Label))
          labels.Add(channel.Label);
        else
        {
          int index = 1;
          string new_label = channel.Label + "_" + index.ToString();
          bool bRename = true;
          while (bRename)
          {
            bRename = false;
            if (labels.Contains(new_label))
            {
              bRename = true;
              index++;
              new_label = channel.Label + "_" + index.ToString();
            }
          }
          channel.Label = new_label;
          labels.Add(new_label);
        }
      }
      // 繞一圈所有的 Channel, 把每個 Channel 的 End Node 時間都換成最長的時間.
      foreach (IChannel channel in work_channels)
      {
        // Channels that end early are padded with a flat node at endTime.
        if (channel.Nodes.Count >= 2)
        {
          INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
          if (lastNode.Time < endTime)
          {
            GeneralNode endNode = new GeneralNode(endTime, lastNode.Level);
            channel.Nodes.Add(endNode);
          }
        }
      }
      // 繞一圈所有的 Channel, 把每個 Channel 的曲線狀態補齊成TimeBase整數倍.
      int timeBase = (int)(samplePeriod * 100);
      foreach (IChannel channel in work_channels)
      {
        if (channel.Nodes.Count > 0)
        {
          INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
          // A channel ending before one period is stretched to end at one period, so every channel
          // covers at least one sample.
          if (lastNode.Time < samplePeriod)
            lastNode.Time = samplePeriod;
        }

        // 如果曲線轉 General Node 切割成兩段上升或下降, 不符合且格格不入整數倍.
        // 則優先優化此情形.
        ReplaceCurveNodes(channel.Nodes, samplePeriod);

        // ReplaceCurveNodes has just sampled the spline runs into General nodes, so the off-grid
        // fix below only has to handle straight segments.
        List<ReplaceNodePair> bulkNodesPairs = new List<ReplaceNodePair>();
        // For a node off the grid, finds its grid cell [index·T, (index+1)·T] and gathers the
        // neighbouring nodes inside that cell. The whole run is then planned to be replaced by
        // nodes at the cell's end. The first carries the level at the cell start. If the level at
        // the cell end differs, a second stacked node carries that level and forms a vertical step
        // on the grid.
        for (int i = 0; i < channel.Nodes.Count - 1; i++)
        {
          INode node = channel.Nodes[i];
          // Times are compared in hundredths of a millisecond as integers (5.12 becomes 512), so %
          // works on whole numbers instead of on doubles.
          int time101x = (int)(node.Time * 100);
          if (time101x % timeBase != 0) // 非整數倍才做
          {
            #region Use Linear Replace to resolve enter problem
            // 處理方法: 計算該節點時間落在那一個TimeBase的間隔中, 再分析該時間段有沒有節點, 
            // 以該段所有的節點決定新插入的TimeBase時間點是否需要節點抑或是用兩個一樣的
            // 節點, 來表示該時間段上升或下降的狀態.
            double startTime = GUIService.AlignToTimeBase(node.Time, samplePeriod);
            // Example with T = 5.12 and nodes (0, 0), (7, 50), (20.48, 50). The node at 7 gives
            // index 1 and the cell 5.12..10.24. Going back, node 0 lies before the cell, so
            // startLv = GetY(0, 0, 7, 50, 5.12) ≈ 36.57. Going forward, node 20.48 lies after it,
            // so endLv = 50. The node at 7 is replaced by (10.24, 36.57) and (10.24, 50).
            int index = (int)(node.Time / samplePeriod);
            double bulkNodeStartTime = GUIService.AlignToTimeBase(index * samplePeriod, samplePeriod);
            double bulkNodeEndTime = GUIService.AlignToTimeBase((index + 1) * samplePeriod, samplePeriod);
            int startIndex = i;
            int endIndex = i;
            double startLv = -1;
            double endLv = -1;
            for (int j = i - 1; j >= 0; j--)
            {
              // Walks back while nodes are inside the cell. It stops at a node on the cell start,
              // whose level is used, or at a node before it, in which case the level is
              // interpolated on the segment that crosses the cell start.
              INode n = channel.Nodes[j];
              if (n.Time > bulkNodeStartTime)
              {
                startIndex = j;
              }
              else if (n.Time == bulkNodeStartTime)
              {   // 已存在的點, 但不確定有沒有連續問題.
                startLv = n.Level;
                break;
              }
              else
              {   // 有小於集合區間, 代表可用前後兩點的估計值.
                INode a = channel.Nodes[j + 1];
                startLv = GetY(n.Time, n.Level, a.Time, a.Level, bulkNodeStartTime);
                break;
              }
            }
            // Walks forward the same way to find the level at the cell end.
            for (int j = i + 1; j < channel.Nodes.Count; j++)
            {
              INode n = channel.Nodes[j];
              if (n.Time < bulkNodeEndTime)
              {
                endIndex = j;
              }
              else if (n.Time == bulkNodeEndTime)
              {
                endLv = n.Level;
                break;
              }
              else
              {
                INode a = channel.Nodes[j - 1];
                endLv = GetY(a.Time, a.Level, n.Time, n.Level, bulkNodeEndTime);
                break;
              }
            }
            // -1 means the walk found no bound, and the adjacent node's level is used instead.
            if (startLv == -1)
              startLv = channel.Nodes[i - 1].Level;
            if (endLv == -1)
              endLv = channel.Nodes[i + 1].Level;
            // 塞入替換對
            ReplaceNodePair pair = new ReplaceNodePair { StartIndex = startIndex,EndIndex = endIndex };
            INode startNode = new GeneralNode(bulkNodeEndTime, startLv);
            INode endNode = new GeneralNode(bulkNodeEndTime, endLv);
            pair.Nodes.Add(startNode);
            if (startLv != endLv)
              pair.Nodes.Add(endNode);
            // Continues after the run just planned, so each cell produces one replacement pair.
            bulkNodesPairs.Add(pair);
            // 跳過集合的先前區間.
            i = endIndex;
            #endregion
          }
        }
        // Applied from the back, so removing and inserting nodes never shifts the indices of pairs
        // still waiting to be applied.
        bulkNodesPairs.Reverse();
        foreach (ReplaceNodePair pair in bulkNodesPairs)
        {
          channel.Nodes.RemoveRange(pair.StartIndex, pair.EndIndex - pair.StartIndex + 1);
          channel.Nodes.InsertRange(pair.StartIndex, pair.Nodes);
        }
        // Removes duplicate and redundant nodes left by the replacements, in place.
        OptimizeNodes(channel.Nodes);
      }
      // 判斷最後結束時間, 是否需要修正.
      int workEndTime = (int)(endTime * 100);       // 100 倍系統時間.
      // If the shared end time is off the grid, it moves to the next grid point and every
      // channel's last node is retimed there. With an end of 12 and T 5.12, index is 2 and the end
      // becomes 15.36.
      int workTimeBase = (int)(samplePeriod * 100); // 100 倍系統時間.
      if (workEndTime % workTimeBase != 0)          // 優先選擇TimeBase整數倍的時間位置.
      {
        int index = (int)(endTime / samplePeriod);
        endTime = GUIService.AlignToTimeBase((index + 1) * samplePeriod, samplePeriod);   // 時間調整成TimeBase整數倍.
        foreach (IChannel channel in work_channels)
        {
          if (channel.Nodes.Count > 0)
          {
            INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
            if (lastNode.Time != endTime)
              lastNode.Time = endTime;
          }
        }
      }
      // 將所有的Marks調整成整數倍.
      foreach (IChannel channel in work_channels)
      {
        // Marks snap to the grid so they can match node and section times by equality.
        foreach (IMark mark in channel.Marks)
        {
          if (mark.Offset % samplePeriod != 0)
            mark.Offset = GUIService.AlignToTimeBase(mark.Offset, samplePeriod);
        }
      }
      // 開始進行轉換.
      if (mode == ConvertMode.Sample)
      {
        // 優化剃除該時間上的點, 防止衝突.
        foreach (IChannel ch in work_channels)
        {
          // For each mark, finds the first node at or after its offset. If that node is later, a
          // node is inserted on the straight line at the mark's offset, so the sample converters
          // meet the mark at a node time.
          foreach (IMark mark in ch.Marks)
          {
            for (int i = 0; i < ch.Nodes.Count; i++)
            {
              INode node = ch.Nodes[i];
              if (node.Time >= mark.Offset)
              {
                if (node.Time > mark.Offset)
                {
                  INode node1 = ch.Nodes[i - 1];
                  double level = GetY(node1.Time, node1.Level, node.Time, node.Level, mark.Offset);
                  GeneralNode markNode = new GeneralNode(mark.Offset, level);
                  ch.Nodes.Insert(i, markNode);
                }
                break;
              }
            }
          }
        }
        // 判斷 Channel 數量
        if (work_channels.Count == 1)   // Single Channel
        {
          // Single channel: events come from ConvertSingleChannelBySampleMode, with a header in
          // front and an end code at the back. The bytes are concatenated while the largest marker
          // number and delta time are tracked.
          IChannel ch = work_channels[0];
          // 轉換Channel, 快取在內部.
          List<PwmIoEvent> workBytes1 = ConvertSingleChannelBySampleMode(ch, samplePeriod);
          // 將Header資訊加入.
          PwmIoEvent headerEv = new PwmIoEvent
          {
            Type = PwmIoEventType.Header,
            ChannelCount = 1,
            Bytes = ConvertHeaderFormat(1, ConvertMode.Sample)
          };
          workBytes1.Insert(0, headerEv);
          // 將結尾資訊加入.
          IChannel lastCh = ch;
          INode lastNode = lastCh.Nodes[lastCh.Nodes.Count - 1];
          PwmIoEvent endCodeEv = new PwmIoEvent
          {
            Type = PwmIoEventType.EndCode,
            StartTime = ch.Nodes[ch.Nodes.Count - 1].Time,
            EndLevel = lastNode.Level,
            Bytes = ConvertSingleChannelEndCode(lastNode.Level)
          };
          // EndLevels is used by the listing only; the bytes come from
          // ConvertSingleChannelEndCode.
          endCodeEv.EndLevels.Add(lastCh.Label, lastNode.Level);
          workBytes1.Add(endCodeEv);
          // 進行合併.
          List<byte> bytes = new List<byte>();
          foreach (PwmIoEvent ev in workBytes1)
          {
            bytes.AddRange(ev.Bytes);
            if ((ev.Type == PwmIoEventType.Marker || ev.Type == PwmIoEventType.ShortMarker)
              && ev.Mark != null)
            {
              if (ev.Mark.Number > result.MarkerNumberMaximum)
                result.MarkerNumberMaximum = ev.Mark.Number;
            }
            else if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
            {
              if (ev.DeltaTime > result.DeltaTimeMaximum)
                result.DeltaTimeMaximum = ev.DeltaTime;
            }
          }
          // Single-channel output is stored under the channel's label, including any suffix added
          // above.
          result.Datas.Add(ch.Label, bytes);
          // output lst
          if (lstFilePath != null)
            OutputPwmIoEventsLstFile(workBytes1, mode, samplePeriod, channels, lstFilePath);
        }
        else    // Multi Channels
        {
          // 將所有 channel 的 Node, 辨認斜率不為 0, (1/samplePeriod) 的區間進行切割.
          foreach (IChannel ch in work_channels)
          {
            // Multi channel: sloped segments longer than one period are cut into grid-spaced
            // nodes, so each grid step has a node and gets its own duty section.
            ReplaceSlashSection(ch.Nodes, samplePeriod);
          }
          // 轉換Channel, 快取在內部.
          List<PwmIoSection> sections = ConvertMultiChannelBySampleMode(work_channels, mode, samplePeriod);
          // 將Signal Number資訊加入.
          PwmIoSection signalNumberSec = new PwmIoSection()
          {
            Type = PwmIoSectionType.SignalNumber,
            Bytes = ConvertSampleModeSignalNumber(channels.Count)
          };
          // The final order is Header, SignalNumber, the converted sections, then EndCode. The
          // signal number uses the caller's channel count.
          sections.Insert(0, signalNumberSec);
          // 將Header資訊加入.
          PwmIoSection headerSec = new PwmIoSection
          {
            Type = PwmIoSectionType.Header,
            Bytes = ConvertHeaderFormat(channels.Count, mode)
          };
          sections.Insert(0, headerSec);
          // 將結尾資訊加入.
          double maxTime = 0;
          // The end-code time is the latest final node over channels with at least two nodes.
          foreach (IChannel ch in work_channels)
          {
            if (ch.Nodes.Count >= 2)
            {
              INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
              if (lastNode.Time > maxTime)
                maxTime = lastNode.Time;
            }
          }
          PwmIoSection endCodeSec = new PwmIoSection
          {
            Type = PwmIoSectionType.EndCode,
            StartTime = GUIService.AlignToTimeBase(maxTime, samplePeriod)
          };
          foreach (IChannel ch in work_channels)
          {
            if (ch.Nodes.Count >= 2)
            {
              INode lastNode = ch.Nodes[ch.Nodes.Count - 1];
              endCodeSec.StartLevels.Add(ch.Label, lastNode.Level);
            }
          }
          endCodeSec.Bytes = ConvertSampleModeEndCode(endCodeSec.StartLevels);
          sections.Add(endCodeSec);
          // 把快取內容轉成Byte List.
          List<byte> bytes = new List<byte>();
          // Delta sections report End minus Start as their length for DeltaTimeMaximum.
          foreach (PwmIoSection sec in sections)
          {
            bytes.AddRange(sec.Bytes);

            if (sec.Type == PwmIoSectionType.Mark && sec.Mark != null)
            {
              if (sec.Mark.Number > result.MarkerNumberMaximum)
                result.MarkerNumberMaximum = sec.Mark.Number;
            }
            else if (sec.Type == PwmIoSectionType.DeltaTime)
            {
              double deltaTime = sec.EndTime - sec.StartTime;
              if (deltaTime > result.DeltaTimeMaximum)
                result.DeltaTimeMaximum = deltaTime;
            }
          }
          // 將結果塞入結果.
          string ch_labels = string.Empty;
          // The multi-channel key is all labels joined without a separator; for example, A and B
          // give "AB".
          foreach (IChannel ch in work_channels)
          {
            ch_labels += ch.Label;
          }
          result.Datas.Add(ch_labels, bytes);
          // output lst
          if (lstFilePath != null)
            OutputPwmIoSectionsLstFile(sections, mode, samplePeriod, work_channels, lstFilePath);
        }
      }
      else if (mode == ConvertMode.Slope)
      {
        // Single channel, slope mode: the body comes from ConvertSingleChannelBySlopeMode2, which
        // receives the caller's channel for its time-0 comparison. The header, an opening level
        // command and the end code are added around that body.
        if (work_channels.Count == 1)
        {
          IChannel ch = work_channels[0];
          // 轉換Channel, 快取在內部.
          List<PwmIoEvent> workBytes1 = ConvertSingleChannelBySlopeMode2(ch, mode, samplePeriod, channels[0]);
          IChannel lastCh = ch;
          // 將第一個Level添加上去.
          PwmIoEvent startLevelEv = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = lastCh.Nodes[0].Time, StartLevel = lastCh.Nodes[0].Level };
          // Opening command from the first node's level: SetDuty strictly between 0 and 100,
          // OutputLow at or below 0, and OutputHigh at or above 100.
          if (0 < lastCh.Nodes[0].Level && lastCh.Nodes[0].Level < 100)
          {
            startLevelEv.Bytes = ConvertSlopeModeSingleChannelSetDuty(lastCh.Nodes[0].Level);
          }
          else if (lastCh.Nodes[0].Level <= 0)
          {
            startLevelEv.Type = PwmIoEventType.OutputLow;
            startLevelEv.Bytes = ConvertSlopeModeSingleChannelOutputLow();
          }
          else if (lastCh.Nodes[0].Level >= 100)
          {
            startLevelEv.Type = PwmIoEventType.OutputHigh;
            startLevelEv.Bytes = ConvertSlopeModeSingleChannelOutputHigh();
          }
          workBytes1.Insert(0, startLevelEv);

          // 將Header資訊加入.
          PwmIoEvent headerEv = new PwmIoEvent
          {
            Type = PwmIoEventType.Header,
            Bytes = ConvertHeaderFormat(1, mode)
          };
          workBytes1.Insert(0, headerEv);
          // 將結尾資訊加入.
          INode node2 = lastCh.Nodes[lastCh.Nodes.Count - 1];
          PwmIoEvent endCodeEv = new PwmIoEvent
          {
            Type = PwmIoEventType.EndCode,
            StartTime = ch.Nodes[ch.Nodes.Count - 1].Time,
            EndLevel = node2.Level,
            Bytes = ConvertSlopeModeSingleChannelEndCode(node2.Level)
          };
          endCodeEv.EndLevels.Add(lastCh.Label, node2.Level);
          workBytes1.Add(endCodeEv);
          // 進行合併.
          List<byte> bytes = new List<byte>();
          foreach (PwmIoEvent ev in workBytes1)
          {
            bytes.AddRange(ev.Bytes);
            if ((ev.Type == PwmIoEventType.Marker || ev.Type == PwmIoEventType.ShortMarker)
              && ev.Mark != null)
            {
              if (ev.Mark.Number > result.MarkerNumberMaximum)
                result.MarkerNumberMaximum = ev.Mark.Number;
            }
            else if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
            {
              if (ev.DeltaTime > result.DeltaTimeMaximum)
                result.DeltaTimeMaximum = ev.DeltaTime;
            }
          }
          result.Datas.Add(ch.Label, bytes);
          // output lst
          if (lstFilePath != null)
            OutputPwmIoEventsLstFile(workBytes1, mode, samplePeriod, work_channels, lstFilePath);
        }
        else
        {
          // Multi channel, slope mode: the body comes from ConvertMultiChannelBySlopeMode2.
          // Initial levels are read from the caller's channels and inserted in reverse order, then
          // SignalNumber and Header are inserted in front. The result is Header, SignalNumber, the
          // channel 0..n-1 levels, the body, then EndCode.
          List<PwmIoEvent> events = ConvertMultiChannelBySlopeMode2(work_channels, mode, samplePeriod, channels);
          // 把初始值加入該事件列中.
          for (int i = channels.Count - 1; i >= 0; i--)
          {
            IChannel ch = channels[i];
            INode node = ch.Nodes[0];
            // Levels of exactly 0 and 100 use the bit commands. Other levels use the eight-bit
            // duty command, which itself falls back to the bit commands outside 0..100.
            PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = i, StartTime = node.Time, StartLevel = node.Level };
            if (node.Level == 0)
            {
              ev.Type = PwmIoEventType.OutputLow;
              ev.Bytes = ConvertOutputLow(i);
            }
            else if (node.Level == 100)
            {
              ev.Type = PwmIoEventType.OutputHigh;
              ev.Bytes = ConvertOutputHigh(i);
            }
            else
              ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(i, node.Level);
            events.Insert(0, ev);
          }
          // 把 Signal Number 事件插入事件列中.
          PwmIoEvent signalNumberEv = new PwmIoEvent
          {
            Type = PwmIoEventType.SignalNumber,
            ChannelCount = channels.Count
          };
          signalNumberEv.Bytes = ConvertSlopeModeSignalNumber(channels.Count);
          events.Insert(0, signalNumberEv);
          // 把 Header 事件插入事件列中.
          PwmIoEvent headerEv = new PwmIoEvent
          {
            Type = PwmIoEventType.Header,
            ChannelCount = channels.Count,
            Bytes = ConvertHeaderFormat(channels.Count, mode)
          };
          events.Insert(0, headerEv);
          // 把 End Code 事件插入事件列中.
          PwmIoEvent endEv = new PwmIoEvent { Type = PwmIoEventType.EndCode };
          // EndLevels keeps channel order. StartTime ends up as the last channel's final node
          // time.
          for (int i = 0; i < work_channels.Count; i++)
          {
            IChannel ch = work_channels[i];
            INode node = ch.Nodes[ch.Nodes.Count - 1];
            endEv.EndLevels.Add(ch.Label, node.Level);
            ch = work_channels[i];
            node = ch.Nodes[ch.Nodes.Count - 1];
            endEv.StartTime = node.Time;
          }
          endEv.Bytes = ConvertSlopeModeEndCode(endEv.EndLevels);
          events.Add(endEv);
          // 把轉換結果透過Bytes輸出 .
          List<byte> bytes = new List<byte>();
          foreach (PwmIoEvent ev in events)
          {
            bytes.AddRange(ev.Bytes);
            if ((ev.Type == PwmIoEventType.Marker || ev.Type == PwmIoEventType.ShortMarker)
              && ev.Mark != null)
            {
              if (ev.Mark.Number > result.MarkerNumberMaximum)
                result.MarkerNumberMaximum = ev.Mark.Number;
            }
            else if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
            {
              if (ev.DeltaTime > result.DeltaTimeMaximum)
                result.DeltaTimeMaximum = ev.DeltaTime;
            }
          }
          string ch_labels = string.Empty;
          foreach (IChannel ch in work_channels)
          {
            ch_labels += ch.Label;
          }
          result.Datas.Add(ch_labels, bytes);
          // output lst
          if (lstFilePath != null)
            OutputSlopeLstFile(events, mode, samplePeriod, work_channels, lstFilePath);
        }
      }
      else
      {
        result.Result = ConverterResults.Fail;
        string message = "Convert Mode doesn't support this mode.";
        SignalMessage sm = new SignalMessage(Severity.Error, message);
        result.ErrorMessages.Add(sm);
      }

      return result;
    }

    /// <summary>
    /// Collects nodes next to Index that share both time and level with node: first the contiguous
    /// run before it (returned in list order), then the contiguous run after it. The node itself is
    /// not included. For (time, level) pairs (0,0), (5,50), (5,50), (5,50), (10,0) and Index 2,
    /// nodes 1 and 3 are returned.
    /// </summary>
    private List<INode> GetDuplicateNodes(INode node, int Index, IList<INode> nodes)
    {
      List<INode> duplicates = new List<INode>();
      for (int i = Index - 1; i >= 0; i--)
      {
        if (nodes[i].Time == node.Time && nodes[i].Level == node.Level)
        {
          duplicates.Add(nodes[i]);
        }
        else
        {
          break;
        }
      }
      if (duplicates.Count > 0) duplicates.Reverse();
      for (int i = Index + 1; i < nodes.Count; i++)
      {
        if (nodes[i].Time == node.Time && nodes[i].Level == node.Level)
        {
          duplicates.Add(nodes[i]);
        }
        else
        {
          break;
        }
      }
      return duplicates;
    }
    /// <summary>
    /// Cleans a node list in place in three passes. First, exact duplicates beside each node are
    /// removed, keeping one copy. Second, while the first two nodes share a time the first is
    /// dropped, keeping the level after a leading step; the last node is likewise dropped while the
    /// last two share a time. Third, a General node whose General neighbours share its time, or
    /// share its level, is removed, so (0,50), (5,50), (10,50) keeps only its two ends.
    /// </summary>
    private void OptimizeNodes(List<INode> nodes)
    {
      for (int i = 0; i < nodes.Count; i++)
      {
        List<INode> duplicates = GetDuplicateNodes(nodes[i], i, nodes);
        if (duplicates.Count > 0)
        {
          // Removes from the end of the duplicate list; nodes[i] itself stays.
          for (int j = duplicates.Count - 1; j >= 0; j--)
          {
            nodes.Remove(duplicates[j]);
          }
        }
      }
      // 移除同時間且為前面兩個節點
      if (nodes.Count >= 2)
      {
        // Example: (0, 0), (0, 100), (5, 100) loses its first node, so the channel starts at 100.
        while (nodes[0].Time == nodes[1].Time)
        {
          nodes.RemoveAt(0);
          if (nodes.Count < 2)
            break;
        }
        while (nodes[nodes.Count - 1].Time == nodes[nodes.Count - 2].Time)
        {
          nodes.RemoveAt(nodes.Count - 1);
          if (nodes.Count < 2)
            break;
        }
      }
      // 移除一般型且具有平移線且同值的節點.
      if (nodes.Count > 2)
      {
        int j = 1;
        while (j < nodes.Count - 1)
        {
          if (j - 1 < 0 || j + 1 >= nodes.Count)
            break;
          INode node = nodes[j];
          INode pre = nodes[j - 1];
          INode post = nodes[j + 1];
          if (pre.Type == NodeType.General && node.Type == NodeType.General && post.Type == NodeType.General)
          {
            bool bDelete = false;
            // 檢查同時間.
            if (pre.Time == node.Time && node.Time == post.Time)
              bDelete = true;
            else
            {   // 檢查同位
              if (pre.Level == node.Level && node.Level == post.Level)
                bDelete = true;
            }
            // After a removal, j steps back one place so the new neighbourhood is checked again.
            if (bDelete)
            {
              nodes.Remove(node);
              if (j - 1 >= 0)
                j--;
            }
          }
          j++;
        }
      }
    }
    #region MultiChannel by Sample
    /// <summary>
    /// Builds sample-mode events for one channel by walking its nodes. For a stacked pair only the
    /// second, post-step node is processed. Marks at a node's time come first. A flat segment
    /// yields a SetDuty at its start, unless the previous segment was already flat at that level,
    /// followed by delta-time events. A sloped segment yields one SetDuty per grid step, read from
    /// the straight line for two General nodes or from a PathCurve otherwise. The walk ends at the
    /// last node.
    /// </summary>
    private List<PwmIoEvent> ConvertSingleChannelBySampleMode(IChannel channel, double samplePeriod)
    {
      List<PwmIoEvent> bytesList = new List<PwmIoEvent>();
      int i = 0;
      while (i < channel.Nodes.Count)
      {
        INode node = channel.Nodes[i];
        if (i + 1 < channel.Nodes.Count)
        {
          INode node2 = channel.Nodes[i + 1];
          if (node.Time == node2.Time)
          {
            i++;
            continue;
          }
        }
        foreach (IMark mark in channel.Marks)
        {
          if (mark.Offset == node.Time)
          {
            // Mark numbers 0..15 use the two-byte short form. Larger numbers use the four-byte
            // form, whose encoder returns no bytes above 255.
            if (mark.Number <= 15)
            {
              PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.ShortMarker, StartTime = mark.Offset, Mark = mark, Bytes = ConvertSingleChannelShortMarker(mark.Number) };
              bytesList.Add(ev);
            }
            else
            {
              PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, StartTime = mark.Offset, Mark = mark, Bytes = ConvertSingleChannelMarker(mark.Number) };
              bytesList.Add(ev);
            }
          }
        }
        if (i < channel.Nodes.Count - 1)
        {
          INode node2 = channel.Nodes[i + 1];
          if (node2.Time > node.Time)
          {
            // 先判斷隔多少時間.
            double dt = node2.Time - node.Time;
            // 進行TimeBase處理.
            dt = GUIService.AlignToTimeBase(dt, samplePeriod);
            // 如果隔壁節點的Level是相同的時候.
            if (node2.Level == node.Level)
            {
              // If the previous segment was flat at this same level, the level is already being
              // output, so no SetDuty is added and the whole gap becomes delta time.
              bool bAddStartDuty = true;
              if (i - 1 >= 0)
              {
                INode curNode = channel.Nodes[i - 1];
                if (curNode.Time < node.Time && curNode.Level == node.Level)
                  bAddStartDuty = false;
              }
              // 插入起始點並拉出時間軸.
              if (bAddStartDuty)
              {
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = node.Time, StartLevel = node.Level, Bytes = ConvertSingleChannelSetDuty(node.Level) };
                bytesList.Add(ev);
              }

              // 以較大的時間單位合併, 節省空間.
              // 需先經過GUIService的轉換把時間位移至TimeBase的整數倍上.
              if (dt > samplePeriod || !bAddStartDuty)
              {
                // unit is 16 periods and unit3 is 256 periods. The long delta word counts
                // 16-period blocks in four bits, so 256 periods is the largest value it can hold.
                double unit = 16 * samplePeriod;
                double unit3 = 16 * (16 * samplePeriod);
                // A SetDuty that was just added already accounts for one sample, so the delta
                // starts one period later and is one period shorter. Example with T = 5.12: a flat
                // segment from 0 to 30.72 gives SetDuty at 0, then 25.6 ms starting at 5.12. That
                // is under 16 periods, so it becomes one ShortDeltaTime encoding 5 - 1 = 4.
                double workST = node.Time;
                if (bAddStartDuty)
                {
                  workST = GUIService.AlignToTimeBase(node.Time + samplePeriod, samplePeriod);
                  dt = GUIService.AlignToTimeBase(dt - samplePeriod, samplePeriod);
                }
                // 以每 16*16 個TimeBase為單位
                int count = (int)(dt / unit3);
                // Whole 256-period blocks come first, each a LongDeltaTime encoding 15.
                if (count > 0)
                {
                  for (int j = 0; j < count; j++)
                  {
                    PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.LongDeltaTime, StartTime = GUIService.AlignToTimeBase(workST + j * unit3, samplePeriod), EndTime = GUIService.AlignToTimeBase(workST + (j + 1) * unit3, samplePeriod), DeltaTime = unit3, Bytes = ConvertSingleChannelLongDeltaTime(unit3, samplePeriod) };
                    bytesList.Add(ev);
                  }
                  dt -= unit3 * count;
                  workST += count * unit3;
                  dt = GUIService.AlignToTimeBase(dt, samplePeriod);
                  workST = GUIService.AlignToTimeBase(workST, samplePeriod);
                }
                // 以每 16 個TimeBase為單位
                int count2 = (int)(dt / unit);
                // Then 1..15 blocks of 16 periods go into one event. A single block is written in
                // the short form as 16 periods, encoded as 15.
                if (count2 > 0)
                {
                  PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.LongDeltaTime, StartTime = GUIService.AlignToTimeBase(workST, samplePeriod), EndTime = GUIService.AlignToTimeBase(workST + count2 * unit, samplePeriod), DeltaTime = count2 * unit };
                  if (count2 == 1)
                  {
                    ev.Type = PwmIoEventType.ShortDeltaTime;
                    ev.Bytes = ConvertSingleChannelShortDeltaTime(unit, samplePeriod);
                  }
                  else
                    ev.Bytes = ConvertSingleChannelLongDeltaTime(count2 * unit, samplePeriod);
                  bytesList.Add(ev);
                  dt -= count2 * unit;
                  workST += count2 * unit;
                  dt = GUIService.AlignToTimeBase(dt, samplePeriod);
                  workST = GUIService.AlignToTimeBase(workST, samplePeriod);
                }
                // 剩餘delta time
                if (dt > 0)
                {
                  // The remainder, under 16 periods, becomes one ShortDeltaTime.
                  PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.ShortDeltaTime, StartTime = GUIService.AlignToTimeBase(workST, samplePeriod), EndTime = GUIService.AlignToTimeBase(workST + dt, samplePeriod), DeltaTime = dt, Bytes = ConvertSingleChannelShortDeltaTime(dt, samplePeriod) };
                  bytesList.Add(ev);
                }
              }
            }
            // 隔壁節點的Level是不相同的時候, 也就是有斜率存在.
            else
            {
              // count samples are taken at node.Time + j·T for j = 0..count-1. node2's own time is
              // left to the next segment.
              int count = (int)(dt / samplePeriod);
              if (node.Type == NodeType.General && node2.Type == NodeType.General)
              {
                for (int j = 0; j < count; j++)
                {
                  double xPick = node.Time + j * samplePeriod;
                  double yPick = GetY(node.Time, node.Level, node2.Time, node2.Level, xPick);
                  PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = xPick, StartLevel = yPick, Bytes = ConvertSingleChannelSetDuty(yPick) };
                  // A sample equal to the most recent SetDuty level is skipped when the last event
                  // is a delta, so a repeated level after a pause is not sent again.
                  bool bExistedles = false;
                  if (bytesList.Count > 0)
                  {
                    PwmIoEvent preEv = bytesList[bytesList.Count - 1];
                    if (preEv.Type == PwmIoEventType.LongDeltaTime || preEv.Type == PwmIoEventType.ShortDeltaTime)
                    {
                      for (int k = bytesList.Count - 1; k >= 0; k--)
                      {
                        PwmIoEvent tempEv = bytesList[k];
                        if (tempEv.Type == PwmIoEventType.SetDuty)
                        {
                          if (tempEv.StartLevel == yPick)
                            bExistedles = true;
                          break;
                        }
                      }
                    }
                  }
                  if (!bExistedles)
                    bytesList.Add(ev);
                }
              }
              else
              {
                // 判斷是否為近似圓形的圖, 有繞一圈且高底或低頂在通訊中分兩段表示.
                // 則間接 + - 擴展搜尋兩個以上的點當成近似圓形的圖來表現.
                int startIndex = 0;
                // For a spline segment, an index window is chosen around i and widened back and
                // forward to the nearest General node or list end. A PathCurve fitted through that
                // window is sampled once per period, with levels clamped to 0..100.
                int endIndex = channel.Nodes.Count - 1;
                if (node.Type == NodeType.CubicSpline
                  && node2.Type == NodeType.General)
                {
                  startIndex = i - 1;
                  endIndex = i + 1;
                }
                else if (node2.Type == NodeType.CubicSpline
                  && node.Type == NodeType.General)
                {
                  startIndex = i;
                  endIndex = i + 2;
                }
                else
                {
                  startIndex = i - 1;
                  endIndex = i + 2;
                }
                // 取得貝茲曲線的起始與終點.
                for (int k = startIndex; k >= 0; k--)
                {
                  if (channel.Nodes[k].Type == NodeType.General || i == 0)
                  {
                    startIndex = k;
                    break;
                  }
                }
                for (int k = endIndex; k < channel.Nodes.Count; k++)
                {
                  if (channel.Nodes[k].Type == NodeType.General || k == channel.Nodes.Count - 1)
                  {
                    endIndex = k;
                    break;
                  }
                }
                List<IDot> dots = new List<IDot>();
                for (int k = startIndex; k <= endIndex; k++)
                {
                  Dot dot = new Dot(channel.Nodes[k].Time, channel.Nodes[k].Level);
                  dots.Add(dot);
                }
                PathCurve curve = new PathCurve(dots);
                for (int j = 0; j < count; j++)
                {
                  double xPick = node.Time + j * samplePeriod;
                  double yPick = curve.GetOrdinate(xPick);
                  if (yPick < 0)
                    yPick = 0;
                  else if (yPick > 100)
                    yPick = 100;
                  PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = xPick, StartLevel = yPick, Bytes = ConvertSingleChannelSetDuty(yPick) };
                  bytesList.Add(ev);
                }
              }
            }
          }
        }
        else
        {
          // Reached at the last node, where the walk ends.
          break;
        }

        i++;
      }
      return bytesList;
    }
    /// <summary>
    /// Builds multi-channel sample-mode sections over the sorted union of node and mark times. For
    /// each pair of consecutive times it adds mark sections at the start, then a Duty section
    /// holding each channel's level at the start (post-step if stacked) and at the end
    /// (interpolated when no node is there). DeltaTime sections cover the rest of the interval.
    /// After a delta, a Duty section that matches the previous duty end levels is dropped, and its
    /// period joins that delta.
    /// </summary>
    private List<PwmIoSection> ConvertMultiChannelBySampleMode(List<IChannel> channels, ConvertMode mode, double samplePeriod)
    {
      List<PwmIoSection> sections = new List<PwmIoSection>();
      // 找出最短的節點區間, 再以該區間等分 channels 的線段
      // 快取所有 Channel 的時間節點與 Mark 節點, 合併成一個時間單位列表!
      // 同時間者只存一個單位.
      List<double> times = new List<double>();
      foreach (IChannel ch in channels)
      {
        foreach (INode node in ch.Nodes)
        {
          if (!times.Contains(node.Time))
            times.Add(node.Time);
        }
        foreach (IMark mark in ch.Marks)
        {
          if (!times.Contains(mark.Offset))
            times.Add(mark.Offset);
        }
      }
      times.Sort();
      for (int i = 0; i < times.Count - 1; i++)
      {
        double curTime = times[i];    // 初始時間點.
        double nextTime = times[i + 1];     // 運算的時間結束點.
        // 加入Mark訊息
        foreach (IChannel ch in channels)
        {
          foreach (IMark mark in ch.Marks)
          {
            if (mark.Offset == curTime)
            {
              PwmIoSection workSection = new PwmIoSection
              {
                Type = PwmIoSectionType.Mark,
                Channel = channels.IndexOf(ch),
                StartTime = mark.Offset,
                Mark = mark,
                Bytes = ConvertMultiChannelMarker(channels.IndexOf(ch), mark.Number)
              };
              sections.Add(workSection);
            }
          }
        }
        // 加入Duty訊息
        PwmIoSection workSection2 = new PwmIoSection
        {
          Type = PwmIoSectionType.Duty,
          StartTime = curTime,
          EndTime = nextTime
        };
        for (int j = 0; j < channels.Count; j++)
        {
          IChannel ch = channels[j];
          // -1 stands for not found. A channel lacking either bound, for example when curTime lies
          // outside its nodes, contributes no level and no duty word to this section.
          double matchStart = -1, matchEnd = -1;
          for (int k = 0; k < ch.Nodes.Count; k++)
          {
            INode node = ch.Nodes[k];
            if (node.Time >= curTime)
            {
              if (node.Time == curTime)
              {    // 已存在的點, 但不確定有沒有連續問題.
                matchStart = node.Level;
                // 避免有重疊節點問題.
                if (k + 1 < ch.Nodes.Count)
                {
                  INode updateNode = ch.Nodes[k + 1];
                  if (updateNode.Time == node.Time)
                  {
                    matchStart = ch.Nodes[k + 1].Level;
                  }
                }
              }
              else
              {    // 有小於集合區間, 代表可用前後兩點的估計值.
                // When no node sits exactly at curTime, the level is read from the segment that
                // crosses it.
                INode node2 = ch.Nodes[k - 1];
                matchStart = GetY(node2.Time, node2.Level, node.Time, node.Level, curTime);
              }
              break;
            }
          }
          for (int k = 0; k < ch.Nodes.Count; k++)
          {
            INode node = ch.Nodes[k];
            // The same search finds the level at nextTime, using the first node at or after it.
            if (node.Time >= nextTime)
            {
              if (node.Time == nextTime)
                matchEnd = node.Level;
              else
              {
                INode node2 = ch.Nodes[k - 1];
                matchEnd = GetY(node2.Time, node2.Level, node.Time, node.Level, nextTime);
              }
              break;
            }
          }
          if (matchStart != -1 && matchEnd != -1)
          {
            workSection2.StartLevels.Add(ch.Label, matchStart);
            workSection2.EndLevels.Add(ch.Label, matchEnd);
            List<byte> bytes = ConvertMultiChannelChDuty(matchStart);
            workSection2.Bytes.AddRange(bytes);
          }
        }

        // Duty檢查對下一個區間是否為一樣, 若為一樣則不重複插入該點.
        bool bInsert = true;
        // After a delta, the latest Duty section is compared label by label. If every start level
        // equals that section's end level, nothing has changed and this Duty section is not
        // inserted.
        if (sections.Count > 0)
        {
          PwmIoSection preSection = sections[sections.Count - 1];
          if (preSection.Type == PwmIoSectionType.DeltaTime)
          {
            for (int j = sections.Count - 1; j >= 0; j--)
            {
              PwmIoSection preDutySection = sections[j];
              if (preDutySection.Type == PwmIoSectionType.Duty)
              {
                int matchCount = 0;
                foreach (KeyValuePair<string, double> kv in workSection2.StartLevels)
                {
                  if (preDutySection.EndLevels.ContainsKey(kv.Key))
                  {
                    if (preDutySection.EndLevels[kv.Key] == kv.Value)
                      matchCount++;
                  }
                }
                // 全部標籤都符合結尾則不需要插入.
                if (matchCount == workSection2.StartLevels.Count)
                  bInsert = false;
                break;
              }
            }
          }
        }
        if (bInsert)
          sections.Add(workSection2);

        // 計算兩個Duty的時間差.
        double dt = GUIService.AlignToTimeBase(nextTime - curTime, samplePeriod);
        // For one period or less, a Duty section needs no delta because it covers one sample
        // itself. If the duty was dropped, the period is added to the previous delta: a delta from
        // 5.12 to 61.44 (11 periods) grows to 12 periods, encoded as 11. A delta that would exceed
        // 16 periods gets a separate one-period delta instead.
        if (dt <= samplePeriod)
        {   // duration為samplePeriod以下
          // 如果該duration為 samplePeriod, 且 Duty沒有更動.
          // 則合併到 DeltaTime 事件到前一個事件上.
          if (!bInsert && dt == samplePeriod && sections.Count > 0)
          {
            PwmIoSection section0 = sections[sections.Count - 1];
            if (section0.Type == PwmIoSectionType.DeltaTime)
            {
              // After extending, the encoded duration is the whole span, because the delta section
              // already starts after the sample covered by the duty record.
              double duration = GUIService.AlignToTimeBase(section0.EndTime + samplePeriod - section0.StartTime, samplePeriod);
              double maxDuration = 16 * samplePeriod;
              // Values up to one 16-sample block use the short form. A span that would grow beyond
              // that gets the extra sample as its own short delta record.
              if (duration <= maxDuration)
              {
                // EndTime is pushed one period later and the bytes are re-encoded for the grown
                // span.
                section0.EndTime = GUIService.AlignToTimeBase(section0.EndTime + samplePeriod, samplePeriod);
                section0.Bytes = ConvertMultiChannelShortDeltaTime(duration, samplePeriod);
              }
              else
              {
                PwmIoSection section1 = new PwmIoSection
                {
                  Type = PwmIoSectionType.DeltaTime,
                  StartTime = section0.EndTime,
                  EndTime = GUIService.AlignToTimeBase(section0.EndTime + samplePeriod, samplePeriod),
                  Bytes = ConvertMultiChannelShortDeltaTime(samplePeriod, samplePeriod)
                };
                sections.Add(section1);
              }
            }
          }
        }
        else
        {   // duration 大於 samplePeriod
          // For longer gaps the duty covers the first period, so the delta starts at curTime + T
          // and lasts dt - T. It is split into 256-period blocks, one section of 16-period blocks
          // and a short remainder. Example with T = 5.12 and dt = 112.64 (22 periods): 21 periods
          // remain, giving no 256-block, one 16-period block written short (encoded 15), and 5
          // periods written short (encoded 4).
          double workStartTime = GUIService.AlignToTimeBase(curTime + samplePeriod, samplePeriod);
          dt = GUIService.AlignToTimeBase(dt - samplePeriod, samplePeriod);
          double unit = 16 * (16 * samplePeriod);
          int count = (int)(dt / unit);
          for (int j = 0; j < count; j++)
          {
            PwmIoSection section = new PwmIoSection
            {
              Type = PwmIoSectionType.DeltaTime,
              StartTime = GUIService.AlignToTimeBase(workStartTime + j * unit, samplePeriod),
              EndTime = GUIService.AlignToTimeBase(workStartTime + (j + 1) * unit, samplePeriod),
              Bytes = ConvertMultiChannelLongDeltaTime(unit, samplePeriod)
            };
            sections.Add(section);
          }
          dt -= unit * count;
          workStartTime += unit * count;
          dt = GUIService.AlignToTimeBase(dt, samplePeriod);
          workStartTime = GUIService.AlignToTimeBase(workStartTime, samplePeriod);

          double unit2 = 16 * samplePeriod;
          int count2 = (int)(dt / unit2);
          if (count2 > 0)
          {
            PwmIoSection section = new PwmIoSection
            {
              Type = PwmIoSectionType.DeltaTime,
              StartTime = GUIService.AlignToTimeBase(workStartTime, samplePeriod),
              EndTime = GUIService.AlignToTimeBase(workStartTime + (count2 * unit2), samplePeriod)
            };
            if (count2 == 1)
              section.Bytes = ConvertMultiChannelShortDeltaTime(unit2, samplePeriod);
            else
              section.Bytes = ConvertMultiChannelLongDeltaTime(count2 * unit2, samplePeriod);
            sections.Add(section);
            dt -= unit2 * count2;
            workStartTime += unit2 * count2;
            dt = GUIService.AlignToTimeBase(dt, samplePeriod);
            workStartTime = GUIService.AlignToTimeBase(workStartTime, samplePeriod);
          }
          if (dt > 0)
          {
            PwmIoSection section = new PwmIoSection
            {
              Type = PwmIoSectionType.DeltaTime,
              StartTime = GUIService.AlignToTimeBase(workStartTime, samplePeriod),
              EndTime = GUIService.AlignToTimeBase(workStartTime + dt, samplePeriod),
              Bytes = ConvertMultiChannelShortDeltaTime(dt, samplePeriod)
            };
            sections.Add(section);
          }
        }
      }
      return sections;
    }
    #endregion
    #region MultiChannel by Slope
    /// <summary>
    /// Builds a full slope-mode event list for one channel, header and end code included. Stacked
    /// pairs are skipped, except for an OutputHigh when reaching 100 from a different earlier
    /// level. Each other segment gets, in order: marks at its start, an opening level command
    /// subject to the filter below, and a Slope when the eight-bit levels differ. That Slope is
    /// merged into the previous one if only markers or delta events lie between them. Delta time is
    /// merged with a trailing delta event.
    /// </summary>
    private List<PwmIoEvent> ConvertSingleChannelBySlopeMode(IChannel channel, ConvertMode mode, double samplePeriod)
    {
      List<PwmIoEvent> bytesList = new List<PwmIoEvent>();
      // unit is 4096 periods, the largest long delta, and unit2 is 128 periods, the largest short
      // delta.
      double unit = 4096 * samplePeriod;
      double unit2 = 128 * samplePeriod;
      // 2025.04.25, 發現 Slope 出現問題. LevelStep = 4 直接輸出.
      // 077.C15 Reg_39
      // 077.C16 OP_STATUS1
      for (int i = 0; i < channel.Nodes.Count - 1; i++)
      {

        INode node = channel.Nodes[i];
        INode node2 = channel.Nodes[i + 1];
        // A stacked pair only produces the OutputHigh case below. The segment after it is handled
        // on the next iteration.
        if (node2.Time == node.Time)
        {
          if (node.Level == 100)
          {
            if (i - 1 >= 0)
            {
              INode node3 = channel.Nodes[i - 1];
              if (node3.Level != node.Level
                && node3.Time < node.Time)
              {
                PwmIoEvent ev2 = new PwmIoEvent { Type = PwmIoEventType.OutputHigh, StartTime = node.Time, StartLevel = node.Level, Bytes = ConvertSlopeModeSingleChannelOutputHigh() };
                bytesList.Add(ev2);
              }
            }
          }
          continue;
        }
        foreach (IMark mark in channel.Marks)
        {
          if (mark.Offset == node.Time)
          {
            // 所有 Node 時間點的 Mark 要注入.
            PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, Mark = mark, StartTime = mark.Offset };
            if (mark.Number < 16)
              ev.Bytes = ConvertSlopeModeSingleChannelShortMarker(mark.Number);
            else
              ev.Bytes = ConvertSlopeModeSingleChannelMarker(mark.Number);
            bytesList.Add(ev);
            break;
          }
        }

        #region LEVEL_STATE_COMMAND
        // 所有 Node 時間點確認, 需註冊第一個Level.
        PwmIoEvent startStateEv = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = node.Time, StartLevel = node.Level };
        if (0 < node.Level && node.Level < 100)
        {   // 註冊: From LEVEL_SET
          startStateEv.Bytes = ConvertSlopeModeSingleChannelSetDuty(node.Level);
        }
        else if (node.Level <= 0)
        {
          startStateEv.Type = PwmIoEventType.OutputLow;
          startStateEv.Bytes = ConvertSlopeModeSingleChannelOutputLow();
        }
        else if (node.Level >= 100)
        {
          startStateEv.Type = PwmIoEventType.OutputHigh;
          startStateEv.Bytes = ConvertSlopeModeSingleChannelOutputHigh();

        }
        // 2025.03.13, issue#31443, 若 Node 0 Level 不為 0 時候, 系統卻會過濾. 改良演算法.
        bool bAdd = true;
        // The level command is kept at the first node, after a stacked predecessor, and when a
        // level of 100 or more follows a different earlier level. It is dropped when the earlier
        // node has the same level, or when a different earlier level leads to a level below 100.
        if (i - 1 >= 0)
        {
          INode preNode = channel.Nodes[i - 1];
          if (preNode.Time < node.Time
            && preNode.Level == node.Level)
            bAdd = false;
          if (preNode.Time < node.Time)
          {
            if (preNode.Level == node.Level)
              bAdd = false;
            else
            {   // 如果 node.Level >= 100
              if (node.Level == node2.Level && node.Level < 100)
                bAdd = false;
              if (node.Level != node2.Level && node.Level < 100)
                bAdd = false;
            }
          }
        }
        if (bAdd)
          bytesList.Add(startStateEv);
        #endregion


        // 轉換的斜率如果為一樣因為是整數ROUND後相同的話則不註冊,
        // 反正兩個相同值的情況下輸出Long DeltaTime.

        double timeGap = node2.Time - node.Time;
        // 無條件進位計算斜率最小倍數時間 (ms).
        timeGap = GUIService.AlignToTimeBase(timeGap, samplePeriod);

        #region SLOPE_STATE_COMMAND
        // Both ends are put on the eight-bit scale: 50% gives 128, and 100% gives 256, capped to
        // 255. Levels that quantise to the same value, such as 50 and 50.1 (both 128), produce no
        // slope.
        int sLv = ConvertTargetLevel2(node.Level);              // double -> 0.800.1.100 -> int(0 ~ 256).
        int eLv = ConvertTargetLevel2(node2.Level);             // double -> 0.800.1.100 -> int(0 ~ 256).
        // 立刻先判斷前面有沒有前控指令, 有的話需進行覆蓋,
        // 目的為了優化週期用.

        // 註冊下一個 State, and, 轉換目標值若不一致才轉換, 否則為忽略.
        // From SLOPE_TRANSIT
        if (sLv != eLv)
        {   // 註冊: 2025.01.10, 將斜率轉址到時間換成無條件進位成16倍的 sample 時間.

          bool bCovered = false;            // 判斷是否有前面的Slope可以更新.
          if (bytesList.Count > 0)
          {   // 如果前面有斜率, 且不同, 當成兩個斜率, 如同相同的話即合供到前面的斜率事件裡面.
            // Walks back over markers and delta events. A Slope found there is extended to node2
            // and re-encoded with its duration measured from its own start, and no new Slope is
            // made. Any other event ends the search.
            for (int j = bytesList.Count - 1; j >= 0; j--)
            {
              PwmIoEvent preEv = bytesList[j];
              if (preEv.Type == PwmIoEventType.ShortMarker
                || preEv.Type == PwmIoEventType.Marker
                || preEv.Type == PwmIoEventType.LongDeltaTime
                || preEv.Type == PwmIoEventType.ShortDeltaTime)
              {   // 跳過所有的AUX指令.
                continue;
              }
              else if (preEv.Type == PwmIoEventType.Slope)
              {   //    如果之前為 Slope 則進行合併, 註冊: From SLOPE_TRANSIT
                bCovered = true;
                // Merged duration: from the earlier slope's start to node2, aligned to the grid.
                double integral = GUIService.AlignToTimeBase(node2.Time - preEv.StartTime, samplePeriod);
                preEv.EndTime = node2.Time;
                preEv.EndLevel = node2.Level;
                preEv.DeltaTime = integral;
                preEv.Bytes = ConvertSlopeModeSingleChannelSlope(preEv.StartLevel, node2.Level, integral, samplePeriod);
                break;
              }
              else
              {   // 無需任何合併, 直接註冊即可.
                break;
              }
            }
          }
          // 沒有合併, 直接建立, 註冊: From SLOPE_TRANSIT
          if (!bCovered)
          {
            PwmIoEvent slopeEv = new PwmIoEvent { Type = PwmIoEventType.Slope, StartTime = node.Time, EndTime = node2.Time, StartLevel = node.Level, EndLevel = node2.Level };
            slopeEv.Bytes = ConvertSlopeModeSingleChannelSlope(node.Level, node2.Level, timeGap, samplePeriod);
            bytesList.Add(slopeEv);
          }
        }
        #endregion

        #region DELTA_TIME_COMMAND

        // 轉換成插入的 DeltaTime 時間點.
        double workST = node.Time;

        // 先查找前面如果有 Delta Time 事件的話要加上去.
        if (bytesList.Count > 0)
        {
          // A trailing delta event is absorbed: its start is kept, its length is added, and it is
          // removed before the combined time is split again.
          PwmIoEvent tempEv = bytesList[bytesList.Count - 1];            // 獲取上一個事件.
          if (tempEv.Type == PwmIoEventType.LongDeltaTime || tempEv.Type == PwmIoEventType.ShortDeltaTime)
          {
            workST = tempEv.StartTime;                  // 延伸上一個區間的設定值.
            timeGap += tempEv.DeltaTime;                // 修：把時間加成大的Delta Time.
            bytesList.RemoveAt(bytesList.Count - 1);    // 移除原本的 Delta Time.
          }
        }
        // 判斷超過 4096 倍數指令.
        int unitCount = (int)(timeGap / unit);
        // Whole 4096-period blocks come first. The remainder uses the long form above 128 periods
        // and the short form otherwise.
        for (int j = 0; j < unitCount; j++)
        {
          PwmIoEvent tempEv = new PwmIoEvent { Type = PwmIoEventType.LongDeltaTime, StartTime = GUIService.AlignToTimeBase(workST + (j * unit), samplePeriod), EndTime = GUIService.AlignToTimeBase(workST + ((j + 1) * unit), samplePeriod), DeltaTime = unit, Bytes = ConvertSlopeModeSingleChannelLongDeltaTime(unit, samplePeriod) };
          bytesList.Add(tempEv);
        }
        // 剩餘的時間依然超過 4096 則追加不清空超過的時間.
        timeGap -= unitCount * unit;

        workST += unitCount * unit;
        timeGap = GUIService.AlignToTimeBase(timeGap, samplePeriod);
        workST = GUIService.AlignToTimeBase(workST, samplePeriod);

        // 判斷小於 128 倍數指令, 大於大配短, 小於小配短
        if (timeGap > unit2)
        {   // Long format.
          PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.LongDeltaTime, StartTime = GUIService.AlignToTimeBase(workST, samplePeriod), EndTime = GUIService.AlignToTimeBase(workST + timeGap, samplePeriod), DeltaTime = timeGap, Bytes = ConvertSlopeModeSingleChannelLongDeltaTime(timeGap, samplePeriod) };
          bytesList.Add(ev);
        }
        else
        {   // Short format.
          PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.ShortDeltaTime, StartTime = GUIService.AlignToTimeBase(workST, samplePeriod), EndTime = GUIService.AlignToTimeBase(workST + timeGap, samplePeriod), DeltaTime = timeGap, Bytes = ConvertSlopeModeSingleChannelShortDeltaTime(timeGap, samplePeriod) };
          bytesList.Add(ev);
        }
        #endregion
      }
      // 插入 Header 在陣列的第一筆資料.
      PwmIoEvent headerEv = new PwmIoEvent
      {
        Type = PwmIoEventType.Header,
        Bytes = ConvertHeaderFormat(1, mode)
      };
      bytesList.Insert(0, headerEv);
      // 插入最後的 ENDCODE 到進位表中.
      INode lastNode = channel.Nodes[channel.Nodes.Count - 1];
      PwmIoEvent endCodeEv = new PwmIoEvent
      {
        Type = PwmIoEventType.EndCode,
        StartTime = lastNode.Time,
        EndLevel = lastNode.Level,
        Bytes = ConvertSlopeModeSingleChannelEndCode(lastNode.Level)
      };
      bytesList.Add(endCodeEv);
      return bytesList;
    }
    /// <summary>
    /// Builds the slope-mode body for one channel; ConvertPwmIO adds the header, opening level and
    /// end code. Marks at a node time are emitted once per stacked pair. A segment with length
    /// first gets a level command when it comes from a stacked pair at a different level, or when
    /// it reaches 100 after more than one period from a different level. It then gets a Slope when
    /// the eight-bit levels differ over more than one period, or a level step otherwise. Finally
    /// comes delta time, split around marks strictly inside the segment.
    /// </summary>
    private List<PwmIoEvent> ConvertSingleChannelBySlopeMode2(IChannel channel, ConvertMode mode, double samplePeriod, IChannel oriCh)
    {
      List<PwmIoEvent> events = new List<PwmIoEvent>();
      for (int i = 0; i < channel.Nodes.Count - 1; i++)
      {
        INode node = channel.Nodes[i];
        INode node2 = channel.Nodes[i + 1];
        bool bNodeInside = true;
        if (i - 1 >= 0)
        {
          INode preNode = channel.Nodes[i - 1];
          if (preNode.Time == node.Time)
            bNodeInside = false;
        }
        if (bNodeInside)
        {
          foreach (IMark mark in channel.Marks)
          {
            if (mark.Offset == node.Time)
            {
              PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, Mark = mark, StartTime = mark.Offset };
              if (mark.Number < 16)
                ev.Bytes = ConvertSlopeModeSingleChannelShortMarker(mark.Number);
              else
                ev.Bytes = ConvertSlopeModeSingleChannelMarker(mark.Number);
              events.Add(ev);
              break;
            }
          }
        }
        if (node.Time == node2.Time)
        {
        }
        else
        {
          // New, 2025.04.21, 狀態起始點
          if (i - 1 >= 0)
          {
            INode preNode = channel.Nodes[i - 1];

            // tb1 decides whether this node's level must be set before its segment starts.
            bool tb1 = false;
            if (preNode.Time == node.Time
              && preNode.Level != node.Level)
              tb1 = true;

            // 解決兩個相同時間, 且表面上為1, 實質上為100 的問題.
            if ((node.Time - preNode.Time) > samplePeriod
              && preNode.Level != node.Level
              && node.Level == 100)
              tb1 = true;
            if (tb1)
            {
              PwmIoEvent startStateEv = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = node.Time, StartLevel = node.Level };
              if (0 < node.Level && node.Level < 100)
              {   // 註冊: From LEVEL_SET
                startStateEv.Bytes = ConvertSlopeModeSingleChannelSetDuty(node.Level);
              }
              else if (node.Level <= 0)
              {
                startStateEv.Type = PwmIoEventType.OutputLow;
                startStateEv.Bytes = ConvertSlopeModeSingleChannelOutputLow();
              }
              else if (node.Level >= 100)
              {
                startStateEv.Type = PwmIoEventType.OutputHigh;
                startStateEv.Bytes = ConvertSlopeModeSingleChannelOutputHigh();
              }
              events.Add(startStateEv);
            }
          }


          #region DELTA_TIMEs
          double timeGap = node2.Time - node.Time;
          timeGap = GUIService.AlignToTimeBase(timeGap, samplePeriod);

          int sLv = ConvertTargetLevel2(node.Level);
          int eLv = ConvertTargetLevel2(node2.Level);
          if (sLv != eLv)
          {
            #region Without Slope Command
            // A level change spread over more than one period becomes a Slope command over the
            // aligned gap.
            if (node2.Time - node.Time > samplePeriod)
            {
              PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Slope, StartTime = node.Time, EndTime = node2.Time, StartLevel = node.Level, EndLevel = node2.Level, Bytes = ConvertSlopeModeSingleChannelSlope(node.Level, node2.Level, timeGap, samplePeriod) };
              // The bytes were built before this line, so only the stored EndLevel shown in
              // listings changes. 99.61 is 255/256 of 100 rounded to two places, the highest
              // target the encoder writes.
              if (ev.EndLevel == 100) ev.EndLevel = 99.61;
              events.Add(ev);
            }
            #endregion
            #region Use Slope Level Command
            else
            {

              // 整理錯誤2025.01.09, 如果對應到i+1時間點不為 (Slope = 0 or 100)
              // 則視者要補上index=0的節點的狀態, 如果該狀態不存在.
              if (i + 1 < channel.Nodes.Count - 1)
              {
                // A change within one period is written as a step to node2's level at node.Time.
                // The exception is when node2 is the channel's last node, whose level is left to
                // the end code.
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = node.Time, StartLevel = node2.Level };

                // 2025.05.07, 少20.94, 可轉換範圍為20.513 ~ 99.61.
                if (0 < node2.Level && node2.Level < 100)
                {   // 註冊: From LEVEL_SET
                  ev.Bytes = ConvertSlopeModeSingleChannelSetDuty(node2.Level);
                }
                else if (node2.Level <= 0)
                {
                  ev.Type = PwmIoEventType.OutputLow;
                  ev.Bytes = ConvertSlopeModeSingleChannelOutputLow();
                }
                else if (node2.Level >= 100)
                {
                  ev.Type = PwmIoEventType.OutputHigh;
                  ev.Bytes = ConvertSlopeModeSingleChannelOutputHigh();
                }
                events.Add(ev);
              }
            }
            #endregion
          }
          else
          {
            // For a flat first segment at time 0, the level is written only when it differs from
            // oriCh's first node.
            if (node.Time == 0)
            {
              INode oriNode = oriCh.Nodes[0];
              if (oriNode.Level != node.Level)
              {
                PwmIoEvent startStateEv = new PwmIoEvent { Type = PwmIoEventType.SetDuty, StartTime = node.Time, StartLevel = node.Level };
                if (0 < node.Level && node.Level < 100)
                {   // 註冊: From LEVEL_SET
                  startStateEv.Bytes = ConvertSlopeModeSingleChannelSetDuty(node.Level);
                }
                else if (node.Level <= 0)
                {
                  startStateEv.Type = PwmIoEventType.OutputLow;
                  startStateEv.Bytes = ConvertSlopeModeSingleChannelOutputLow();
                }
                else if (node.Level >= 100)
                {
                  startStateEv.Type = PwmIoEventType.OutputHigh;
                  startStateEv.Bytes = ConvertSlopeModeSingleChannelOutputHigh();
                }
                events.Add(startStateEv);
              }
            }
          }
          // 相同時間的節點不插入 Mark, 若有相同時間的節點, 選擇上面那個.
          List<IMark> workMarks = new List<IMark>();
          // Marks strictly inside the segment split its delta time. Example with T = 5.12, a
          // segment from 0 to 51.2 and a mark at 20.48: a 20.48 ms delta (4 periods, short form),
          // then the Marker, then 30.72 ms from the mark to the segment end.
          foreach (IMark mark in channel.Marks)
          {
            if (node.Time < mark.Offset && mark.Offset < node2.Time)
              workMarks.Add(mark);
          }
          if (workMarks.Count > 0)
          {
            for (int m1 = 0; m1 < workMarks.Count; m1++)
            {
              IMark mark = workMarks[m1];
              if (m1 > 0)
              {
                IMark mark2 = workMarks[m1 - 1];
                if (mark.Offset > mark2.Offset)
                {
                  double dt = GUIService.AlignToTimeBase(mark.Offset - mark2.Offset, samplePeriod);
                  List<PwmIoEvent> work_events = ConvertToSlopeModeSingleChannelDeltaTimeEvents(node.Time, dt, samplePeriod);
                  events.AddRange(work_events);
                }
              }
              else
              {
                // Before the first inner mark, a trailing delta event is absorbed. The delta is
                // then measured from that event's start, so its time is emitted again together
                // with the time up to the mark.
                double preMarkOffset = node.Time;
                if (events.Count > 0)
                {
                  PwmIoEvent ev2 = events[events.Count - 1];
                  if ((ev2.Type == PwmIoEventType.LongDeltaTime || ev2.Type == PwmIoEventType.ShortDeltaTime))
                  {
                    preMarkOffset = ev2.StartTime;
                    events.RemoveAt(events.Count - 1);
                  }
                }
                double dt = GUIService.AlignToTimeBase(mark.Offset - preMarkOffset, samplePeriod);
                List<PwmIoEvent> work_events = ConvertToSlopeModeSingleChannelDeltaTimeEvents(node.Time, dt, samplePeriod);
                events.AddRange(work_events);
                // 如果之前的事件已存在 DLT 的事件, 則不需重複宣告, 加上後續的 DLT指令.
              }
              // 最後存在並插入 Marker.
              PwmIoEvent markEv = new PwmIoEvent { Type = PwmIoEventType.Marker, Mark = mark, StartTime = mark.Offset };
              if (mark.Number < 16)
                markEv.Bytes = ConvertSlopeModeSingleChannelShortMarker(mark.Number);
              else
                markEv.Bytes = ConvertSlopeModeSingleChannelMarker(mark.Number);
              events.Add(markEv);
            }
            IMark lastMark = workMarks[workMarks.Count - 1];
            // The last piece runs from the last inner mark to the segment end.
            double dt2 = GUIService.AlignToTimeBase(node2.Time - lastMark.Offset, samplePeriod);
            List<PwmIoEvent> work_events2 = ConvertToSlopeModeSingleChannelDeltaTimeEvents(lastMark.Offset, dt2, samplePeriod);
            events.AddRange(work_events2);
          }
          else
          {
            // Without inner marks the whole gap is one delta, merged with a trailing delta event
            // by adding its length and keeping its start.
            double preMarkOffset = node.Time;
            if (events.Count > 0)
            {
              PwmIoEvent ev2 = events[events.Count - 1];
              if ((ev2.Type == PwmIoEventType.LongDeltaTime || ev2.Type == PwmIoEventType.ShortDeltaTime))
              {
                preMarkOffset = ev2.StartTime;
                timeGap += ev2.DeltaTime;
                events.RemoveAt(events.Count - 1);
              }
            }
            List<PwmIoEvent> work_events = ConvertToSlopeModeSingleChannelDeltaTimeEvents(preMarkOffset, timeGap, samplePeriod);
            // 如果之前的事件已存在 DLT 的事件, 則不需重複宣告, 加上後續的 DLT指令.
            events.AddRange(work_events);
          }
          #endregion
        }
      }
      return events;
    }
    /// <summary>
    /// Splits a length into slope-mode delta events: whole 4096-period long events, then one event
    /// for the remainder, long above 128 periods and short otherwise. With T = 5.12 and 5120 ms
    /// (1000 periods) there are no full blocks and one LongDeltaTime encoding 999.
    /// </summary>
    private List<PwmIoEvent> ConvertToSlopeModeSingleChannelDeltaTimeEvents(double startTime, double offset, double samplePeriod)
    {
      List<PwmIoEvent> events = new List<PwmIoEvent>();
      double unit = 4096 * samplePeriod;
      double unit2 = 128 * samplePeriod;
      int count = (int)(offset / unit);
      for (int i = 0; i < count; i++)
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.LongDeltaTime,
          StartTime = GUIService.AlignToTimeBase(startTime + i * unit, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(startTime + (i + 1) * unit, samplePeriod),
          DeltaTime = unit,
          Bytes = ConvertSlopeModeSingleChannelLongDeltaTime(unit, samplePeriod)
        };
        events.Add(ev);
      }
      offset -= count * unit;
      startTime += count * unit;
      offset = GUIService.AlignToTimeBase(offset, samplePeriod);
      startTime = GUIService.AlignToTimeBase(startTime, samplePeriod);

      if (offset > unit2)
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.LongDeltaTime,
          StartTime = GUIService.AlignToTimeBase(startTime, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(startTime + offset, samplePeriod),
          DeltaTime = offset,
          Bytes = ConvertSlopeModeSingleChannelLongDeltaTime(offset, samplePeriod)
        };
        events.Add(ev);
      }
      else
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.ShortDeltaTime,
          StartTime = GUIService.AlignToTimeBase(startTime, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(startTime + offset, samplePeriod),
          DeltaTime = offset,
          Bytes = ConvertSlopeModeSingleChannelShortDeltaTime(offset, samplePeriod)
        };
        events.Add(ev);
      }
      return events;
    }
    /// <summary>
    /// Orders events by StartTime. On equal times, markers sort before other events and two markers
    /// compare equal. A null argument compares equal to anything.
    /// </summary>
    private int ComparePwmIoEvent(PwmIoEvent ev1, PwmIoEvent ev2)
    {
      int result = 0;
      if (ev1 == null || ev2 == null)
        return result;
      if (ev1.StartTime < ev2.StartTime)
        result = -1;
      else if (ev1.StartTime > ev2.StartTime)
        result = 1;
      else
      {
        bool bMark1 = false, bMark2 = false;
        if (ev1.Type == PwmIoEventType.ShortMarker || ev1.Type == PwmIoEventType.Marker)
          bMark1 = true;
        if (ev2.Type == PwmIoEventType.ShortMarker || ev2.Type == PwmIoEventType.Marker)
          bMark2 = true;
        if (bMark1 && bMark2)
          result = 0;
        else if (bMark1 && !bMark2)
          result = -1;
        else if (!bMark1 && bMark2)
          result = 1;
      }
      return result;
    }
    /// <summary>
    /// Builds a complete multi-channel slope-mode event list from the sorted union of node times.
    /// Each interval gets markers at its start, OutputHigh on reaching 100, step and Slope events
    /// per channel, and delta events that merge when a flat segment follows a delta. Initial
    /// levels, the signal number and the header are then inserted in front, and the end code is
    /// appended.
    /// </summary>
    private List<PwmIoEvent> ConvertMultiChannelBySlopeMode(List<IChannel> channels, ConvertMode mode, double samplePeriod)
    {
      List<PwmIoEvent> events = new List<PwmIoEvent>();
      // 找出最短的節點區間, 再以該區間等分 channels 的線段
      // 快取所有 Channel 的時間節點, 合併成一個時間單位列表!
      // 同時間者只存一個單位.
      List<double> times = new List<double>();
      foreach (IChannel ch in channels)
      {
        foreach (INode node in ch.Nodes)
        {
          if (!times.Contains(node.Time))
            times.Add(node.Time);
        }
      }
      times.Sort();
      for (int i = 0; i < times.Count - 1; i++)
      {
        double curTime = times[i];
        double nextTime = times[i + 1];

        #region MARK_CHANNELS
        // 寫入該第一個時間點的各個 Channel Mark 指令.
        foreach (IChannel ch in channels)
        {
          foreach (IMark mark in ch.Marks)
          {
            if (mark.Offset == curTime)    /////////////// MARK
            {
              PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, StartTime = mark.Offset, Channel = channels.IndexOf(ch), Mark = mark };
              ev.Bytes = ConvertMark(ev.Channel, mark);
              events.Add(ev);
            }
          }
        }
        #endregion
        #region Convert Slope Nodes to Level Nodes
        // 回收該時間區間的狀態 with Single Channel 的方法.
        bool bReplace = false;
        foreach (IChannel channel in channels)
        {
          foreach (INode node in channel.Nodes)
          {
            if (node.Time == curTime)
            {
              int curIndex = channel.Nodes.IndexOf(node);
              INode nextNode = channel.Nodes[curIndex + 1];
              double chStartTime = channel.Nodes[curIndex].Time;
              double chStartLevel = channel.Nodes[curIndex].Level;
              double chEndTime = channel.Nodes[curIndex + 1].Time;
              double chEndLevel = channel.Nodes[curIndex + 1].Level;

              #region New 100% covered other Channels
              // 如果起點為 100 時, 且上一個點不是 100 時, 才做.
              if (node.Level == 100)
              {
                if (curIndex - 1 >= 0)
                {
                  INode preNode = channel.Nodes[curIndex - 1];
                  // 如果前點時間 < 目前點時, 且前點值 != 目前值, 注入 OutputHigh 事件.
                  if (preNode.Time < node.Time
                    && preNode.Level != node.Level)
                  {
                    PwmIoEvent outHigEvent = new PwmIoEvent { Type = PwmIoEventType.OutputHigh, Channel = channels.IndexOf(channel), StartTime = chStartTime, StartLevel = chStartLevel };
                    outHigEvent.Bytes = ConvertOutputHigh(outHigEvent.Channel);
                    events.Add(outHigEvent);
                  }
                }
              }
              #endregion
              #region old code
              // 如果起點與終點相同的時間代表為設定位準值, 只需使用起點的資訊即可.
              if (node.Time == nextNode.Time)
              {
                chStartTime = channel.Nodes[curIndex + 1].Time;
                chStartLevel = channel.Nodes[curIndex + 1].Level;
                chEndTime = channel.Nodes[curIndex + 2].Time;
                chEndLevel = channel.Nodes[curIndex + 2].Level;
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = channels.IndexOf(channel), StartTime = chStartTime, StartLevel = chStartLevel, EndTime = chEndTime, EndLevel = chEndLevel };
                if (nextNode.Level == 0)
                {
                  ev.Type = PwmIoEventType.OutputLow;
                  ev.Bytes = ConvertOutputLow(ev.Channel);
                }
                else if (nextNode.Level == 100)
                {
                  ev.Type = PwmIoEventType.OutputHigh;
                  ev.Bytes = ConvertOutputHigh(ev.Channel);
                }
                else
                  ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(ev.Channel, chStartLevel);
                events.Add(ev);
              }
              // 如果起點與終點不相同的時間代表為暫態過程, 註入 Slope 指令.
              if (chStartLevel != chEndLevel)
              {
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Slope, Channel = channels.IndexOf(channel), StartTime = chStartTime, StartLevel = chStartLevel, EndTime = chEndTime, EndLevel = chEndLevel };
                double duration = chEndTime - chStartTime;
                ev.Bytes = ConvertSlope(ev.Channel, duration, chStartLevel, chEndLevel, samplePeriod);
                events.Add(ev);
              }
              else
              {   // 2025.01.09, issue#35158: 兩個值一樣以及時間不同的兩個點則直接輸出.
                if (node.Time != nextNode.Time
                  && node.Time > 0)
                {   // 為了優化.
                  bReplace = true;
                }
              }
              #endregion
              break;
            }
          }
        }
        #endregion

        #region Delta Time Commands
        bool bPushEvents = false;
        if (bReplace && events.Count > 0)
        {
          PwmIoEvent ev = events[events.Count - 1];
          if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
            bPushEvents = true;
        }
        if (bPushEvents)
        {
          PwmIoEvent lastEv = events[events.Count - 1];
          double dt = GUIService.AlignToTimeBase(lastEv.DeltaTime + (nextTime - curTime), samplePeriod);
          List<PwmIoEvent> workEvents = ConvertSlopeModeMultiChannelDeltaTimeEvents(lastEv.StartTime, dt, samplePeriod);
          events.RemoveAt(events.Count - 1);
          events.AddRange(workEvents);
        }
        else
        {
          List<PwmIoEvent> workEvents = ConvertSlopeModeMultiChannelDeltaTimeEvents(curTime, nextTime - curTime, samplePeriod);
          events.AddRange(workEvents);
        }
        if (i + 1 == times.Count - 1)
        {
          foreach (IChannel ch in channels)
          {
            foreach (IMark mark in ch.Marks)
            {
              // 如果下一個時間與yCh的mark offset相等, 則需插入該 mark 的資訊.
              if (mark.Offset == nextTime)    /////////////// MARK
              {
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, StartTime = mark.Offset, Channel = channels.IndexOf(ch), Mark = mark };
                ev.Bytes = ConvertMark(ev.Channel, mark);
                events.Add(ev);
              }
            }
          }
        }
        #endregion
      }


      // Append channels initial level setting in header.
      for (int i = channels.Count - 1; i >= 0; i--)
      {
        IChannel ch = channels[i];
        INode node = ch.Nodes[0];
        PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = i, StartTime = node.Time, StartLevel = node.Level };
        if (node.Level == 0)
        {
          ev.Type = PwmIoEventType.OutputLow;
          ev.Bytes = ConvertOutputLow(i);
        }
        else if (node.Level == 100)
        {
          ev.Type = PwmIoEventType.OutputHigh;
          ev.Bytes = ConvertOutputHigh(i);
        }
        else
          ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(i, node.Level);
        events.Insert(0, ev);
      }

      // Append signal number event at first.
      PwmIoEvent ev2 = new PwmIoEvent { Type = PwmIoEventType.SignalNumber, ChannelCount = channels.Count };
      ev2.Bytes = ConvertSlopeModeSignalNumber(channels.Count);
      events.Insert(0, ev2);

      // Append header event
      PwmIoEvent ev3 = new PwmIoEvent
      {
        Type = PwmIoEventType.Header,
        ChannelCount = channels.Count,
        Bytes = ConvertHeaderFormat(channels.Count, mode)
      };
      events.Insert(0, ev3);

      // Append end code, by all channel labels and levels.
      PwmIoEvent ev4 = new PwmIoEvent();
      ev4.Type = PwmIoEventType.EndCode;
      for (int i = 0; i < channels.Count; i++)
      {
        IChannel ch = channels[i];
        INode node = ch.Nodes[ch.Nodes.Count - 1];
        ev4.EndLevels.Add(ch.Label, node.Level);
        ev4.StartTime = node.Time;
      }
      ev4.Bytes = ConvertSlopeModeEndCode(ev4.EndLevels);
      events.Add(ev4);

      return events;
    }

    /// <summary>
    /// Builds the multi-channel slope-mode body used by ConvertPwmIO, over the sorted union of node
    /// and mark times. At each time, markers at that time come first. At every time except the
    /// last, each channel with a node there (the post-step node of a stacked pair) may emit a level
    /// command and a Slope or step for the segment that follows. One shared delta then covers the
    /// time to the next entry, merged with any trailing delta event.
    /// </summary>
    private List<PwmIoEvent> ConvertMultiChannelBySlopeMode2(List<IChannel> channels, ConvertMode mode, double samplePeriod, List<IChannel> oriChs)
    {
      List<PwmIoEvent> events = new List<PwmIoEvent>();
      // 找出最短的節點區間, 再以該區間等分 channels 的線段
      // 快取所有 Channel 的時間節點與 Mark 節點, 合併成一個時間單位列表!
      // 同時間者只存一個單位.
      List<double> times = new List<double>();
      foreach (IChannel ch in channels)
      {
        foreach (INode node in ch.Nodes)
        {
          if (!times.Contains(node.Time))
            times.Add(node.Time);
        }
        foreach (IMark mark in ch.Marks)
        {
          if (!times.Contains(mark.Offset))
            times.Add(mark.Offset);
        }
      }
      times.Sort();
      for (int i = 0; i < times.Count; i++)
      {
        double curTime = times[i];

        #region MARK_CHANNELS
        // 寫入該第一個時間點的各個 Channel Mark 指令.
        // 這個 Loop 已經完整結尾.
        foreach (IChannel ch in channels)
        {
          foreach (IMark mark in ch.Marks)
          {
            if (mark.Offset == curTime)    /////////////// MARK
            {
              PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Marker, StartTime = mark.Offset, Channel = channels.IndexOf(ch), Mark = mark };
              ev.Bytes = ConvertMark(ev.Channel, mark);
              events.Add(ev);
            }
          }
        }
        #endregion

        // The last time only carries markers; it starts no interval.
        if (i >= times.Count - 1)
          continue;

        #region Initial Channel State and set
        foreach (IChannel ch in channels)
        {
          for (int j = 0; j < ch.Nodes.Count; j++)
          {
            INode node = ch.Nodes[j];
            if (node.Time == curTime)
            {
              if (j + 1 < ch.Nodes.Count)
              {
                INode node2 = ch.Nodes[j + 1];
                // At the first node of a stacked pair the inner loop moves on, so the second,
                // post-step node is the one handled.
                if (node.Time == node2.Time)
                  continue;
              }
              // bTB is set when the node comes from a stacked node with a different level, or
              // reaches 100 after more than one period from a different level. In either case the
              // node's level is written.
              bool bTB = false;
              if (j - 1 >= 0)
              {
                INode node2 = ch.Nodes[j - 1];
                if (node2.Time == node.Time && node2.Level != node.Level)
                  bTB = true;

                // 解決兩個相同時間, 且表面上為1, 實質上為100 的問題.
                if (node.Time - node2.Time > samplePeriod
                  && node2.Level != node.Level
                  && node.Level == 100)
                  bTB = true;
              }
              // 若時間上該 channel 存在兩個相同時間的點, 代表為值為<=0>或<=255>的狀態, 則不插入.
              if (bTB)
              {
                #region New Initial Statement Version
                int channelIndex = channels.IndexOf(ch);
                PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = channelIndex, StartTime = node.Time, StartLevel = node.Level };
                if (node.Level == 0)
                {
                  ev.Type = PwmIoEventType.OutputLow;
                  ev.Bytes = ConvertOutputLow(channelIndex);
                }
                else if (node.Level == 100)
                {
                  ev.Type = PwmIoEventType.OutputHigh;
                  ev.Bytes = ConvertOutputHigh(channelIndex);
                }
                else
                  ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(channelIndex, node.Level);
                events.Add(ev);
                #endregion
              }
              // We set initial state in header, so we need to know next node whether is larger than 1.
              if (j + 1 < ch.Nodes.Count)
              {
                INode nextNode = ch.Nodes[j + 1];
                if (nextNode.Time > node.Time)
                {
                  // 如果相差的值不相同.
                  if (node.Level != nextNode.Level)
                  {
                    // Different levels over more than one period give a Slope over the aligned
                    // gap. Its EndLevel of 100 is stored as 99.61 for the listing, after encoding.
                    double diff = GUIService.AlignToTimeBase(nextNode.Time - node.Time, samplePeriod);
                    if (diff > samplePeriod)
                    {
                      PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.Slope, Channel = channels.IndexOf(ch), StartTime = node.Time, StartLevel = node.Level, EndTime = nextNode.Time, EndLevel = nextNode.Level };
                      ev.Bytes = ConvertSlope(ev.Channel, diff, node.Level, nextNode.Level, samplePeriod);
                      if (ev.EndLevel == 100) ev.EndLevel = 99.61;
                      events.Add(ev);
                    }
                    else
                    {
                      int channelIndex = channels.IndexOf(ch);
                      // A change within one period: at time 0 the node's own level is written only
                      // if it differs from the caller's first node, which the header already sets.
                      // At later times it is written as a step to the next level at this node's
                      // time.
                      if (curTime == 0)
                      {
                        IChannel ch2 = oriChs[channelIndex];
                        INode node3 = ch2.Nodes[0];
                        if (node3.Level != node.Level)
                        {
                          PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = channelIndex, StartTime = node.Time, StartLevel = node.Level };
                          if (node.Level == 0)
                          {
                            ev.Type = PwmIoEventType.OutputLow;
                            ev.Bytes = ConvertOutputLow(channelIndex);
                          }
                          else if (node.Level == 100)
                          {
                            ev.Type = PwmIoEventType.OutputHigh;
                            ev.Bytes = ConvertOutputHigh(channelIndex);
                          }
                          else
                            ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(channelIndex, node.Level);
                          events.Add(ev);
                        }
                      }
                      else
                      {
                        PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = channelIndex, StartTime = node.Time, StartLevel = nextNode.Level };
                        // 初始化 DUTY 輸出.
                        if (nextNode.Level == 0)
                        {
                          ev.Type = PwmIoEventType.OutputLow;
                          ev.Bytes = ConvertOutputLow(channelIndex);
                        }
                        else if (nextNode.Level == 100)
                        {
                          ev.Type = PwmIoEventType.OutputHigh;
                          ev.Bytes = ConvertOutputHigh(channelIndex);
                        }
                        else
                          ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(channelIndex, nextNode.Level);
                        events.Add(ev);
                      }
                    }
                  }
                  // 如果相同值, 且為0100則需要重輸出Duty.
                  else
                  {
                    int channelIndex = channels.IndexOf(ch);
                    if (curTime == 0)
                    {
                      IChannel ch2 = oriChs[channelIndex];
                      INode node3 = ch2.Nodes[0];
                      if (node3.Level != node.Level)
                      {
                        PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = channelIndex, StartTime = node.Time, StartLevel = node.Level };
                        if (node.Level == 0)
                        {
                          ev.Type = PwmIoEventType.OutputLow;
                          ev.Bytes = ConvertOutputLow(channelIndex);
                        }
                        else if (node.Level == 100)
                        {
                          ev.Type = PwmIoEventType.OutputHigh;
                          ev.Bytes = ConvertOutputHigh(channelIndex);
                        }
                        else
                          ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(channelIndex, node.Level);
                        events.Add(ev);
                      }
                    }
                    else
                    {
                      // A flat segment at 100 or more that bTB has not already set repeats the
                      // full-on command at this node's time.
                      if (bTB == false)
                      {
                        if (node.Level >= 100)
                        {
                          PwmIoEvent ev = new PwmIoEvent { Type = PwmIoEventType.SetDuty, Channel = channelIndex, StartTime = node.Time, StartLevel = nextNode.Level };
                          // 初始化 DUTY 輸出.
                          if (node.Level == 0)
                          {
                            ev.Type = PwmIoEventType.OutputLow;
                            ev.Bytes = ConvertOutputLow(channelIndex);
                          }
                          else if (node.Level == 100)
                          {
                            ev.Type = PwmIoEventType.OutputHigh;
                            ev.Bytes = ConvertOutputHigh(channelIndex);
                          }
                          else
                            ev.Bytes = ConvertSlopeModeMultiChannelSetDuty(channelIndex, node.Level);
                          events.Add(ev);
                        }
                      }
                    }
                  }
                }
              }
              break;
            }
          }
        }
        #endregion

        if (!(i + 1 < times.Count))
          continue;
        // 寫入所有 channel 共同的 Delta Time.
        double startTime = curTime;
        double endTime = times[i + 1];
        // Delta time is shared by all channels and runs up to the next time in the union. A
        // trailing delta event is absorbed by keeping its start and adding its length: a 10.24 ms
        // delta from 0 followed by a 5.12 ms gap becomes delta events for 15.36 ms from 0.
        double dt = GUIService.AlignToTimeBase(endTime - curTime, samplePeriod);
        if (events.Count > 0)
        {
          PwmIoEvent ev = events[events.Count - 1];
          if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
          {
            startTime = ev.StartTime;
            dt += ev.DeltaTime;
            events.RemoveAt(events.Count - 1);
          }
        }
        List<PwmIoEvent> workEvents = ConvertSlopeModeMultiChannelDeltaTimeEvents(startTime, dt, samplePeriod);
        events.AddRange(workEvents);
      }
      return events;
    }
    #endregion

    #region 實驗用
    /// <summary>
    /// Replaces each spline run with General nodes sampled every period from the run start, with
    /// levels clamped to 0..100. A run goes from the General node (or list start) before a
    /// CubicSpline node to the General node (or list end) after it. Run ends at 0 and 10.24 with T
    /// 5.12 give samples at 0, 5.12 and 10.24. Sampling stops at the last grid step not past the
    /// run end.
    /// </summary>
    private void ReplaceCurveNodes(List<INode> nodes, double samplePeriod)
    {
      List<IndexPair> pairs = new List<IndexPair>();
      for (int i = 0; i < nodes.Count; i++)
      {
        INode node = nodes[i];
        if (node.Type == NodeType.CubicSpline)
        {
          int startIndex = i;
          int endIndex = i;
          for (int j = i - 1; j >= 0; j--)
          {
            INode node2 = nodes[j];
            if (node2.Type == NodeType.General
              || j == 0)
            {
              startIndex = j;
              break;
            }
          }
          for (int j = i + 1; j < nodes.Count; j++)
          {
            INode node2 = nodes[j];
            if (node2.Type == NodeType.General
              || j == nodes.Count - 1)
            {
              endIndex = j;
              break;
            }
          }
          IndexPair p = new IndexPair { Start = startIndex, End = endIndex };
          pairs.Add(p);
          // Continues after the run, so overlapping runs are not collected twice.
          i = endIndex;
        }
      }
      // Applied from the back, so earlier indices stay valid while lists change length.
      pairs.Reverse();
      foreach (IndexPair p in pairs)
      {
        List<IDot> dots = new List<IDot>();
        for (int i = p.Start; i <= p.End; i++)
        {
          Dot d = new Dot { Abscissa = nodes[i].Time, Ordinate = nodes[i].Level };
          dots.Add(d);
        }
        PathCurve curve = new PathCurve(dots);
        double startTime = nodes[p.Start].Time;
        double endTime = nodes[p.End].Time;
        List<INode> work_nodes = new List<INode>();
        for (int i = 0; i <= (int)((endTime - startTime) / samplePeriod); i++)
        {
          double timePick = startTime + (i * samplePeriod);
          double level = curve.GetOrdinate(timePick);
          if (level < 0)
            level = 0;
          else if (level > 100)
            level = 100;
          GeneralNode node = new GeneralNode(timePick, level);
          work_nodes.Add(node);
        }
        nodes.RemoveRange(p.Start, p.End - p.Start + 1);
        nodes.InsertRange(p.Start, work_nodes);
      }

    }
    /// <summary>
    /// Cuts every sloped segment longer than one period into General nodes on the straight line,
    /// one at each grid step from start to end inclusive. (0, 0)–(10.24, 100) with T 5.12 becomes
    /// (0, 0), (5.12, 50), (10.24, 100). Segments of one period or less stay as they are.
    /// </summary>
    private void ReplaceSlashSection(List<INode> nodes, double samplePeriod)
    {
      List<IndexPair> pairs = new List<IndexPair>();
      for (int i = 0; i < nodes.Count - 1; i++)
      {
        INode node = nodes[i];
        INode node2 = nodes[i + 1];
        if (node.Level != node2.Level)
        {
          if (node2.Time - node.Time <= samplePeriod)
            continue;
          IndexPair p = new IndexPair { Start = i, End = i + 1 };
          pairs.Add(p);
        }
      }
      // Applied from the back. Adjacent pairs share a node. When node times are already on the
      // grid, a replacement starts with a node of the same time and level as its first original
      // node (GetY returns y1 at x1), so the earlier pair's end index still points at a matching
      // node.
      pairs.Reverse();
      foreach (var p in pairs)
      {
        INode node = nodes[p.Start];
        INode end = nodes[p.End];
        double bulkCountDB = ((end.Time - node.Time) / samplePeriod);
        // The period count is snapped to a whole number with AlignToTimeBase at step 1 before it
        // drives the loop.
        int bulkCount = (int)GUIService.AlignToTimeBase(bulkCountDB, 1);
        List<INode> work_nodes = new List<INode>();
        for (int i = 0; i <= bulkCount; i++)
        {
          double xTime = node.Time + (i * samplePeriod);
          xTime = GUIService.AlignToTimeBase(xTime, samplePeriod);
          double yLevel = GetY(node.Time, node.Level, end.Time, end.Level, xTime);
          GeneralNode insNode = new GeneralNode(xTime, yLevel);
          work_nodes.Add(insNode);
        }
        nodes.RemoveRange(p.Start, p.End - p.Start + 1);
        nodes.InsertRange(p.Start, work_nodes);
      }
    }

    #endregion

    #region Common Functions
    /// <summary>
    /// Linear interpolation, or extrapolation, through (x1, y1) and (x2, y2). Exact endpoints and
    /// flat segments return their level directly without dividing. GetY(0, 0, 10, 100, 2.5) is 25.
    /// </summary>
    private double GetY(double x1, double y1, double x2, double y2, double x)
    {
      double y = 0;
      if (x == x1)
        y = y1;
      else if (x == x2)
        y = y2;
      else
      {
        if (y1 == y2)
          y = y1;
        else
          y = y1 + ((y2 - y1) * (x - x1) / (x2 - x1));
      }
      return y;
    }
    // Header = 2 Bytes
    // Revision       1 byte
    // Channel Number 1 bit
    // Convert Mode   3 bits ("000", "001")
    // Reserved       4 bits ("0000")
    private List<byte> ConvertHeaderFormat(int channelCount, ConvertMode mode)
    {
      // Examples of the second byte: a multi-channel slope header is 1001 0000 (0x90), a
      // single-channel slope header 0x10, a multi-channel sample header 0x80, and a single-channel
      // sample header 0x00.
      List<byte> bytes = new List<byte>();
      // append reserved rev
      string rev = _revision;
      byte data = Convert.ToByte(rev, 2);
      bytes.Add(data);
      // append channel, mode, reserved 1 3 4 bits.
      string channelCountStr = "0";
      if (channelCount > 1)
        channelCountStr = "1";
      string reservedStr = "000";
      if (mode == ConvertMode.Slope)
        reservedStr = "001";
      string modeStr = "0000";
      string value = channelCountStr + reservedStr + modeStr;
      byte settingsByte = Convert.ToByte(value, 2);
      bytes.Add(settingsByte);
      return bytes;
    }
    /// <summary>
    /// Two bytes: 0x02, then 000F 0001, where F is 1 when the final level is 100 or more, giving
    /// 0x11 or 0x01.
    /// </summary>
    private List<byte> ConvertSingleChannelEndCode(double endLv)
    {
      List<byte> bytes = new List<byte>();
      // 先計算最後的電位狀態.
      string opid = "10";
      byte data = Convert.ToByte(opid, 2);
      bytes.Add(data);

      string op1 = "0";
      if (endLv >= 100)
        op1 = "1";
      op1 = "000" + op1 + "0001";
      byte data1 = Convert.ToByte(op1, 2);
      bytes.Add(data1);
      return bytes;
    }

    #endregion
    #region Sample Mode Functions
    /// <summary>
    /// Clamps to 0..100 and scales to 0..256 with ConvertDutyLevel. The value is written as 16
    /// bits; after the reverse, the most significant byte comes first on a little-endian machine.
    /// 50% gives 0x00 0x80, and 100% gives 0x01 0x00.
    /// </summary>
    private List<byte> ConvertSingleChannelSetDuty(double level)
    {
      List<byte> bytes = null;

      if (level < 0)
        level = 0;
      else if (level > 100)
        level = 100;

      int lv = ConvertDutyLevel(level);
      bytes = BitConverter.GetBytes((UInt16)lv).ToList();
      bytes.Reverse();
      return bytes;
    }
    /// <summary>
    /// Bytes 0x02 and DDDD 0011, where DDDD is the period count minus one in four bits. 25.6 ms at
    /// 5.12 is 5 periods, written as 4, giving 0x43. Callers pass at most 16 periods so the count
    /// fits.
    /// </summary>
    private List<byte> ConvertSingleChannelShortDeltaTime(double deltaTime, double samplePeriod)
    {
      List<byte> bytes = new List<byte>();
      string opId = "10";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      int dt = (int)(deltaTime / samplePeriod) - 1;
      if (dt < 0)
        dt = 0;
      string strData = Convert.ToString(dt, 2);
      if (strData.Length < 4)
        strData = strData.PadLeft(4, '0');
      strData += "0011";
      byte lsb = Convert.ToByte(strData, 2);
      bytes.Add(lsb);
      return bytes;
    }
    /// <summary>
    /// Bytes 0x03 and DDDD 0011, where DDDD counts 16-period blocks minus one. 256 periods give 15,
    /// which is 0xF3.
    /// </summary>
    private List<byte> ConvertSingleChannelLongDeltaTime(double deltaTime, double samplePeriod)
    {
      List<byte> bytes = new List<byte>();
      string opId = "11";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      int dt = (int)(deltaTime / (samplePeriod * 16)) - 1;
      if (dt < 0)
        dt = 0;
      string strData = Convert.ToString(dt, 2);
      if (strData.Length < 4)
        strData = strData.PadLeft(4, '0');
      strData += "0011";
      byte lsb = Convert.ToByte(strData, 2);
      bytes.Add(lsb);
      return bytes;
    }
    /// <summary>
    /// Four bytes: 0x02, the number's low nibble in the high half, the revision byte, then the high
    /// nibble in the low half. Number 200 (1100 1000) gives 0x02, 0x80, revision, 0x0C. Numbers
    /// above 255 give an empty list.
    /// </summary>
    private List<byte> ConvertSingleChannelMarker(int number)
    {
      List<byte> bytes = new List<byte>();
      if (number > 255) return bytes;
      // OP ID
      string opId = "10";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      string numStr = Convert.ToString(number, 2);
      if (numStr.Length < 8)
        numStr = numStr.PadLeft(8, '0');
      string lowNibbleBits = numStr.Substring(4);
      lowNibbleBits += "0000";
      byte lowNibbleByte = Convert.ToByte(lowNibbleBits, 2);
      bytes.Add(lowNibbleByte);
      string rev = _revision;
      byte data = Convert.ToByte(rev, 2);
      bytes.Add(data);
      string highNibbleBits = numStr.Substring(0, 4);
      highNibbleBits = "0000" + highNibbleBits;
      byte highNibbleByte = Convert.ToByte(highNibbleBits, 2);
      bytes.Add(highNibbleByte);
      return bytes;
    }
    /// <summary>
    /// Bytes 0x02 and NNNN 0100 for numbers 0..15; mark 5 gives 0x54. Larger numbers give an empty
    /// list.
    /// </summary>
    private List<byte> ConvertSingleChannelShortMarker(int number)
    {
      List<byte> bytes = new List<byte>();
      if (number > 15) return bytes;
      // OP ID
      string opId = "10";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      string numStr = Convert.ToString(number, 2);
      if (numStr.Length < 4)
        numStr = numStr.PadLeft(4, '0');
      numStr += "0100";
      byte data = Convert.ToByte(numStr, 2);
      bytes.Add(data);
      return bytes;
    }
    /// <summary>
    /// Four bytes: 0x02, the channel index in the high nibble, the revision byte, then the full
    /// mark number. Channel 3 with mark 20 gives 0x02, 0x30, revision, 0x14.
    /// </summary>
    private List<byte> ConvertMultiChannelMarker(int channel, int number)
    {
      List<byte> bytes = new List<byte>();
      if (number > 255) return bytes;
      // OP ID
      string opId = "10";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      string chStr = Convert.ToString(channel, 2);
      if (chStr.Length < 4)
        chStr = chStr.PadLeft(4, '0');
      chStr += "0000";
      byte chData = Convert.ToByte(chStr, 2);
      bytes.Add(chData);
      string rev = _revision;
      byte data = Convert.ToByte(rev, 2);
      bytes.Add(data);
      byte numberByte = Convert.ToByte(number);
      bytes.Add(numberByte);
      return bytes;
    }
    /// <summary>
    /// Scales 0..100 to 0..256, rounds halves up, clamps, and writes 16 bits with the most
    /// significant byte first. 33.3% gives 85.248, rounded to 85, which is 0x00 0x55.
    /// </summary>
    private List<byte> ConvertMultiChannelChDuty(double duty)
    {
      List<byte> bytes = new List<byte>();
      double workDuty = (duty / 100) * 256;
      if (workDuty % 1 != 0)
        workDuty = (int)(workDuty + 0.5);
      if (workDuty < 0)
        workDuty = 0;
      else if (workDuty > 256)
        workDuty = 256;
      bytes = BitConverter.GetBytes((UInt16)workDuty).ToList();
      bytes.Reverse();
      return bytes;
    }
    /// <summary>
    /// Same layout as the single-channel long delta: 0x03, then 16-period blocks minus one in the
    /// high nibble over 0011.
    /// </summary>
    private List<byte> ConvertMultiChannelLongDeltaTime(double deltaTime, double samplePeriod)
    {
      List<byte> bytes = new List<byte>();
      // OP ID
      string opId = "11";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      double workSamplePeriod = 16 * samplePeriod;
      int workDt = (int)(deltaTime / workSamplePeriod) - 1;
      if (workDt < 0)
        workDt = 0;
      string dtStr = Convert.ToString(workDt, 2);
      if (dtStr.Length < 4)
        dtStr = dtStr.PadLeft(4, '0');
      dtStr += "0011";
      byte dataLSB = Convert.ToByte(dtStr, 2);
      bytes.Add(dataLSB);
      return bytes;
    }
    /// <summary>
    /// Same layout as the single-channel short delta: 0x02, then periods minus one in the high
    /// nibble over 0011.
    /// </summary>
    private List<byte> ConvertMultiChannelShortDeltaTime(double deltaTime, double samplePeriod)
    {
      List<byte> bytes = new List<byte>();
      // OP ID
      string opId = "10";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      int dt = (int)(deltaTime / samplePeriod) - 1;
      if (dt < 0)
        dt = 0;
      string str = Convert.ToString(dt, 2);
      if (str.Length < 4)
        str = str.PadLeft(4, '0');
      str += "0011";
      // 超出範圍例外.
      try
      {
        byte ss = Convert.ToByte(str, 2);
        bytes.Add(ss);
      }
      catch (Exception e)
      {
        string message = e.Message;
      }
      return bytes;
    }
    /// <summary>
    /// Formats bytes as comma-separated 16-bit words with the first byte high, so 0x02, 0x43 prints
    /// as 0x0243. The list must hold an even number of bytes.
    /// </summary>
    private string ConvertDwString(List<byte> bytes)
    {
      string str = "";
      for (int i = 0; i < bytes.Count; i += 2)
      {
        string b = "0x" + bytes[i].ToString("X2") + bytes[i + 1].ToString("X2");
        str += b;
        if (i + 2 < bytes.Count)
          str += ", ";
      }
      return str;
    }
    /// <summary>
    /// Writes a listing for an event list. A header block shows version, mode, sample period,
    /// channel names, largest marker number and delta time, and total size. Each event then gets a
    /// description and a DW line with its words. Any existing file is deleted first. Event types
    /// with no case here, such as SignalNumber, are skipped, so their bytes count toward the total
    /// but get no DW line.
    /// </summary>
    private void OutputPwmIoEventsLstFile(List<PwmIoEvent> events, ConvertMode mode, double samplePeriod, List<IChannel> channels, string filePath)
    {
      if (File.Exists(filePath)) File.Delete(filePath);

      const int LENGTH = 112;
      // splitter
      string splitter = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter += "=";
      }
      string splitter2 = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter2 += "-";
      }
      // File.OpenWrite on the freshly deleted path creates a new file for the writer.
      using (StreamWriter sw = new StreamWriter(File.OpenWrite(filePath)))
      {
        sw.WriteLine(splitter);
        sw.WriteLine($";  {_fullVersion}");
        sw.WriteLine(splitter2);
        sw.WriteLine($";  Convert Mode = {mode}");
        sw.WriteLine($";  Sample Period = {samplePeriod.ToString("F2")} ms");
        string show = string.Empty;
        for (int i = 0; i < channels.Count; i++)
        {
          IChannel ch = channels[i];
          string temp = $"Ch{i} = {ch.Label}";
          show += temp;
          if (i + 1 < channels.Count)
            show += ", ";
        }
        sw.WriteLine($";  {show}");

        // Show Mark max.
        int markNumberMax = -1;
        double deltaTimeMax = -1;
        foreach (PwmIoEvent ev in events)
        {
          if ((ev.Type == PwmIoEventType.Marker || ev.Type == PwmIoEventType.ShortMarker) && ev.Mark != null)
          {
            if (ev.Mark.Number > markNumberMax)
              markNumberMax = ev.Mark.Number;
          }
          else if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
          {
            if (ev.DeltaTime > deltaTimeMax)
              deltaTimeMax = ev.DeltaTime;
          }
        }
        // -1 means no marker or no delta event was found, and the matching line is left out.
        if (markNumberMax != -1)
          sw.WriteLine($";  Marker Number Max = {markNumberMax}");
        if (deltaTimeMax != -1)
          sw.WriteLine($";  Delta Time Max = {deltaTimeMax} ms");

        // Total words, bytes.
        int totalByteCount = 0;
        foreach (PwmIoEvent ev in events)
        {
          totalByteCount += ev.Bytes.Count;
        }
        // Each command word is two bytes.
        int totalWordCount = totalByteCount / 2;
        sw.WriteLine($";  Total = {totalWordCount} words = {totalByteCount} bytes");

        sw.WriteLine($"{splitter}");

        foreach (PwmIoEvent ev in events)
        {
          switch (ev.Type)
          {
            case PwmIoEventType.Header:
              {
                string type = "Single";
                if (channels.Count > 1)
                  type = "Multi";
                type += " Channel";
                sw.WriteLine($";  Header : Type = {type}, Convert Mode = {mode}");
                sw.WriteLine($"{splitter2}");
              }
              break;
            case PwmIoEventType.Marker:
              if (channels.Count > 1)
                sw.WriteLine($";  Marker : Time = {ev.StartTime} ms, Ch = {ev.Channel}, Num = {ev.Mark.Number}");
              else
                sw.WriteLine($";  Marker : Time = {ev.StartTime} ms, Num = {ev.Mark.Number}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.ShortMarker:
              sw.WriteLine($";  Short Marker : Time = {ev.StartTime} ms, Num = {ev.Mark.Number}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.SetDuty:
              // Rounds to two decimals: 33.333 becomes 3333.3, then 3333.8, truncated to 3333,
              // shown as 33.33.
              double level = ev.StartLevel * 100;
              if (level % 1 != 0)
                level = level + 0.5;
              level = (int)level / 100d;
              if (channels.Count > 1)
                sw.WriteLine($";  Set Duty : Time = {ev.StartTime} ms, Ch = {ev.Channel}, Level = {level} %");
              else
                sw.WriteLine($";  Set Duty : Time = {ev.StartTime} ms, Level = {level} %");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.OutputHigh:
              if (channels.Count > 1)
                sw.WriteLine($";  Output High : Time = {ev.StartTime} ms, Ch = {ev.Channel}");
              else
                sw.WriteLine($";  Output High : Time = {ev.StartTime} ms");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.OutputLow:
              if (channels.Count > 1)
                sw.WriteLine($";  Output Low : Time = {ev.StartTime} ms, Ch = {ev.Channel}");
              else
                sw.WriteLine($";  Output Low : Time = {ev.StartTime} ms");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.Slope:
              // The slope is shown in eight-bit levels per sample: 0 to 100% over 10.24 ms at 5.12
              // is (255 - 0) / 2 = 127.5, printed as 127.5000. If the first three decimals are
              // zero, the value prints with just enough decimals to show its first non-zero digit,
              // so 0.0004 uses F4.
              int lv1 = ConvertTargetLevel2(ev.StartLevel);
              int lv2 = ConvertTargetLevel2(ev.EndLevel);
              double slope = (lv2 - lv1) / ((ev.EndTime - ev.StartTime) / samplePeriod);
              string show1 = string.Empty;
              // 如果斜率小於 0.001x 為多.
              double work = (int)(slope * 1000) / 1000d;
              if (work == 0)
              {
                show1 = slope.ToString();
                int index2 = show1.IndexOf(".");
                if (index2 != -1)
                {
                  for (int j = index2 + 1; j < show1.Length; j++)
                  {
                    if (show1[j] != '0')
                    {
                      show1 = slope.ToString($"F{j - index2}");
                      break;
                    }
                  }
                }
              }
              else
                show1 = slope.ToString("F4");
              // Fractional targets are rounded half up to two decimals for display.
              string show2 = $"{ev.EndLevel}";
              // 如果有小數則四捨五入到小數點下兩位顯示.
              if (ev.EndLevel % 1 != 0)
              {
                int level2index = show2.IndexOf(".");
                if (level2index != -1)
                {
                  double data = Math.Pow(10, 2);
                  data = (int)(ev.EndLevel * data + 0.5) / data;
                  show2 = data.ToString();
                }
              }
              if (channels.Count > 1)
                sw.WriteLine($";  CH Slope : Time = {ev.StartTime} ms, Ch = {ev.Channel}, Slope = {show1}, Target = {show2} %");
              else
                sw.WriteLine($";  CH Slope : Time = {ev.StartTime} ms, Slope = {show1}, Target = {show2} %");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.ShortDeltaTime:
              sw.WriteLine($";  Short Delta Time : Time = {ev.StartTime} ms, DeltaTime = {ev.DeltaTime} ms");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.LongDeltaTime:
              sw.WriteLine($";  Long Delta Time : Time = {ev.StartTime} ms, DeltaTime = {ev.DeltaTime} ms");
              sw.WriteLine($"{splitter2}");
              break;
            // Channels are numbered in EndLevels order, which follows channel order.
            case PwmIoEventType.EndCode:
              string info = string.Empty;
              int index = 0;
              foreach (KeyValuePair<string, double> kv in ev.EndLevels)
              {
                info += "Ch" + index + " = " + kv.Value + " %";
                if (index + 1 < ev.EndLevels.Count)
                  info += ", ";
                index++;
              }
              sw.WriteLine($";  End Code : Time = {ev.StartTime} ms, {info}");
              sw.WriteLine($"{splitter2}");
              break;
            default:
              continue;
          }
          string str = ConvertDwString(ev.Bytes);
          sw.WriteLine($"DW {str}");
          sw.WriteLine($"{splitter}");
        }
        sw.Flush();
        sw.Close();
      }
    }
    /// <summary>
    /// Writes a listing for a sample-mode section list. Channel numbers come from the last
    /// section's StartLevels. Duty levels are truncated, not rounded, to two decimals. Delta
    /// lengths are End minus Start, aligned to the grid.
    /// </summary>
    private void OutputPwmIoSectionsLstFile(List<PwmIoSection> sections, ConvertMode mode, double samplePeriod, List<IChannel> channels, string filePath)
    {
      if (File.Exists(filePath)) File.Delete(filePath);

      const int LENGTH = 112;
      // splitter
      string splitter = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter += "=";
      }
      string splitter2 = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter2 += "-";
      }

      using (StreamWriter sw = new StreamWriter(File.OpenWrite(filePath)))
      {
        sw.WriteLine(splitter);
        sw.WriteLine($";  {_fullVersion}");
        sw.WriteLine(splitter2);
        sw.WriteLine($";  Convert Mode = {mode}");
        sw.WriteLine($";  Sample Period = {samplePeriod.ToString("F2")} ms");
        // The last section is the end code. Its StartLevels list every channel with at least two
        // nodes, in channel order.
        PwmIoSection sec = sections[sections.Count - 1];
        string show = string.Empty;
        int totalIndex = 0;
        Dictionary<string, int> labelIndex = new Dictionary<string, int>();
        foreach (KeyValuePair<string, double> kv in sec.StartLevels)
        {
          labelIndex.Add(kv.Key, totalIndex);
          string temp = $"Ch{totalIndex} = {kv.Key}";
          show += temp;
          totalIndex++;
          // Comparing with the last key leaves out the trailing comma; this relies on labels being
          // unique.
          if (sec.StartLevels.Keys.Last() != kv.Key)
            show += ", ";
        }
        sw.WriteLine($";  {show}");

        // Show Mark max.
        int markNumberMax = -1;
        double deltaTimeMax = -1;
        foreach (PwmIoSection section in sections)
        {
          if (section.Type == PwmIoSectionType.Mark && section.Mark != null)
          {
            if (section.Mark.Number > markNumberMax)
              markNumberMax = section.Mark.Number;
          }
          else if (section.Type == PwmIoSectionType.DeltaTime)
          {
            double dt = section.EndTime - section.StartTime;
            if (dt > deltaTimeMax)
              deltaTimeMax = dt;
          }
        }
        if (markNumberMax != -1)
          sw.WriteLine($";  Marker Number Max = {markNumberMax}");
        if (deltaTimeMax != -1)
          sw.WriteLine($";  Delta Time Max = {deltaTimeMax} ms");

        // Total words, bytes.
        int totalByteCount = 0;
        foreach (PwmIoSection section in sections)
        {
          totalByteCount += section.Bytes.Count;
        }
        int totalWordCount = totalByteCount / 2;
        sw.WriteLine($";  Total = {totalWordCount} words = {totalByteCount} bytes");

        sw.WriteLine($"{splitter}");

        foreach (PwmIoSection section in sections)
        {
          switch (section.Type)
          {
            case PwmIoSectionType.Header:
              {
                string type = "Single";
                if (channels.Count > 1)
                  type = "Multi";
                type += " Channel";
                sw.WriteLine($";  Header : Type = {type}, Convert Mode = {mode}");
                sw.WriteLine($"{splitter2}");
              }
              break;
            case PwmIoSectionType.SignalNumber:
              {
                sw.WriteLine($";  Signal Number : Num = {channels.Count}");
                sw.WriteLine($"{splitter2}");
              }
              break;
            case PwmIoSectionType.Mark:
              sw.WriteLine($";  Marker : Time = {section.StartTime} ms, Num = {section.Mark.Number}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoSectionType.Duty:
              string dutyLine = $";  CH Duty : Time = {section.StartTime.ToString()} ms, ";
              foreach (KeyValuePair<string, double> kv in section.StartLevels)
              {
                double truncatedLevel = kv.Value;
                // Truncates, so 33.339 prints as 33.33.
                truncatedLevel = (int)(truncatedLevel * 100) / 100d;
                dutyLine += $"Ch{labelIndex[kv.Key]} = {truncatedLevel.ToString("F2")} %";
                if (section.StartLevels.Keys.Last() != kv.Key)
                  dutyLine += ", ";
              }
              sw.WriteLine($"{dutyLine}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoSectionType.DeltaTime:
              // The shown length is re-aligned to the grid, absorbing floating-point error in the
              // subtraction.
              double dt = GUIService.AlignToTimeBase(section.EndTime - section.StartTime, samplePeriod);
              sw.WriteLine($";  Delta Time : Time = {section.StartTime} ms, DeltaTime = {dt} ms");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoSectionType.EndCode:
              string info = string.Empty;
              int index = 0;
              foreach (KeyValuePair<string, double> kv in section.StartLevels)
              {
                info += "Ch" + index + " = " + kv.Value + " %";
                if (index + 1 < section.StartLevels.Count)
                  info += ", ";
                index++;
              }
              sw.WriteLine($";  End Code : Time = {section.StartTime} ms, {info}");
              sw.WriteLine($"{splitter2}");
              break;
            default:
              continue;
          }
          string str = ConvertDwString(section.Bytes);
          sw.WriteLine($"DW {str}");
          sw.WriteLine($"{splitter}");
        }
        sw.Flush();
        sw.Close();
      }
    }
    #endregion

    #region Slope Mode Functions
    /// <summary>
    /// Slope-mode four-byte marker: 0x01, the number's low nibble in the high half, the revision
    /// byte, then the high nibble in the low half. Numbers above 255 give no bytes.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelMarker(int number)
    {
      List<byte> bytes = new List<byte>();
      if (number > 255) return bytes;
      // OP ID
      string opId = "01";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      string numStr = Convert.ToString(number, 2);
      if (numStr.Length < 8)
        numStr = numStr.PadLeft(8, '0');
      string lowNibbleBits = numStr.Substring(4);
      lowNibbleBits += "0000";
      byte lowNibbleByte = Convert.ToByte(lowNibbleBits, 2);
      bytes.Add(lowNibbleByte);
      string rev = _revision;
      byte data = Convert.ToByte(rev, 2);
      bytes.Add(data);
      string highNibbleBits = numStr.Substring(0, 4);
      highNibbleBits = "0000" + highNibbleBits;
      byte highNibbleByte = Convert.ToByte(highNibbleBits, 2);
      bytes.Add(highNibbleByte);
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 and NNNN 0110 for numbers 0..15; mark 5 gives 0x56.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelShortMarker(int number)
    {
      List<byte> bytes = new List<byte>();
      if (number > 15) return bytes;
      // OP ID
      string opId = "01";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      string numStr = Convert.ToString(number, 2);
      if (numStr.Length < 4)
        numStr = numStr.PadLeft(4, '0');
      numStr += "0110";
      byte data = Convert.ToByte(numStr, 2);
      bytes.Add(data);
      return bytes;
    }
    /// <summary>
    /// Four bytes: 0x01, the level's low nibble over 0100, the revision byte, then the high nibble.
    /// The level is round(level × 2.56) clamped to 0..255, so 50% gives 128 (1000 0000) and the
    /// bytes 0x01, 0x04, revision, 0x08.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelSetDuty(double level)
    {
      List<byte> bytes = new List<byte>();
      // OP ID
      string opId = "01";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      // Value MSB or LSB
      double lvalue = (level / 100) * 256;
      if (lvalue % 1 != 0)
        lvalue = (int)(lvalue + 0.5);
      if (lvalue < 0)
        lvalue = 0;
      else if (lvalue > 255)
        lvalue = 255;
      string lvStr = Convert.ToString((int)lvalue, 2);
      if (lvStr.Length < 8)
        lvStr = lvStr.PadLeft(8, '0');
      string lowNibbleBits = lvStr.Substring(4);
      lowNibbleBits += "0100";
      byte lowNibbleByte = Convert.ToByte(lowNibbleBits, 2);
      bytes.Add(lowNibbleByte);
      string rev = _revision;
      byte data = Convert.ToByte(rev, 2);
      bytes.Add(data);
      string highNibbleBits = lvStr.Substring(0, 4);
      highNibbleBits = "0000" + highNibbleBits;
      byte highNibbleByte = Convert.ToByte(highNibbleBits, 2);
      bytes.Add(highNibbleByte);
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 0x02.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelOutputLow()
    {
      List<byte> bytes = new List<byte>();
      // OP ID
      string opId = "01";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      // Level 0
      string levelBits = "00000010";
      byte levelByte = Convert.ToByte(levelBits, 2);
      bytes.Add(levelByte);
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 0x03.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelOutputHigh()
    {
      List<byte> bytes = new List<byte>();
      // OP ID
      string opId = "01";
      byte opData = Convert.ToByte(opId, 2);
      bytes.Add(opData);
      // Level high
      string levelBits = "00000011";
      byte levelByte = Convert.ToByte(levelBits, 2);
      bytes.Add(levelByte);
      return bytes;
    }
    /// <summary>
    /// Six bytes: revision, eight-bit target, revision, slope high byte, revision, slope low byte.
    /// Both levels are scaled to 0..255 with rounding. The slope is the level change per sample
    /// times 256, rounded half away from zero; negative slopes are written as 16-bit two's
    /// complement. 0 to 50% over 10.24 ms at 5.12 gives 128 / 2 = 64 per sample, times 256 =
    /// 0x4000, so the bytes are revision, 0x80, revision, 0x40, revision, 0x00.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelSlope(double startLevel, double endLevel, double duration, double samplePeriod)
    {
      List<byte> bytes = null;
      if (startLevel < 0)
        startLevel = 0;
      else if (startLevel > 100)
        startLevel = 100;
      if (endLevel < 0)
        endLevel = 0;
      else if (endLevel > 100)
        endLevel = 100;

      // 計算終端位置值.
      double lv = (endLevel / 100) * 256;
      if (lv % 1 != 0)
        lv = (int)(lv + 0.5);
      if (lv < 0)
        lv = 0;
      else if (lv > 255)
        lv = 255;
      string lvStr = Convert.ToString((int)lv, 2).PadLeft(8, '0');
      // 計算斜率值.
      double lv1 = startLevel / 100 * 256;
      if (lv1 % 1 != 0)
        lv1 = (int)(lv1 + 0.5);
      if (lv1 < 0)
        lv1 = 0;
      else if (lv1 > 255)
        lv1 = 255;
      double slope1 = (lv - lv1) / (duration / samplePeriod);     // Velocity = Delta Lever / Delta Time.
      double slope = slope1 * 256;                                // 計算斜率, 放大 256.
      if (slope % 1 != 0)
      {
        if (slope > 0)
          slope = (int)(slope + 0.5);
        else
          slope = (int)(slope - 0.5);
      }

      string slopeStr = "";
      if (slope >= 0)
      {
        slopeStr = Convert.ToString((int)slope, 2);
        string slopeHex = Convert.ToString((int)slope, 16);
      }
      else
      {
        // Two's complement in 16 bits: a slope of -1 gives 1 XOR 0xFFFF = 0xFFFE, plus 1 = 0xFFFF.
        int slopeInt = (int)Math.Abs(slope);
        int twosComplement = slopeInt ^ 0xFFFF;
        twosComplement += 1;
        slopeStr = Convert.ToString(twosComplement, 2);
        string slopeHex = Convert.ToString(twosComplement, 16);
      }
      if (slopeStr.Length < 16)
        slopeStr = slopeStr.PadLeft(16, '0');
      string MSBStr = slopeStr.Substring(0, slopeStr.Length / 2);
      string LSBStr = slopeStr.Substring(slopeStr.Length / 2);
      string rev = _revision;
      // The revision byte is repeated before each data byte, so the command occupies three words.
      byte optId = Convert.ToByte(rev, 2);        //<==== rev B6..7
      byte tl = Convert.ToByte(lvStr, 2);
      string rev2 = _revision;
      byte revOptId2 = Convert.ToByte(rev2, 2);  //<==== rev B6..7
      byte msb = Convert.ToByte(MSBStr, 2);
      string rev3 = _revision;
      byte revOptId3 = Convert.ToByte(rev3, 2);   //<==== rev B6..7
      byte lsb = Convert.ToByte(LSBStr, 2);
      bytes = new List<byte> { optId, tl, revOptId2, msb, revOptId3, lsb };
      return bytes;
    }
    /// <summary>
    /// Bytes 0x02 and a 0 bit followed by seven bits of periods minus one, capped at 128 periods.
    /// 25.6 ms at 5.12 is 5 periods, written as 0x04.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelShortDeltaTime(double duration, double timeBase)
    {
      List<byte> bytes = null;
      if (duration % timeBase != 0)
        duration = GUIService.AlignToTimeBase(duration, timeBase);
      string optIdStr = "10";
      byte optId = Convert.ToByte(optIdStr, 2);
      double workBR = duration / timeBase;
      if (workBR % 1 != 0)
        workBR = (int)(workBR + 0.5);
      // The cap keeps the count within seven bits after subtracting one.
      if (workBR > 128) workBR = 128;
      int workBRInt = (int)workBR - 1;
      string workBRStr = Convert.ToString(workBRInt, 2);
      if (workBRStr.Length < 7)
        workBRStr = workBRStr.PadLeft(7, '0');
      workBRStr = "0" + workBRStr;
      byte workBRData = Convert.ToByte(workBRStr, 2);
      bytes = new List<byte> { optId, workBRData };
      return bytes;
    }
    /// <summary>
    /// Four bytes for up to 4096 periods: 0x02, 1000 over the low four bits of (periods - 1) as 12
    /// bits, the revision byte, then the high eight bits. 1000 periods give 999 = 0011 1110 0111,
    /// so the bytes are 0x02, 0x87, revision, 0x3E.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelLongDeltaTime(double duration, double timeBase)
    {
      List<byte> bytes = null;
      string optIdStr = "10";
      byte optId = Convert.ToByte(optIdStr, 2);
      // 轉換最大值 4096.
      double workBR = duration / timeBase;
      if (workBR % 1 != 0)
        workBR = (int)(workBR + 0.5);
      if (workBR > 4096) workBR = 4096;
      int workBRInt = (int)workBR - 1;
      string workBRStr = Convert.ToString(workBRInt, 2);
      if (workBRStr.Length < 12)
        workBRStr = workBRStr.PadLeft(12, '0');
      string msbBits = workBRStr.Substring(8);
      msbBits = "1000" + msbBits;
      byte optMSB = Convert.ToByte(msbBits, 2);
      string rev = _revision;
      byte optId2MSN = Convert.ToByte(rev, 2);
      string lsbBits = workBRStr.Substring(0, 8);
      byte optId2LSB = Convert.ToByte(lsbBits, 2);
      bytes = new List<byte> { optId, optMSB, optId2MSN, optId2LSB };
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 and 000F 0001, with F set when the final level is 100 or more.
    /// </summary>
    private List<byte> ConvertSlopeModeSingleChannelEndCode(double level)
    {
      List<byte> bytes = new List<byte>();
      // 先計算最後的電位狀態.
      string opid = "01";
      byte data = Convert.ToByte(opid, 2);
      bytes.Add(data);

      string op1 = "0";
      if (level >= 100)
        op1 = "1";
      op1 = "000" + op1 + "0001";
      byte data1 = Convert.ToByte(op1, 2);
      bytes.Add(data1);
      return bytes;
    }
    /// <summary>
    /// A channel outside 0..15 gives no bytes. Strictly between 0 and 100 the bytes are 0x01, the
    /// channel over 0100, the revision byte, and level × 2.56 rounded and capped at 255; channel 2
    /// at 25% gives 0x01, 0x24, revision, 0x40. At or below 0 it delegates to OutputLow, and at or
    /// above 100 to OutputHigh.
    /// </summary>
    private List<byte> ConvertSlopeModeMultiChannelSetDuty(int channel, double level)
    {
      List<byte> bytes = new List<byte>();
      // OP ID
      if (channel < 0 || channel > 15) return bytes;
      if (0 < level && level < 100)
      {
        string opId = "01";
        byte opData = Convert.ToByte(opId, 2);
        string chStr = Convert.ToString(channel, 2);
        if (chStr.Length < 4)
          chStr = chStr.PadLeft(4, '0');
        chStr += "0100";
        byte chData = Convert.ToByte(chStr, 2);
        string rev = _revision;
        byte data = Convert.ToByte(rev, 2);
        double dutyLv = level / 100 * 256;
        if (dutyLv % 1 != 0)
          dutyLv = (int)(dutyLv + 0.5);
        if (dutyLv > 255)
          dutyLv = 255;
        byte dutyByte = Convert.ToByte(dutyLv);
        bytes = new List<byte> { opData, chData, data, dutyByte };
      }
      else if (level <= 0)
        bytes = ConvertOutputLow(channel);
      else if (level >= 100)
        bytes = ConvertOutputHigh(channel);
      return bytes;
    }
    /// <summary>
    /// Same splitting as ConvertToSlopeModeSingleChannelDeltaTimeEvents: 4096-period blocks, then a
    /// remainder that is long above 128 periods. Each event's DeltaTime is aligned to the grid, and
    /// the single-channel delta encoders produce the bytes.
    /// </summary>
    private List<PwmIoEvent> ConvertSlopeModeMultiChannelDeltaTimeEvents(double startTime, double deltaTime, double samplePeriod)
    {
      List<PwmIoEvent> events = new List<PwmIoEvent>();
      double unit = Math.Pow(2, 12);
      double unit2 = Math.Pow(2, 7);
      // FULL_DT is 4096 periods and MAX_DT is 128 periods, in ms.
      double FULL_DT = unit * samplePeriod;
      double MAX_DT = unit2 * samplePeriod;
      int count = (int)(deltaTime / FULL_DT);
      double workSART = startTime;
      for (int i = 0; i < count; i++)
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.LongDeltaTime,
          StartTime = GUIService.AlignToTimeBase(workSART + (i * FULL_DT), samplePeriod),
          EndTime = GUIService.AlignToTimeBase(workSART + ((i + 1) * FULL_DT), samplePeriod),
          DeltaTime = GUIService.AlignToTimeBase(FULL_DT, samplePeriod)
        };
        ev.Bytes = ConvertSlopeModeSingleChannelLongDeltaTime(FULL_DT, samplePeriod);
        events.Add(ev);
      }
      deltaTime -= count * FULL_DT;
      workSART += count * FULL_DT;
      deltaTime = GUIService.AlignToTimeBase(deltaTime, samplePeriod);
      workSART = GUIService.AlignToTimeBase(workSART, samplePeriod);
      if (deltaTime > MAX_DT)
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.LongDeltaTime,
          StartTime = GUIService.AlignToTimeBase(workSART, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(workSART + deltaTime, samplePeriod),
          DeltaTime = GUIService.AlignToTimeBase(deltaTime, samplePeriod)
        };
        ev.Bytes = ConvertSlopeModeSingleChannelLongDeltaTime(deltaTime, samplePeriod);
        events.Add(ev);
      }
      else
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.ShortDeltaTime,
          StartTime = GUIService.AlignToTimeBase(workSART, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(workSART + deltaTime, samplePeriod),
          DeltaTime = GUIService.AlignToTimeBase(deltaTime, samplePeriod)
        };
        ev.Bytes = ConvertSlopeModeSingleChannelShortDeltaTime(deltaTime, samplePeriod);
        events.Add(ev);
      }
      return events;
    }


    #endregion

    #region Sample Common
    /// <summary>
    /// Resamples a node list to one General node per grid step from time 0 to its last node.
    /// Aligned copies of the nodes are made, and their spline runs become PathCurves. At each step
    /// the level comes from an original node at that time, plus a second node when a stacked pair
    /// makes a step there. Otherwise it comes from a curve covering the time (clamped to 0..100),
    /// or else from the straight line between the original nodes around it. Lists with fewer than
    /// two nodes are returned unchanged.
    /// </summary>
    private List<INode> GenerateNodesByTimeBase(List<INode> nodes, double timeBase)
    {
      List<INode> work_nodes = null;
      if (nodes == null || nodes.Count <= 1)
        return nodes;
      // 製作一次工作變數, 且所有的節點時間都與timebase對齊.
      work_nodes = new List<INode>();
      foreach (INode node in nodes)
      {
        GeneralNode workNode = new GeneralNode(node.Time, node.Level, node.Type);
        // Only the copies are moved onto the grid; the input nodes keep their times.
        if (workNode.Time % timeBase != 0)
          // 所有的節點無條件進位至整數倍時間.
          workNode.Time = GUIService.AlignToTimeBase(workNode.Time, timeBase);
        work_nodes.Add(workNode);
      }
      // 對工作變數建立曲線變數, 且所有時間對齊整數閉區間.
      List<ICurve> curves = new List<ICurve>();
      for (int i = 0; i < work_nodes.Count; i++)
      {
        // Each spline run, widened to the nearest General node or list end on both sides, becomes
        // one curve. i then jumps to the run end.
        if (work_nodes[i].Type == NodeType.CubicSpline)
        {
          // 找出該區間最後一個的點, 停止為止.
          int startIndex = -1;
          int endIndex = -1;
          for (int j = i - 1; j >= 0; j--)
          {
            if (work_nodes[j].Type == NodeType.General || j == 0)
            {
              startIndex = j;
              break;
            }
          }
          for (int j = i + 1; j < work_nodes.Count; j++)
          {
            if (work_nodes[j].Type == NodeType.General || j == work_nodes.Count - 1)
            {
              endIndex = j;
              break;
            }
          }
          List<IDot> dots = new List<IDot>();
          for (int j = startIndex; j <= endIndex; j++)
          {
            Dot dot = new Dot(work_nodes[j].Time, work_nodes[j].Level);
            dots.Add(dot);
          }
          PathCurve ply = new PathCurve(dots);
          curves.Add(ply);
          i = endIndex;
        }
      }
      // 轉換相當的TimeBase座標位置, 準備用來: 取曲線上的點 or General節點.
      double dt = work_nodes[work_nodes.Count - 1].Time / timeBase;
      // 清除舊的節點資料 non order.
      work_nodes.Clear();
      // 產生每一相當的節點資料.
      for (int i = 0; i <= dt; i++)
      {
        // The loop bound is the last aligned time divided by the period, and it is inclusive: a
        // last time of 10.24 at 5.12 gives steps 0, 1 and 2, so three nodes.
        double sampleTime = i * timeBase;
        bool bIsGeneral = false;  // 確認該TimeBase時間是否為一般直式.
        double sampleLevel = -1;
        INode node2 = null;
        // The original nodes are scanned here, not the aligned copies, so exact matches depend on
        // the input already being on the grid.
        foreach (INode node in nodes)
        {
          // 超出則跳出.
          if (node.Time > sampleTime)
          {
            break;
          }
          // 一般式節點.
          if (node.Time == sampleTime)
          {
            // A node exactly at this step wins over curves and interpolation. A second node at the
            // same time marks a step, and its level is emitted right after.
            bIsGeneral = true;
            sampleLevel = node.Level;
            int index = nodes.IndexOf(node);
            if (index + 1 < nodes.Count)
            {
              INode node3 = nodes[index + 1];
              if (node3.Time == sampleTime)
                node2 = new GeneralNode(sampleTime, node3.Level, node3.Type);
            }
            break;
          }
        }
        if (!bIsGeneral)   // 若為斜線式, 需確認曲線的位置, 且該時間不為一般節點.
        {
          bool bExist = false;
          foreach (ICurve curve in curves)
          {
            IDot dotStart = curve.PathDots[0];
            IDot dotEnd = curve.PathDots[curve.PathDots.Count - 1];
            // 該TimeBase時間落在曲線的區間裡面, 則需進行內插法求得數值.
            if ((dotStart.Abscissa <= sampleTime && sampleTime <= dotEnd.Abscissa))
            {
              bExist = true;
              sampleLevel = curve.GetOrdinate(sampleTime);
              if (sampleLevel < 0)
                sampleLevel = 0;
              else if (sampleLevel > 100)
                sampleLevel = 100;
              break;
            }
          }
          // 代表該TimeBase點, 不存在General, Curve 進而只能使用直線內插法.
          if (!bExist)
          {
            // node1 is the node just before the first node after sampleTime, and node2_ the node
            // just after the last node before it. The level is read off the straight line between
            // them.
            INode node1 = null, node2_ = null;
            for (int j = 0; j < nodes.Count; j++)
            {
              if (nodes[j].Time > sampleTime)
              {
                node1 = nodes[j - 1];
                break;
              }
            }
            for (int j = nodes.Count - 1; j >= 0; j--)
            {
              if (nodes[j].Time < sampleTime)
              {
                node2_ = nodes[j + 1];
                break;
              }
            }
            sampleLevel = node1.Level + (((sampleTime - node1.Time) * (node2_.Level - node1.Level)) / (node2_.Time - node1.Time));
          }
        }
        // 建立該時間的 general node.
        GeneralNode node4 = new GeneralNode(sampleTime, sampleLevel);
        // Appending the post-step node directly after the pre-step one keeps the step vertical at
        // this grid time.
        work_nodes.Add(node4);
        // 存在下一個點要直接切掉重疊的上升或下降點, 不做此則 Mark 不會跟著一起變動.
        if (node2 != null)
          work_nodes.Add(node2);
      }
      return work_nodes;
    }
    /// <summary>
    /// Bytes 0x02 and the channel count in the high nibble over 0010; three channels give 0x32.
    /// </summary>
    private List<byte> ConvertSampleModeSignalNumber(int channelCount)
    {
      List<byte> bytes = new List<byte>();
      string opid = "10";
      byte data = Convert.ToByte(opid, 2);
      bytes.Add(data);
      string channelCountStr = Convert.ToString(channelCount, 2).PadLeft(4, '0');
      channelCountStr += "0010";
      byte channelCountByte = Convert.ToByte(channelCountStr, 2);
      bytes.Add(channelCountByte);
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 and the channel count in the high nibble over 0101; three channels give 0x35.
    /// </summary>
    private List<byte> ConvertSlopeModeSignalNumber(int channelCount)
    {
      List<byte> bytes = new List<byte>();
      string opid = "01";
      byte data = Convert.ToByte(opid, 2);
      bytes.Add(data);
      string channelCountStr = Convert.ToString(channelCount, 2).PadLeft(4, '0');
      channelCountStr += "0101";
      byte channelCountByte = Convert.ToByte(channelCountStr, 2);
      bytes.Add(channelCountByte);
      return bytes;
    }
    /// <summary>
    /// Maps 0..100 to 0..256, rounding halves up: 99.9 gives 255.744, rounded to 256, and 50 gives
    /// 128. Levels outside 0..100 give 0.
    /// </summary>
    private int ConvertDutyLevel(double level)
    {
      int val = 0;

      // 2024.10.01 Modify.
      int pwmCount = 256;
      if (0 <= level && level <= 100)
      {
        double result = (level / 100) * pwmCount;
        if (result % 1 != 0)
          result = (int)(result + 0.5);
        if (result > pwmCount) result = pwmCount;
        val = (int)result;
      }

      return val;
    }
    /// <summary>
    /// Clamps, then encodes the same way as ConvertSingleChannelSetDuty: a 16-bit level with the
    /// most significant byte first.
    /// </summary>
    private List<byte> ConvertDuty(double level)
    {
      List<byte> bytes = null;

      if (level < 0)
        level = 0;
      else if (level > 100)
        level = 100;

      int lv = ConvertDutyLevel(level);
      bytes = BitConverter.GetBytes((UInt16)lv).ToList();
      bytes.Reverse();
      return bytes;
    }
    /// <summary>
    /// Four bytes: 0x01, the channel in the high nibble, the revision byte, then the mark number.
    /// Channel 1 with mark 7 gives 0x01, 0x10, revision, 0x07. Returns null for a channel outside
    /// 0..15, a null mark, or a number outside 0..255.
    /// </summary>
    private List<byte> ConvertMark(int channel, IMark mark)
    {
      List<byte> bytes = null;
      if (channel < 0 || channel > 15)
        return bytes;
      if (mark == null)
        return bytes;
      if (mark.Number < 0 || mark.Number > 255)
        return bytes;
      // OP ID
      string opIdStr = "01";
      byte opId = Convert.ToByte(opIdStr, 2);
      // ch
      string chStr = Convert.ToString(channel, 2);
      if (chStr.Length < 4)
        chStr = chStr.PadLeft(4, '0');
      chStr += "0000";
      byte chData = Convert.ToByte(chStr, 2);
      // 0x00 <= revEnd[1 byte] <= 0xff
      string rev = _revision;
      byte revEnd = Convert.ToByte(rev, 2);
      // number
      string numberStr = Convert.ToString(mark.Number, 2);
      if (numberStr.Length < 8)
        numberStr = numberStr.PadLeft(8, '0');
      byte numData = Convert.ToByte(numberStr, 2);
      bytes = new List<byte> { opId, chData, revEnd, numData };
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 and the channel over 0011 (channel 2 gives 0x23). Returns null for channels
    /// outside 0..15.
    /// </summary>
    private List<byte> ConvertOutputHigh(int channel)
    {
      List<byte> bytes = null;
      if (channel < 0 || channel > 15)
        return bytes;
      // OP ID
      string opIdStr = "01";
      byte opId = Convert.ToByte(opIdStr, 2);
      // ch
      string chStr = Convert.ToString(channel, 2);
      if (chStr.Length < 4)
        chStr = chStr.PadLeft(4, '0');
      chStr += "0011";
      byte chData = Convert.ToByte(chStr, 2);
      bytes = new List<byte> { opId, chData };
      return bytes;
    }
    /// <summary>
    /// Bytes 0x01 and the channel over 0010 (channel 2 gives 0x22). Returns null for channels
    /// outside 0..15.
    /// </summary>
    private List<byte> ConvertOutputLow(int channel)
    {
      List<byte> bytes = null;
      if (channel < 0 || channel > 15)
        return bytes;
      // OP ID
      string opIdStr = "01";
      byte opId = Convert.ToByte(opIdStr, 2);
      // ch
      string chStr = Convert.ToString(channel, 2);
      if (chStr.Length < 4)
        chStr = chStr.PadLeft(4, '0');
      chStr += "0010";
      byte chData = Convert.ToByte(chStr, 2);
      bytes = new List<byte> { opId, chData };
      return bytes;
    }
    /// <summary>
    /// Bytes 0x02, then FFFF 0001 with one flag per channel, set when its last level is 100 or
    /// more. Flags are prepended, so the first channel lands in the lowest bit: levels 100, 20, 100
    /// give 101, padded to 0101, which is 0x51. With more than four channels, the remaining flags
    /// follow as revision-byte and flag-byte pairs of up to eight flags each. Null or empty input
    /// gives null.
    /// </summary>
    private List<byte> ConvertSampleModeEndCode(Dictionary<string, double> endLevels)
    {
      List<byte> bytes = null;
      if (endLevels == null || endLevels.Count <= 0)
        return bytes;
      bytes = new List<byte>();
      // 先計算最後的電位狀態.
      string opIdStr = "10";
      byte opData = Convert.ToByte(opIdStr, 2);
      bytes.Add(opData);
      // 如果 endLevels 數量超過 4個, 則需追加延伸的位元組.
      string levelFlags = string.Empty;
      foreach (KeyValuePair<string, double> kv in endLevels)
      {
        if (kv.Value < 100)
          levelFlags = "0" + levelFlags;
        else
          levelFlags = "1" + levelFlags;
      }
      // Padding to four flags keeps the first byte's layout when there are fewer than four
      // channels.
      if (levelFlags.Length < 4)
        levelFlags = levelFlags.PadLeft(4, '0');
      string str = levelFlags.Substring(levelFlags.Length - 4);
      str += "0001";
      byte data = Convert.ToByte(str, 2);
      bytes.Add(data);

      // The remaining flags are taken from the low end in chunks of eight; six channels leave two
      // flags, which make one extra pair.
      if (levelFlags.Length > 4)
      {
        levelFlags = levelFlags.Substring(0, levelFlags.Length - 4);
        while (levelFlags.Length > 0)
        {
          int index = 8;    // 每次最多 8 個.
          if (levelFlags.Length - 8 < 0)
            index = levelFlags.Length;
          string rev = _revision;                   //<==== rev B6..7
          byte opid2 = Convert.ToByte(rev, 2);
          bytes.Add(opid2);
          string temp = levelFlags.Substring(levelFlags.Length - index);
          byte levelFlagsByte = Convert.ToByte(temp, 2);
          bytes.Add(levelFlagsByte);
          levelFlags = levelFlags.Substring(0, levelFlags.Length - index);
        }
      }
      return bytes;
    }

    #endregion

    #region Slope Common
    /// <summary>
    /// Same layout as ConvertSampleModeEndCode, but the first byte is 0x01.
    /// </summary>
    private List<byte> ConvertSlopeModeEndCode(Dictionary<string, double> endLevels)
    {
      List<byte> bytes = null;
      if (endLevels == null || endLevels.Count <= 0)
        return bytes;   // 2025.05.22,加強判斷.
      bytes = new List<byte>();
      // 先計算最後的電位狀態.
      string opIdStr = "01";
      byte opData = Convert.ToByte(opIdStr, 2);
      bytes.Add(opData);
      // 如果 endLevels 數量超過 4個, 則需追加延伸的位元組.
      string levelFlags = string.Empty;
      foreach (KeyValuePair<string, double> kv in endLevels)
      {
        if (kv.Value < 100)
          levelFlags = "0" + levelFlags;
        else
          levelFlags = "1" + levelFlags;
      }
      if (levelFlags.Length < 4)
        levelFlags = levelFlags.PadLeft(4, '0');
      string str = levelFlags.Substring(levelFlags.Length - 4);
      str += "0001";
      byte data = Convert.ToByte(str, 2);
      bytes.Add(data);

      if (levelFlags.Length > 4)
      {
        levelFlags = levelFlags.Substring(0, levelFlags.Length - 4);
        while (levelFlags.Length > 0)
        {
          int index = 8;    // 每次最多 8 個.
          if (levelFlags.Length - 8 < 0)
            index = levelFlags.Length;
          string rev = _revision;                   //<==== rev B6..7
          byte opid2 = Convert.ToByte(rev, 2);
          bytes.Add(opid2);
          string temp = levelFlags.Substring(levelFlags.Length - index);
          byte levelFlagsByte = Convert.ToByte(temp, 2);
          bytes.Add(levelFlagsByte);
          levelFlags = levelFlags.Substring(0, levelFlags.Length - index);
        }
      }
      return bytes;
    }
    /// <summary>
    /// Four bytes for levels strictly between 0 and 100: 0x01, the channel over 0100, the revision
    /// byte, and the level scaled to 0..255 with halves rounded up (25% gives 63.75, rounded to
    /// 64). Levels at or below 0 use OutputLow, and levels at or above 100 use OutputHigh.
    /// </summary>
    private List<byte> ConvertSetDuty(int channel, double level)
    {
      List<byte> bytes = null;
      if (0 < level && level < 100)
      {
        string opIdStr = "01";
        byte opId = Convert.ToByte(opIdStr, 2);
        string chStr = Convert.ToString(channel, 2).PadLeft(4, '0');
        chStr += "0100";
        byte chData = Convert.ToByte(chStr, 2);
        string rec = _revision;
        byte revData = Convert.ToByte(rec, 2);
        double level8 = level / 100 * 255;
        if (level8 % 1 != 0)
          level8 = (int)(level8 + 0.5);
        byte lv8 = Convert.ToByte(level8);
        bytes = new List<byte> { opId, chData, revData, lv8 };
      }
      else if (level <= 0)
        bytes = ConvertOutputLow(channel);
      else if (level >= 100)
        bytes = ConvertOutputHigh(channel);
      return bytes;
    }
    /// <summary>
    /// Maps 0..100 to 0..256, rounding halves up. Out-of-range input gives 0.
    /// </summary>
    private int ConvertTargetLevel(double level)
    {
      int val = 0;

      // 2024.10.01 調整對齊 Fw 的轉換.
      int pwmCount = 256;
      if (0 <= level && level <= 100)
      {
        double result = (level / 100) * pwmCount;
        if (result % 1 != 0)
          result = (int)(result + 0.5);
        if (result > pwmCount) result = pwmCount;
        val = (int)result;
      }

      return val;
    }
    /// <summary>
    /// Same as ConvertTargetLevel but capped at 255 so the result fits one byte: 100% gives 256,
    /// then 255.
    /// </summary>
    private int ConvertTargetLevel2(double level)
    {
      int val = 0;
      // 2024.10.01 調整對齊 Fw 的轉換.
      int pwmCount = 256;
      if (0 <= level && level <= 100)
      {
        double result = (level / 100) * pwmCount;
        if (result % 1 != 0)
          result = (int)(result + 0.5);
        if (result > pwmCount) result = pwmCount;
        val = (int)result;
      }
      if (val > 255) val = 255;
      return val;
    }
    /// <summary>
    /// Six-byte multi-channel slope. The slope per sample comes from ConvertTargetLevel values
    /// (0..256), times 256, rounded, and taken as 16 bits (two's complement if negative). The
    /// target uses ConvertTargetLevel2, capped at 255. Bytes: revision; channel nibble over target
    /// low nibble; slope bits 13..12; slope bits 11..8 over target high nibble; slope bits 15..14;
    /// slope low byte. Channel 1, 0 to 50% over 10.24 ms at 5.12 gives slope 0x4000 and target 128,
    /// so the bytes are revision, 0x10, 0x00, 0x08, 0x01, 0x00.
    /// </summary>
    private List<byte> ConvertSlope(int channel, double duration, double startLevel, double endLevel, double samplePeriod)
    {
      List<byte> bytes = null;
      if (startLevel < 0)
        startLevel = 0;
      else if (startLevel > 100)
        startLevel = 100;
      if (endLevel < 0)
        endLevel = 0;
      else if (endLevel > 100)
        endLevel = 100;
      // 計算終端位置值.
      int endT = ConvertTargetLevel(endLevel);    // double -> 0.800.1.100 -> int(0 ~ 256).
      // 計算斜率值.
      int startL = ConvertTargetLevel(startLevel);
      double velocity = (endT - startL) / (duration / samplePeriod);     // Velocity = Delta Lever / Delta Time.
      double slope = velocity * 256;                                     // 計算斜率, 放大 256.
      if (slope % 1 != 0)
      {
        if (slope > 0)
          slope = (int)(slope + 0.5);
        else
          slope = (int)(slope - 0.5);
      }
      // 將 slope 轉為 bit 字串.
      string slopeStr = "";
      if (slope >= 0)
      {
        slopeStr = Convert.ToString((int)slope, 2);
        string str = Convert.ToString((int)slope, 16);
      }
      else
      {
        int slopeInt = (int)Math.Abs(slope);
        int value1 = slopeInt ^ 0xFFFF;
        value1 += 1;
        slopeStr = Convert.ToString(value1, 2);
        string str = Convert.ToString(value1, 16);
      }
      if (slopeStr.Length < 16)
        slopeStr = slopeStr.PadLeft(16, '0');
      string MSBStr = slopeStr.Substring(0, slopeStr.Length / 2);
      string LSBStr = slopeStr.Substring(slopeStr.Length / 2);
      string rev = _revision;
      byte optId = Convert.ToByte(rev, 2);           //<==== rev B6..7
      // The target is capped at 255 so it fits the two nibbles it is split into.
      int endL = ConvertTargetLevel2(endLevel);     // 計算終端位置值.
      string endLStr = Convert.ToString(endL, 2);
      if (endLStr.Length < 8)
        endLStr = endLStr.PadLeft(8, '0');
      string ch = Convert.ToString(channel, 2);
      if (ch.Length < 4)
        ch = ch.PadLeft(4, '0');
      // The slope's high byte is split three ways: bits 11..8 share a byte with the target's high
      // nibble, and bits 13..12 and 15..14 each get their own byte.
      string mid = endLStr.Substring(endLStr.Length - 4, 4);
      string tl1Bits = ch + mid;
      byte tl1 = Convert.ToByte(tl1Bits, 2);
      string sslopeStr = MSBStr.Substring(MSBStr.Length - 6, 2);
      byte msb = Convert.ToByte(sslopeStr, 2);
      string tend1 = MSBStr.Substring(MSBStr.Length - 4);
      string tend2 = endLStr.Substring(0, 4);
      string tlMsbBits = tend1 + tend2;
      byte tlMSB = Convert.ToByte(tlMsbBits, 2);
      string lslopeStr = MSBStr.Substring(0, 2);
      byte lsb = Convert.ToByte(lslopeStr, 2);
      byte tlLSB = Convert.ToByte(LSBStr, 2);
      bytes = new List<byte> { optId, tl1, msb, tlMSB, lsb, tlLSB };
      return bytes;
    }

    // 2025.02.12, DeltaTime method only used in multi mode.
    private List<PwmIoEvent> ConvertToDeltaTimeEvents(double startTime, double deltaTime, double samplePeriod)
    {
      // Splits a length into delta events of at most 2047 periods each, then one event for the
      // remainder: long above 127 periods, short otherwise. ConvertDeltaTime encodes each one.
      // With T 5.12, 200 periods (1024 ms) give one LongDeltaTime.
      List<PwmIoEvent> events = new List<PwmIoEvent>();
      double unit = Math.Pow(2, 11) - 1;
      double unit2 = Math.Pow(2, 7) - 1;
      double FULL_DT = unit * samplePeriod;
      double MAX_DT = unit2 * samplePeriod;
      int count = (int)(deltaTime / FULL_DT);
      double workSART = startTime;
      for (int i = 0; i < count; i++)
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.LongDeltaTime,
          StartTime = GUIService.AlignToTimeBase(workSART + (i * FULL_DT), samplePeriod),
          EndTime = GUIService.AlignToTimeBase(workSART + ((i + 1) * FULL_DT), samplePeriod),
          DeltaTime = GUIService.AlignToTimeBase(FULL_DT, samplePeriod)
        };
        ev.Bytes = ConvertDeltaTime(FULL_DT, samplePeriod);
        events.Add(ev);
      }
      deltaTime -= count * FULL_DT;
      workSART += count * FULL_DT;
      deltaTime = GUIService.AlignToTimeBase(deltaTime, samplePeriod);
      workSART = GUIService.AlignToTimeBase(workSART, samplePeriod);
      if (deltaTime > MAX_DT)
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.LongDeltaTime,
          StartTime = GUIService.AlignToTimeBase(workSART, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(workSART + deltaTime, samplePeriod),
          DeltaTime = GUIService.AlignToTimeBase(deltaTime, samplePeriod)
        };
        ev.Bytes = ConvertDeltaTime(deltaTime, samplePeriod);
        events.Add(ev);
      }
      else
      {
        PwmIoEvent ev = new PwmIoEvent
        {
          Type = PwmIoEventType.ShortDeltaTime,
          StartTime = GUIService.AlignToTimeBase(workSART, samplePeriod),
          EndTime = GUIService.AlignToTimeBase(workSART + deltaTime, samplePeriod),
          DeltaTime = GUIService.AlignToTimeBase(deltaTime, samplePeriod)
        };
        ev.Bytes = ConvertDeltaTime(deltaTime, samplePeriod);
        events.Add(ev);
      }
      return events;
    }
    /// <summary>
    /// Up to 127 periods: 0x02, then 0 over the seven-bit period count, with no minus one, so 4
    /// periods give 0x04. Longer spans: 0x02, 1000 over the low four bits of the 11-bit count, the
    /// revision byte, then 0 over the high seven bits. 200 periods = 000 1100 1000 give 0x02, 0x88,
    /// revision, 0x0C.
    /// </summary>
    private List<byte> ConvertDeltaTime(double duration, double timeBase)
    {
      List<byte> bytes = null;
      if (duration % timeBase != 0)
        duration = GUIService.AlignToTimeBase(duration, timeBase);
      string optIdStr = "10";
      byte optId = Convert.ToByte(optIdStr, 2);
      // The threshold matches the seven-bit short count; longer spans use the 11-bit form.
      if (duration <= 127 * timeBase)
      {
        double workBR = duration / timeBase;
        if (workBR % 1 != 0)
          workBR = (int)(workBR + 0.5);
        int workBRInt = (int)workBR;
        string workBRStr = Convert.ToString(workBRInt, 2);
        if (workBRStr.Length < 7)
          workBRStr = workBRStr.PadLeft(7, '0');
        workBRStr = "0" + workBRStr;
        byte workBRData = Convert.ToByte(workBRStr, 2);
        bytes = new List<byte> { optId, workBRData };
      }
      else
      {
        double workBR = duration / timeBase;
        if (workBR % 1 != 0)
          workBR = (int)(workBR + 0.5);
        int workBRInt = (int)workBR;
        string workBRStr = Convert.ToString(workBRInt, 2);
        if (workBRStr.Length < 11)
          workBRStr = workBRStr.PadLeft(11, '0');
        string msbBits = workBRStr.Substring(7);
        msbBits = "1000" + msbBits;
        byte optMSB = Convert.ToByte(msbBits, 2);
        string rev = _revision;
        byte optId2MSN = Convert.ToByte(rev, 2);
        string lsbBits = workBRStr.Substring(0, 7);
        lsbBits = "0" + lsbBits;
        byte optId2LSB = Convert.ToByte(lsbBits, 2);
        bytes = new List<byte> { optId, optMSB, optId2MSN, optId2LSB };
      }
      return bytes;
    }
    #endregion

    #region Sample Output LST file
    /// <summary>
    /// Listing for the section list built in ConvertPwmIO2. Channel numbering comes from the last
    /// (end-code) section, and the totals come from the final byte list. Only Duty, EndCode, Mark
    /// and SignalNumber sections are printed, each with its description and DW words. The signal
    /// number shows how many first levels were recorded.
    /// </summary>
    private void OutputSampleLstFile(List<PwmIoSection> sections, ConvertMode mode, double samplePeriod, List<byte> bytes, string filePath)
    {
      if (File.Exists(filePath)) File.Delete(filePath);

      const int LENGTH = 112;
      // splitter
      string splitter = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter += "=";
      }
      string splitter2 = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter2 += "-";
      }
      using (StreamWriter sw = new StreamWriter(File.OpenWrite(filePath)))
      {
        sw.WriteLine(splitter);
        sw.WriteLine($";  {_fullVersion}");
        sw.WriteLine(splitter2);
        sw.WriteLine($";  Convert Mode = {mode}");
        sw.WriteLine($";  Sample Period = {samplePeriod.ToString("F2")} ms");
        // The end code is last in the list, and its StartLevels supply the label-to-number map
        // used by the duty and end-code lines.
        PwmIoSection sec = sections[sections.Count - 1];
        string show = string.Empty;
        int totalIndex = 0;
        Dictionary<string, int> labelIndex = new Dictionary<string, int>();
        foreach (KeyValuePair<string, double> kv in sec.StartLevels)
        {
          labelIndex.Add(kv.Key, totalIndex);
          string temp = $"Ch{totalIndex} = {kv.Key}";
          show += temp;
          totalIndex++;
          if (sec.StartLevels.Keys.Last() != kv.Key)
            show += ", ";
        }
        sw.WriteLine($";  {show}");
        // Total words, bytes.
        int totalByteCount = bytes.Count;
        int totalWordCount = totalByteCount / 2;
        sw.WriteLine($";  Total = {totalWordCount} words = {totalByteCount} bytes");

        sw.WriteLine($"{splitter}");

        foreach (PwmIoSection section in sections)
        {
          switch (section.Type)
          {
            case PwmIoSectionType.Duty:
              string dutyLine = $";  CH Duty : Time = {section.StartTime.ToString()} ms, ";
              foreach (KeyValuePair<string, double> kv in section.StartLevels)
              {
                double truncatedLevel = kv.Value;
                truncatedLevel = (int)(truncatedLevel * 100) / 100d;
                dutyLine += $"Ch{labelIndex[kv.Key]} = {truncatedLevel.ToString("F2")} %";
                if (section.StartLevels.Keys.Last() != kv.Key)
                  dutyLine += ", ";
              }
              sw.WriteLine($"{dutyLine}");
              sw.WriteLine($"{splitter2}");
              string dutyWords = "";
              for (int j = 0; j < section.Bytes.Count; j += 2)
              {
                // Bytes are paired into words with the first byte high, the same format as
                // ConvertDwString.
                string b = "0x" + section.Bytes[j].ToString("X2") + section.Bytes[j + 1].ToString("X2");
                dutyWords += b;
                if (j + 2 < section.Bytes.Count)
                  dutyWords += ", ";
              }
              sw.WriteLine($"DW {dutyWords}");
              sw.WriteLine($"{splitter}");
              break;
            case PwmIoSectionType.EndCode:
              string info = string.Empty;
              foreach (KeyValuePair<string, double> kv in section.StartLevels)
              {
                info += "Ch" + labelIndex[kv.Key] + " = " + kv.Value.ToString("F2") + " %";
                if (section.StartLevels.Keys.Last() != kv.Key)
                  info += ", ";
              }
              sw.WriteLine($";  End Code : Time = {section.StartTime} ms, {info}");
              sw.WriteLine($"{splitter2}");
              string endCodeWords = "";
              for (int j = 0; j < section.Bytes.Count; j += 2)
              {
                string b = "0x" + section.Bytes[j].ToString("X2") + section.Bytes[j + 1].ToString("X2");
                endCodeWords += b;
                if (j + 2 < section.Bytes.Count)
                  endCodeWords += ", ";
              }
              sw.WriteLine($"DW {endCodeWords}");
              sw.WriteLine($"{splitter}");
              break;
            case PwmIoSectionType.Mark:
              sw.WriteLine($";  Marker : Time = {section.StartTime} ms, Ch = {section.Channel}, Num = {section.Mark.Number}");
              sw.WriteLine($"{splitter2}");
              string markWords = "";
              for (int j = 0; j < section.Bytes.Count; j += 2)
              {
                string b = "0x" + section.Bytes[j].ToString("X2") + section.Bytes[j + 1].ToString("X2");
                markWords += b;
                if (j + 2 < section.Bytes.Count)
                  markWords += ", ";
              }
              sw.WriteLine($"DW {markWords}");
              sw.WriteLine($"{splitter}");
              break;
            case PwmIoSectionType.SignalNumber:
              sw.WriteLine($";  Signal Number : Num = {section.StartLevels.Count}");
              sw.WriteLine($"{splitter2}");
              string signalNumberWords = "";
              for (int j = 0; j < section.Bytes.Count; j += 2)
              {
                string b = "0x" + section.Bytes[j].ToString("X2") + section.Bytes[j + 1].ToString("X2");
                signalNumberWords += b;
                if (j + 2 < section.Bytes.Count)
                  signalNumberWords += ", ";
              }
              sw.WriteLine($"DW {signalNumberWords}");
              sw.WriteLine($"{splitter}");
              break;
            default:
              continue;
          }
        }
      }
    }
    #endregion

    #region Slope Output LST file
    /// <summary>
    /// Listing for a slope-mode event list, with the same header block as OutputPwmIoEventsLstFile.
    /// Markers and level commands always print a channel, SetDuty levels at or above 99.61 show as
    /// 99.61, and slopes are computed from ConvertTargetLevel values (0..256). Events whose types
    /// have no case here are skipped.
    /// </summary>
    private void OutputSlopeLstFile(List<PwmIoEvent> events, ConvertMode mode, double samplePeriod, List<IChannel> channels, string filePath)
    {
      if (File.Exists(filePath)) File.Delete(filePath);
      const int LENGTH = 112;
      // splitter
      string splitter = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter += "=";
      }
      string splitter2 = ";";
      for (int i = 0; i < LENGTH; i++)
      {
        splitter2 += "-";
      }
      using (StreamWriter sw = new StreamWriter(File.OpenWrite(filePath)))
      {
        sw.WriteLine(splitter);
        sw.WriteLine($";  {_fullVersion}");
        sw.WriteLine(splitter2);
        sw.WriteLine($";  Convert Mode = {mode}");
        sw.WriteLine($";  Sample Period = {samplePeriod.ToString("F2")} ms");
        string show = string.Empty;
        for (int i = 0; i < channels.Count; i++)
        {
          IChannel ch = channels[i];
          string temp = $"Ch{i} = {ch.Label}";
          show += temp;
          if (i + 1 < channels.Count)
            show += ", ";
        }
        sw.WriteLine($";  {show}");

        // Show Mark max.
        int markNumberMax = -1;
        double deltaTimeMax = -1;
        foreach (PwmIoEvent ev in events)
        {
          if ((ev.Type == PwmIoEventType.Marker || ev.Type == PwmIoEventType.ShortMarker) && ev.Mark != null)
          {
            if (ev.Mark.Number > markNumberMax)
              markNumberMax = ev.Mark.Number;
          }
          else if (ev.Type == PwmIoEventType.LongDeltaTime || ev.Type == PwmIoEventType.ShortDeltaTime)
          {
            if (ev.DeltaTime > deltaTimeMax)
              deltaTimeMax = ev.DeltaTime;
          }
        }
        if (markNumberMax != -1)
          sw.WriteLine($";  Marker Number Max = {markNumberMax}");
        if (deltaTimeMax != -1)
          sw.WriteLine($";  Delta Time Max = {deltaTimeMax} ms");

        // Total words, bytes.
        int totalByteCount = 0;
        foreach (PwmIoEvent ev in events)
        {
          totalByteCount += ev.Bytes.Count;
        }
        int totalWordCount = totalByteCount / 2;
        sw.WriteLine($";  Total = {totalWordCount} words = {totalByteCount} bytes");

        sw.WriteLine($"{splitter}");

        foreach (PwmIoEvent ev in events)
        {
          switch (ev.Type)
          {
            case PwmIoEventType.Header:
              {
                string type = "Single";
                if (channels.Count > 1)
                  type = "Multi";
                type += " Channel";
                sw.WriteLine($";  Header : Type = {type}, Convert Mode = {mode}");
                sw.WriteLine($"{splitter2}");
              }
              break;
            case PwmIoEventType.Marker:
            case PwmIoEventType.ShortMarker:
              sw.WriteLine($";  Marker : Time = {ev.StartTime} ms, Ch = {ev.Channel}, Num = {ev.Mark.Number}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.OutputLow:
              sw.WriteLine($";  Bit Output Low : Time = {ev.StartTime} ms, Ch = {ev.Channel}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.OutputHigh:
              sw.WriteLine($";  Bit Output High : Time = {ev.StartTime} ms, Ch = {ev.Channel}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.SetDuty:
              double level = ev.StartLevel;
              // This display cap matches the 99.61 stored for full-scale slope targets.
              if (level >= 99.61) level = 99.61;
              sw.WriteLine($";  Set Duty : Time = {ev.StartTime} ms, Ch = {ev.Channel}, Level = {level} %");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.SignalNumber:
              sw.WriteLine($";  Signal Number : Num = {ev.ChannelCount}");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.Slope:
              int lv1 = ConvertTargetLevel(ev.StartLevel);
              int lv2 = ConvertTargetLevel(ev.EndLevel);
              // With the 0..256 scale, 0 to 100% over 10.24 ms at 5.12 shows (256 - 0) / 2 = 128
              // per sample.
              double slope = (lv2 - lv1) / ((ev.EndTime - ev.StartTime) / samplePeriod);
              string show1 = string.Empty;
              // 如果斜率小於 0.001x 為多.
              double work = (int)(slope * 1000) / 1000d;
              if (work == 0)
              {
                show1 = slope.ToString();
                int index2 = show1.IndexOf(".");
                if (index2 != -1)
                {
                  for (int j = index2 + 1; j < show1.Length; j++)
                  {
                    if (show1[j] != '0')
                    {
                      show1 = slope.ToString($"F{j - index2}");
                      break;
                    }
                  }
                }
              }
              else
                show1 = slope.ToString("F4");
              sw.WriteLine($";  CH Slope : Time = {ev.StartTime} ms, Ch = {ev.Channel}, Slope = {show1}, Target = {ev.EndLevel} %");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.ShortDeltaTime:
              sw.WriteLine($";  Short Delta Time : Time = {ev.StartTime} ms, DeltaTime = {ev.DeltaTime} ms");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.LongDeltaTime:
              sw.WriteLine($";  Long Delta Time : Time = {ev.StartTime} ms, DeltaTime = {ev.DeltaTime} ms");
              sw.WriteLine($"{splitter2}");
              break;
            case PwmIoEventType.EndCode:
              string info = string.Empty;
              int index = 0;
              foreach (KeyValuePair<string, double> kv in ev.EndLevels)
              {
                info += "Ch" + index + " = " + kv.Value + " %";
                if (index + 1 < ev.EndLevels.Count)
                  info += ", ";
                index++;
              }
              sw.WriteLine($";  End Code : Time = {ev.StartTime} ms, {info}");
              sw.WriteLine($"{splitter2}");
              break;
            default:
              continue;
          }
          string str = string.Empty;
          for (int i = 0; i < ev.Bytes.Count; i += 2)
          {
            string a = "0x" + ev.Bytes[i].ToString("X2") + ev.Bytes[i + 1].ToString("X2");
            str += a;
            if (i + 2 < ev.Bytes.Count)
              str += ", ";
          }
          sw.WriteLine($"DW {str}");
          sw.WriteLine($"{splitter}");
        }
        sw.Flush();
        sw.Close();
      }
    }
    #endregion
  }
}
