/*
 * Fills the stretch between two or more focused animator points with evenly spaced generated
 * points. Their coordinate patterns slide leftward from the first point's pattern into the last
 * point's pattern. InternalCanExecute gathers the points tagged on focused edit polygons into
 * Points and caches the window, and Execute reads that state, so the check must have run before
 * Execute. Execute rebuilds the view model's point list, drops every point between the earliest
 * and latest focused points and inserts SegmentCount - 1 new ones. It then refocuses the two
 * endpoints and refreshes the edit panel.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.QFile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// AnimatorAutoLeftコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorAutoLeftCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        /// <summary>
        /// ポイント一覧を取得します。
        /// </summary>
        protected List<AnimatorPoint> Points { get; private set; }

        /// <summary>
        /// AnimatorAutoLeftCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorAutoLeftCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorAutoLeft, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            // サンプル順に並び替える
            this.Points.Sort();

            // 新しいポイントを追加した配列を作る
            ObservableCollection<AnimatorPoint> points = new ObservableCollection<AnimatorPoint>();
            foreach(AnimatorPoint point in this.ViewModel.AnimatorViewModel.Points.Value)
            {
                points.Add(point);
            }

            // Positions are taken from the sorted endpoints, so any focused points lying between
            // them are discarded along with the unfocused ones.
            int beginPosition = points.IndexOf(this.Points[0]);
            int endPosition = points.IndexOf(this.Points[this.Points.Count - 1]);

            // Each pass removes the element just after the first endpoint, so the loop runs
            // endPosition - beginPosition - 1 times; with begin 2 and end 6, three points go and
            // the last endpoint moves to index 3.
            for(int index = beginPosition + 1; index < endPosition; index++)
            {
                points.RemoveAt(beginPosition + 1);
            }

            // Example: first sample 100, last 110 and SegmentCount 4 give an interval of 2.5, and
            // the inserted samples are 103, 105 and 108 after away-from-zero rounding.
            // InternalCanExecute requires the span to be at least SegmentCount, so the interval is
            // at least 1 and the rounded samples are distinct and lie strictly between the
            // endpoints.
            double sampleInterval = (double)(this.Points[this.Points.Count - 1].Sample - this.Points[0].Sample) / this.ViewModel.AnimatorViewModel.SegmentCount.Value;
            for(int insertIndex = 1; insertIndex < this.ViewModel.AnimatorViewModel.SegmentCount.Value; insertIndex++)
            {
                AnimatorPoint insertData = new AnimatorPoint((int)Math.Round(this.Points[0].Sample + (sampleInterval * insertIndex), MidpointRounding.AwayFromZero));

                for(int segmentCount = 0; segmentCount < this.ViewModel.AnimatorViewModel.SegmentCount.Value; segmentCount++)
                {
                    for(int commonCount = 0; commonCount < this.ViewModel.AnimatorViewModel.CommonCount.Value; commonCount++)
                    {
                        // Step k shifts the first point's pattern left by k segments and feeds the
                        // last point's leading segments in from the right. With SegmentCount 4 and
                        // k 1, segments 0 to 2 copy the first point's segments 1 to 3, and segment
                        // 3 copies the last point's segment 0.
                        if(segmentCount < this.ViewModel.AnimatorViewModel.SegmentCount.Value - insertIndex)
                        {
                            if(this.Points[0].Coordinates.Value.Any(coordinate => coordinate.Common == commonCount && coordinate.Segment == segmentCount + insertIndex))
                            {
                                insertData.Coordinates.Value.Add(new AnimatorCoordinate(commonCount, segmentCount));
                            }
                        }
                        else if(this.Points[this.Points.Count - 1].Coordinates.Value.Any(coordinate => coordinate.Common == commonCount && coordinate.Segment == segmentCount - (this.ViewModel.AnimatorViewModel.SegmentCount.Value - insertIndex)))
                        {
                            insertData.Coordinates.Value.Add(new AnimatorCoordinate(commonCount, segmentCount));
                        }
                    }
                }

                // Inserting at beginPosition + k keeps the new points in sample order between the
                // two endpoints.
                points.Insert(beginPosition + insertIndex, insertData);
            }

            // The view model's list is replaced only once, after all removals and insertions are
            // done on the copy.
            this.ViewModel.AnimatorViewModel.Points.Value = points;
            this.AnimatorWindow = this.Window as AnimatorWindow;

            List<AnimatorEditPolygon> editPolygons = this.Window?.GetChildOfTypes<AnimatorEditPolygon>();
            if(editPolygons != null)
            {
                foreach(AnimatorEditPolygon editPolygon in editPolygons)
                {
                    AnimatorPoint data = editPolygon.GetValue(FrameworkElement.TagProperty) as AnimatorPoint;
                    if(data != null)
                    {
                        // Polygons are matched to the endpoints by sample value rather than by
                        // reference; the matches regain focus and are raised to ZIndex 1 above the
                        // others.
                        if(data.Sample == this.Points[0].Sample || data.Sample == this.Points[this.Points.Count - 1].Sample)
                        {
                            editPolygon.IsFocus = true;
                            editPolygon.SetValue(Panel.ZIndexProperty, 1);

                            // Only the first endpoint becomes the window's focus point, and the
                            // edit panel's Points binding is pushed to its target so the panel
                            // reflects it.
                            if(this.AnimatorWindow != null && data.Sample == this.Points[0].Sample)
                            {
                                this.AnimatorWindow.FocusPoint = data;

                                AnimatorEditPanel editPanel = this.AnimatorWindow.GetFirstChildOfTypes<AnimatorEditPanel>();
                                if(editPanel != null)
                                {
                                    BindingOperations.GetBindingExpression(editPanel, AnimatorEditPanel.PointsProperty)?.UpdateTarget();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ロジックを実行可能かどうか調べます。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        /// <returns>結果。</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            this.AnimatorWindow = this.Window as AnimatorWindow;
            // Points is rebuilt on every check, so Execute works on the focus state seen by the
            // latest check.
            this.Points = new List<AnimatorPoint>();
            // With these seeds, the first focused point with a non-negative sample replaces both
            // records; the <= and >= comparisons let a later point with an equal sample take over.
            AnimatorPoint maxPoint = new AnimatorPoint(0);
            AnimatorPoint minPoint = new AnimatorPoint(int.MaxValue);

            List<AnimatorEditPolygon> editPolygons = this.Window?.GetChildOfTypes<AnimatorEditPolygon>();
            if(editPolygons != null)
            {
                foreach(AnimatorPoint point in editPolygons.Where(editPolygon => editPolygon.IsFocus).Select(editPolygon => editPolygon.GetValue(FrameworkElement.TagProperty)).OfType<AnimatorPoint>())
                {
                    this.Points.Add(point);
                    if(maxPoint.Sample <= point.Sample) { maxPoint = point; }
                    if(minPoint.Sample >= point.Sample) { minPoint = point; }
                }
            }


            // On top of the common preconditions, at least two points must be focused and their
            // sample span must reach SegmentCount. The common preconditions are an AnimatorWindow
            // host, a loaded file with samples, a non-empty selection, PlayTime off, and a focus
            // point present in the list. The span rule gives each generated point its own sample
            // between the ends.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1 &&
                 this.Points.Count >= 2 &&
                (maxPoint.Sample - minPoint.Sample) >= this.ViewModel.AnimatorViewModel.SegmentCount.Value;
        }
    }
}
