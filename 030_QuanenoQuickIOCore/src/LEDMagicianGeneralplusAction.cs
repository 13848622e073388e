/*
 * Reads an action that steps a set of output channels through repeating amplitude sequences at a
 * fixed rate, and renders the sequence for one channel into signal nodes. Serialize keeps only
 * channel rows that hold at least one step other than 0xFFFF, keyed by zero-based channel index.
 * CalculateSignal splits StartAddress to EndAddress into cycles of step periods derived from the
 * sample rate and Frequency. It writes a held level for each step, then trims the nodes, updates
 * the action data and adds the nodes to the sync.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    class LEDMagicianGeneralplusAction : AbstractMultiGeneralplusAction
    {
        /// <inheritdoc />
        public override MultiGeneralplusActionType Type => MultiGeneralplusActionType.LEDMagician;

        /// <summary>
        /// 每個步驟的振幅資訊
        /// </summary>
        public Dictionary<int, List<ushort>> Steps { get; private set; } = new Dictionary<int, List<ushort>>();
        /// <summary>
        /// Frequency
        /// </summary>
        public double Frequency { get; private set; }
        /// <inheritdoc />
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            binaryReader.ReadBytes(4);
            // Frequency is a 16.16 fixed-point value: a whole part of 3 and a fraction of 32768
            // give 3.5.
            Frequency = binaryReader.ReadUInt16() + binaryReader.ReadUInt16() / 65536.0;
            var syncCount = binaryReader.ReadUInt16();
            var stepCount = binaryReader.ReadUInt16();
            // After eight skipped bytes come syncCount rows, each holding stepCount UInt16 values.
            binaryReader.ReadBytes(8);
            Steps.Clear();
            for (var i = 0; i < syncCount; i++)
            {
                var items = new List<ushort>();
                for (var j = 0; j < stepCount; j++)
                {
                    items.Add(binaryReader.ReadUInt16());
                }
                // A row whose steps are all 0xFFFF, or that has no steps, is dropped, so the keys
                // in Steps may skip channel indexes.
                if (items.Any(step => step != 0xFFFF))
                {
                    Steps.Add(i, items);
                }
            }
        }
        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    Steps : {Steps.Count}",
            };
            foreach (var step in Steps)
            {
                var stepInfos = new List<string>();
                for (var j = 0; j < step.Value.Count; j++)
                {
                    stepInfos.Add($"Step{j + 1} : {step.Value[j]}");
                }
                info.Add($"        Sync : IO{step.Key + 1}, {string.Join(", ", stepInfos)}");
            }
            return base.ToString() + "\n" + string.Join("\n", info);
        }
        /// <inheritdoc />
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
            var totalLength = (int)sync.DataTurningPoints[sync.DataTurningPoints.Count - 1].Sample + 1;
            // One step lasts sampleRate / Frequency samples, never fewer than 2; 44100 at 100
            // gives 441.
            double singlePeriodSampleCount = sampleRate / Frequency;
            if (singlePeriodSampleCount < 2)
            {
                singlePeriodSampleCount = 2;
            }
            foreach (var step in Steps.Where(step => step.Key == key))
            {
                var nodes = new List<TelrevanNode>();
                // Enough whole cycles are made to cover the span, so the last one may run past
                // EndAddress. For example, 441 samples by 4 steps is 1764 per cycle, and a
                // 10000-sample span needs ceil(5.67) = 6 cycles.
                var singleStepRepeatCount = Convert.ToInt32(Math.Ceiling((EndAddress - StartAddress + 1) / (singlePeriodSampleCount * step.Value.Count)));
                for (var p = 0; p < singleStepRepeatCount; p++)
                {
                    for (int i = 0; i < step.Value.Count; i++)
                    {
                        // Turns are rounded offsets from StartAddress: step i of cycle p starts at
                        // p cycle lengths plus i step lengths, and ends where step i + 1 starts.
                        var firstTurn = Convert.ToInt32(Math.Round(p * (singlePeriodSampleCount * step.Value.Count) + i * singlePeriodSampleCount, MidpointRounding.AwayFromZero));
                        var secondTurn = Convert.ToInt32(Math.Round(p * (singlePeriodSampleCount * step.Value.Count) + (i + 1) * singlePeriodSampleCount, MidpointRounding.AwayFromZero));
                        // If the last node already lies at or past this turn, it is replaced by
                        // one at the sample just before, holding the value GetData gives there, so
                        // the new node follows it.
                        if (nodes.Count > 0 && nodes[nodes.Count - 1].Sample >= firstTurn + StartAddress)
                        {
                            var lastData = (byte)AlgorithmUtil.GetData(nodes, firstTurn - 1 + StartAddress, true);
                            nodes.RemoveAt(nodes.Count - 1);
                            AlgorithmUtil.SetNodes(nodes, firstTurn - 1 + StartAddress, lastData);
                        }
                        AlgorithmUtil.SetNodes(nodes, firstTurn + StartAddress, GeneralplusFileManager.CalculateValue(this, step.Value[i]));
                        if (nodes.Count > 0 && nodes[nodes.Count - 1].Sample >= secondTurn + StartAddress)
                        {
                            var lastData = (byte)AlgorithmUtil.GetData(nodes, secondTurn - 1 + StartAddress, true);
                            nodes.RemoveAt(nodes.Count - 1);
                            AlgorithmUtil.SetNodes(nodes, secondTurn - 1 + StartAddress, lastData);
                        }
                        // Both turns get the step's value, so the level holds flat across the
                        // whole step.
                        AlgorithmUtil.SetNodes(nodes, secondTurn + StartAddress, GeneralplusFileManager.CalculateValue(this, step.Value[i]));
                    }
                }
                GeneralplusFileManager.GetRange(this, nodes, 0);
                AlgorithmUtil.SignalActionDataChange(sync, nodes);
                GeneralplusFileManager.AddNodesRange(this, sync, totalLength, nodes);
            }
        }
        /// <inheritdoc />
        public override object Clone()
        {
            var action = (LEDMagicianGeneralplusAction)base.Clone();
            // The dictionary is new, but both objects share the same step list instances inside
            // it.
            action.Steps = new Dictionary<int, List<ushort>>(Steps);
            return action;
        }
    }
}
