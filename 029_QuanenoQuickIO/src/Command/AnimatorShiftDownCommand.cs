/*
 * Moves each cell of the focused animator point down one common index, wrapping the last common
 * back to 0; segments stay unchanged. Source cells are scanned in grid order, and each one found
 * adds its shifted target to a new collection, which then replaces the old one in a single
 * assignment. Execute depends on the AnimatorWindow that InternalCanExecute stores.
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
    /// アニメータの点を下にシフトするするコマンド
    /// </summary>
    internal class AnimatorShiftDownCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を下にシフトするするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorShiftDownCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorShiftDown, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を下にシフトする
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    // Only source cells inside the current grid are found, so coordinates at or
                    // beyond CommonCount or SegmentCount are lost by the shift.
                    if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
                    {
                        // With 3 commons, 0 goes to 1, 1 goes to 2, and 2 wraps to 0. Targets are
                        // appended in source order, so wrapped cells come last and the collection
                        // is not sorted by target.
                        coordinates.Add(new AnimatorCoordinate((i == ViewModel.AnimatorViewModel.CommonCount.Value - 1 ? -1 : i) + 1, j));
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
            // Same enablement test as the other animator commands: the window, the loaded file
            // with samples, playback timing off, a selection, and a focus point that Points
            // contains.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
