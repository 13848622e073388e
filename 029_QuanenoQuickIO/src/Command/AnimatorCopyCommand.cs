/*
 * Copies the focus point's coordinate pattern into the view model's CopyPoints, replacing anything
 * stored before, so AnimatorPasteCommand can apply it later. Execute relies on the window cached
 * by InternalCanExecute.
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
    /// AnimatorCopyコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorCopyCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// AnimatorCopyCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorCopyCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorCopy, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            // The copy is built from new coordinate objects, so it shares no instances with the
            // focus point's collection.
            this.ViewModel.AnimatorViewModel.CopyPoints = new ObservableCollection<AnimatorCoordinate>();
            // Scanning every grid cell yields one entry per set cell in common-then-segment order;
            // duplicate coordinates collapse to one, and coordinates outside CommonCount or
            // SegmentCount are left out.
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
        }

        /// <summary>
        /// ロジックを実行可能かどうか調べます。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        /// <returns>結果。</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            this.AnimatorWindow = this.Window as AnimatorWindow;

            // The window is cached here for Execute. Copying requires an AnimatorWindow host, a
            // loaded file with samples, a non-empty selection, PlayTime off, and a focus point
            // still in the point list.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1;
        }
    }
}
