/*
 * Rotates the focus point's coordinate pattern inside the square at common 0 and segment 0 of the
 * common-by-segment grid, copying cells outside that square unchanged. InternalCanExecute caches
 * the window, and Execute uses it to read the old pattern. Execute fills a new collection cell by
 * cell and assigns it in one step.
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
using System.Windows.Documents;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// AnimatorClockwiseRotationコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorClockwiseRotationCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// AnimatorClockwiseRotationCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorClockwiseRotationCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorClockwiseRotation, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            // The square's side is the smaller of SegmentCount and CommonCount; with 4 segments
            // and 3 commons, only commons 0 to 2 and segments 0 to 2 are rotated.
            int rotationSymmetryCount = new List<int>() { this.ViewModel.AnimatorViewModel.SegmentCount.Value, this.ViewModel.AnimatorViewModel.CommonCount.Value }.Min();
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for(int commonCount = 0; commonCount < this.ViewModel.AnimatorViewModel.CommonCount.Value; commonCount++)
            {
                for(int segmentCount = 0; segmentCount < this.ViewModel.AnimatorViewModel.SegmentCount.Value; segmentCount++)
                {
                    if(commonCount < rotationSymmetryCount && segmentCount < rotationSymmetryCount)
                    {
                        // New cell (common c, segment s) takes old cell (common r - 1 - s, segment
                        // c); for r = 3, old (0, 0) lands at (0, 2) and old (2, 0) at (0, 0).
                        if(this.AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == rotationSymmetryCount - segmentCount - 1 && coordinate.Segment == commonCount))
                        {
                            coordinates.Add(new AnimatorCoordinate(commonCount, segmentCount));
                        }

                        // Cells inside the square are decided by the rotation alone and skip the
                        // plain copy below.
                        continue;
                    }

                    // Outside the square each cell keeps its old state; old coordinates beyond
                    // CommonCount or SegmentCount are dropped because only grid cells are visited.
                    if(this.AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == commonCount && coordinate.Segment == segmentCount))
                    {
                        coordinates.Add(new AnimatorCoordinate(commonCount, segmentCount));
                    }
                }
            }
            this.AnimatorWindow.FocusPoint.Coordinates.Value = coordinates;
        }

        /// <summary>
        /// ロジックを実行可能かどうか調べます。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        /// <returns>結果。</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            this.AnimatorWindow = this.Window as AnimatorWindow;

            // Rotation needs the same state as the other animator edits: an AnimatorWindow host, a
            // loaded file with samples, a non-empty selection, PlayTime off, and a focus point in
            // the view model's list.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1;
        }
    }
}
