using Quaneno.Audio.Core;
using Quaneno.QFile;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// アニメータの点を反時計回りに回転するするコマンド
    /// </summary>
    internal class AnimatorAnticlockwiseRotationCommand : AbstractMenuItemCommand
    {
        #region プロパティ
        /// <summary>
        /// アニメータ ウィンドウを取得する
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// アニメータの点を反時計回りに回転するするコマンド コンストラクタ
        /// </summary>
        /// <param name="viewModel">ビューモデル</param>
        internal AnimatorAnticlockwiseRotationCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorAnticlockwiseRotation, true)
        {
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アニメータの点を反時計回りに回転する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute(object parameter)
        {
            // Only the square of side squareSide, the smaller of the two counts, is rotated; cells
            // outside it keep their place. With 3 segments and 5 commons, squareSide is 3.
            int squareSide = Enumerable.Min(new List<int>() { ViewModel.AnimatorViewModel.SegmentCount.Value, ViewModel.AnimatorViewModel.CommonCount.Value });
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
            // A new collection is always built and assigned, so points whose common or segment
            // falls outside the current counts are dropped.
            for (int i = 0; i < ViewModel.AnimatorViewModel.CommonCount.Value; ++i)
            {
                for (int j = 0; j < ViewModel.AnimatorViewModel.SegmentCount.Value; ++j)
                {
                    if (i < squareSide && j < squareSide)
                    {
                        // Rotation maps the source cell (common j, segment squareSide-1-i) to (i, j).
                        // With squareSide 3, the source (0, 2) lands at (0, 0).
                        if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == j && coordinate.Segment == squareSide - i - 1))
                        {
                            coordinates.Add(new AnimatorCoordinate(i, j));
                        }
                        continue;
                    }
                    // Cells beyond the square are copied unchanged.
                    if (AnimatorWindow.FocusPoint.Coordinates.Value.Any(coordinate => coordinate.Common == i && coordinate.Segment == j))
                    {
                        coordinates.Add(new AnimatorCoordinate(i, j));
                    }
                }
            }
            // The collection is replaced, never edited in place, so whatever watches Value is
            // notified once.
            AnimatorWindow.FocusPoint.Coordinates.Value = coordinates;
        }

        /// <summary>
        /// パラメータが条件と合うか判定する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>合うか否か</returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // The window is cached here, and Execute relies on it. CanExecute must therefore run
            // before Execute.
            AnimatorWindow = Window as AnimatorWindow;
            // The focused point must still be in Points; otherwise the edit would change a point
            // that is no longer shown.
            return AnimatorWindow != null && ViewModel.TelrevanFile != null && !ViewModel.AnimatorViewModel.PlayTime.Enabled && ViewModel.TelrevanFile.SampleDatas.Length > 0 && ViewModel.Selected.Length != 0 && AnimatorWindow.FocusPoint != null && ViewModel.AnimatorViewModel.Points.Value != null && !ViewModel.AnimatorViewModel.Points.Value.IndexOf(AnimatorWindow.FocusPoint).Equals(-1);
        }
        #endregion
    }
}
