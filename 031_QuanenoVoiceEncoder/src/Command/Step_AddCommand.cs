/*
 * Appends steps to the sentence chosen in the window's sentence combo box. CanExecute looks up the
 * source-file, command and step grids and that sentence on every call. It enables the command only
 * when source files or commands are selected and the project-wide step total after the addition
 * stays within MaxStepCount. Execute checks again, then either appends one voice step per selected
 * source section in sorted order or, with no source selection, appends a mute or mix-control step
 * for the first selected command. The new steps then become the step grid's selection.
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
    /// Step 新增命令清單
    /// 這會由 <see cref="ViewModel"/> 一並實體化
    /// </summary>
    public class Step_AddCommand : absMenuItemCommand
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
        /// Step 新增命令清單
        /// 這會由 <see cref="ViewModel"/> 一並實體化
        /// </summary>
        /// <param name="viewModel">擁有這個 <see langword="class"/> 的 <paramref name="viewModel"/> 物件</param>
        internal Step_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AddStep) { }

        /// <summary>
        /// 定義選單項目「Step 新增」的命令執行階段處理方式。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        public override void Execute(object parameter)
        {
            // The catch swallows every failure, including a refused CanExecute, and only resets
            // the cursor.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // CanExecute fills the grids and Sentence that the rest of this method reads.
                if (!CanExecute(parameter)) { throw new Exception(); }

                GuiFactory.CancelUiEdit(Window);

                // A source-file selection takes priority: when both grids have selections, only
                // source sections are added and the command selection is ignored.
                if (SourceFileDataGrid.SelectedItems.Count != 0)
                {
                    //先加入項目，且確保他們都按照照順序插入。(AddStep 一次只會插入一個 voice audio)
                    var newSteps = new List<Step>();
                    // Sorting uses the section type's own ordering, so steps are added in that
                    // order and not in the order the rows were clicked.
                    var selectedItems = SourceFileDataGrid.SelectedItems.Cast<Quaneno.Audio.Gui.Core.Section>().ToList(); selectedItems.Sort();
                    foreach (var selectedItem in selectedItems)
                    {
                        // Each source section is wrapped in a new Core.Section. The new step is
                        // read back as the sentence's last element right after each AddStep call,
                        // before the next one.
                        ViewModel.VoiceEncoderProject.AddStep(Sentence.Index, new Core.Section(selectedItem.InternalGuiVoiceSection));
                        var newStep = ViewModel.VoiceEncoderProject.Sentences[Sentence.Index][ViewModel.VoiceEncoderProject.Sentences[Sentence.Index].Count - 1];
                        newSteps.Add(newStep);
                    }

                    //變更選定項目
                    if (newSteps.Count != 0)
                    {
                        // Clearing first makes the selection exactly the steps added here.
                        StepDataGrid.SelectedItems.Clear();

                        foreach (var item in newSteps) { StepDataGrid.SelectedItems.Add(item); }

                        // Scrolls to the first added step, the lowest in sort order.
                        StepDataGrid.ScrollIntoView(newSteps[0]);
                    }
                }
                else
                {
                    // The source selection is empty in this branch, so CanExecute's check
                    // guarantees at least one selected command. Only the first is used, and if it
                    // is not an Option_Command nothing is added.
                    var selectedItem = CommandDataGrid.SelectedItems[0] as Option_Command;

                    if (selectedItem != null)
                    {
                        // Only Mute and MixCtrl add a step; any other SectionType leaves the
                        // sentence unchanged.
                        switch (selectedItem.SectionType)
                        {
                            case SectionType.Mute:
                                // Each case appends to the end of the sentence, reads that last
                                // step back, scrolls to it and makes it the only selected step.
                                ViewModel.VoiceEncoderProject.AddMuteStep(Sentence.Index);
                                StepDataGrid.SelectedItems.Clear();

                                var newMuteStep = ViewModel.VoiceEncoderProject.Sentences[Sentence.Index][ViewModel.VoiceEncoderProject.Sentences[Sentence.Index].Count - 1];
                                StepDataGrid.ScrollIntoView(newMuteStep);
                                StepDataGrid.SelectedItems.Add(newMuteStep);
                                break;
                            case SectionType.MixCtrl:
                                ViewModel.VoiceEncoderProject.AddMixCtrlStep(Sentence.Index);
                                StepDataGrid.SelectedItems.Clear();

                                var newMixCtrlStep = ViewModel.VoiceEncoderProject.Sentences[Sentence.Index][ViewModel.VoiceEncoderProject.Sentences[Sentence.Index].Count - 1];
                                StepDataGrid.ScrollIntoView(newMixCtrlStep);
                                StepDataGrid.SelectedItems.Add(newMixCtrlStep);
                                break;
                        }
                    }
                }
                Mouse.OverrideCursor = null;
            }
            catch { Mouse.OverrideCursor = null; }
        }

        /// <summary>
        /// 定義選單項目「Step 新增」的啟用時機。
        /// </summary>
        /// <param name="parameter">已與 <see cref="absCommand"/> 物件建立監聽事件的物件，傳回至其 <see cref="EventHandler"/> 的參數值。</param>
        /// <returns>指出這個 <paramref name="parameter"/> 物件允許執行啟動的狀態。(<see cref="bool"/>.<see langword="true"/>:啟用、<see cref="bool"/>.<see langword="false"/>:阻斷)</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                Window = parameter as Window;
                if (Window == null) { return SetEnabled(false); }

                // When the window is inactive and ClearOldEvent returns true, this returns false
                // without calling SetEnabled, so the stored enabled state is not updated.
                if (!Window.IsActive && ClearOldEvent()) { return false; }

                // The grids are looked up again on each call instead of being cached, so they
                // follow whatever window the parameter names.
                SourceFileDataGrid = DependencyFactory.GetFirstChildOfTypes<SourceFileDataGrid>(Window);
                CommandDataGrid = DependencyFactory.GetFirstChildOfTypes<CommandDataGrid>(Window);
                StepDataGrid = DependencyFactory.GetFirstChildOfTypes<StepDataGrid>(Window);

                // Uses the first combo box bound to the project's Sentences. If none matches,
                // Sentence keeps the value from an earlier call. A combo box with a null
                // ItemsSource throws here, and the catch disables the command.
                foreach (var comboBox in DependencyFactory.GetChildOfTypes<ComboBox>(Window).Where(comboBox => comboBox.ItemsSource.Equals(ViewModel.VoiceEncoderProject.Sentences)))
                {
                    Sentence = comboBox.SelectedValue as Sentence;
                    break;
                }

                if (SourceFileDataGrid == null ||
                    CommandDataGrid == null ||
                    Sentence == null ||
                    StepDataGrid == null) { return SetEnabled(false); }

                // The limit counts steps in all sentences, not just the selected one.
                int currentCount = ViewModel.VoiceEncoderProject.Sentences.Sum(sentence => sentence.Count);
                bool isEnabled = SourceFileDataGrid.SelectedItems.Count != 0 || CommandDataGrid.SelectedItems.Count != 0;

                if (isEnabled)
                {
                    // For example, with MaxStepCount 100 and 98 existing steps, two selected
                    // source files give 100 and the command is enabled, while three give 101 and
                    // it is disabled. With only a command selected, the count rises by one.
                    if (SourceFileDataGrid.SelectedItems.Count != 0) { currentCount += SourceFileDataGrid.SelectedItems.Count; }
                    else { currentCount += 1; }
                }


                return SetEnabled(isEnabled && !(currentCount > ViewModel.VoiceEncoderProject.Sentences.MaxStepCount));
            }
            catch { return SetEnabled(false); }
        }
    }
}
