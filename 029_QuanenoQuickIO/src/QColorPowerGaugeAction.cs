/*
 * Builds a color gradient by sampling 128 evenly spaced points along an open route on a circular
 * color palette, then lets CalculatePowerGauge turn that gradient into one color per address of
 * the selected range. SetColor splits each address's color into red, green and blue levels, and
 * one command is written onto every selected sync present in the file. The color order then
 * assigns each channel to one of the sorted syncs, per-channel offsets are applied and clamped,
 * and CalculateTakeTurn is called once per channel. QColorOnRouteAction derives from this class
 * and reuses SetColor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;

namespace Quaneno.Quick_IO
{
  internal class QColorPowerGaugeAction : AbstractAction
  {
    internal QColorPowerGaugeAction(ViewModel viewModel)
      : base(viewModel, true) { }

    /// <summary>
    /// Scales a 0–255 channel byte to a 0–100 level, rounding midpoints away from zero: 128 gives
    /// 50.196 → 50, 191 gives 74.9 → 75, and 255 gives 100; AlgorithmUtil.SetNodes then records it
    /// for the given address.
    /// </summary>
    protected void SetColor(ObservableCollection<TelrevanNode> collection, int sample, byte value)
    {
      AlgorithmUtil.SetNodes(collection, sample,
        (byte) Convert.ToInt32(Math.Round(value / 255d * 100, MidpointRounding.AwayFromZero)));
    }

    protected internal override bool Run(
      CancellationToken cancellationToken = default(CancellationToken),
      IProgressHandler handler = null)
    {
      // The list is sorted low to high, and the switch below reads positions 0 to 2, so at least
      // three syncs must be selected.
      var selectSyncIndexs = ViewModel.SelectSyncIndexs.Value.ToList();
      selectSyncIndexs.Sort();
      // One command records these settings and is written to every selected sync at each address;
      // unlike the route action, it carries no loop flag.
      var command = new QColorPowerGaugeSignalActionBlock(
          new byte[]
          {
            (byte) ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value,
            (byte) ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value,
            (byte) ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value
          },
          ViewModel.ColorPowerGaugeViewModel.ColorType.Value,
          ViewModel.ColorPowerGaugeViewModel.CirclePaletteColorType.Value,
          ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value.Select(
            colorPoint => new Point(colorPoint.X, colorPoint.Y)).ToList(),
          ViewModel.Selected.StartAddress,
          ViewModel.Selected.EndAddress,
          selectSyncIndexs.Select(index => (byte) index).ToArray());
      // Inputs for CalculateHSV are an area of size 441 centered at (220.5, 220.5) and reversed
      // copies of the palette tables, since LINQ Reverse leaves the originals unchanged.
      var cacheColorArea = 441d;
      var cacheCenterPoint = new Point(cacheColorArea / 2d, cacheColorArea / 2d);
      var palette = Settings.CirclePaletteColors[ViewModel.ColorPowerGaugeViewModel.CirclePaletteColorType.Value];
      var hueArray = palette.HueArray.Reverse().ToArray();
      var saturationArray = palette.SaturationArray.Reverse().ToArray();
      var valueArray = palette.ValueArray.Reverse().ToArray();
      var valueArrayKeys = new ushort[0];
      var valueArrays = new Dictionary<ushort, KeyValuePair<ushort, double>[]>();
      // Extra value tables exist only for a MultiCirclePaletteColor; other palettes pass an empty
      // key array and dictionary.
      var multiPalette = palette as MultiCirclePaletteColor;
      if (multiPalette != null)
      {
        valueArrayKeys = multiPalette.ValueArrays.Keys.Reverse().ToArray();
        foreach (var valueArrayKV in multiPalette.ValueArrays)
        {
          valueArrays.Add(valueArrayKV.Key, valueArrayKV.Value.Reverse().ToArray());
        }
      }
      // Length of the open route, with no closing segment added here; fewer than two points leave
      // it 0, and then no sample is produced.
      double linearColorPointDistanceTotal = 0;
      for (int colorPointIndex = 0;
        colorPointIndex < ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value.Count - 1;
        colorPointIndex++)
      {
        linearColorPointDistanceTotal += System.Math.Sqrt(
          System.Math.Pow(ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value[colorPointIndex].X
                            - ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value[
                              colorPointIndex + 1].X, 2) +
          System.Math.Pow(ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value[colorPointIndex].Y
                            - ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value[
                              colorPointIndex + 1].Y, 2));
      }
      // Holds one color per sample, in route order.
      var computedColors = new List<Color>();
      var tolerance = Settings.TOLERANCE;
      // Samples the fractions 0, 1/128, ..., 127/128, so the route's final point itself is never
      // sampled; on a route of length 40, sample 64 is fraction 0.5, i.e. 20 units in.
      for (int split = 0; split < 128; split++)
      {
        double nextAddition = split / 128d;
        double linearColorPointDistance = 0;
        for (int colorPointIndex = 1;
          colorPointIndex < ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value.Count;
          colorPointIndex++)
        {
          var currentPoint = ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value[colorPointIndex];
          var selectedPoint = ViewModel.ColorPowerGaugeViewModel.ColorPoints.Value[colorPointIndex - 1];
          double before = linearColorPointDistance;
          linearColorPointDistance += System.Math.Sqrt(
            System.Math.Pow(currentPoint.X - selectedPoint.X, 2) +
            System.Math.Pow(currentPoint.Y - selectedPoint.Y, 2));
          double after = linearColorPointDistance;
          // The first segment whose cumulative share brackets the fraction is used; a zero total
          // makes both ratios NaN, so that sample adds no color.
          if (nextAddition >= before / linearColorPointDistanceTotal
              && nextAddition <= after / linearColorPointDistanceTotal)
          {
            // addition is the distance into this segment, e.g. 20 units into a 30-long segment
            // from (0,0) to (30,0) lands on (20,0).
            double addition = nextAddition * linearColorPointDistanceTotal - before;
            // A coordinate that barely changes over the segment keeps the start value instead of
            // being interpolated.
            bool isEqualsX = System.Math.Abs(currentPoint.X - selectedPoint.X) < tolerance;
            bool isEqualsY = System.Math.Abs(currentPoint.Y - selectedPoint.Y) < tolerance;
            double positionX = isEqualsX ?
              selectedPoint.X :
              selectedPoint.X + addition * ((currentPoint.X - selectedPoint.X) / (after - before));
            double positionY = isEqualsY ?
              selectedPoint.Y :
              selectedPoint.Y + addition * ((currentPoint.Y - selectedPoint.Y) / (after - before));
            double hue, saturation, value;
            GuiFactory.CalculateHSV(hueArray,
              saturationArray,
              valueArray,
              valueArrays,
              valueArrayKeys,
              positionX,
              positionY,
              cacheCenterPoint,
              ViewModel.ColorPowerGaugeViewModel.CirclePaletteColorType.Value,
              cacheColorArea,
              out hue,
              out saturation,
              out value);
            // HSVToRGB receives the hue divided by 360, e.g. 180 becomes 0.5.
            var colorRGB = GuiCalculateUtil.HSVToRGB(hue / 360d, saturation, value);
            computedColors.Add(colorRGB);
            break;
          }
        }
      }
      // The sampled gradient is replaced by CalculatePowerGauge's result, which is read below by
      // offset from StartAddress, so it must hold an entry for each address through EndAddress.
      computedColors = AlgorithmUtil.CalculatePowerGauge(ViewModel.TelrevanFile,
        ViewModel.Selected,
        computedColors);
      var redNodes = new ObservableCollection<TelrevanNode>();
      var greenNodes = new ObservableCollection<TelrevanNode>();
      var blueNodes = new ObservableCollection<TelrevanNode>();
      for (int node = ViewModel.Selected.StartAddress; node <= ViewModel.Selected.EndAddress; node++)
      {
        var colorRGB = computedColors[(node - ViewModel.Selected.StartAddress)];
        SetColor(redNodes, node, colorRGB.R);
        SetColor(greenNodes, node, colorRGB.G);
        SetColor(blueNodes, node, colorRGB.B);
        // Selected syncs absent from the file are skipped; each present sync gets the command at
        // this address.
        var currentSyncs = ViewModel.SelectSyncIndexs.Value.Where(syncIndex =>
            ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex));
        foreach (var syncIndex in currentSyncs)
        {
          ViewModel.TelrevanFile.Syncs[syncIndex].SignalActionData[node] = command;
        }
      }
      // If ColorType matches none of the cases, every channel targets sync index 0 with no offset.
      var colorAssignment = new RGBColor(0, 0, 0);
      var offset = new int[3];
      // Each channel gets one sorted sync plus the offset entered for that position, e.g. BRG with
      // sorted syncs [4, 7, 9] sends red to 7 with SecondOffset, green to 9 with ThirdOffset and
      // blue to 4 with FirstOffset.
      switch (ViewModel.ColorPowerGaugeViewModel.ColorType.Value)
      {
        case ColorType.RGB:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[2]);
          offset = new[]
          {
            ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value
          };
          break;
        case ColorType.RBG:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[1]);
          offset = new[]
          {
            ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value
          };
          break;
        case ColorType.GRB:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[2]);
          offset = new[]
          {
            ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value
          };
          break;
        case ColorType.BRG:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[0]);
          offset = new[]
          {
            ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value
          };
          break;
        case ColorType.GBR:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[1]);
          offset = new[]
          {
            ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value
          };
          break;
        case ColorType.BGR:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[0]);
          offset = new[]
          {
            ViewModel.ColorPowerGaugeViewModel.ThirdOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.SecondOffset.Value,
            ViewModel.ColorPowerGaugeViewModel.FirstOffset.Value
          };
          break;
      }
      var rgbNodesDic = new Dictionary<int, ObservableCollection<TelrevanNode>>
      {
        {0, redNodes},
        {1, greenNodes},
        {2, blueNodes}
      };
      // Applied only after every address has its levels; results are clamped to 0–100, so 95 + 10
      // gives 100 and 5 - 20 gives 0.
      foreach (var rgbNodesKeyValue in rgbNodesDic)
      {
        if (offset[rgbNodesKeyValue.Key] != 0)
        {
          foreach (var node in rgbNodesDic[rgbNodesKeyValue.Key])
          {
            node.Level += offset[rgbNodesKeyValue.Key];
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
      // Each channel's adjusted levels go to CalculateTakeTurn with its assigned sync index.
      AlgorithmUtil.CalculateTakeTurn(ViewModel.TelrevanFile, (int) colorAssignment.Red.Value,
        ViewModel.Selected, redNodes);
      AlgorithmUtil.CalculateTakeTurn(ViewModel.TelrevanFile, (int) colorAssignment.Green.Value,
        ViewModel.Selected, greenNodes);
      AlgorithmUtil.CalculateTakeTurn(ViewModel.TelrevanFile, (int) colorAssignment.Blue.Value,
        ViewModel.Selected, blueNodes);
      // Marks the view model as edited; the method reports success whenever it reaches this point.
      ViewModel.Editing.Value = true;
      return true;
    }
  }
}
