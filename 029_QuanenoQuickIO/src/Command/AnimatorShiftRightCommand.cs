/*
 * Moves each cell of the focused animator point one segment to the right, wrapping the last
 * segment back to 0; common indices are kept. A new collection collects the shifted targets and
 * replaces the old one in one assignment, so the scan never sees its own output. Execute reads the
 * AnimatorWindow that InternalCanExecute stores, so that check has to run first.
 */
using Quaneno.Audio.Core;
using Quaneno.QFile;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// アニメータの点を右にシフトするするコマンド
    /// </summary>
    internal class AnimatorShiftRightCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を右にシフトするするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorShiftRightCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorShiftRight, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を右にシフトする
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    // Only coordinates inside the current common-by-segment grid are matched; any
                    // beyond it are dropped.
                    if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
                    {
                        // With 4 segments, segment 0 becomes 1, and segment 3 gives -1 + 1, which
                        // wraps it to 0. Targets are appended in source order, so the wrapped cell
                        // ends each common's run.
                        coordinates.Add(new AnimatorCoordinate(i, (j == ViewModel.AnimatorViewModel.SegmentCount.Value - 1 ? -1 : j) + 1));
                    }
                }
            }
            AnimatorWindow.FocusPoint.Coordinates.Value = coordinates;
        }

        /// <summary>
        /// パラメータが条件と合うか判定する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>合うか否か</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            AnimatorWindow = Window as AnimatorWindow;
            // The same enablement test as the other animator commands: an AnimatorWindow, a file
            // with samples, playback timing off, a selection, and a focus point found in Points.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
