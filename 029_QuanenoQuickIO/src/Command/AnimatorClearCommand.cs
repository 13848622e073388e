/*
 * Empties the coordinate set of the animator window's focus point. InternalCanExecute caches the
 * window that Execute uses, so the check has to run first.
 */
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using Quaneno.QFile;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// AnimatorClearコマンドロジッククラスです。
    /// </summary>
    internal class AnimatorClearCommand : AbstractMenuItemCommand
    {
        /// <summary>
        /// アニメーターウィンドウを取得します。
        /// </summary>
        protected AnimatorWindow AnimatorWindow { get; private set; }

        /// <summary>
        /// AnimatorClearCommandクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="viewModel">ビューモデル。</param>
        internal AnimatorClearCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AnimatorClear, true)
        {
        }

        /// <summary>
        /// ロジックを実行します。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Execute(object parameter)
        {
            // A fresh empty collection is assigned instead of clearing the existing one, so the
            // previous collection object keeps its contents.
            ObservableCollection<AnimatorCoordinate> coordinates = new ObservableCollection<AnimatorCoordinate>();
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

            // The focus point must be non-null and still in the view model's point list. The check
            // also needs an AnimatorWindow host, a loaded file with sample data, a non-empty
            // selection and PlayTime not enabled.
            return this.AnimatorWindow != null && this.ViewModel.TelrevanFile != null && !this.ViewModel.AnimatorViewModel.PlayTime.Enabled && this.ViewModel.TelrevanFile.SampleDatas.Length > 0 && this.ViewModel.Selected.Length > 0 && this.AnimatorWindow.FocusPoint != null && this.ViewModel.AnimatorViewModel.Points.Value != null && this.ViewModel.AnimatorViewModel.Points.Value.IndexOf(this.AnimatorWindow.FocusPoint) != -1;
        }
    }
}
