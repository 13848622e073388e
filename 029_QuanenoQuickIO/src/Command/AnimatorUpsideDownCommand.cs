/*
 * Mirrors the focus point's coordinate pattern along the common axis, keeping each segment index.
 * Execute builds a new collection cell by cell from the old pattern and assigns it in one step,
 * using the window that InternalCanExecute cached.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using Quaneno.QFile;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// AnimatorUpsideDownコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorUpsideDownCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// AnimatorUpsideDownCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorUpsideDownCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorUpsideDown, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            // Iterating over grid cells drops coordinates outside CommonCount or SegmentCount and
            // keeps one entry per cell.
            for(int commonCount = 0;commonCount < this.ViewModel.AnimatorViewModel.CommonCount.Value;commonCount++)
            { 
                for(int segmentCount = 0;segmentCount < this.ViewModel.AnimatorViewModel.SegmentCount.Value;segmentCount++)
                {
                    // New cell (common c, segment s) takes old cell (common CommonCount - 1 - c,
                    // same segment); with CommonCount 4, commons 0 and 3 swap, and so do 1 and 2.
                    if(this.AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == (this.ViewModel.AnimatorViewModel.CommonCount.Value - 1) - commonCount && coordinate.Segment == segmentCount))
                    {
                        coordinates.Add(new AnimatorCoordinate(commonCount, segmentCount));
                    }
                }
            }
            // The old collection is read throughout the loop and replaced only at the end, so the
            // mirrored cells never read values that were already flipped.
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

            // Flipping requires an AnimatorWindow host, a loaded file with sample data, a
            // non-empty selection, PlayTime off, and a focus point contained in the view model's
            // point list.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1;
        }
    }
}
