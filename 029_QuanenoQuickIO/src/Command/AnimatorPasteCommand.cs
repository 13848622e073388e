/*
 * Applies the coordinate pattern held in the view model's CopyPoints to the animator window's
 * focus point, replacing its current coordinates. InternalCanExecute caches the window and
 * confirms a stored pattern exists, and Execute relies on both.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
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
    /// AnimatorPasteコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorPasteCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// AnimatorPasteCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorPasteCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorPaste, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            // Only cells within the current CommonCount and SegmentCount are taken, so stored
            // coordinates outside the grid are dropped, and a cell listed twice is added once.
            for(int commonCount = 0;commonCount < this.ViewModel.AnimatorViewModel.CommonCount.Value;commonCount++)
            { 
                for(int segmentCount = 0;segmentCount < this.ViewModel.AnimatorViewModel.SegmentCount.Value;segmentCount++)
                {
                    if(this.ViewModel.AnimatorViewModel.CopyPoints.Any(coordinate => coordinate.Common == commonCount && coordinate.Segment == segmentCount))
                    {
                        // New coordinate objects are created, so the focus point and CopyPoints
                        // share no instances and the same pattern can be pasted repeatedly.
                        coordinates.Add(new AnimatorCoordinate(commonCount, segmentCount));
                    }
                }
            }
            // The whole coordinate set is replaced rather than merged, so cells set before the
            // paste but absent from the copy are cleared.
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

            // Besides the usual animator preconditions, CopyPoints must be non-null;
            // AnimatorCopyCommand and AnimatorCutCommand are what set it.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1 && this.ViewModel.AnimatorViewModel.CopyPoints != null;
        }
    }
}
