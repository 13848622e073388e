/*
 * Moves each cell of the focused animator point one segment to the left, wrapping segment 0 around
 * to the last segment; common indices stay. Targets are gathered into a new collection while the
 * old one is only read, and the new one is assigned at the end. Execute uses the AnimatorWindow
 * that InternalCanExecute stores, so the check must come first.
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
    /// アニメータの点を左にシフトするコマンド
    /// </summary>
    internal class AnimatorShiftLeftCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を左にシフトするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorShiftLeftCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorShiftLeft, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を左にシフトする
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    // The scan covers only the current grid, so stored coordinates outside it are
                    // not carried over.
                    if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
                    {
                        // With 4 segments, segment 0 becomes 3 and segment 2 becomes 1. Because
                        // targets follow source order, the wrapped cell of each common is listed
                        // before the others of that common.
                        coordinates.Add(new AnimatorCoordinate(i, (j == 0 ? ViewModel.AnimatorViewModel.SegmentCount.Value : j) - 1));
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
            // Enabled only for an AnimatorWindow with a loaded file that has samples, playback
            // timing off, a selection, and a focus point present in Points.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
