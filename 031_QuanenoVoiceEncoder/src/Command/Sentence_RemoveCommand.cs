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
    /// Sentence 刪除命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Sentence_RemoveCommand : absMenuItemCommand
    {
        /// <summary>
        /// 取得開啟視窗(<see cref="Window"/>)
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// 取得用來判定目前是否有選擇到 <see cref="Sentence"/> 物件
        /// </summary>
        internal Sentence Sentence { get; private set; }

        /// <summary>
        /// 取得所屬的 <see cref="ComboBox"/> 物件
        /// </summary>
        internal ComboBox ComboBox { get; private set; }

        /// <summary>
        /// Sentence 刪除命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Sentence_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.RemoveSentence) { }

        /// <summary>
        /// 定義選單項目「Sentence 刪除」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (!CanExecute(parameter)) { throw new Exception(); }

                GuiFactory.CancelUiEdit(Window);

                // The index is saved before removal so that a neighbour can be picked once the
                // list has changed.
                int sentenceIndex = Sentence.Index;

                ViewModel.VoiceEncoderProject.RemoveSentence(Sentence);

                Sentence newSentence = null;

                // The sentence that now holds the removed index is selected, which is the next
                // sentence.
                foreach (var item in ViewModel.VoiceEncoderProject.Sentences)
                {
                    if (item.Index == sentenceIndex)
                    { newSentence = item; }
                }

                if (newSentence != null) { ComboBox.SelectedValue = newSentence; }
                else
                {
                    // If the last sentence was removed, selection moves to the one before it
                    // instead.
                    foreach (var thisSentence in ViewModel.VoiceEncoderProject.Sentences.Where(thisSentence => thisSentence.Index == (sentenceIndex - 1)))
                    { newSentence = thisSentence; }

                    if (newSentence != null) { ComboBox.SelectedValue = newSentence; }
                }
                Mouse.OverrideCursor = null;
            }
            catch { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// 定義選單項目「Sentence 刪除」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                Window = parameter as Window;
                if (Window == null) { return SetEnabled(false); }

                if (!Window.IsActive) { ClearOldEvent(); }

                foreach (var comboBox in DependencyFactory.GetChildOfTypes<ComboBox>(Window).Where(comboBox => comboBox.ItemsSource.Equals(ViewModel.VoiceEncoderProject.Sentences)))
                {
                    ComboBox = comboBox;
                    // The selected sentence is read from the same ComboBox, so removal always
                    // targets what the user sees as selected.
                    Sentence = comboBox.SelectedValue as Sentence;
                    break;
                }

                if (ComboBox == null || Sentence == null) { return SetEnabled(false); }

                // Removal needs at least two sentences, so one sentence always remains.
                return SetEnabled(ViewModel.VoiceEncoderProject.Sentences.Count - 1 >= 1);
            }
            catch { return SetEnabled(false); }
        }
    }
}
