using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// Section 停止命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Section_StopCommand : absMenuItemCommand
    {
        /// <summary>
        /// 取得開啟視窗所擁有的 <see cref="DataGrid"/> 物件
        /// </summary>
        internal DataGrid DataGrid { get; private set; }

        /// <summary>
        /// 取得開啟視窗(<see cref="Window"/>)
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// Section 停止命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Section_StopCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Stop) { }

        /// <summary>
        /// 定義選單項目「Section 停止」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            try
            {
                // Drop stays off until the stop finishes; both the success and the catch paths
                // turn it back on.
                ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // A failed re-check throws so the catch restores drop and the cursor without
                // stopping anything.
                if (!CanExecute(parameter)) { throw new Exception(); }

                GuiFactory.CancelUiEdit(Window);
                Mouse.OverrideCursor = Cursors.Wait;

                ViewModel.Player?.Stop();

                ViewModel.VoiceSectionViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
            catch
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// 定義選單項目「Section 停止」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                // Window and DataGrid are cached on the first successful lookup and reused after
                // that.
                if (Window == null) { Window = parameter as Window; }
                if (Window == null) { return SetEnabled(false); }

                if (DataGrid == null) { DataGrid = Quaneno.VoiceEncoder.Factory.DependencyFactory.GetFirstChildOfTypes<DataGrid>(Window); }
                if (DataGrid == null) { return SetEnabled(false); }

                // Stop is enabled only while the player still has queued items, which is the
                // reverse of the play command's condition.
                return SetEnabled(ViewModel.Player != null && ViewModel.Player.PlaylistCount > 0);
            }
            catch { return SetEnabled(false); }
        }
    }
}
