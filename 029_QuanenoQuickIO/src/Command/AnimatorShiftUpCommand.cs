/*
 * Moves each cell of the focused animator point up one common index, wrapping common 0 around to
 * the last common; segments stay unchanged. Matches are found by scanning the old coordinates in
 * grid order and writing targets into a new collection, which then replaces the old one. Execute
 * relies on the AnimatorWindow that InternalCanExecute stores.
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
    /// アニメータの点を上にシフトするするコマンド
    /// </summary>
    internal class AnimatorShiftUpCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を上にシフトするするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorShiftUpCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorShiftUp, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を上にシフトする
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    // Only cells inside the current grid are matched, so coordinates outside it
                    // disappear after the shift.
                    if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
                    {
                        // With 3 commons, common 0 becomes 2, 1 becomes 0, and 2 becomes 1.
                        // Targets keep source order, so the wrapped row from common 0 is listed
                        // first even though it lands last.
                        coordinates.Add(new AnimatorCoordinate((i == 0 ? ViewModel.AnimatorViewModel.CommonCount.Value : i) - 1, j));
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
            // Enabled under the shared animator conditions: an AnimatorWindow, a file with
            // samples, no playback timing, a selection, and a focus point contained in Points.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
