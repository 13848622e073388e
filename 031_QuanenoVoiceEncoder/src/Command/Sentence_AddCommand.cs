using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// Sentence 新增命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Sentence_AddCommand : absMenuItemCommand
    {
        /// <summary>
        /// 取得所屬的 <see cref="ComboBox"/> 物件
        /// </summary>
        internal ComboBox ComboBox { get; private set; }

        /// <summary>
        /// 取得開啟視窗(<see cref="Window"/>)
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// Sentence 新增命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Sentence_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AddSentence) { }

        /// <summary>
        /// 定義選單項目「Sentence 新增」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The check runs again here because it also finds the ComboBox that is used below.
                if (!CanExecute(parameter)) { throw new Exception(); }

                GuiFactory.CancelUiEdit(Window);
                // The new sentence is assumed to be appended, so the last item is selected as the
                // new one.
                ViewModel.VoiceEncoderProject.AddSentence();
                ComboBox.SelectedValue = ViewModel.VoiceEncoderProject.Sentences[ViewModel.VoiceEncoderProject.Sentences.Count - 1];

                Mouse.OverrideCursor = null;
            }
            catch { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// 定義選單項目「Sentence 新增」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                // The window is taken from the parameter on every call, unlike the section
                // commands, which cache it.
                Window = parameter as Window;
                if (Window == null) { return SetEnabled(false); }

                // An inactive window drops earlier event hookups, but the check still goes on.
                if (!Window.IsActive) { ClearOldEvent(); }

                // The ComboBox bound to the project's sentence list is the one that drives
                // sentence selection.
                foreach (var comboBox in DependencyFactory.GetChildOfTypes<ComboBox>(Window).Where(comboBox => comboBox.ItemsSource.Equals(ViewModel.VoiceEncoderProject.Sentences)))
                {
                    ComboBox = comboBox;
                    break;
                }

                if (ComboBox == null) { return SetEnabled(false); }

                // With a maximum of 5, adding is allowed only while the count is 3 or less, so the
                // count never reaches the maximum through this command.
                return SetEnabled(ViewModel.VoiceEncoderProject.Sentences.Count + 1 < ViewModel.VoiceEncoderProject.Sentences.MaxSentenceCount);
            }
            catch { return SetEnabled(false); }
        }
    }
}
