/*
 * Turns the color points into three level curves and writes each onto one of the selected syncs.
 * The selected sync indices are sorted, and ColorType decides which of the first three takes red,
 * green and blue. Each color point becomes one node per channel at its sample, scaled from 0..255
 * to 0..100. When the previous point does not change gradually, an extra hold node is added before
 * it. Per-slot offsets are added and clamped, each channel list goes to CalculateTakeTurn, and one
 * QColorTakeTurnSignalActionBlock recording the settings is written over the selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    internal class QColorTakeTurnAction : AbstractAction
    {
        internal QColorTakeTurnAction(ViewModel viewModel) : base(viewModel, true)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = default)
        {
            // Sorting ascending makes list[0], list[1] and list[2] the three lowest selected sync
            // indices. The ColorType switch needs at least three entries, or its indexing throws.
            List<int> list = ViewModel.SelectSyncIndexs.Value.ToList();
            list.Sort();
            // The block records the selection, the offsets in First/Second/Third order, the color
            // type, each color point and the sorted sync indices as bytes. Each point's HSL
            // components are packed into the R, G and B slots of a Color. The same instance is
            // later written to every sample.
            QColorTakeTurnSignalActionBlock block = new QColorTakeTurnSignalActionBlock
            (
                startSample: ViewModel.Selected.StartAddress,
                endSample: ViewModel.Selected.EndAddress,
                offsets: new byte[] 
                {
                    (byte)ViewModel.ColorTakeTurnViewModel.FirstOffset.Value, 
                    (byte)ViewModel.ColorTakeTurnViewModel.SecondOffset.Value, 
                    (byte)ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value, 
                },
                colorType: ViewModel.ColorTakeTurnViewModel.ColorType.Value,
                colorPoints: ViewModel.ColorTakeTurnViewModel.ColorPoints.Value
                    .Select
                    (
                        colorPoint => new TelrevanColorPoint
                        (
                            sample: colorPoint.Sample.Value,
                            rgbColor: Color.FromArgb
                            (
                                (int)colorPoint.RGBColor.Red.Value, 
                                (int)colorPoint.RGBColor.Green.Value, 
                                (int)colorPoint.RGBColor.Blue.Value
                            ),
                            hslColor: Color.FromArgb 
                            (
                                (int)colorPoint.HSLColor.Hue.Value, 
                                (int)colorPoint.HSLColor.Saturation.Value, 
                                (int)colorPoint.HSLColor.Luminosity.Value
                            ),
                            gradualChange: colorPoint.GradualChange.Value
                        )
                    )
                    .ToList(),
                colors: list.Select(index => (byte)index).ToArray()
            );

            // One node list per channel, holding channel values scaled to 0..100.
            ObservableCollection<TelrevanNode> red = new ObservableCollection<TelrevanNode>();
            ObservableCollection<TelrevanNode> green = new ObservableCollection<TelrevanNode>();
            ObservableCollection<TelrevanNode> blue = new ObservableCollection<TelrevanNode>();

            for (int i = 0; i < ViewModel.ColorTakeTurnViewModel.ColorPoints.Value.Count; i++)
            {
                // When the previous point does not change gradually, a node one sample before the
                // current point repeats the previous level. For example, previous at 100 with red
                // 128 and current at 200: red gets 50 at 199, then the current level at 200. A
                // current point at 101 gets no hold node, since it would land on sample 100.
                if (i != 0 && ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i - 1].GradualChange.Value == false) 
                {
                    if (ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value - 1 > ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i - 1].Sample.Value)
                    {
                        red.Add(new TelrevanNode(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value - 1, (int)System.Math.Round(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i - 1].RGBColor.Red.Value / 255.0 * 100.0)));
                        green.Add(new TelrevanNode(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value - 1, (int)System.Math.Round(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i - 1].RGBColor.Green.Value / 255.0 * 100.0, System.MidpointRounding.AwayFromZero)));
                        blue.Add(new TelrevanNode(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value - 1, (int)System.Math.Round(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i - 1].RGBColor.Blue.Value / 255.0 * 100.0, System.MidpointRounding.AwayFromZero)));
                    }
                }

                // Scaling examples: 255 gives 100, 128 gives 50 (50.196 rounded) and 0 gives 0.
                red.Add(new TelrevanNode(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value, (int)System.Math.Round(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].RGBColor.Red.Value / 255.0 * 100.0, System.MidpointRounding.AwayFromZero)));
                green.Add(new TelrevanNode(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value, (int)System.Math.Round(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].RGBColor.Green.Value / 255.0 * 100.0, System.MidpointRounding.AwayFromZero)));
                blue.Add(new TelrevanNode(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].Sample.Value, (int)System.Math.Round(ViewModel.ColorTakeTurnViewModel.ColorPoints.Value[i].RGBColor.Blue.Value / 255.0 * 100.0, System.MidpointRounding.AwayFromZero)));
            }

            // backColor is not shown as a color. Its Red, Green and Blue hold the sync index each
            // channel is written to, and backOffset holds each channel's offset. For a ColorType
            // not listed below, both stay zero.
            RGBColor backColor = new RGBColor(0, 0, 0);
            int[] backOffset = new int[3];

            // Each case pairs a channel with a list slot and takes that slot's offset, so
            // FirstOffset always goes with list[0], SecondOffset with list[1] and ThirdOffset with
            // list[2]. For GRB, red writes list[1] with SecondOffset and green writes list[0] with
            // FirstOffset.
            switch (ViewModel.ColorTakeTurnViewModel.ColorType.Value)
            {
                case ColorType.RGB:
                        backColor = new RGBColor((byte)list[0], (byte)list[1], (byte)list[2]);
                        backOffset = new int[]
                        {
                            ViewModel.ColorTakeTurnViewModel.FirstOffset.Value, 
                            ViewModel.ColorTakeTurnViewModel.SecondOffset.Value, 
                            ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value, 
                        };
                    break;

                case ColorType.RBG:
                    backColor = new RGBColor((byte)list[0], (byte)list[2], (byte)list[1]);
                    backOffset = new int[]
                    {
                            ViewModel.ColorTakeTurnViewModel.FirstOffset.Value,
                            ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value,
                            ViewModel.ColorTakeTurnViewModel.SecondOffset.Value,
                    };
                    break;

                case ColorType.GRB:
                    backColor = new RGBColor((byte)list[1], (byte)list[0], (byte)list[2]);
                    backOffset = new int[]
                    {
                        ViewModel.ColorTakeTurnViewModel.SecondOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.FirstOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value,
                    };
                    break;

                case ColorType.BRG:
                    backColor = new RGBColor((byte)list[1], (byte)list[2], (byte)list[0]);
                    backOffset = new int[]
                    {
                        ViewModel.ColorTakeTurnViewModel.SecondOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.FirstOffset.Value,
                    };
                    break;

                case ColorType.GBR:
                    backColor = new RGBColor((byte)list[2], (byte)list[0], (byte)list[1]);
                    backOffset = new int[]
                    {
                        ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.FirstOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.SecondOffset.Value,
                    };
                    break;

                case ColorType.BGR:
                    backColor = new RGBColor((byte)list[2], (byte)list[1], (byte)list[0]);
                    backOffset = new int[]
                    {
                        ViewModel.ColorTakeTurnViewModel.ThirdOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.SecondOffset.Value,
                        ViewModel.ColorTakeTurnViewModel.FirstOffset.Value,
                    };
                    break;
            }

            // Keys 0, 1 and 2 index backOffset, pairing each channel list with its offset.
            Dictionary<int, ObservableCollection<TelrevanNode>> backPoints = new Dictionary<int, ObservableCollection<TelrevanNode>>
            {
                { 0, red },
                { 1, green },
                { 2, blue },
            };

            foreach (var item in backPoints)
            {
                // A zero offset skips the loop. Otherwise levels shift in place and clamp to
                // 0..100, so 95 + 10 gives 100 and 5 - 10 gives 0.
                if (backOffset[item.Key] != 0)
                {
                    foreach (var node in backPoints[item.Key])
                    {
                        node.Level += backOffset[item.Key];
                        if (node.Level < 0)
                        {
                            node.Level = 0;
                        }
                        else if (node.Level > 100)
                        {
                            node.Level = 100;
                        }
                    }
                }
            }

            // Each channel's node list, with offsets already applied, goes to the sync index the
            // switch chose for that channel.
            AlgorithmUtil.CalculateTakeTurn(ViewModel.TelrevanFile, backColor.Red.Value, ViewModel.Selected, red);
            AlgorithmUtil.CalculateTakeTurn(ViewModel.TelrevanFile, backColor.Green.Value, ViewModel.Selected, green);
            AlgorithmUtil.CalculateTakeTurn(ViewModel.TelrevanFile, backColor.Blue.Value, ViewModel.Selected, blue);

            // The loop includes EndAddress. The block goes to every existing selected sync, not
            // only the three channel syncs.
            for (int i = ViewModel.Selected.StartAddress; i < ViewModel.Selected.EndAddress + 1; i++)
            {
                foreach (var selectedSyncIndex in ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex)))
                {
                    ViewModel.TelrevanFile.Syncs[selectedSyncIndex].SignalActionData[i] = block;
                }
            }

            ViewModel.Editing.Value = true;

            return true;
        }
    }
}
