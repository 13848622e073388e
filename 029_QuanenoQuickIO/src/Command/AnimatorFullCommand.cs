/*
 * Fills the focused animator point with every cell of the common-by-segment grid, discarding the
 * coordinates it held. InternalCanExecute stores the window as an AnimatorWindow, and Execute
 * reads that stored window, so the check has to succeed before Execute runs.
 */
using Quaneno.Audio.Core;
using Quaneno.QFile;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// アニメータの点をフルにするコマンド
    /// </summary>
    internal class AnimatorFullCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点をフルにするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorFullCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorFull, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点をフルにする
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            // A new collection is built and assigned at the end, rather than the existing one
            // being edited.
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            // Cells are added in common-major order. With 2 commons and 3 segments the result is
            // (0,0), (0,1), (0,2), (1,0), (1,1), (1,2), six in all. If either count is zero, the
            // point gets an empty collection.
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    coordinates.Add(new AnimatorCoordinate(i, j));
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
            // Passes only if the window is an AnimatorWindow and a file with samples is loaded.
            // Playback timing must be off and a selection must exist. The focus point must be
            // non-null and found in Points.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
