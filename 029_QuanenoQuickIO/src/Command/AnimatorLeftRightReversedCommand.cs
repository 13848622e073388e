/*
 * Mirrors the cells of the focused animator point across the segment axis: each common index is
 * kept and segment j becomes SegmentCount-1-j. The result goes into a new collection that is
 * assigned once, so the old coordinates stay unchanged while they are scanned. Execute uses the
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
    /// アニメータの点を左右反転するコマンド
    /// </summary>
    internal class AnimatorLeftRightReversedCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を左右反転するコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorLeftRightReversedCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorLeftRightReversed, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を左右反転する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    // Target cell (i, j) is set when the source holds its mirror. With 4 segments,
                    // 0 swaps with 3 and 1 swaps with 2; with 5 segments, segment 2 stays where it
                    // is. Source coordinates outside the grid have no target and are dropped.
                    if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == ViewModel.AnimatorViewModel.SegmentCount.Value - 1 - j))
                    {
                        coordinates.Add(new AnimatorCoordinate(i, j));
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
            // Uses the same enablement test as the other animator commands: an AnimatorWindow, a
            // loaded file with samples, playback timing off, a non-empty selection, and a focus
            // point that Points contains.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
