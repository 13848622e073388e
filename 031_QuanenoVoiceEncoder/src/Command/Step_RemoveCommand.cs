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
    /// Step 刪除命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Step_RemoveCommand : absMenuItemCommand
    {
        /// <summary>
        /// 取得所屬的 <see cref="StepDataGrid"/> 物件
        /// </summary>
        internal StepDataGrid StepDataGrid { get; private set; }

        /// <summary>
        /// 取得開啟視窗(<see cref="Window"/>)
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// 取得所屬的 <see cref="Core.Sentence"/> 物件
        /// </summary>
        internal Core.Sentence Sentence { get; private set; }

        /// <summary>
        /// 取得階段性計算結果要執行的命令
        /// </summary>
        internal List<int> ActionIndex { get; private set; }

        /// <summary>
        /// Step 刪除命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Step_RemoveCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.RemoveStep) { }

        /// <summary>
        /// 定義選單項目「Step 刪除」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (!CanExecute(parameter)) { throw new Exception(); }

                GuiFactory.CancelUiEdit(Window);

                // Indexes run high to low, so removing one step does not shift the index of the
                // next step to remove.
                foreach (var item in ActionIndex) { ViewModel.VoiceEncoderProject.RemoveStep(Sentence[item]); }

                Mouse.OverrideCursor = null;
            }
            catch { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// 定義選單項目「Step 刪除」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                var dependencyObject = parameter as DependencyObject;
                // With no parameter, the window cached from an earlier call is reused.
                if (dependencyObject == null && Window == null) { return SetEnabled(false); }

                if (dependencyObject != null)
                {
                    Window = Window.GetWindow(dependencyObject);
                }
                if (Window == null) { return SetEnabled(false); }

                if (!Window.IsActive) { ClearOldEvent(); }

                StepDataGrid = DependencyFactory.GetFirstChildOfTypes<StepDataGrid>(Window);
                if (StepDataGrid == null) { return SetEnabled(false); }

                // The sentence is taken from the grid's ItemsSource, not from the ComboBox, so it
                // is the sentence that is actually shown.
                Sentence = StepDataGrid.ItemsSource as Core.Sentence;
                if (Sentence == null) { return SetEnabled(false); }

                // Steps with a SentenceIndex of -1 are left out, so they are never removed.
                ActionIndex = StepDataGrid.SelectedItems.Cast<Core.Step>().Where(item => item.SentenceIndex != -1)
                                                                          .Select(item => item.SentenceIndex).ToList();
                // The descending order here is what keeps the removal loop's indexes valid.
                ActionIndex.Sort(); ActionIndex.Reverse();

                // Steps are selected, but if every one has an index of -1 the command stays
                // disabled.
                return SetEnabled(StepDataGrid.SelectedItems.Count != 0 && ActionIndex.Count != 0);
            }
            catch { return SetEnabled(false); }
        }
    }
}
