/*
 * Stores the focus point's coordinate pattern in the view model's CopyPoints and then empties the
 * focus point, doing AnimatorCopyCommand's capture followed by a clear. Execute uses the window
 * that InternalCanExecute cached.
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
    /// AnimatorCutコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorCutCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// AnimatorCutCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorCutCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorCut, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            // Any earlier copy is discarded; the new one holds fresh coordinate objects
            // independent of the focus point.
            this.ViewModel.AnimatorViewModel.CopyPoints = new ObservableCollection<AnimatorCoordinate>();
            // Only cells inside the grid are captured, each once, in common-then-segment order;
            // coordinates outside the counts are not kept.
            for(int commonCount = 0;commonCount < this.ViewModel.AnimatorViewModel.CommonCount.Value;commonCount++)
            { 
                for(int segmentCount = 0;segmentCount < this.ViewModel.AnimatorViewModel.SegmentCount.Value;segmentCount++)
                {
                    if(this.AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == commonCount && coordinate.Segment == segmentCount))
                    {
                        this.ViewModel.AnimatorViewModel.CopyPoints.Add(new AnimatorCoordinate(commonCount, segmentCount));
                    }
                }
            }

            // The clear comes after the capture, because capturing reads the very coordinates this
            // assignment replaces.
            this.AnimatorWindow.FocusPoint.Coordinates.Value = new ObservableCollection<AnimatorCoordinate>();
        }

        /// <summary>
        /// ロジックを実行可能かどうか調べます。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        /// <returns>結果。</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            this.AnimatorWindow = this.Window as AnimatorWindow;

            // Cutting requires an AnimatorWindow host, a loaded file with samples, a non-empty
            // selection, PlayTime off, and a focus point present in the view model's list.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1;
        }
    }
}
