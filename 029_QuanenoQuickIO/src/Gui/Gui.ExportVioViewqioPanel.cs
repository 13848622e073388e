/*
 * Draws the levels of a list of TelrevanNode samples as one Polyline on a canvas. The curve is
 * scaled between a fixed 0 to 100 vertical ruler and a horizontal ruler that spans the sample
 * indices. A change to Sync or SampleCount reaches AnyChange, which first resizes the horizontal
 * ruler when SampleCount changed and then redraws. A size change stores the new size and redraws.
 * Each redraw rebuilds the line from Sync, SampleCount, the stored size and the offsets of both
 * rulers.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Gui
{
  /// <summary>
  /// Export視圖的歌詞控制項
  /// </summary>
  public class ExportVioViewqioPanel : UserControl
  {
    /// <summary>
    /// Holds the single Polyline and is cleared at the start of each redraw that passes the data
    /// check.
    /// </summary>
    private readonly Canvas _synthesizeViewqioContent;

    private readonly Linear_RulerProperties _synthesizeHRulerProperties;
    /// <summary>
    /// Last size reported by SizeChanged; it starts as Size.Empty, whose negative infinite width
    /// and height fail the size check, so nothing is drawn before the first layout.
    /// </summary>
    private readonly BaseOption<Size> _synthesizeViewqioSize = new BaseOption<Size>(Size.Empty, true);
    private readonly Linear_RulerProperties _synthesizeViewqioVRulerProperties;

    /// <summary>
    /// note 組合
    /// </summary>
    public static DependencyProperty SyncProperty
        = DependencyProperty.Register(nameof(Sync),
                                        typeof(List<TelrevanNode>),
                                        typeof(ExportVioViewqioPanel),
                                        new PropertyMetadata(new List<TelrevanNode>(), AnyChange));

    /// <summary>
    /// 解析度
    /// </summary>
    public static DependencyProperty SampleCountProperty
        = DependencyProperty.Register(nameof(SampleCount),
                                        typeof(int),
                                        typeof(ExportVioViewqioPanel),
                                        new PropertyMetadata(1, AnyChange));

    /// <summary>
    /// note 組合
    /// </summary>
    public List<TelrevanNode> Sync
    {
      get => (List<TelrevanNode>)GetValue(SyncProperty);
      set => SetValue(SyncProperty, value);
    }

    /// <summary>
    /// 解析度
    /// </summary>
    public int SampleCount
    {
      get => (int)GetValue(SampleCountProperty);
      set => SetValue(SampleCountProperty, value);
    }

    /// <summary>
    /// ViewqioPanel
    /// </summary>
    public ExportVioViewqioPanel()
    {
      // Vertical ruler for levels 0 to 100, with 6 units of margin at the top and 7 at the bottom;
      // drawing reads only its offsets, Range and Maximum.
      _synthesizeViewqioVRulerProperties = new Linear_RulerProperties
      {
        StartOffset = 6,
        EndOffset = 7,
        Minimum = 0,
        Maximum = 100,
        Incremental = 50,
        RangeLock = true
      };
      // Starts at 0 to 1 and is reset to 0 to SampleCount - 1 by SampleDatasChnage.
      _synthesizeHRulerProperties = new Linear_RulerProperties
      {
        StartOffset = 0,
        EndOffset = 1,
        Minimum = 0,
        Maximum = 1,
        Incremental = 1,
        RangeLock = true
      };
      var grid = new Grid();
      grid.SetBinding(BackgroundProperty,
                              new Binding
                              {
                                Source = this,
                                Path = new PropertyPath(nameof(Background))
                              });
      _synthesizeViewqioContent = new Canvas();
      _synthesizeViewqioContent.SetValue(BackgroundProperty,
                                               Brushes.Transparent); // canvas.V6.6.x 修正 背景穿透不吃滑鼠訊號

      grid.Children.Add(_synthesizeViewqioContent);

      Content = grid;
      SizeChanged += delegate (object sender, SizeChangedEventArgs e)
      {
        _synthesizeViewqioSize.Value = e.NewSize;
        GenerateSynthesizeViewqioContent();
      };
    }

    private static void AnyChange(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      var panel = sender as ExportVioViewqioPanel;

      // The ruler is updated before SyncChnage runs, so the redraw already uses the new horizontal
      // range.
      if (e.Property == SampleCountProperty)
      {
        panel?.SampleDatasChnage();
      }

      panel?.SyncChnage();
    }

    private void SampleDatasChnage()
    {
      // 根據取樣數決定水平刻度 (整數格式)
      var iIncremental = SampleCount;

      // Example: for SampleCount 345, scaleMinimum grows 10, 100, 1000, the count is truncated to
      // 300 in steps of 100, and the tick step becomes 30; a count of 5 gives 0, which is replaced
      // by 1.
      var scaleMinimum = 10;
      while (iIncremental > scaleMinimum)
      {
        scaleMinimum = scaleMinimum * 10;
      }

      iIncremental = (int)(iIncremental / (double)(scaleMinimum / 10)) * (scaleMinimum / 10);
      iIncremental /= 10;

      _synthesizeHRulerProperties.SampleCahnge(0, SampleCount - 1, iIncremental == 0 ? 1 : iIncremental);
      _synthesizeHRulerProperties.OnPropertyChanged();
    }

    private void SyncChnage()
    {
      // With no data or zero samples, the previously drawn line stays, because the canvas is not
      // cleared.
      if (Sync == null || Sync.Count == 0 || SampleCount == 0)
      {
        return;
      }

      if (_synthesizeHRulerProperties is null)
      {
        return;
      }
      GenerateSynthesizeViewqioContent();
    }

    private void GenerateSynthesizeViewqioContent()
    {
      if (Sync == null || Sync.Count == 0 || SampleCount == 0)
      {
        return;
      }

      _synthesizeViewqioContent.Children.Clear();
      #region 檢查
      // Leaves the canvas empty unless width and height are positive and each ruler's total offset
      // fits inside them.
      if (!(Math.Round(_synthesizeViewqioSize.Value.Width, 4, MidpointRounding.AwayFromZero) > 0)
        || !(Math.Round(_synthesizeViewqioSize.Value.Height, 4, MidpointRounding.AwayFromZero) > 0)
        || !(Math.Round(_synthesizeViewqioVRulerProperties.TotalOffset -
                    _synthesizeViewqioSize.Value.Height, 4, MidpointRounding.AwayFromZero) < 0)
        || !(Math.Round(_synthesizeHRulerProperties.TotalOffset -
                    _synthesizeViewqioSize.Value.Width, 4, MidpointRounding.AwayFromZero) < 0))
      {
        return;
      }
      #endregion
      var pc = new PointCollection();
      // Offset of level 0 below StartOffset; with it, a level equal to Maximum maps to y =
      // StartOffset and level 0 maps to StartOffset + plotHeight * Maximum / Range.
      double ratio = (_synthesizeViewqioSize.Value.Height -
                           _synthesizeViewqioVRulerProperties.TotalOffset) /
                           _synthesizeViewqioVRulerProperties.Range * _synthesizeViewqioVRulerProperties.Maximum;
      var totalSize = SampleCount;
      // Twice the whole number of samples per plot unit, e.g. 10000 samples over a 500-unit plot
      // gives 40. Above 2, each chunk of samples is reduced to its min and max; otherwise every
      // sample is plotted.
      var diff = (int)(totalSize / (_synthesizeViewqioSize.Value.Width - _synthesizeHRulerProperties.TotalOffset)) * 2;
      var s_s = 0;
      var need = false;
      // The last two indices are read one at a time so the curve ends on the real final samples.
      var pivotLast = new[] { totalSize - 1, totalSize - 2 };

      for (int i = 0, len = totalSize; i < len;)
      {
        byte[] b_b;
        int pdiff;
        if (diff > 2)
        {
          List<TelrevanNode> lvs;
          if (i == pivotLast[0] || i == pivotLast[1])
          {
            lvs = AlgorithmUtil.GetDataList(Sync, i, 1);
            pdiff = 1;
          }
          else
          {
            if (i + diff < pivotLast[1])
            {
              pdiff = diff;
              lvs = AlgorithmUtil.GetDataList(Sync, i, pdiff);
            }
            else
            {
              // The final chunk stops just before the last two indices, which are then handled one
              // at a time.
              pdiff = len - i - 2;
              lvs = AlgorithmUtil.GetDataList(Sync, i, pdiff);
            }
          }

          if (lvs.Count == 1)
          {
            b_b = new byte[] { (byte)lvs[0].Level };
          }
          else
          {
            // Tracks the highest and lowest level and where each occurs, and stops early once both
            // 100 and 0 are seen.
            byte s1 = 0;
            byte s2 = 255;
            var f1 = 0;
            var f2 = 0;

            for (int ii = 0; ii < lvs.Count; ii++)
            {
              if (lvs[ii].Level < s2)
              {
                s2 = (byte)lvs[ii].Level;
                f2 = ii;
              }

              if (lvs[ii].Level > s1)
              {
                s1 = (byte)lvs[ii].Level;
                f1 = ii;
              }

              if (s1 == 100 && s2 == 0)
              {
                break;
              }
            }

            // The pair keeps its order of occurrence, so the line rises then falls, or falls then
            // rises, as the data did.
            b_b = f1 < f2 ? new[] { s1, s2 } : new[] { s2, s1 };
          }
        }
        else
        {
          b_b = new[] { (byte)AlgorithmUtil.GetData(Sync, i, true) };
          pdiff = 1;
        }

        for (int ii = 0; ii < b_b.Length; ii++)
        {
          // Runs of equal values collapse to their first and last points. For 5,5,5,5 the second
          // point is added, then replaced by the third, then by the fourth, which leaves one flat
          // segment.
          if (pc.Count > 0 && s_s == b_b[ii])
          {
            if (need)
            {
              pc.RemoveAt(pc.Count - 1);
            }

            need = true;
          }
          else
          {
            need = false;
          }

          var y = ratio - ((_synthesizeViewqioSize.Value.Height -
                                  _synthesizeViewqioVRulerProperties.TotalOffset) /
                                  _synthesizeViewqioVRulerProperties.Range * b_b[ii])
                                      + _synthesizeViewqioVRulerProperties.StartOffset;

          // The second value of a pair (ii = 1) sits at the middle of its chunk; for example, i =
          // 40 with pdiff = 40 places it at index 60.
          var x = (_synthesizeViewqioSize.Value.Width - _synthesizeHRulerProperties.TotalOffset) /
                      _synthesizeHRulerProperties.Range * (i + (int)(pdiff / 2.0) * ii)
                                                          + _synthesizeHRulerProperties.StartOffset;
          if (totalSize >= 2)
          {
            if (i == totalSize - 1)
            {
              // The final sample is pinned one unit past the right plot edge, at Width - EndOffset
              // + 1.
              x = _synthesizeViewqioSize.Value.Width - _synthesizeHRulerProperties.EndOffset + 1;
            }
          }

          #region 檢查

          // Points above the top margin or below the bottom margin are dropped, but s_s still
          // records their value.
          if (Math.Round(y - _synthesizeViewqioVRulerProperties.StartOffset, 4, MidpointRounding.AwayFromZero) >= 0
              && Math.Round(_synthesizeViewqioSize.Value.Height -
                               _synthesizeViewqioVRulerProperties.EndOffset - y, 4,
                               MidpointRounding.AwayFromZero) >= 0)
          {
            pc.Add(new Point(x, y));
          }

          #endregion

          s_s = b_b[ii];
        }

        i += pdiff;
      }

      var line = new Polyline
      {
        StrokeThickness = 1,
        StrokeMiterLimit = 1
      };
      // The stroke follows Foreground, and aliased edges keep the one-unit line crisp.
      line.SetBinding(Shape.StrokeProperty,
                                      new Binding
                                      {
                                        Source = this,
                                        Path = new PropertyPath(nameof(Foreground))
                                      });
      line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
      line.SetValue(Polyline.PointsProperty, pc);

      _synthesizeViewqioContent.Children.Add(line);
    }
  }
}
