/*
 * Extension methods on TelrevanFile that write an effect into a selected sample range for chosen
 * sync channels. An effect first builds a list of TelrevanNode points, each a sample position with
 * a level, between which levels are read by linear interpolation (GetData). AddNodesRange then
 * merges that list into a channel's DataTurningPoints: it keeps the nodes outside the range, adds
 * anchor nodes just outside it, and sorts and prunes through ArrangeNodes. Many effects also store
 * one ISignalActionBlock into SignalActionData for every sample of the range. Several effects
 * derive levels from the audio: GetWaveData centres a sample's high byte on 128, and
 * CalculateBaseEnvelope reduces each block of 33 samples to a smoothed peak envelope.
 * CalculateBaseShifterLeft moves nodes, and optionally action blocks, by a number of samples.
 */
namespace Quaneno.Quick_IO.Core.Util
{
  using Quaneno.Audio.Core;
  using Quaneno.Audio.Encode;
  using Quaneno.Audio.Encode.Util;
  using Quaneno.Audio.Telrevan;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Diagnostics;
  using System.Linq;
  using System.Windows.Media;

  /// <summary>
  /// Stateless; every member works only on the lists and file passed in, so calls for different
  /// channels do not affect each other except through shared node objects.
  /// </summary>
  public static class AlgorithmUtil
  {
    #region 閃爍Tab
    /// <summary>
    /// Builds one square-wave node list from the file's sample rate and merges it into each valid
    /// channel. It then stamps a FlashingSignalActionBlock over the range. When a synchronize flag
    /// is set, that block gets the initial value as its final value, so it describes a constant
    /// frequency, duty or level.
    /// </summary>
    public static void CalculateFlashing(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, bool invert, double frequencyInitial, double frequencyFinal, bool frequencySynchronize, byte dutyCycleInitial, byte dutyCycleFinal, bool dutyCycleSynchronize, byte levelInitial, byte levelFinal, bool levelSynchronize)
    {
      // The keys are the channel indexes that exist in file.Syncs; a repeated index in syncIndexs
      // makes ToDictionary throw before anything is written.
      var blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new FlashingSignalActionBlock(frequencyInitial, frequencySynchronize ? frequencyInitial : frequencyFinal, dutyCycleInitial, dutyCycleSynchronize ? dutyCycleInitial : dutyCycleFinal, levelInitial, levelSynchronize ? levelInitial : levelFinal, invert, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);

      var nodes = CalculateBaseFlashing(file.Format.SamplesPerSecond, selected, invert, frequencyInitial, frequencyFinal, frequencySynchronize, dutyCycleInitial, dutyCycleFinal, dutyCycleSynchronize, levelInitial, levelFinal, levelSynchronize);
      foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
      {
        // Every channel gets the same node list instance. AddNodesRange copies the references, so
        // the channels share the TelrevanNode objects.
        AddNodesRange(file.Syncs[syncIndex].DataTurningPoints, file.Format.SampleCount, selected, nodes);
      }

      // The range is inclusive on both ends, so SignalActionData needs an entry at EndAddress.
      for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
      {
        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
        {
          file.Syncs[syncIndex].SignalActionData[sample] = blockInfo[syncIndex];
        }
      }
    }

