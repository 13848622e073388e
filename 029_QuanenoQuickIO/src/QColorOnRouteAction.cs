/*
 * Paints a selected address range with colors picked along a route of points on a circular color
 * palette, and the route may close into a loop. Run first totals the route length. It then maps
 * each address to a fraction of that length, finds the segment holding that distance, interpolates
 * a palette position and turns its HSV color into red, green and blue levels. The same pass writes
 * one command onto every selected sync present in the file. Afterwards the color order decides
 * which sorted sync gets each channel, per-channel offsets are applied and clamped, and
 * CalculateTakeTurn runs once per channel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;

namespace Quaneno.Quick_IO
{
  /// <summary>
  /// Keeps the base class's SetColor level conversion but replaces Run with a route that can close
  /// back to its first point.
  /// </summary>
  internal class QColorOnRouteAction : QColorPowerGaugeAction
  {
    internal QColorOnRouteAction(ViewModel viewModel)
      : base(viewModel) { }

    protected internal override bool Run(
      CancellationToken cancellationToken = default(CancellationToken),
      IProgressHandler handler = null)
    {
      // Sorting gives the syncs a fixed low-to-high order; the color-type switch below reads
      // positions 0, 1 and 2 of this list, so at least three selected syncs are required.
      var selectSyncIndexs = ViewModel.SelectSyncIndexs.Value.ToList();
      selectSyncIndexs.Sort();
      // One command records the settings used and is later written to every selected sync at each
      // address; its offsets are narrowed to bytes, so without overflow checking a negative offset
      // such as -10 is stored as 246.
      var command = new QColorOnRouteSignalActionBlock(
          new byte[] {
              (byte) ViewModel.ColorOnRouteViewModel.FirstOffset.Value,
              (byte) ViewModel.ColorOnRouteViewModel.SecondOffset.Value,
              (byte) ViewModel.ColorOnRouteViewModel.ThirdOffset.Value
          },
          ViewModel.ColorOnRouteViewModel.ColorType.Value,
          ViewModel.ColorOnRouteViewModel.CirclePaletteColorType.Value,
          ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Select(
            colorPoint => new Point(colorPoint.X, colorPoint.Y)).ToList(),
          ViewModel.ColorOnRouteViewModel.Loop.Value,
          ViewModel.Selected.StartAddress,
          ViewModel.Selected.EndAddress,
          selectSyncIndexs.Select(index => (byte) index).ToArray());

      // Route positions are passed to CalculateHSV together with this area size and its center,
      // here (220.5, 220.5).
      var cacheColorArea = 441d;
      var cacheCenterPoint = new Point(cacheColorArea / 2d, cacheColorArea / 2d);
      var palette = Settings.CirclePaletteColors[ViewModel.ColorOnRouteViewModel.CirclePaletteColorType.Value];
      // LINQ Reverse returns new sequences, so the palette's own tables stay unchanged and
      // CalculateHSV receives reversed copies.
      var hueArray = palette.HueArray.Reverse().ToArray();
      var saturationArray = palette.SaturationArray.Reverse().ToArray();
      var valueArray = palette.ValueArray.Reverse().ToArray();
      var valueArrayKeys = new ushort[0];
      var valueArrays = new Dictionary<ushort, KeyValuePair<ushort, double>[]>();
      // Only a MultiCirclePaletteColor supplies the extra value tables, with their key order
      // reversed as well; any other palette passes the empty key array and dictionary.
      var multiPalette = palette as MultiCirclePaletteColor;
      if (multiPalette != null)
      {
        valueArrayKeys = multiPalette.ValueArrays.Keys.Reverse().ToArray();
        foreach (var valueArrayKV in multiPalette.ValueArrays)
        {
          valueArrays.Add(valueArrayKV.Key, valueArrayKV.Value.Reverse().ToArray());
        }
      }
      // Total route length is the sum of straight distances between consecutive points, e.g.
      // (0,0), (30,0), (30,10) give 30 + 10 = 40; with fewer than two points it stays 0.
      double linearColorPointDistanceTotal = 0;
      for (int colorPointIndex = 0;
        colorPointIndex < ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count - 1;
        colorPointIndex++)
      {
        linearColorPointDistanceTotal += System.Math.Sqrt(
          System.Math.Pow(ViewModel.ColorOnRouteViewModel.ColorPoints.Value[colorPointIndex].X
                            - ViewModel.ColorOnRouteViewModel.ColorPoints.Value[colorPointIndex + 1].X, 2) +
          System.Math.Pow(ViewModel.ColorOnRouteViewModel.ColorPoints.Value[colorPointIndex].Y
                            - ViewModel.ColorOnRouteViewModel.ColorPoints.Value[colorPointIndex + 1].Y, 2));
      }
      // A loop closes only with three or more points, adding the segment from the last point back
      // to the first, so the route above grows to 40 + sqrt(1000) ≈ 71.6.
      if (ViewModel.ColorOnRouteViewModel.Loop.Value
          && ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count >= 3)
      {
        linearColorPointDistanceTotal += System.Math.Sqrt(
          System.Math.Pow(
            ViewModel.ColorOnRouteViewModel.ColorPoints.Value[
              ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count - 1].X
            - ViewModel.ColorOnRouteViewModel.ColorPoints.Value[0].X, 2) +
          System.Math.Pow(
            ViewModel.ColorOnRouteViewModel.ColorPoints.Value[
              ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count - 1].Y
            - ViewModel.ColorOnRouteViewModel.ColorPoints.Value[0].Y, 2));
      }
      // Per-channel collections that SetColor fills with 0–100 levels; the offsets adjust them
      // before they go to CalculateTakeTurn.
      var redNodes = new ObservableCollection<TelrevanNode>();
      var greenNodes = new ObservableCollection<TelrevanNode>();
      var blueNodes = new ObservableCollection<TelrevanNode>();
      var tolerance = Settings.TOLERANCE;
      for (int node = ViewModel.Selected.StartAddress; node <= ViewModel.Selected.EndAddress; node++)
      {
        // Fraction of the route this address sits at: with StartAddress 100 and Length 50, address
        // 125 gives 0.5.
        double nextAddition = (double) (node - ViewModel.Selected.StartAddress)
                                        / (double) ViewModel.Selected.Length;
        double linearColorPointDistance = 0;
        // In a closed loop the walk takes one extra step whose index equals Count, standing for
        // the closing segment from the last point back to point 0.
        var colorPointCount = ViewModel.ColorOnRouteViewModel.Loop.Value
                                && ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count >= 3 ?
          ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count + 1 :
          ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count;
        for (int colorPointIndex = 1; colorPointIndex < colorPointCount; colorPointIndex++)
        {
          // before and after are the cumulative distances at the two ends of the current segment.
          double before = linearColorPointDistance;
          if (colorPointIndex == ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count)
          {
            linearColorPointDistance += System.Math.Sqrt(System.Math.Pow(
                                                           ViewModel.ColorOnRouteViewModel.ColorPoints
                                                             .Value[colorPointIndex - 1].X
                                                         - ViewModel.ColorOnRouteViewModel.ColorPoints
                                                           .Value[0].X, 2) +
                                                    System.Math.Pow(
                                                      ViewModel.ColorOnRouteViewModel.ColorPoints.Value[
                                                          colorPointIndex - 1].Y - ViewModel
                                                        .ColorOnRouteViewModel.ColorPoints
                                                        .Value[0].Y, 2));
          }
          else
          {
            linearColorPointDistance += System.Math.Sqrt(System.Math.Pow(
                                                           ViewModel.ColorOnRouteViewModel.ColorPoints
                                                             .Value[colorPointIndex].X
                                                         - ViewModel.ColorOnRouteViewModel.ColorPoints
                                                           .Value[colorPointIndex - 1].X, 2) +
                                                    System.Math.Pow(
                                                      ViewModel.ColorOnRouteViewModel.ColorPoints.Value[
                                                          colorPointIndex].Y - ViewModel
                                                              .ColorOnRouteViewModel.ColorPoints.Value[
                                                          colorPointIndex - 1]
                                                        .Y, 2));
          }
          double after = linearColorPointDistance;
          // The first segment whose share of the total brackets the fraction wins, so a fraction
          // exactly on a joint uses the earlier segment. If all points coincide, the total is 0,
          // both ratios become NaN, nothing matches, and the address gets no levels.
          if (nextAddition >= before / linearColorPointDistanceTotal
              && nextAddition <= after / linearColorPointDistanceTotal)
          {
            // Distance into this segment: in the open 40-long route, fraction 0.5 means 20 units,
            // which lies in the first segment (0 to 30), so the position is 20/30 of the way from
            // (0,0) to (30,0), i.e. (20,0).
            double addition = nextAddition * linearColorPointDistanceTotal - before;
            var selectedPoint =
              ViewModel.ColorOnRouteViewModel.ColorPoints.Value[colorPointIndex - 1];
            // On the closing step the segment ends at point 0 instead of an index past the list.
            var nextPoint = ViewModel
              .ColorOnRouteViewModel.ColorPoints.Value[
                colorPointIndex == ViewModel.ColorOnRouteViewModel.ColorPoints.Value.Count ?
                  0 :
                  colorPointIndex];
            // A coordinate that barely changes along the segment keeps the start point's value
            // instead of being interpolated.
            bool isEqualsX = System.Math.Abs(nextPoint.X - selectedPoint.X) < tolerance;
            bool isEqualsY = System.Math.Abs(nextPoint.Y - selectedPoint.Y) < tolerance;
            double positionX = isEqualsX ?
              selectedPoint.X :
              selectedPoint.X + addition * ((nextPoint.X - selectedPoint.X) / (after - before));
            double positionY = isEqualsY ?
              selectedPoint.Y :
              selectedPoint.Y + addition * ((nextPoint.Y - selectedPoint.Y) / (after - before));
            double hue, saturation, value;
            GuiFactory.CalculateHSV(hueArray,
              saturationArray,
              valueArray,
              valueArrays,
              valueArrayKeys,
              positionX,
              positionY,
              cacheCenterPoint,
              ViewModel.ColorOnRouteViewModel.CirclePaletteColorType.Value,
              cacheColorArea,
              out hue,
              out saturation,
              out value);
            // HSVToRGB receives the hue divided by 360, e.g. 180 becomes 0.5.
            var colorRGB = GuiCalculateUtil.HSVToRGB(hue / 360d, saturation, value);
            // SetColor turns each 0–255 channel byte into a 0–100 level for this address.
            SetColor(redNodes, node, colorRGB.R);
            SetColor(greenNodes, node, colorRGB.G);
            SetColor(blueNodes, node, colorRGB.B);
            // Stopping at the first match colors each address only once.
            break;
          }
        }
        // Selected syncs missing from the file are skipped; each remaining sync gets the same
        // command at this address.
        var currentSyncs = ViewModel.SelectSyncIndexs.Value.Where(syncIndex =>
            ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex));
        foreach (var syncIndex in currentSyncs)
        {
          ViewModel.TelrevanFile.Syncs[syncIndex].SignalActionData[node] = command;
        }
      }
      // If ColorType matches none of the six cases, these defaults send every channel to sync
      // index 0 with no offsets.
      var colorAssignment = new RGBColor(0, 0, 0);
      var offset = new int[3];
      // Each offset follows its sorted sync position: for GRB with sorted syncs [4, 7, 9], red
      // goes to 7 with SecondOffset, green to 4 with FirstOffset and blue to 9 with ThirdOffset.
      switch (ViewModel.ColorOnRouteViewModel.ColorType.Value)
      {
        case ColorType.RGB:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[2]);
          offset = new[]
          {
            ViewModel.ColorOnRouteViewModel.FirstOffset.Value,
            ViewModel.ColorOnRouteViewModel.SecondOffset.Value,
            ViewModel.ColorOnRouteViewModel.ThirdOffset.Value
          };
          break;
        case ColorType.RBG:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[1]);
          offset = new[]
          {
            ViewModel.ColorOnRouteViewModel.FirstOffset.Value,
            ViewModel.ColorOnRouteViewModel.ThirdOffset.Value,
            ViewModel.ColorOnRouteViewModel.SecondOffset.Value
          };
          break;
        case ColorType.GRB:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[2]);
          offset = new[]
          {
            ViewModel.ColorOnRouteViewModel.SecondOffset.Value,
            ViewModel.ColorOnRouteViewModel.FirstOffset.Value,
            ViewModel.ColorOnRouteViewModel.ThirdOffset.Value
          };
          break;
        case ColorType.BRG:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[0]);
          offset = new[]
          {
            ViewModel.ColorOnRouteViewModel.SecondOffset.Value,
            ViewModel.ColorOnRouteViewModel.ThirdOffset.Value,
            ViewModel.ColorOnRouteViewModel.FirstOffset.Value
          };
          break;
        case ColorType.GBR:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[0], (byte) selectSyncIndexs[1]);
          offset = new[]
          {
            ViewModel.ColorOnRouteViewModel.ThirdOffset.Value,
            ViewModel.ColorOnRouteViewModel.FirstOffset.Value,
            ViewModel.ColorOnRouteViewModel.SecondOffset.Value
          };
          break;
        case ColorType.BGR:
          colorAssignment = new RGBColor(
            (byte) selectSyncIndexs[2], (byte) selectSyncIndexs[1], (byte) selectSyncIndexs[0]);
          offset = new[]
          {
            ViewModel.ColorOnRouteViewModel.ThirdOffset.Value,
            ViewModel.ColorOnRouteViewModel.SecondOffset.Value,
            ViewModel.ColorOnRouteViewModel.FirstOffset.Value
          };
          break;
      }
      var rgbNodesDic = new Dictionary<int, ObservableCollection<TelrevanNode>>
      {
        {0, redNodes},
        {1, greenNodes},
        {2, blueNodes}
      };
      // Runs after every address is colored so that each level gets its channel's offset; results
      // are clamped to 0–100, so 95 + 10 gives 100 and 5 - 20 gives 0.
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
      // Each channel's offset-adjusted levels go to CalculateTakeTurn with the sync index chosen
      // by the switch.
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
