/*
 * Inverts the focused animator point within the grid: cells it lacked become set and cells it had
 * are cleared. The new set is collected separately and assigned at the end, so every membership
 * test reads the old coordinates. Execute relies on the AnimatorWindow stored by
 * InternalCanExecute.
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
    /// アニメータの点を反転するするコマンド
    /// </summary>
    internal class AnimatorReverseCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を反転するするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorReverseCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorReverse, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を反転する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    // With 2 commons, 2 segments and only (0,0) set, the result is (0,1), (1,0),
                    // (1,1). Each cell is added at most once, so duplicates in the source do not
                    // survive. Coordinates outside the grid are ignored, and an empty source
                    // yields the full grid.
                    if (!AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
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
            // Enabled under the same conditions as the sibling commands: an AnimatorWindow, a file
            // with samples, no playback timing, a selection, and a focus point contained in
            // Points.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