    /// <summary>
    /// Returns a node list without touching any file. The steps are: split the range into cycles,
    /// give each cycle a level and a duty percentage, emit on/off nodes per cycle, trim anything
    /// past EndAddress, then collapse flat runs.
    /// </summary>
    internal static List<TelrevanNode> CalculateBaseFlashing(int sampleRate, Selected selected, bool invert, double frequencyInitial, double frequencyFinal, bool frequencySynchronize, byte dutyCycleInitial, byte dutyCycleFinal, bool dutyCycleSynchronize, byte levelInitial, byte levelFinal, bool levelSynchronize)
    {
      var nodes = new List<TelrevanNode>();
      // When every cycle would stay fully off (duty 100 with invert, or duty 0 without it), the
      // result is just a flat zero line from StartAddress to EndAddress.
      if (invert)
      {
        if ((dutyCycleSynchronize && dutyCycleInitial == 100) || (!dutyCycleSynchronize && dutyCycleInitial == 100 && dutyCycleFinal == 100))
        {
          nodes.Add(new TelrevanNode(selected.StartAddress, 0));
          nodes.Add(new TelrevanNode(selected.EndAddress, 0));
          return nodes;
        }
      }
      else
      {
        if ((dutyCycleSynchronize && dutyCycleInitial == 0) || (!dutyCycleSynchronize && dutyCycleInitial == 0 && dutyCycleFinal == 0))
        {
          nodes.Add(new TelrevanNode(selected.StartAddress, 0));
          nodes.Add(new TelrevanNode(selected.EndAddress, 0));
          return nodes;
        }
      }

      // Samples per cycle at the start frequency, floored at 2. For example, 44100 Hz and 10 Hz
      // give 4410 samples. A frequency of 0 gives an infinite value, no cycles, and the flat zero
      // line added at the end.
      var perCycle = sampleRate / frequencyInitial; //每cycle幾個點
      if (perCycle < 2)
      {
        perCycle = 2;
      }
      // Counts both ends: a range 0..9999 gives 10000.
      var selectSample = selected.EndAddress - selected.StartAddress + 1;

      var cycles = new List<Cycle>();
      // At a fixed frequency, cycle i ends at StartAddress + perCycle*(i+1), rounded. Example:
      // range 0..9999 with perCycle 4410 gives ceil(2.27) = 3 cycles: 0..4410, 4411..8820 and
      // 8821..13230. The last one overruns and is trimmed further down.
      if (frequencySynchronize || Math.Abs(frequencyInitial - frequencyFinal) < double.Epsilon)
      {
        var cycle = Convert.ToInt64(Math.Ceiling(selectSample / perCycle));
        for (var i = 0; i < cycle; i++)
        {
          cycles.Add(new Cycle()
          {
            StartAddress = i == 0 ? selected.StartAddress : cycles[cycles.Count - 1].EndAddress + 1,
            EndAddress = Convert.ToInt64(Math.Round(selected.StartAddress + perCycle * (i + 1), MidpointRounding.AwayFromZero))
          });
        }
      }
      else
      {
        // Sweeping frequency: the cycle count must lie between the counts the start and final
        // frequencies would give on their own. The search below picks one from that interval.
        var initialCycle = Convert.ToInt64(Math.Ceiling(selectSample / perCycle)); //初始cycle個數
        var ppcFinal = sampleRate / frequencyFinal; //每cycle幾個點
        if (ppcFinal < 2)
        {
          ppcFinal = 2;
        }
        var finalCycle = Convert.ToInt64(Math.Ceiling(selectSample / ppcFinal)); //結束cycle個數

        var maxCycle = Math.Max(initialCycle, finalCycle);
        var minCycle = Math.Min(initialCycle, finalCycle);
        var cycle = minCycle;
        // Tries counts from the largest down. For count i the frequency rises by (final-initial)/i
        // per cycle, and the ceiled cycle lengths are summed. The first i whose sum fits the range
        // wins. An exact fit keeps i; otherwise i+1 is used. If no count fits, cycle stays at
        // minCycle.
        for (var i = maxCycle; i >= minCycle; i--)
        {
          var perCycleInc = (frequencyFinal - frequencyInitial) / i;
          long totalSampleRate = 0;
          for (var j = 0; j < i; j++)
          {
            var ppc = sampleRate / (perCycleInc * j + frequencyInitial); //每cycle幾個點
            if (ppc < 2)
            {
              ppc = 2;
            }
            // Each cycle length is ceiled before summing, so the total can exceed the exact sum by
            // up to one sample per cycle.
            totalSampleRate += Convert.ToInt64(Math.Ceiling(ppc));
          }

          if (totalSampleRate <= selectSample) //代表cycle=i，結尾時間還是小於selectSample，代表cycle過大，因此需要繼續減少cycle
          {
            cycle = i;

            if (totalSampleRate == selectSample)
            {
              break;
            }
            cycle = i + 1; //若到減到cycle=i時，跑完迴圈totalSampleRate還是小於selectSample，就會得到cy本身是可能造成 totalSampleRate + 1 > selectSample，因此取i+1避免totalSampleRate超出selectSample 
            break;
          }
        }

        // Example: rate 100, range of 10 samples, 10 Hz to 20 Hz. The counts are 1 and 2. For i=2
        // the sum is 10+7=17, too long. For i=1 it is 10, an exact fit, so there is one cycle from
        // StartAddress to StartAddress+10, one sample past the range.
        long totalSampleRateCalculate = 0;
        var perSampleInc = (frequencyFinal - frequencyInitial) / cycle;
        for (var i = 0; i < cycle; i++)
        {
          var ppc = sampleRate / (perSampleInc * i + frequencyInitial); //每cycle幾個點
          if (ppc < 2)
          {
            ppc = 2;
          }
          totalSampleRateCalculate += Convert.ToInt64(Math.Ceiling(ppc));
          // EndAddress is StartAddress plus the running total, and the next cycle starts one
          // sample after the previous end, so cycles never overlap.
          cycles.Add(new Cycle()
          {
            StartAddress = i == 0 ? selected.StartAddress : cycles[cycles.Count - 1].EndAddress + 1,
            EndAddress = selected.StartAddress + totalSampleRateCalculate
          });
        }
      }

      if (levelSynchronize)
      {
        foreach (var cycle in cycles)
        {
          cycle.Level = levelInitial;
        }
      }
      else
      {
        // Linear steps per cycle that stop one step short of levelFinal. For example, 0 to 100
        // over 4 cycles gives 0, 25, 50, 75.
        var perLevel = (levelFinal - levelInitial) / (double)cycles.Count;
        for (var i = 0; i < cycles.Count; i++)
        {
          cycles[i].Level = (byte)Math.Round(levelInitial + perLevel * i, MidpointRounding.AwayFromZero);
        }
      }

      if (dutyCycleSynchronize)
      {
        foreach (var cycle in cycles)
        {
          cycle.Duty = dutyCycleInitial;
        }
      }
      else
      {
        // Duty follows the same stepping as level: 20 to 60 over 4 cycles gives 20, 30, 40, 50.
        var perDutyCycle = (dutyCycleFinal - dutyCycleInitial) / (double)cycles.Count;
        for (var i = 0; i < cycles.Count; i++)
        {
          cycles[i].Duty = (byte)Math.Round(dutyCycleInitial + perDutyCycle * i, MidpointRounding.AwayFromZero);
        }
      }

      // Each cycle emits a node at its start, a step at the duty point and a node at its end.
      // Example: cycle 0..100, duty 30, level 80, no invert gives (0,80), (29,80), (30,0),
      // (100,0).
      foreach (var cycle in cycles)
      {
        nodes.Add(new TelrevanNode(cycle.StartAddress, cycle.Duty == 0 ? (invert ? cycle.Level : 0) : (invert ? 0 : cycle.Level)));
        if (cycle.Duty != 0 || cycle.Duty != 100)
        {
          // Sample where the on part ends: start + round(length * duty / 100). For length 100 and
          // duty 30 this is start + 30.
          var leveldurationF = cycle.StartAddress + (long)Math.Round((cycle.EndAddress - cycle.StartAddress) * (double)cycle.Duty / 100d, MidpointRounding.AwayFromZero);
          // The node one sample before the switch keeps the on level, so the change reads as a
          // vertical edge rather than a slope. It is added only if it lies after the previous node
          // and before the cycle end.
          if (nodes.Count != 0 && nodes[nodes.Count - 1].Sample < leveldurationF - 1 && leveldurationF - 1 < cycle.EndAddress)
          {
            nodes.Add(new TelrevanNode(leveldurationF - 1, invert ? 0 : cycle.Level));
          }

          // The off node at the switch sample has the same guards, so duty values that would place
          // the switch on or past the cycle end add no step.
          if (nodes.Count != 0 && nodes[nodes.Count - 1].Sample < leveldurationF && leveldurationF < cycle.EndAddress)
          {
            nodes.Add(new TelrevanNode(leveldurationF, invert ? cycle.Level : 0));
          }
        }
        nodes.Add(new TelrevanNode(cycle.EndAddress, cycle.Duty == 100 ? (invert ? 0 : cycle.Level) : (invert ? cycle.Level : 0)));
      }

      // Removes nodes past EndAddress and closes the curve at EndAddress, using the level of the
      // removed node nearest the range. The first node sits at StartAddress, so the loop never
      // empties the list.
      if (nodes.Count > 0)
      {
        if (nodes[nodes.Count - 1].Sample > selected.EndAddress)
        {
          var level = nodes[nodes.Count - 1].Level;
          nodes.RemoveAt(nodes.Count - 1);
          while (nodes[nodes.Count - 1].Sample > selected.EndAddress)
          {
            level = nodes[nodes.Count - 1].Level;
            nodes.RemoveAt(nodes.Count - 1);
          }

          if (nodes.Count == 0 || nodes[nodes.Count - 1].Sample != selected.EndAddress)
          {
            nodes.Add(new TelrevanNode(selected.EndAddress, level));
          }
        }

        // Rebuilds the list so a flat run is represented by its end nodes: the first node, the
        // nodes on both sides of each level change, and the last node when it extends a run.
        var temporaryNodes = new List<TelrevanNode>();
        for (var index = 0; index < nodes.Count; index++)
        {
          if (index == 0)
          {
            temporaryNodes.Add(nodes[index]);
          }

          for (var subIndex = index + 1; subIndex < nodes.Count; subIndex++)
          {
            if (nodes[subIndex].Level != nodes[index].Level)
            {
              temporaryNodes.Add(nodes[subIndex - 1]);
              temporaryNodes.Add(nodes[subIndex]);
              // Setting index to subIndex-1 lets the outer increment resume at the first node of
              // the new run.
              index = subIndex - 1;
              break;
            }
          }
          // On the final node, it is appended only if the last kept node has the same level at a
          // different sample, so a trailing flat run reaches its true end.
          if (index == nodes.Count - 1 && temporaryNodes[temporaryNodes.Count - 1].Level == nodes[index].Level && temporaryNodes[temporaryNodes.Count - 1].Sample != nodes[index].Sample)
          {
            temporaryNodes.Add(nodes[index]);
          }
        }
        nodes = temporaryNodes;
      }

      // Reached for an empty cycle list, for example a zero frequency, so callers get at least two
      // nodes.
      if (nodes.Count == 0)
      {
        nodes.Add(new TelrevanNode(selected.StartAddress, 0));
        nodes.Add(new TelrevanNode(selected.EndAddress, 0));
      }
      return nodes;
    }
    #endregion
    #region 電量表Tab
    /// <summary>
    /// A power meter: each channel follows the audio against its own threshold from levels, and all
    /// channels share one PowerMeterSignalActionBlock. levels is indexed by channel index, not by
    /// position in syncIndexs, so it needs an entry for every index used.
    /// </summary>
    public static void CalculatePowerMeter(this TelrevanFile file, ObservableCollection<int> syncIndexs, IList<int> levels, Selected selected, int time, int delay)
    {
      // Both arrays come from the same filtered sequence, so position k of the level array belongs
      // to the channel index at position k of the index array.
      var blockInfo = new PowerMeterSignalActionBlock(syncIndexs.Where(key => file.Syncs.ContainsKey(key)).Select(i => ((byte)levels[i])).ToArray(), time, delay, selected.StartAddress, selected.EndAddress, syncIndexs.Where(key => file.Syncs.ContainsKey(key)).Select(i => ((byte)i)).ToArray());

      foreach (var index in syncIndexs.Where(index => file.Syncs.ContainsKey(index)))
      {
        // Each channel gets its own single-element collection so CalculateLevel applies that
        // channel's threshold only to it.
        CalculateLevel(file, new ObservableCollection<int> { index }, selected, levels[index], time, delay);
      }

      // Runs after CalculateLevel, which does not change SignalActionData here because it never
      // enables block copying. Every sample in the range ends with the shared block.
      for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
      {
        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)))
        {
          file.Syncs[syncIndex].SignalActionData[sample] = blockInfo;
        }
      }
    }

    /// <summary>
    /// Threshold nodes from CalculateBaseLevel are merged into each channel, and then each
    /// channel's range is shifted earlier by delay milliseconds. For example, 44100 Hz with delay
    /// 20 shifts by 882 samples; a delay of 0 shifts nothing.
    /// </summary>
    public static void CalculateLevel(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, int level, int time, int delay)
    {
      var nodes = CalculateBaseLevel(file.SampleDatas, file.Format.SamplesPerSecond, selected, level, time);
      foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)))
      {
        AddNodesRange(file.Syncs[syncIndex].DataTurningPoints, file.Format.SampleCount, selected, nodes);
      }

      foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)))
      {
        CalculateBaseShifterLeft(file.SampleDatas, file.Syncs[syncIndex].DataTurningPoints, file.Syncs[syncIndex].SignalActionData, selected, (int)((file.Format.SamplesPerSecond / 1000d) * delay));
      }
    }

    /// <summary>
    /// Scans every sample of the file, not just the selection, so a hit just before StartAddress
    /// can hold the output on inside it. The threshold is 128*level/100, for example 64 for level
    /// 50.
    /// </summary>
    internal static List<TelrevanNode> CalculateBaseLevel(short[] sampleDatas, int sampleRate, Selected selected, int level, int time)
    {
      var compareEnvelope = (int)(128d * level / 100d);
      var timeSample = (long)((sampleRate / 1000d) * time);
      long noneChangeSample = 0;
      var change = false;
      var nodes = new List<TelrevanNode>();
      for (var i = 0; i < sampleDatas.Length; i++)
      {
        int color;
        // Folds the 0..255 value into a distance from the midpoint: 128..255 becomes 0..127 and
        // 0..127 becomes 127..0.
        var env = GetWaveData(sampleDatas[i]);
        if (env >= 128)
        {
          env -= 128;
        }
        else
        {
          env = (ushort)(127 - env);
        }

        // A sample at or above the threshold turns the output to 100 and restarts the hold
        // counter.
        if (env >= compareEnvelope)
        {
          color = 100;
          noneChangeSample = 0;
          change = true;
        }
        else
        {
          // Before the first hit the output is 0. After a hit it stays 100 until timeSample
          // samples have passed. With timeSample 10, a hit at sample 0 keeps 100 through sample 9
          // and gives 0 from sample 10, because the counter is 1 on the sample after the hit.
          color = change ? (noneChangeSample >= timeSample ? 0 : 100) : 0;
        }

        // Only samples inside the selection produce nodes; SetNodes keeps each flat stretch down
        // to its first and latest node.
        if (i >= selected.StartAddress && i <= selected.EndAddress)
        {
          SetNodes(nodes, i, (byte)color);
        }
        noneChangeSample++;
      }

      return nodes;
    }
    #endregion
    #region 位準Tab
    /// <summary>
    /// Sets a flat level over the range. LEVEL_HIGH and LEVEL_LOW produce a NormalSignalActionBlock
    /// and LEVEL_CONTROL a LevelControlSignalActionBlock; the level itself is always the passed
    /// value. Any other type leaves blockInfo empty, so nothing changes.
    /// </summary>
    public static void CalculateLevel(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, LevelType type, int level)
    {
      var blockInfo = new Dictionary<int, ISignalActionBlock>();
      switch (type)
      {
        case LevelType.LEVEL_HIGH:
        case LevelType.LEVEL_LOW:
          blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new NormalSignalActionBlock(type, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);
          break;
        case LevelType.LEVEL_CONTROL:
          blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new LevelControlSignalActionBlock((byte)level, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);
          break;
      }

      foreach (var index in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
      {
        // Clones the nodes outside the range so the new list does not share objects with the old
        // one.
        var temporaryNodes = file.Syncs[index].DataTurningPoints.Where(point => point.Sample < selected.StartAddress || point.Sample > selected.EndAddress).Select(point => point.Clone()).ToList();
        // Anchors at StartAddress-1 and EndAddress+1 keep the curve outside the range unchanged.
        // They are skipped at the file edges or where a node already sits.
        if (selected.StartAddress != 0)
        {
          if (file.Syncs[index].DataTurningPoints.All(point => point.Sample != selected.StartAddress - 1))
          {
            temporaryNodes.Add(new TelrevanNode(selected.StartAddress - 1, GetData(file.Syncs[index].DataTurningPoints, selected.StartAddress - 1, true)));
          }
        }
        if (selected.EndAddress + 1 != file.Format.SampleCount)
        {
          if (file.Syncs[index].DataTurningPoints.All(point => point.Sample != selected.EndAddress + 1))
          {
            temporaryNodes.Add(new TelrevanNode(selected.EndAddress + 1, GetData(file.Syncs[index].DataTurningPoints, selected.EndAddress + 1, true)));
          }
        }
        temporaryNodes.Add(new TelrevanNode(selected.StartAddress, (byte)level));
        temporaryNodes.Add(new TelrevanNode(selected.EndAddress, (byte)level));

        // Removing and inserting the same count keeps the SignalActionData length and every later
        // index unchanged.
        file.Syncs[index].SignalActionData.RemoveRange(selected.StartAddress, selected.Length + 1);
        file.Syncs[index].SignalActionData.InsertRange(selected.StartAddress, Enumerable.Repeat(blockInfo[index], selected.Length + 1).ToList());

        ArrangeNodes(temporaryNodes);
        // Replaces the list object rather than filling the old one, unlike AddNodesRange.
        file.Syncs[index].DataTurningPoints = temporaryNodes;
      }
    }

    /// <summary>
    /// Adds a signed offset to the channel curve inside the range, then clips it to 0..100, placing
    /// extra nodes where the shifted line crosses a bound.
    /// </summary>
    public static void CalculateOffsetLevel(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, int level)
    {
      // The offset is stored in the block as sbyte, so it is meant to stay within -128..127.
      var blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new OffsetSignalActionBlock((sbyte)(level), selected.StartAddress, selected.EndAddress) as ISignalActionBlock);

      for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
      {
        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
        {
          file.Syncs[syncIndex].SignalActionData[sample] = blockInfo[syncIndex];
        }
      }

      foreach (var index in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
      {
        // Takes clones of the nodes inside the range and adds end nodes whose levels are
        // interpolated and clamped, so the offset applies to the whole range.
        var temporaryNodes = file.Syncs[index].DataTurningPoints.Where(point => point.Sample >= selected.StartAddress && point.Sample <= selected.EndAddress).Select(point => point.Clone()).ToList();
        if (temporaryNodes.All(point => point.Sample != selected.StartAddress))
        {
          temporaryNodes.Insert(0, new TelrevanNode(selected.StartAddress, GetData(file.Syncs[index].DataTurningPoints, selected.StartAddress, true)));
        }
        if (temporaryNodes.All(point => point.Sample != selected.EndAddress))
        {
          temporaryNodes.Add(new TelrevanNode(selected.EndAddress, GetData(file.Syncs[index].DataTurningPoints, selected.EndAddress, true)));
        }
        foreach (var node in temporaryNodes)
        {
          node.Level += level;
        }
        ArrangeNodes(temporaryNodes);
        var dataChange = new List<TelrevanNode>();
        // Clips each segment separately. An out-of-range start node becomes a clamped node, and
        // the scan forward adds a clamped node where the line re-enters 0..100. An out-of-range
        // end node is handled by scanning backward, stopping above lastSample.
        for (var subIndex = 0; subIndex < temporaryNodes.Count - 1; subIndex++)
        {
          var change = ((temporaryNodes[subIndex].Level > 100) || (temporaryNodes[subIndex].Level < 0));
          var color = (temporaryNodes[subIndex].Level > 100);
          var lastSample = temporaryNodes[subIndex].Sample;
          if (change)
          {
            dataChange.Add(new TelrevanNode(temporaryNodes[subIndex].Sample, color ? 100 : 0));
            for (var sample = temporaryNodes[subIndex].Sample + 1; sample < temporaryNodes[subIndex + 1].Sample; sample++)
            {
              // The level is interpolated without clamping here, so the first sample at or inside
              // the 100 or 0 bound is found even on a steep segment.
              if (color ? InterpolateLevel(temporaryNodes[subIndex], temporaryNodes[subIndex + 1], sample) <= 100 : InterpolateLevel(temporaryNodes[subIndex], temporaryNodes[subIndex + 1], sample) >= 0)
              {
                dataChange.Add(new TelrevanNode(sample, color ? 100 : 0));
                lastSample = sample;
                break;
              }
            }
          }
          else
          {
            dataChange.Add(temporaryNodes[subIndex].Clone());
          }

          // Example: after the offset, (0,50) to (10,150). The start is in range and is cloned.
          // The end is above 100, and scanning back from 9 finds that sample 5 interpolates to
          // exactly 100, so (5,100) is added. The last node is then clamped to (10,100).
          change = ((temporaryNodes[subIndex + 1].Level > 100) || (temporaryNodes[subIndex + 1].Level < 0));
          color = (temporaryNodes[subIndex + 1].Level > 100);
          if (change)
          {
            for (var sample = temporaryNodes[subIndex + 1].Sample - 1; sample > lastSample; sample--)
            {
              if (color ? InterpolateLevel(temporaryNodes[subIndex], temporaryNodes[subIndex + 1], sample) <= 100 : InterpolateLevel(temporaryNodes[subIndex], temporaryNodes[subIndex + 1], sample) >= 0)
              {
                dataChange.Add(new TelrevanNode(sample, color ? 100 : 0));
                break;
              }
            }
          }
          // Only the last segment emits its right-hand node; otherwise each inner node would
          // appear twice.
          if (subIndex == temporaryNodes.Count - 2)
          {
            change = ((temporaryNodes[subIndex + 1].Level > 100) || (temporaryNodes[subIndex + 1].Level < 0));
            color = (temporaryNodes[subIndex + 1].Level > 100);
            dataChange.Add(change ? new TelrevanNode(temporaryNodes[subIndex + 1].Sample, color ? 100 : 0) : temporaryNodes[subIndex + 1].Clone());
          }
        }
        // AddNodesRange anchors the clipped list against the untouched curve outside the range.
        AddNodesRange(file.Syncs[index].DataTurningPoints, file.Format.SampleCount, selected, dataChange);
      }
    }

    /// <summary>
    /// Mirrors levels inside the range around 50, so a level of 30 becomes 70, and stamps an INVERT
    /// block on each sample.
    /// </summary>
    public static void CalculateInvert(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected)
    {
      var blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new NormalSignalActionBlock(LevelType.INVERT, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);

      foreach (var index in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
      {
        // Boundary nodes are added so the inversion covers the exact range ends, not only existing
        // nodes.
        var temporaryNodes = file.Syncs[index].DataTurningPoints.Where(point => point.Sample >= selected.StartAddress && point.Sample <= selected.EndAddress).Select(point => point.Clone()).ToList();
        if (temporaryNodes.All(point => point.Sample != selected.StartAddress))
        {
          temporaryNodes.Insert(0, new TelrevanNode(selected.StartAddress, GetData(file.Syncs[index].DataTurningPoints, selected.StartAddress, true)));
        }
        if (temporaryNodes.All(point => point.Sample != selected.EndAddress))
        {
          temporaryNodes.Add(new TelrevanNode(selected.EndAddress, GetData(file.Syncs[index].DataTurningPoints, selected.EndAddress, true)));
        }
        foreach (var node in temporaryNodes)
        {
          node.Level = 100 - node.Level;
        }
        AddNodesRange(file.Syncs[index].DataTurningPoints, file.Format.SampleCount, selected, temporaryNodes);
      }

      for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
      {
        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
        {
          file.Syncs[syncIndex].SignalActionData[sample] = blockInfo[syncIndex];
        }
      }
    }

    /// <summary>
    /// Mirrors the curve in time within the range. A node at StartAddress moves to StartAddress +
    /// Length and the reverse; AddNodesRange re-sorts the moved nodes.
    /// </summary>
    public static void CalculateReverse(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected)
    {
      foreach (var index in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)))
      {
        var temporaryNodes = file.Syncs[index].DataTurningPoints.Where(pint => pint.Sample >= selected.StartAddress && pint.Sample <= selected.EndAddress).Select(point => point.Clone()).ToList();
        if (temporaryNodes.All(point => point.Sample != selected.StartAddress))
        {
          temporaryNodes.Insert(0, new TelrevanNode(selected.StartAddress, GetData(file.Syncs[index].DataTurningPoints, selected.StartAddress, true)));
        }
        if (temporaryNodes.All(point => point.Sample != selected.EndAddress))
        {
          temporaryNodes.Add(new TelrevanNode(selected.EndAddress, GetData(file.Syncs[index].DataTurningPoints, selected.EndAddress, true)));
        }
        foreach (var node in temporaryNodes)
        {
          // new sample = Length - old + 2*StartAddress. Example: StartAddress 100, Length 50: 110
          // becomes 140 and 150 becomes 100.
          node.Sample = selected.Length - node.Sample + (2 * selected.StartAddress);
        }
        AddNodesRange(file.Syncs[index].DataTurningPoints, file.Format.SampleCount, selected, temporaryNodes);
      }

      // A single block instance is shared by every channel and every sample of the range.
      var blockInfo = new NormalSignalActionBlock(LevelType.REVERSE, selected.StartAddress, selected.EndAddress);
      for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
      {
        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)))
        {
          file.Syncs[syncIndex].SignalActionData[sample] = blockInfo;
        }
      }
    }
    #endregion
    #region 坡度Tab
    /// <summary>
    /// Writes a straight ramp from initial to final. For ASCEND or DESCEND only, just the two end
    /// nodes are stored, and the levels in between come from interpolation.
    /// </summary>
    public static void CalculateSlope(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, LevelType type, int initial, int final)
    {
      var blockInfo = new Dictionary<int, ISignalActionBlock>();
      switch (type)
      {
        case LevelType.ASCEND:
          blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new AscendSignalActionBlock((byte)initial, (byte)final, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);
          break;
        case LevelType.DESCEND:
          blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new DescendSignalActionBlock((byte)initial, (byte)final, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);
          break;
      }

      foreach (var index in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
      {
        AddNodesRange(file.Syncs[index].DataTurningPoints, file.Format.SampleCount, selected, new List<TelrevanNode>
        {
          new TelrevanNode(selected.StartAddress, (byte)initial),
          new TelrevanNode(selected.EndAddress, (byte)final)
        });
      }

      for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
      {
        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
        {
          file.Syncs[syncIndex].SignalActionData[sample] = blockInfo[syncIndex];
        }
      }
    }
    #endregion
    #region 包絡線Tab
    /// <summary>
    /// Drives the channels from the audio envelope. The envelope is computed over the whole file in
    /// blocks of 33 samples, and each sample in the range takes its block's value scaled toward
    /// 0..100.
    /// </summary>
    public static void CalculateEnvelope(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected)
    {
      var blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new NormalSignalActionBlock(LevelType.QACTION_ENVELOPE, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);

      var envelopes = CalculateBaseEnvelope(file.SampleDatas);

      var nodesInfo = new Dictionary<int, List<TelrevanNode>>();
      // Visits every block, but only samples inside the selection do any work, so blocks before
      // and after the range are skipped cheaply.
      for (var index = 0; index < envelopes.Length; index++)
      {
        var start = 33 * index;
        var end = 33 + (33 * index);
        if (end > file.SampleDatas.Length)
        {
          end = file.SampleDatas.Length;
        }
        for (var sample = start; sample < end; sample++)
        {
          if (sample >= selected.StartAddress && sample <= selected.EndAddress)
          {
            // The envelope never exceeds 127, so the level tops out at 127*0.78125 = 99.
            var color = (byte)(envelopes[index] * 0.78125); // 200/256 = 0.78125
            foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
            {
              if (!nodesInfo.ContainsKey(syncIndex))
              {
                nodesInfo.Add(syncIndex, new List<TelrevanNode>());
              }
              // One node per sample goes through SetNodes, so each block's constant level shrinks
              // to its first and latest node.
              SetNodes(nodesInfo[syncIndex], sample, color);

              file.Syncs[syncIndex].SignalActionData[sample] = blockInfo[syncIndex];
            }
          }
        }
      }

      // Channels that received no node keep their curve, because nodesInfo only holds channels
      // that reached the inner loop.
      foreach (var index in nodesInfo)
      {
        AddNodesRange(file.Syncs[index.Key].DataTurningPoints, file.Format.SampleCount, selected, index.Value);
      }
    }
    #endregion
    #region 功率計Tab
    /// <summary>
    /// Runs beat detection on the selected samples and writes the result as 100/0 levels. It
    /// returns false on cancellation or when detection reports failure; in both cases nothing is
    /// changed.
    /// </summary>
    public static bool CalculateBeatDetection(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, AlgorithmConfigure algorithmConfigure)
    {
      var blockInfo = syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => new NormalSignalActionBlock(LevelType.QACTION_BEATDETECTION, selected.StartAddress, selected.EndAddress) as ISignalActionBlock);

      var select = new short[selected.Length + 1];
      // Buffer.BlockCopy counts bytes, so the source offset and length are multiplied by
      // sizeof(short).
      Buffer.BlockCopy(file.SampleDatas, (selected.StartAddress * sizeof(short)), select, 0, select.Length * sizeof(short));

      // Item1 reports success and Item2 holds one flag per selected sample, with index 0 at
      // StartAddress.
      var heartbeats = Algorithm.BeatDetection(select, file.Format.SamplesPerSecond, algorithmConfigure);
      if (algorithmConfigure.Token.IsCancellationRequested)
      {
        return false;
      }

      if (heartbeats.Item1)
      {
        var temporaryNodes = new List<TelrevanNode>();
        temporaryNodes.Add(new TelrevanNode(selected.StartAddress, heartbeats.Item2[0] ? 100 : 0));
        // A change of flag at index k adds a node at k-1 with the old level, unless one is already
        // there, and a node at k with the new level. Example: flags 0,0,1 give (Start,0),
        // (Start+1,0), (Start+2,100).
        for (var index = 1; index < heartbeats.Item2.Length; index++)
        {
          var level = heartbeats.Item2[index] ? 100 : 0;
          if (temporaryNodes[temporaryNodes.Count - 1].Level != level)
          {
            if (temporaryNodes[temporaryNodes.Count - 1].Sample != selected.StartAddress + index - 1)
            {
              temporaryNodes.Add(new TelrevanNode(selected.StartAddress + index - 1, temporaryNodes[temporaryNodes.Count - 1].Level));
            }
            temporaryNodes.Add(new TelrevanNode(selected.StartAddress + index, level));
          }
        }
        // Closes the curve at EndAddress so the last state runs to the end of the range.
        if (temporaryNodes[temporaryNodes.Count - 1].Sample != selected.EndAddress)
        {
          temporaryNodes.Add(new TelrevanNode(selected.EndAddress, temporaryNodes[temporaryNodes.Count - 1].Level));
        }

        foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
        {
          AddNodesRange(file.Syncs[syncIndex].DataTurningPoints, file.Format.SampleCount, selected, temporaryNodes);
        }

        for (var sample = selected.StartAddress; sample <= selected.EndAddress; sample++)
        {
          foreach (var syncIndex in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex) && blockInfo.ContainsKey(syncIndex)))
          {
            file.Syncs[syncIndex].SignalActionData[sample] = blockInfo[syncIndex];
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns one palette colour per selected sample, chosen by the envelope value of its
    /// 33-sample block. colors needs at least 128 entries to cover the largest possible envelope
    /// value of 127.
    /// </summary>
    public static List<Color> CalculatePowerGauge(this TelrevanFile file, Selected selected, List<Color> colors)
    {
      var envelopes = CalculateBaseEnvelope(file.SampleDatas);

      var gaugeColor = new List<Color>();
      for (var index = selected.StartAddress; index <= selected.EndAddress; index++)
      {
        // Integer division maps samples 0..32 to block 0 and 33..65 to block 1.
        var per = index / 33;
        gaugeColor.Add(colors[envelopes[per]]);
      }
      return gaugeColor;
    }

    /// <summary>
    /// Computes a peak envelope with one byte per 33-sample block. The steps are: take the max and
    /// min wave values per block, take half their difference, then smooth with a weighted window.
    /// </summary>
    private static byte[] CalculateBaseEnvelope(IList<short> sampleDatas)
    {
      // Example: 100 samples give ceil(3.03) = 4 blocks, and the last block holds a single sample.
      var maxMinData = Convert.ToInt32(Math.Ceiling(sampleDatas.Count / 33d)); //33個取一次最高最低值，轉為包絡線使用，每1秒幾個最大最小值
      var basePeak = new byte[maxMinData * 2]; //最大最小值，總個數
      var baseEnvelope = new byte[maxMinData];
      var envelopes = new byte[maxMinData];

      for (var counter = 0; counter < maxMinData; counter++)
      {
        var start = 33 * counter;
        var end = 33 + (33 * counter);
        if (end > sampleDatas.Count)
        {
          end = sampleDatas.Count;
        }
        // Starting values outside the data range make the first sample set both max and min.
        var maxPeak = int.MinValue;
        var minPeak = int.MaxValue;

        for (var index = start; index < end; index++)
        {
          var env = GetWaveData(sampleDatas[index]);
          if (env > maxPeak)
          {
            maxPeak = env;
          }

          if (env < minPeak)
          {
            minPeak = env;
          }
        }
        basePeak[(counter * 2)] = (byte)(maxPeak);
        basePeak[(counter * 2) + 1] = (byte)(minPeak);
      }

      for (var index = 0; index < maxMinData; index++)
      {
        // Half the peak-to-peak span, truncated. Example: max 200 and min 60 give 70. Values stay
        // within 0..127.
        baseEnvelope[index] = (byte)((basePeak[(index * 2)] - basePeak[(index * 2) + 1]) / 2.0); //有128的基線
      }

      for (var index = 0; index < maxMinData; index++)
      {
        if (index == 0)
        {
          // The first block is copied unsmoothed.
          envelopes[index] = baseEnvelope[index];
          continue;
        }

        var avg = 0;
        // The first 15 entries use only the current value and the five following ones. Their
        // weights 1 + 0.95 + 0.7 + 0.4 + 0.1 + 0.05 sum to 3.2, which is the divisor. This reads
        // up to index + 5, so an entry with fewer than five following ones is left unsmoothed.
        if (index < 16)
        {
          // An entry of exactly 128, or one near the end of a short input, is passed through
          // unsmoothed. Since baseEnvelope never exceeds 127, the first case does not trigger for
          // values produced above.
          if (baseEnvelope[index] == 128 || index + 5 >= maxMinData)
          {
            avg = baseEnvelope[index];
          }
          else
          {
            avg = (int)((baseEnvelope[index] + baseEnvelope[index + 1] * 0.95 + baseEnvelope[index + 2] * 0.7 + baseEnvelope[index + 3] * 0.4 + baseEnvelope[index + 4] * 0.1 + baseEnvelope[index + 5] * 0.05) / 3.1999999999999997);
          }
        }
        else if (index >= 15 && index <= maxMinData - 16)
        {
          // Inner blocks use a symmetric 11-tap window, five before and five after, whose weights
          // sum to 5.4. This branch needs at least 16 blocks after the current one.
          if (baseEnvelope[index] == 128)
          {
            avg = baseEnvelope[index];
          }
          else
          {
            avg = (int)((baseEnvelope[index - 5] * 0.05 + baseEnvelope[index - 4] * 0.1 + baseEnvelope[index - 3] * 0.4 + baseEnvelope[index - 2] * 0.7 + baseEnvelope[index - 1] * 0.95 + baseEnvelope[index] + baseEnvelope[index + 1] * 0.95 + baseEnvelope[index + 2] * 0.7 + baseEnvelope[index + 3] * 0.4 + baseEnvelope[index + 4] * 0.1 + baseEnvelope[index + 5] * 0.05) / 5.3999999999999995);
          }
        }
        else if (index > maxMinData - 16)
        {
          // Blocks near the end use the current value and the five before it, with weights summing
          // to 3.2. Every branch reads only indexes that exist in baseEnvelope.
          if (baseEnvelope[index] == 128)
          {
            avg = baseEnvelope[index];
          }
          else
          {
            avg = (int)((baseEnvelope[index - 5] * 0.05 + baseEnvelope[index - 4] * 0.1 + baseEnvelope[index - 3] * 0.4 + baseEnvelope[index - 2] * 0.7 + baseEnvelope[index - 1] * 0.95 + baseEnvelope[index]) / 3.1999999999999997);
          }
        }
        envelopes[index] = (byte)(avg);
      }
      return envelopes;
    }

    /// <summary>
    /// Turns the envelope of the selected samples into on/off segments. A swing larger than 100 -
    /// sensitivity switches the state. Each on period is then shortened by duration, shifted by
    /// delay, and merged into sync.
    /// </summary>
    public static void CalculatePower(short[] sampleDatas, List<TelrevanNode> sync, int sampleRate, byte sensitivity, int delay, byte duration, Selected selected)
    {
      var nodes = new List<TelrevanNode>();
      // Example: sensitivity 70 gives a required swing of 30 envelope units on the 0..99 scale.
      var diff = 100 - sensitivity;
      // Works on a copy of the selection, so block numbers and the later shift are relative to
      // StartAddress.
      var select = sampleDatas.ToList().GetRange(selected.StartAddress, selected.Length + 1);
      var maxMinData = Convert.ToInt32(Math.Ceiling(select.Count() / 33d)); //33個取一次最高最低值，轉為包絡線使用，每1秒幾個最大最小值
      var envelopes = CalculateBaseEnvelope(select);

      for (long index = 0; index < maxMinData; index++)
      {
        envelopes[index] = (byte)(envelopes[index] * 0.78125); // 200/256 = 0.78125
      }

      /*----------以下程式存取data   data用來存儲[目前位置] 與 [目前狀態，開啟(1)或關閉(0)]的資訊----*/
      var data = new int[maxMinData][];
      // Each entry records a block index and the state that starts there, 1 on and 0 off. Only the
      // first arraySize entries are meaningful.
      for (var i = 0; i < maxMinData; i++)
      {
        data[i] = new int[2];
      }
      for (var i = 0; i < maxMinData; i++)
      {
        data[i][0] = i;
        data[i][1] = 0;
      }
      var maxValue = envelopes[0];
      var minValue = envelopes[0];
      var isCompared = false;
      var compareType = false;
      var maxIndex = 0;
      var minIndex = 0;
      var arraySize = 0;
      for (var index = 0; index < maxMinData; index++)
      {
        // Until the first large swing, the running max and min are tracked. Once their spread
        // exceeds diff, two entries are written. If the max came after the min, the range starts
        // off and turns on at maxIndex. Otherwise it starts on and turns off at minIndex.
        if (!isCompared)
        {
          if (envelopes[index] > maxValue)
          {
            maxValue = envelopes[index];
            maxIndex = index;
          }

          if (envelopes[index] < minValue)
          {
            minValue = envelopes[index];
            minIndex = index;
          }

          if ((maxValue - minValue) > diff)
          {
            if (maxIndex > minIndex)
            { //最大非常後的點
              data[arraySize][0] = 0;
              data[arraySize][1] = 0;
              arraySize++;
              data[arraySize][0] = maxIndex;
              data[arraySize][1] = 1;
              arraySize++;
              compareType = true;
              // Resetting the min to 100 means the next value becomes the new min, so the search
              // for a drop starts after this point.
              minValue = 100;
            }
            else
            {//最小非常後的點
              data[arraySize][0] = 0;
              data[arraySize][1] = 1;
              arraySize++;
              data[arraySize][0] = minIndex;
              data[arraySize][1] = 0;
              arraySize++;
              compareType = false;
              maxValue = 0;
            }
            isCompared = true;
          }
        }
        else if (compareType)
        {
          if (envelopes[index] > maxValue)
          {
            maxValue = envelopes[index];
            maxIndex = index;
          }

          if (envelopes[index] < minValue)
          {
            minValue = envelopes[index];
            minIndex = index;
          }

          if ((maxValue - minValue) >= diff)
          {
            if (maxIndex < minIndex)
            {
              data[arraySize][0] = minIndex;
              data[arraySize][1] = 0;
              arraySize++;
              compareType = false;
              maxValue = 0;
            }
            else
            {
              minValue = 100;
            }
          }
        }
        else
        {
          if (envelopes[index] < minValue)
          {
            minValue = envelopes[index];
            minIndex = index;
          }

          if (envelopes[index] > maxValue)
          {
            maxValue = envelopes[index];
            maxIndex = index;
          }

          if ((maxValue - minValue) >= diff)
          {
            if (maxIndex <= minIndex)
            {
              maxValue = 0;
            }
            else
            {
              data[arraySize][0] = maxIndex;
              data[arraySize][1] = 1;
              arraySize++;
              compareType = true;
              minValue = 100;
            }
          }
        }
      }

      // 燈泡持續時間延伸
      for (var index = 0; index < arraySize; index++)
      {
        // For each on entry, the following off entry moves to on + gap*duration/100, truncated.
        // Example: on at block 10, off at 30, duration 50 moves the off to block 20.
        if (data[index][1] == 1)
        {
          // If the last entry is on and duration is below 100, an off entry is appended the same
          // fraction of the way to the end of the selection.
          if (index == arraySize - 1)
          {
            if (duration >= 100)
            {
              continue;
            }
            var tmp = (maxMinData - data[index][0]) * (duration / 100.0);
            var tmpLastIndex = data[index][0] + (int)tmp;

            data[arraySize][0] = tmpLastIndex; //應消滅時間
            data[arraySize][1] = 0;
            arraySize++;
            break;
          }

          var tmp1 = (data[index + 1][0] - data[index][0]) * (duration / 100.0);
          var tmpLastIndex1 = data[index][0] + (int)tmp1;
          data[index + 1][0] = tmpLastIndex1; //應消滅時間
        }
      }

      for (var index = 0; index < select.Count; index++)
      {
        // Maps each sample to its block and finds the entry whose block interval contains it. When
        // no swing ever exceeded diff, arraySize is 0 and data[0] keeps its initial state 0, so
        // the whole range is off.
        var integer = index / 33;
        var output_size = arraySize;
        for (var counter = 1; counter < arraySize; counter++)
        {
          if (integer > data[arraySize - 1][0])
          {
            output_size = arraySize - 1;
            break;
          }
          if (integer >= data[counter - 1][0] && integer < data[counter][0])
          {
            output_size = counter - 1;
            break;
          }
        }

        byte level = 100;
        if (data[output_size][1] == 0)
        {
          level = 0;
        }
        // Sample positions are absolute again here; SetNodes keeps each run down to its ends.
        SetNodes(nodes, index + selected.StartAddress, level);
      }

      var changeNodes = new List<TelrevanNode>();
      foreach (var node in nodes.Where(node => node.Sample > selected.EndAddress || node.Sample < selected.StartAddress).ToList())
      {
        changeNodes.Add(node);
      }
      foreach (var node in changeNodes)
      {
        nodes.Remove(node);
      }

      // Makes sure the list begins at StartAddress and ends at EndAddress, taking levels from the
      // existing sync curve for any added anchor.
      if (nodes[0].Sample != selected.StartAddress)
      {
        nodes.Insert(0, new TelrevanNode(nodes[0].Sample - 1, GetData(sync, nodes[0].Sample - 1, true)));
        if (nodes[0].Sample != selected.StartAddress)
        {
          nodes.Insert(0, new TelrevanNode(selected.StartAddress, GetData(sync, selected.StartAddress, true)));
        }
      }

      if (nodes[nodes.Count - 1].Sample != selected.EndAddress)
      {
        nodes.Add(new TelrevanNode(nodes[nodes.Count - 1].Sample + 1, GetData(sync, nodes[nodes.Count - 1].Sample + 1, true)));
        if (nodes[nodes.Count - 1].Sample != selected.EndAddress)
        {
          nodes.Add(new TelrevanNode(selected.EndAddress, GetData(sync, selected.EndAddress, true)));
        }
      }

      // Rebases to 0 so the shift can run over the copied samples with a range of 0..Length.
      foreach (var node in nodes)
      {
        node.Sample -= selected.StartAddress;
      }

      // overMode leaves the tail of the range unchanged instead of filling it with a low line, and
      // blocks is null, so only nodes move.
      CalculateBaseShifterLeft(select, nodes, null, new Selected { EndAddress = selected.Length }, (int)((sampleRate / 1000d) * delay), true);

      foreach (var node in nodes)
      {
        node.Sample += selected.StartAddress;
      }

      // AddNodesRange already ends with ArrangeNodes; the second call sorts and prunes sync once
      // more.
      AddNodesRange(sync, sampleDatas.Length, selected, nodes);
      ArrangeNodes(sync);
    }
    #endregion
    #region 快速左移
    /// <summary>
    /// The count is negated before the shared routine, which subtracts it from node positions, so a
    /// positive shifterSampleNum moves nodes and action blocks toward higher samples.
    /// </summary>
    public static void CalculateShifterLeft(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, int shifterSampleNum)
    {
      foreach (var index in syncIndexs.Where(index => file.Syncs.ContainsKey(index)))
      {
        CalculateBaseShifterLeft(file.SampleDatas, file.Syncs[index].DataTurningPoints, file.Syncs[index].SignalActionData, selected, -shifterSampleNum, false, true);
      }
    }

    /// <summary>
    /// Shifts the nodes inside the range by subtracting shifterSampleNum from their positions.
    /// Outside the moved content the curve falls to a level of 0. With copyactionBlock set,
    /// SignalActionData blocks are moved the same way.
    /// </summary>
    private static void CalculateBaseShifterLeft(ICollection<short> sampleDatas, List<TelrevanNode> sync, IList<ISignalActionBlock> blocks, Selected selected, int shifterSampleNum, bool overMode = false, bool copyactionBlock = false)
    {
      if (shifterSampleNum == 0)
      {
        return;
      }

      var actionBlocks = blocks == null ? new ISignalActionBlock[0] : new ISignalActionBlock[blocks.Count];

      var shifterSampleAction = new NormalSignalActionBlock(LevelType.LEVEL_LOW, selected.StartAddress, selected.EndAddress);
      if (blocks != null && copyactionBlock)
      {
        // The snapshot is taken before any writes, so the block loop below reads unshifted blocks
        // even after overwriting earlier entries.
        blocks.CopyTo(actionBlocks, 0);
      }

      var nodes = sync.Where(point => point.Sample >= selected.StartAddress && point.Sample <= selected.EndAddress).Select(point => point.Clone()).ToList();
      if (nodes.All(node => node.Sample != selected.StartAddress))
      {
        nodes.Insert(0, new TelrevanNode(selected.StartAddress, GetData(sync, selected.StartAddress, true)));
      }
      if (nodes.All(node => node.Sample != selected.EndAddress))
      {
        nodes.Add(new TelrevanNode(selected.EndAddress, GetData(sync, selected.EndAddress, true)));
      }

      // A zero baseline padded by the shift distance on both sides. Anchors at the range edges
      // interpolate from it to level 0, so content shifted in from outside the range reads 0.
      var group = new List<TelrevanNode>{
        new TelrevanNode(-Math.Abs(shifterSampleNum), 0), //將空白部分補擋
        new TelrevanNode(sampleDatas.Count - 1 + Math.Abs(shifterSampleNum), 0) //多加的空白部分
      };
      // limit is false so the anchors at StartAddress-1 and EndAddress+1 are added even at the
      // file edges; the padding covers them.
      AddNodesRange(group, sampleDatas.Count, selected, nodes, false);
      var middle = new List<TelrevanNode>();
      for (var index = 0; index < group.Count; index++)
      {
        middle.Add(new TelrevanNode(group[index].Sample - shifterSampleNum, group[index].Level));
      }

      // Outside overMode the whole range is rewritten. In overMode only
      // StartAddress..EndAddress-shift is rewritten, and nothing is rewritten when the shift is
      // longer than the range.
      var straightLine = !overMode || (!(selected.EndAddress - shifterSampleNum < selected.StartAddress));
      var start = selected.StartAddress;
      var end = (overMode && selected.EndAddress - shifterSampleNum >= selected.StartAddress ? selected.EndAddress - shifterSampleNum : selected.EndAddress);
      if (straightLine)
      {
        // Example: range 100..199, shift 20, no overMode. A node at 150 lands at 130, and the zero
        // anchor from 200 lands at 180, so samples 180..199 read level 0.
        nodes = middle.Where(point => point.Sample >= start && point.Sample <= end).Select(point => point.Clone()).ToList();
        if (nodes.All(node => node.Sample != start))
        {
          nodes.Insert(0, new TelrevanNode(start, GetData(middle, start, true)));
        }
        if (nodes.All(node => node.Sample != end))
        {
          nodes.Add(new TelrevanNode(end, GetData(middle, end, true)));
        }

        AddNodesRange(sync, sampleDatas.Count, new Selected { EndAddress = end, StartAddress = start }, nodes);
      }

      // The outer loop hands over to the inner loop on its first in-range index and then breaks.
      // The per-index branch runs only when a positive shift exceeds the range length; it then
      // copies the snapshot's EndAddress block.
      for (var index = selected.StartAddress; index <= selected.EndAddress; index++)
      {
        if (index > selected.EndAddress - shifterSampleNum)
        {
          //保持直線
          if (blocks != null && copyactionBlock)
          {
            blocks[index] = actionBlocks[selected.EndAddress];
          }
        }
        else
        {
          for (int subIndex = (index >= selected.StartAddress ? index : selected.StartAddress); subIndex <= selected.EndAddress; subIndex++)
          {
            // Targets whose source would fall at or beyond the range edges get a LEVEL_LOW block,
            // or keep their block in overMode. Example with shift -20: the first 20 samples of the
            // range get LEVEL_LOW.
            if ((subIndex + shifterSampleNum) >= selected.EndAddress || (subIndex + shifterSampleNum) <= selected.StartAddress)
            {
              //右側一直線
              if (blocks != null && copyactionBlock)
              {
                blocks[subIndex] = (overMode ? blocks[subIndex] : shifterSampleAction);
              }
            }
            else if (blocks != null && copyactionBlock)
            {
              blocks[subIndex] = actionBlocks[subIndex + shifterSampleNum];
            }
          }
          break;
        }
      }
    }
    #endregion
    #region 快速FFT
    /// <summary>
    /// Applies per-band gains through Algorithm.QEqualizerProcess and returns its output; the float
    /// gains are widened to double first.
    /// </summary>
    public static short[] CalculateFFT(List<float> fftData, short[] sampleData, int sampleRate)
    {
      var output = Algorithm.QEqualizerProcess(sampleData, sampleRate, fftData.Select(gain => (double)gain).ToArray(), false);
      return output;
    }
    #endregion
    #region 位移Tab
    /// <summary>
    /// Applies the node collection to a single channel, expanded sample by sample.
    /// </summary>
    public static void CalculateTakeTurn(this TelrevanFile file, int syncIndex, Selected selected, ObservableCollection<TelrevanNode> collection)
    {
      file.CalculateNonLinear(new ObservableCollection<int> { syncIndex }, selected, collection, false);
    }

    /// <summary>
    /// With isLinear the collection nodes are used as they are, so the curve is straight lines
    /// between them. Otherwise each segment is expanded into per-sample levels truncated to byte,
    /// which gives stair steps, and only DataTurningPoints change.
    /// </summary>
    public static void CalculateNonLinear(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected, ObservableCollection<TelrevanNode> collection, bool isLinear = false)
    {
      var nodes = new List<TelrevanNode>();
      if (isLinear)
      {
        nodes = collection.ToList();
      }
      else
      {
        for (var index = 0; index < collection.Count - 1; index++)
        {
          var start = (int)collection[index].Sample;
          var end = (int)collection[index + 1].Sample;
          // Slope per sample. Example: (0,0) to (4,10) gives 2.5, producing levels 0, 2, 5, 7, 10
          // after truncation.
          var level = (double)(collection[index + 1].Level - collection[index].Level) / (double)(end - start);
          // The end sample of one segment is emitted again as the start of the next; sorting in
          // AddNodesRange puts it in order.
          for (var subIndex = start; subIndex <= end; subIndex++)
          {
            SetNodes(nodes, subIndex, (byte)(level * (subIndex - start) + collection[index].Level));
          }
        }
      }
      foreach (var index in syncIndexs.Where(syncIndex => file.Syncs.ContainsKey(syncIndex)))
      {
        AddNodesRange(file.Syncs[index].DataTurningPoints, file.Format.SampleCount, selected, nodes);
      }
    }
    #endregion
    #region 隨機陶醉
    /// <summary>
    /// Picks a random colour and ramps its red, green and blue parts between their value and 0 or
    /// 255 on the first three channels of the sorted list. Steps are 1, 2 and 3 units per measure,
    /// so the three parts move at different speeds.
    /// </summary>
    public static void CalculateAtRandom(this TelrevanFile file, ObservableCollection<int> syncIndexs, Selected selected)
    {
      var blockInfo = new NormalSignalActionBlock(LevelType.QCOLOR_ATRANDOM, selected.StartAddress, selected.EndAddress);

      var list = syncIndexs.ToList();
      // Sorting makes the lowest index carry red, the next green and the next blue. Unlike the
      // other entry points, indexes are not checked against file.Syncs.
      list.Sort();
      var random = new Random();
      var color = Color.FromArgb(255, (byte)random.Next(0, 256), (byte)random.Next(0, 256), (byte)random.Next(0, 256));
      // Samples per colour step: twice the rounded ratio of file rate to channel rate. Example:
      // 44100 Hz over a channel rate of 100 gives 441*2 = 882.
      var measure = list.ToDictionary(index => index, index => (Convert.ToInt32(Math.Round(file.Format.SamplesPerSecond / (double)file.Syncs[index].Rate, MidpointRounding.AwayFromZero))) * 2);
      var nodes = list.ToDictionary(index => index, index => new List<TelrevanNode>());

      // Each pass adds a node at the current sample, then jumps to where the component reaches 255
      // or 0 and flips direction, so the ramp is drawn by interpolation between two nodes.
      var sample = selected.StartAddress;
      var compareType = color.R != 255; //false為加  TRUE為減
      while (sample <= selected.EndAddress)
      {
        nodes[list[0]].Add(new TelrevanNode(sample, GetColorLevel(color.R)));
        if (sample == selected.EndAddress)
        {
          break;
        }
        // The direction flag true here means rising to 255. Example: measure 10, R 250, range
        // 0..30. The jump reaches 50, past the end, so the walk back gives sample 30 at R 253, and
        // one node closes the ramp at EndAddress.
        if (compareType)
        {
          sample += (255 - color.R) * measure[list[0]];
          color.R = 255;
          if (sample > selected.EndAddress)
          {
            while (sample > selected.EndAddress)
            {
              sample -= measure[list[0]];
              color.R--;
            }
            nodes[list[0]].Add(new TelrevanNode(sample, GetColorLevel(color.R)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[0]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.R)));
            break;
          }
          compareType = false;
        }
        else
        {
          // Falling ramp: R steps of one measure each down to 0, with the same walk back when it
          // passes EndAddress.
          sample += color.R * measure[list[0]];
          color.R = 0;
          if (sample > selected.EndAddress)
          {
            while (sample > selected.EndAddress)
            {
              sample -= measure[list[0]];
              color.R++;
            }
            nodes[list[0]].Add(new TelrevanNode(sample, GetColorLevel(color.R)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[0]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.R)));
            break;
          }
          compareType = true;
        }
      }

      var compareType1 = color.G != 255; //false為加  TRUE為減
      sample = selected.StartAddress;
      while (sample <= selected.EndAddress)//G
      {
        nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(color.G)));
        if (sample == selected.EndAddress)
        {
          break;
        }
        // Green moves by 2 per step. Rising from an odd value reaches 255 exactly. Rising from an
        // even value first ramps to 254, then takes one extra step to 255.
        if (compareType1)
        {
          if (color.G % 2 != 0) //dot false
          {
            sample += (255 - color.G) / 2 * measure[list[1]];
            if (sample > selected.EndAddress)
            {
              color.G = 255;
              while (sample > selected.EndAddress)
              {
                sample -= measure[list[1]];
                color.G -= 2;
              }
              nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(color.G)));
              if (sample == selected.EndAddress)
              {
                break;
              }
              nodes[list[1]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.G)));
              break;
            }
            color.G = 255;
            compareType1 = false;
            continue;
          }
          // Example: G 100 rising takes (255-101)/2 = 77 steps to 254 and then one more to 255.
          sample += (255 - (color.G + 1)) / 2 * measure[list[1]];
          if (sample > selected.EndAddress)
          {
            color.G = 254;
            while (sample > selected.EndAddress)
            {
              sample -= measure[list[1]];
              color.G -= 2;
            }
            nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(color.G)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[1]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.G)));
            break;
          }
          // The node at 254 pins the end of the even ramp, so the last one-unit step is drawn over
          // its own measure.
          nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(254))); //打解決末尾多一格錯誤
          sample += measure[list[1]];
          if (sample > selected.EndAddress)
          {
            sample -= measure[list[1]];
            nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(254))); //打解決末尾多一格錯誤
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[1]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(254)));
            break;
          }
          color.G = 255;
          compareType1 = false;
          continue;
        }
        // Falling from an odd value ramps to 1 and then takes one step to 0. Falling from an even
        // value reaches 0 in G/2 steps, for example 50 steps from 100.
        if (color.G % 2 != 0) //dot false
        {
          sample += (color.G - 1) / 2 * measure[list[1]];
          if (sample > selected.EndAddress)
          {
            color.G = 1;
            while (sample > selected.EndAddress)
            {
              sample -= measure[list[1]];
              color.G += 2;
            }
            nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(color.G)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[1]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.G)));
            break;
          }

          nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(1))); //打解決末尾多一格錯誤
          sample += measure[list[1]];
          if (sample > selected.EndAddress)
          {
            sample -= measure[list[1]];
            nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(1))); //打解決末尾多一格錯誤
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[1]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(1)));
            break;
          }
          color.G = 0;
          compareType1 = true;
          continue;
        }
        sample += color.G / 2 * measure[list[1]];
        if (sample > selected.EndAddress)
        {
          color.G = 0;
          while (sample > selected.EndAddress)
          {
            sample -= measure[list[1]];
            color.G += 2;
          }
          nodes[list[1]].Add(new TelrevanNode(sample, GetColorLevel(color.G)));
          if (sample == selected.EndAddress)
          {
            break;
          }
          nodes[list[1]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.G)));
          break;
        }
        color.G = 0;
        compareType1 = true;
      }

      var compareType2 = color.R != 255; //false為加  TRUE為減
      sample = selected.StartAddress;
      while (sample <= selected.EndAddress)//B
      {
        nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
        if (sample == selected.EndAddress)
        {
          break;
        }
        // Blue moves by 3 per step. When the distance to the target is not a multiple of 3, the
        // ramp stops dot units short and covers the rest in one extra step. Example: B 100 rising
        // has distance 155 and dot 2, so it takes 51 steps to 253 and then one to 255.
        if (compareType2)
        {
          var big = (byte)(255 - color.B);
          var dot = (byte)(big % 3);
          if (dot == 0)
          {
            sample += (big / 3) * measure[list[2]];
            if (sample > selected.EndAddress)
            {
              color.B = 255;
              while (sample > selected.EndAddress)
              {
                sample -= measure[list[2]];
                color.B -= 3;
              }
              nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
              if (sample == selected.EndAddress)
              {
                break;
              }
              nodes[list[2]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.B)));
              break;
            }
            color.B = 255;
            compareType2 = false;
            continue;
          }
          sample += ((big - dot) / 3) * measure[list[2]];
          color.B = (byte)(255 - dot);
          if (sample > selected.EndAddress)
          {
            color.B = 255;
            while (sample > selected.EndAddress)
            {
              sample -= measure[list[2]];
              color.B -= 3;
            }
            nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[2]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.B)));
            break;
          }
          nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
          sample += measure[list[2]];
          if (sample > selected.EndAddress)
          {
            sample -= measure[list[2]];
            nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[2]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.B)));
            break;
          }
          color.B = 255;
          compareType2 = false;
          continue;
        }
        // Falling blue ramps to the remainder B % 3 and then takes one step to 0.
        var big1 = color.B; //big == trun + dot
        var dot1 = (byte)(color.B % 3);
        if (dot1 == 0)
        {
          sample += (big1 / 3) * measure[list[2]];
          if (sample > selected.EndAddress)
          {
            color.B = 0;
            while (sample > selected.EndAddress)
            {
              sample -= measure[list[2]];
              color.B += 3;
            }
            nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
            if (sample == selected.EndAddress)
            {
              break;
            }
            nodes[list[2]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.B)));
            break;
          }
          color.B = 0;
          compareType2 = true;
          continue;
        }
        sample += ((big1 - dot1) / 3) * measure[list[2]];
        color.B = dot1;
        if (sample > selected.EndAddress)
        {
          while (sample > selected.EndAddress)
          {
            sample -= measure[list[2]];
            color.B += 3;
          }
          nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
          if (sample == selected.EndAddress)
          {
            break;
          }
          nodes[list[2]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.B)));
          break;
        }
        nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
        sample += measure[list[2]];
        if (sample > selected.EndAddress)
        {
          sample -= measure[list[2]];
          nodes[list[2]].Add(new TelrevanNode(sample, GetColorLevel(color.B)));
          if (sample == selected.EndAddress)
          {
            break;
          }
          nodes[list[2]].Add(new TelrevanNode(selected.EndAddress, GetColorLevel(color.B)));
          break;
        }
        color.B = 0;
        compareType2 = true;
      }

      // The random block is stamped on every channel in the list, including any beyond the third.
      for (var index = selected.StartAddress; index <= selected.EndAddress; index++)
      {
        foreach (var sync in list)
        {
          file.Syncs[sync].SignalActionData[index] = blockInfo;
        }
      }

      // Channels after the third get an empty node list, so their range reduces to a straight line
      // between the anchors just outside it.
      foreach (var index in list)
      {
        AddNodesRange(file.Syncs[index].DataTurningPoints, file.Format.SampleCount, selected, nodes[index]);
      }

    }

    /// <summary>
    /// Maps 0..255 to 0..100, rounding halves up. Example: 128 gives round(50.196) = 50.
    /// </summary>
    private static byte GetColorLevel(byte color)
    {
      return Convert.ToByte(Math.Round(color / 255.0 * 100.0, MidpointRounding.AwayFromZero));
    }

    /// <summary>
    /// Reads the high byte of a signed 16-bit sample as offset binary. 0x0000 gives 128, 0x7FFF
    /// gives 255, -1 (0xFFFF) gives 127 and 0x8000 gives 0.
    /// </summary>
    private static ushort GetWaveData(short data)
    {
      ushort status = (ushort)data;
      ushort check = 0x8000;
      check &= status;
      if (check == 0x00)
      {
        check = (ushort)(status >> 8);
        check += 0x80;
      }
      else
      {
        check = (ushort)(status >> 8);
        check -= 0x80;
      }

      return check;
    }
    #endregion

    #region Helper
    /// <summary>
    /// Builds a hidden process start info whose arguments are the source, destination and extra
    /// values, each wrapped in double quotes and separated by spaces.
    /// </summary>
    private static ProcessStartInfo CreateStartInfo(string exePath, string sourcePath, string destinationPath, params string[] cmdLines)
    {
      var startInfo = CreateStartInfo();
      startInfo.FileName = exePath;
      var argument = "\"" + sourcePath + "\"" + " \"" + destinationPath + "\"";
      argument = cmdLines.Aggregate(argument, (current, cmdLine) => current + " \"" + cmdLine + "\"");
      startInfo.Arguments = argument;
      return startInfo;
    }

    private static ProcessStartInfo CreateStartInfo()
    {
      // UseShellExecute must be false for standard output and error to be redirected.
      var info = new ProcessStartInfo()
      {
        WindowStyle = ProcessWindowStyle.Hidden,
        CreateNoWindow = true,
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
      };
      return info;
    }

    /// <summary>
    /// Reads the level at index from a sample-sorted node list. The first pair of nodes that
    /// brackets the index is used; an exact node match returns that node's level. A list with fewer
    /// than two nodes, or an index outside them, yields 0.
    /// </summary>
    public static short GetData(this List<TelrevanNode> lists, long index, bool limit = true)
    {
      for (var i = 0; i < lists.Count - 1; i++)
      {
        if (lists[i].Sample <= index && index <= lists[i + 1].Sample)
        {
          if (lists[i].Sample == index)
          {
            return (short)lists[i].Level;
          }
          else if (lists[i + 1].Sample == index)
          {
            return (short)lists[i + 1].Level;
          }
          // Linear interpolation rounded away from zero. Example: (0,0) to (10,100) gives 30 at
          // index 3; (0,0) to (4,10) gives 2.5 at index 1, which rounds to 3.
          var level = (double)(lists[i + 1].Level - lists[i].Level) / (double)(lists[i + 1].Sample - lists[i].Sample);
          var result = Math.Round((index - lists[i].Sample) * level + lists[i].Level, MidpointRounding.AwayFromZero);
          // With limit the result is clamped to 0..100.
          if (limit)
          {
            if (result > 100)
            {
              result = 100;
            }
            if (result < 0)
            {
              result = 0;
            }
          }
          return (sbyte)result;
        }
      }
      return 0;
    }

    /// <summary>
    /// Returns the unclamped level at sample on the line from one node to the next, rounded away
    /// from zero.
    /// </summary>
    private static double InterpolateLevel(TelrevanNode from, TelrevanNode to, long sample)
    {
      return Math.Round(from.Level + (sample - from.Sample) * (double)(to.Level - from.Level) / (to.Sample - from.Sample), MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Collects nodes covering start..start+length-1: a node at start, original nodes met while
    /// scanning toward end, and a node at end. Interpolated endpoints are clamped to 0..100.
    /// Existing nodes are returned by reference, not cloned.
    /// </summary>
    public static List<TelrevanNode> GetDataList(List<TelrevanNode> lists, int start, int length)
    {
      var end = start + length - 1;
      var return_node = new List<TelrevanNode>();
      for (var i = 0; i < lists.Count - 1; i++)
      {
        var count = return_node.Count;
        if (return_node.Count == 0 && lists[i].Sample <= start && start <= lists[i + 1].Sample)
        {
          if (lists[i].Sample == start)
          {
            return_node.Add(lists[i]);
          }
          else if (lists[i + 1].Sample == start)
          {
            return_node.Add(lists[i + 1]);
          }
          else
          {
            var level = (double)(lists[i + 1].Level - lists[i].Level) / (double)(lists[i + 1].Sample - lists[i].Sample);
            var result = Math.Round((start - lists[i].Sample) * level + lists[i].Level, MidpointRounding.AwayFromZero);
            if (result > 100)
            {
              result = 100;
            }
            if (result < 0)
            {
              result = 0;
            }
            return_node.Add(new TelrevanNode(start, (byte)result));
          }
        }

        if (return_node.Count > 0)
        {
          // A length of 1 returns only the node at start.
          if (length == 1)
          {
            return return_node;
          }
          if (lists[i].Sample <= end && end <= lists[i + 1].Sample)
          {
            if (lists[i].Sample == end)
            {
              return_node.Add(lists[i]);
            }
            else if (lists[i + 1].Sample == end)
            {
              return_node.Add(lists[i + 1]);
            }
            else
            {
              var level = (double)(lists[i + 1].Level - lists[i].Level) / (double)(lists[i + 1].Sample - lists[i].Sample);
              var result = Math.Round((end - lists[i].Sample) * level + lists[i].Level, MidpointRounding.AwayFromZero);
              if (result > 100)
              {
                result = 100;
              }
              if (result < 0)
              {
                result = 0;
              }
              return_node.Add(new TelrevanNode(end, (byte)result));
            }
            return return_node;
          }
        }
        if (return_node.Count > 0 && count == return_node.Count)
        {
          return_node.Add(lists[i]);
        }
      }
      return return_node;
    }

    /// <summary>
    /// Appends a node, first dropping the last one when the last two already have this level, so a
    /// flat run keeps only its first and latest node. Example: level 5 at samples 0..3 leaves (0,5)
    /// and (3,5).
    /// </summary>
    public static void SetNodes(List<TelrevanNode> lists, int sample, byte level)
    {
      if (lists.Count >= 2 && lists[lists.Count - 1].Level == level && lists[lists.Count - 2].Level == level)
      {
        lists.RemoveAt(lists.Count - 1);
      }

      lists.Add(new TelrevanNode(sample, level));
    }

    /// <summary>
    /// Same rule for an observable collection, where each removal and addition raises its own
    /// change notification.
    /// </summary>
    public static void SetNodes(ObservableCollection<TelrevanNode> lists, int sample, byte level)
    {
      if (lists.Count >= 2 && lists[lists.Count - 1].Level == level && lists[lists.Count - 2].Level == level)
      {
        lists.RemoveAt(lists.Count - 1);
      }

      lists.Add(new TelrevanNode(sample, level));
    }

    /// <summary>
    /// Sorts by the nodes' default ordering, then drops the middle node of every three consecutive
    /// equal levels. Four nodes at level 5 keep only the first and last. Marking happens on the
    /// sorted list before removal, so overlapping triples are all found.
    /// </summary>
    public static void ArrangeNodes(List<TelrevanNode> nodes)
    {
      nodes.Sort();

      var delete = new List<TelrevanNode>();
      for (var index = 0; index < nodes.Count - 2; index++)
      {
        if (nodes[index].Level == nodes[index + 1].Level && nodes[index + 2].Level == nodes[index + 1].Level) //若3點為同1Level，則刪去中間那1點(該點上前面1點一樣)
        {
          delete.Add(nodes[index + 1]);
        }
      }

      foreach (var node in delete)
      {
        nodes.Remove(node);
      }
    }

    /// <summary>
    /// Replaces the part of a node list inside the range with addNodes. Nodes outside are kept, and
    /// anchors at StartAddress-1 and EndAddress+1 carry the old interpolated level, so the curve
    /// outside stays as it was. The list is filled in place, so existing references to it see the
    /// result.
    /// </summary>
    public static void AddNodesRange(this List<TelrevanNode> nodes, int sampleCount, Selected selected, List<TelrevanNode> addNodes, bool limit = true)
    {
      var temporaryNodes = nodes.Where(point => point.Sample < selected.StartAddress || point.Sample > selected.EndAddress).ToList();
      // With limit, anchors at sample -1 and at sampleCount are skipped; the shifter passes false
      // because its padded baseline covers those positions.
      if (!limit || selected.StartAddress != 0)
      {
        if (nodes.All(point => point.Sample != selected.StartAddress - 1))
        {
          temporaryNodes.Add(new TelrevanNode(selected.StartAddress - 1, GetData(nodes, selected.StartAddress - 1, true)));
        }
      }

      if (!limit || selected.EndAddress + 1 != sampleCount)
      {
        if (nodes.All(point => point.Sample != selected.EndAddress + 1))
        {
          temporaryNodes.Add(new TelrevanNode(selected.EndAddress + 1, GetData(nodes, selected.EndAddress + 1, true)));
        }
      }

      // Anchors and kept nodes are computed before Clear, since GetData reads the old contents.
      nodes.Clear();
      nodes.AddRange(temporaryNodes);
      nodes.AddRange(addNodes);

      ArrangeNodes(nodes);
    }

    /// <summary>
    /// Derives action blocks from consecutive node pairs. A flat pair at 100 gives LEVEL_HIGH,
    /// another flat level gives LevelControl, and rising or falling pairs give Ascend or Descend.
    /// Each block covers its pair's span inclusive, so a shared sample takes the later pair's
    /// block.
    /// </summary>
    internal static void SignalActionDataChange(TelrevanSync sync, List<TelrevanNode> nodes)
    {
      for (var index = 0; index < nodes.Count - 1; index++)
      {
        var start = nodes[index].Sample;
        var end = nodes[index + 1].Sample;
        ISignalActionBlock blockInfo;
        if (nodes[index].Level == nodes[index + 1].Level)
        {
          if (nodes[index].Level == 100)
          {
            blockInfo = new NormalSignalActionBlock(LevelType.LEVEL_HIGH, start, end);
          }
          else
          {
            blockInfo = new LevelControlSignalActionBlock((byte)nodes[index].Level, start, end);
          }
        }
        else
        {
          // A one-sample step after the first pair starts at its later sample. Example:
          // (29,80),(30,0) writes a Descend block only at 30, and sample 29 keeps the previous
          // pair's block.
          if ((Math.Abs(nodes[index].Sample - nodes[index + 1].Sample) == 1) && index != 0)//增加防呆
          {
            start = start + 1;
          }
          if (nodes[index].Level < nodes[index + 1].Level)
          {
            blockInfo = new AscendSignalActionBlock((byte)nodes[index].Level, (byte)nodes[index + 1].Level, start, end);
          }
          else
          {
            blockInfo = new DescendSignalActionBlock((byte)nodes[index].Level, (byte)nodes[index + 1].Level, start, end);
          }
        }
        for (var sample = start; sample <= nodes[index + 1].Sample; sample++)
        {
          sync.SignalActionData[(int)sample] = blockInfo;
        }
      }
    }
    #endregion
  }
}
