/*
 * Inserts copies of the selected source sections in front of each selected step. CanExecute finds
 * the window hosting the parameter, or keeps the earlier one when the parameter is not a
 * DependencyObject, then looks up the three grids and the combo-box sentence. It enables the
 * command only when both source files and steps are selected and the total step count plus sources
 * times steps stays within MaxStepCount. Execute walks the selected steps from last to first in
 * sort order and, for each one, inserts every selected source section in sorted order.
 */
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
    /// Step 插入命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Step_InsertCommand : absMenuItemCommand
    {
        /// <summary>
        /// 取得所屬的 <see cref="SourceFileDataGrid"/> 物件
        /// </summary>
        internal SourceFileDataGrid SourceFileDataGrid { get; private set; }

        /// <summary>
        /// 取得所屬的 <see cref="CommandDataGrid"/> 物件
        /// </summary>
        internal CommandDataGrid CommandDataGrid { get; private set; }

        /// <summary>
        /// 取得所屬的 <see cref="StepDataGrid"/> 物件
        /// </summary>
        internal StepDataGrid StepDataGrid { get; private set; }

        /// <summary>
        /// 取得開啟視窗(<see cref="Window"/>)
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// 取得所屬運作時擁有的 <see cref="Sentence"/> 物件
        /// </summary>
        internal Sentence Sentence { get; private set; }

        /// <summary>
        /// Step 插入命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Step_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.InsertStep) { }

        /// <summary>
        /// 定義選單項目「Step 插入」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            // Every failure, including a refused CanExecute, ends in the catch, which only resets
            // the cursor.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // CanExecute refreshes the grids that the selection reads below depend on.
                if (!CanExecute(parameter)) { throw new Exception(); }
                GuiFactory.CancelUiEdit(Window);

                //這是針對選擇的 Step 進行排序
                var selectedStepGui = StepDataGrid.SelectedItems.Cast<Core.Step>().ToList(); selectedStepGui.Sort(); selectedStepGui.Reverse();
                // Source sections are inserted in their sort order. The steps, sorted then
                // reversed just above, are visited from the highest position down.
                var selectedVoiceGui = SourceFileDataGrid.SelectedItems.Cast<Quaneno.Audio.Gui.Core.Section>().ToList(); selectedVoiceGui.Sort();

                var newStepGui = new List<Core.Step>();
                foreach (var step in selectedStepGui)
                {
                    foreach (var section in selectedVoiceGui)
                    {
                        // The position comes from the step object's own SentenceNO and
                        // SentenceIndex, which are read again on each inner pass. Each insert gets
                        // a new Core.Section wrapping the source's InternalGuiVoiceSection.
                        ViewModel.VoiceEncoderProject.InsertStep(new Core.Section(section.InternalGuiVoiceSection), step.SentenceNO, step.SentenceIndex, false);
                        // The element just before the step's current SentenceIndex is recorded as
                        // the step that was just inserted.
                        newStepGui.Add(ViewModel.VoiceEncoderProject.Sentences[step.SentenceNO][step.SentenceIndex - 1]);
                    }
                }

                Mouse.OverrideCursor = null;
            }
            catch { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// 定義選單項目「Step 插入」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                // The parameter may be any element inside the window; Window.GetWindow finds its
                // host. A parameter that is not a DependencyObject falls back to the window cached
                // by an earlier call.
                var dependencyObject = parameter as DependencyObject;
                if (dependencyObject == null && Window == null) { return SetEnabled(false); }

                if (dependencyObject != null)
                {
                    Window = Window.GetWindow(dependencyObject);
                }

                // Unlike in Step_AddCommand, the result of ClearOldEvent is ignored here and the
                // checks go on.
                if (Window != null && !Window.IsActive) { ClearOldEvent(); }

                SourceFileDataGrid = DependencyFactory.GetFirstChildOfTypes<SourceFileDataGrid>(Window);
                CommandDataGrid = DependencyFactory.GetFirstChildOfTypes<CommandDataGrid>(Window);
                StepDataGrid = DependencyFactory.GetFirstChildOfTypes<StepDataGrid>(Window);

                // Sentence is only checked for null; Execute takes its insert positions from the
                // selected steps themselves.
                foreach (var comboBox in DependencyFactory.GetChildOfTypes<ComboBox>(Window).Where(comboBox => comboBox.ItemsSource.Equals(ViewModel.VoiceEncoderProject.Sentences)))
                {
                    Sentence = comboBox.SelectedValue as Sentence;
                    break;
                }

                if (SourceFileDataGrid == null ||
                    CommandDataGrid == null ||
                    Sentence == null ||
                    StepDataGrid == null) { return SetEnabled(false); }

                // Every selected step receives every selected source. For example, 40 existing
                // steps with 3 sources and 2 steps selected gives 40 + 3 × 2 = 46, which must not
                // exceed MaxStepCount.
                int currentCount = ViewModel.VoiceEncoderProject.Sentences.Sum(sentence => sentence.Count);
                bool isEnabled = SourceFileDataGrid.SelectedItems.Count != 0 && StepDataGrid.SelectedItems.Count != 0;

                if (isEnabled)
                {
                    if (SourceFileDataGrid.SelectedItems.Count != 0) { currentCount += SourceFileDataGrid.SelectedItems.Count * StepDataGrid.SelectedItems.Count; }
                }

                return SetEnabled(isEnabled && !(currentCount > ViewModel.VoiceEncoderProject.Sentences.MaxStepCount));
            }
            catch { return SetEnabled(false); }
        }
    }
}
