/*
 * Plays the selected voice sections through the view model's player as a menu command. CanExecute
 * fills Window from the parameter and DataGrid from that window on its first successful call, then
 * keeps both cached. It enables the command only when a player exists, the project has sections,
 * exactly one item is selected and the player's playlist is empty. Execute checks again, stops the
 * player, turns the selected sections into wave files and queues and plays the ones that exist.
 * Dropping onto the section view is switched off and the wait cursor is shown while this runs, and
 * both are restored on every exit path.
 */
using Quaneno.Audio.Gui;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// Section 播放命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Section_PlayCommand : absMenuItemCommand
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
        /// Section 播放命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Section_PlayCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Play) { }

        /// <summary>
        /// 定義選單項目「Section 播放」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            // Any exception, including the one raised when CanExecute refuses, ends in the catch,
            // which only restores drop and cursor state; nothing is reported to the user.
            try
            {
                ViewModel.VoiceSectionViewModel.AllowDrop = false;

                // CanExecute also fills Window, which CancelUiEdit needs on the next line; a false
                // result becomes an exception so that the cleanup in the catch runs.
                if (!CanExecute(parameter)) { throw new Exception(); }

                GuiFactory.CancelUiEdit(Window);
                Mouse.OverrideCursor = Cursors.Wait;

                // With no player, the null-conditional calls here and below do nothing, but the
                // wave conversion loop still runs.
                ViewModel.Player?.Stop();

                var waveFileCache = new List<string>();
                string fileName = string.Empty;
                // OfType skips selected items that are not Quaneno.Audio.Gui.Core.Section. A path
                // is queued only if TryToWaveFile succeeds, the path is non-empty and the file
                // exists; for example, two selected sections where one conversion fails give a
                // one-entry list.
                foreach (var item in ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).OfType<Quaneno.Audio.Gui.Core.Section>())
                {
                    if (item.TryToWaveFile(out fileName) && !string.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName))
                    { waveFileCache.Add(fileName); }
                }

                // If no file qualified, nothing is queued and the player stays stopped.
                if (waveFileCache.Count != 0)
                {
                    ViewModel.Player?.AddPlayFilePathList(waveFileCache);
                    ViewModel.Player?.Play();
                }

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
        /// 定義選單項目「Section 播放」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (Window == null) { Window = parameter as Window; }
                if (Window == null) { return SetEnabled(false); }

                if (DataGrid == null) { DataGrid = Quaneno.VoiceEncoder.Factory.DependencyFactory.GetFirstChildOfTypes<DataGrid>(Window); }
                if (DataGrid == null) { return SetEnabled(false); }

                return SetEnabled(ViewModel.Player != null && ViewModel.VoiceEncoderProject.VoiceSection.Count > 0 &&
                                  ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Count() == 1 &&
                                  ViewModel.Player.PlaylistCount == 0);
            }
            catch { return SetEnabled(false); }
        }
    }
}
