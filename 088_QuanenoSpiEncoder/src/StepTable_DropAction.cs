/*
 * Handles items dropped onto the step table: the ISection items in the dropped list are sorted and
 * each one is inserted as a step. The target is the step dropped on, or the last step of the
 * project when there is none. Holding exactly Alt and Ctrl switches to sentence mode, where the
 * target moves to the first step of its sentence, the insert passes true and the sentence limit is
 * also checked. Each insertion loop stops once the step limit would be exceeded, and any exception
 * ends the drop silently. The constructor frames the drop with undo and redo snapshots.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class StepTable_DropAction : Abstract_StepAction
    {
        public StepTable_DropAction(ViewModel viewModel, object dragSelectItem, IEnumerable actionList) : base(viewModel,
            false)
        {
            CopyUndoSteps();
            Execute(dragSelectItem, actionList);
            CopyRedoSteps();
        }

        private void Execute(object dragSelectItem, IEnumerable actionList)
        {
            try
            {
                // The test is equality, so Alt and Control must be held with no other modifier;
                // Alt+Ctrl+Shift gives false.
                var markFlag = Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control);
                var dragStep = dragSelectItem as Step;

                if (dragStep != null)
                {
                    // Items that are not sections are skipped silently; an empty result means the
                    // loops below insert nothing.
                    var fileDropList = actionList.Cast<object>()
                        .Where(o => o is ISection)
                        .Cast<ISection>()
                        .ToList();

                    // List.Sort uses the default comparer of the sections, so they are inserted in
                    // that order rather than in drop order; if they cannot be compared it throws,
                    // and the catch below ends the drop.
                    fileDropList.Sort();

                    // In sentence mode a step inside a sentence (SentenceIndex not 0) is replaced
                    // by the step with SentenceIndex 0 and the same SentenceNO.
                    if (markFlag)
                        if (dragStep.SentenceIndex != 0)
                            foreach (var step in ViewModel.Project.Sentences.Items)
                                if (step.SentenceNO == dragStep.SentenceNO && step.SentenceIndex == 0)
                                {
                                    dragStep = step;

                                    break;
                                }

                    foreach (var fileSection in fileDropList)
                    {
                        // Checked before every insert: with MaxStepCount 10 and 10 items, 11 > 10
                        // ends the loop and the remaining sections are not inserted.
                        if (ViewModel.Project.Sentences.Items.Count +
                            1 > ViewModel.Project.Sentences.Items.MaxStepCount) break;

                        if (markFlag)
                        {
                            // Sentence mode also needs room for one more sentence.
                            if (ViewModel.Project.Sentences.SentenceCount + 1 >
                                ViewModel.Project.Sentences.Items.MaxSentenceCount) break;

                            // dragStep is not reassigned inside this loop, so every section is
                            // placed relative to the same step.
                            ViewModel.Project.InsertStep(dragStep.StepIndex, fileSection,
                                dragStep.SentenceNO, dragStep.SentenceIndex, true);
                        }
                        else
                        {
                            ViewModel.Project.InsertStep(dragStep.StepIndex, fileSection,
                                dragStep.SentenceNO, dragStep.SentenceIndex, false);
                        }
                    }
                }
                else
                {
                    var fileDropList = actionList.Cast<object>()
                        .Where(o => o is ISection)
                        .Cast<ISection>()
                        .ToList();
                    fileDropList.Sort();


                    // With no target step and an empty table, a placeholder step is created to
                    // insert before, and it is removed at the end.
                    if (ViewModel.Project.Sentences.Items.Count == 0)
                    {
                        foreach (var fileSection in fileDropList)
                        {
                            if (ViewModel.Project.Sentences.Items.Count + 1 >
                                ViewModel.Project.Sentences.Items.MaxStepCount) break;

                            // True only on the first pass; later passes reuse the same
                            // placeholder.
                            if (dragStep == null)
                            {
                                ViewModel.Project.AddStep(0, null);
                                // The new step is read back as the last item of the list.
                                dragStep = ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1];
                            }

                            if (markFlag)
                                if (dragStep.SentenceIndex != 0)
                                    foreach (var step in ViewModel.Project.Sentences.Items)
                                        if (step.SentenceNO == dragStep.SentenceNO && step.SentenceIndex == 0)
                                        {
                                            dragStep = step;

                                            break;
                                        }

                            if (markFlag)
                            {
                                if (ViewModel.Project.Sentences.SentenceCount + 1 >
                                    ViewModel.Project.Sentences.Items.MaxSentenceCount) break;

                                ViewModel.Project.InsertStep(dragStep.StepIndex, fileSection,
                                    dragStep.SentenceNO, dragStep.SentenceIndex, true);
                            }
                            else
                            {
                                ViewModel.Project.InsertStep(dragStep.StepIndex, fileSection,
                                    dragStep.SentenceNO, dragStep.SentenceIndex, false);
                            }
                        }

                        // dragStep is still null when no section was processed, for example when
                        // the list is empty, and then nothing is removed.
                        if (dragStep != null) ViewModel.Project.RemoveStep(dragStep.StepIndex);
                    }
                    else
                    {
                        // With steps present but no target, the sections go before the last step
                        // of the table.
                        dragStep = ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1];
                        foreach (var fileSection in fileDropList)
                        {
                            if (ViewModel.Project.Sentences.Items.Count + 1 >
                                ViewModel.Project.Sentences.Items.MaxStepCount) break;

                            if (markFlag)
                                if (dragStep.SentenceIndex != 0)
                                    foreach (var step in ViewModel.Project.Sentences.Items)
                                        if (step.SentenceNO == dragStep.SentenceNO && step.SentenceIndex == 0)
                                        {
                                            dragStep = step;

                                            break;
                                        }

                            if (markFlag)
                            {
                                if (ViewModel.Project.Sentences.SentenceCount + 1 >
                                    ViewModel.Project.Sentences.Items.MaxSentenceCount) break;

                                ViewModel.Project.InsertStep(dragStep.StepIndex, fileSection,
                                    dragStep.SentenceNO, dragStep.SentenceIndex, true);
                            }
                            else
                            {
                                ViewModel.Project.InsertStep(dragStep.StepIndex, fileSection,
                                    dragStep.SentenceNO, dragStep.SentenceIndex, false);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public override void Execute()
        {
        }
    }
}
