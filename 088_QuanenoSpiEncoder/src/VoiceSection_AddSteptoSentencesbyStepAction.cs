/*
 * Adds voice sections, picked by their index in the project's voice section list, to the sentence
 * step list as undoable step actions. There are three modes: appending at the end, inserting at
 * the first step of each chosen sentence, or inserting at each chosen step. Each constructor
 * snapshots the steps, performs the edit, then snapshots again, so all the work happens during
 * construction. All three treat a final item whose Section is null as a placeholder. When the step
 * limit is reached they may fill that placeholder with a voice section, and the insert actions may
 * instead remove it to make room. Every insertion is preceded by a check of StepCount against
 * MaxStepCount.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    /// <summary>
    /// Appends the voice sections at the given indices, in the order given.
    /// </summary>
    internal class VoiceSection_AddSteptoSentencesbyStepAction : Abstract_StepAction
    {
        #region CTor
        public VoiceSection_AddSteptoSentencesbyStepAction(ViewModel viewModel, IEnumerable<int> steps)
            : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }
        #endregion // CTor

        private void Execute(IEnumerable<int> steps)
        {
            // The last item counts as a placeholder only when its Section is null. An empty list
            // has no placeholder.
            var lastStep = (ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null) ?
                ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1] : null;

            if (lastStep != null)
            {
                // Each index is inserted at the placeholder's own StepIndex, SentenceNO and
                // SentenceIndex.
                foreach (var index in steps) 
                {
                    // At the limit, the next section fills the placeholder instead of adding a
                    // step, and the loop ends. Example: with MaxStepCount 4 and StepCount 4, the
                    // first index goes into the placeholder and any later indices are dropped.
                    if (ViewModel.Project.Sentences.StepCount == ViewModel.Project.Sentences.Items.MaxStepCount)
                    {
                        lastStep.Section.Value = ViewModel.Project.VoiceSection.Items[index] as ISection;
                        break;
                    }
                    else if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                    {
                        break;
                    }
                    else
                    {
                        ViewModel.Project.InsertStep(lastStep.StepIndex, ViewModel.Project.VoiceSection.Items[index] as ISection, lastStep.SentenceNO, lastStep.SentenceIndex, false);
                    }
                }
            }
            else
            {
                // Without a placeholder, sections go to the last sentence through AddStep. An
                // empty project gives SentenceCount - 1 = -1, which is clamped to sentence 0.
                int sentenceIndex = ViewModel.Project.Sentences.SentenceCount - 1;
                if (sentenceIndex < 0) 
                {
                    sentenceIndex = 0;
                }
                foreach (var index in steps) 
                {
                    // Stops before the step that would push StepCount past MaxStepCount, and the
                    // remaining indices are skipped.
                    if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                        break;

                    ViewModel.Project.AddStep(sentenceIndex, ViewModel.Project.VoiceSection.Items[index] as ISection);
                }
            }
        }

        public override void Execute()
        {

        }
    }



    /// <summary>
    /// Inserts the chosen voice sections at the first step (SentenceIndex 0) of every sentence that
    /// contains a selected step, passing true as the last InsertStep argument.
    /// </summary>
    internal class VoiceSection_InsertSteptoSentencesbySentenceAction : Abstract_StepAction
    {
        #region CTor
        public VoiceSection_InsertSteptoSentencesbySentenceAction(ViewModel viewModel, System.Collections.IEnumerable items, List<int> steps)
            : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps, items);
            CopyRedoSteps();
        }
        #endregion // CTor

        private void Execute(List<int> steps, System.Collections.IEnumerable items)
        {
            var lastStep = (ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null) ?
                ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1] : null;

            // Entries in items that are not Step objects are ignored.
            var stepList = items.OfType<Step>().ToList();

            List<Step> insertionStepList = new List<Step>();
            foreach (var step in stepList)
            {
                // For each selected step, the first item with the same SentenceNO and
                // SentenceIndex 0 is its sentence's head. Selecting several steps of one sentence
                // still adds that head only once.
                foreach (var logStep in ViewModel.Project.Sentences.Items)
                {
                    if (logStep.SentenceNO == step.SentenceNO && logStep.SentenceIndex == 0)
                    {
                        if (insertionStepList.Contains(logStep))
                            break;

                        insertionStepList.Add(logStep);

                        break;
                    }
                }
            }

            // Heads are processed in ascending StepIndex order.
            insertionStepList.Sort(new System.Comparison<Step>((a, b) => a.StepIndex > b.StepIndex ? 1 : (a.StepIndex < b.StepIndex ? -1 : 0)));

            foreach (var step in insertionStepList)
            {
                foreach (var index in steps)
                {
                    // An insertion needs room for one more step and one more sentence.
                    if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount
                        && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                    {
                        ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.VoiceSection.Items[index] as ISection, step.SentenceNO, 0, true);
                    }
                    else
                    {
                        // With no room and no placeholder to reclaim, the action ends here.
                        if (lastStep == null)
                            return;

                        // If the head itself is the placeholder, the section fills it and the
                        // action ends.
                        if (step.Equals(lastStep))
                        {
                            lastStep.Section.Value = ViewModel.Project.VoiceSection.Items[index] as ISection;
                            return;
                        }

                        // Otherwise the placeholder, which is the last item, is removed and the
                        // insertion is retried once. The action ends whether or not the retry
                        // fits, so later indices and heads are skipped.
                        ViewModel.Project.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);
                        if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount
                            && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                        {
                            ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.VoiceSection.Items[index] as ISection, step.SentenceNO, 0, true);
                        }

                        return;
                    }
                }
            }
        }

        public override void Execute()
        {

        }
    }



    /// <summary>
    /// Inserts the chosen voice sections at each selected step's StepIndex, SentenceNO and
    /// SentenceIndex, taking the selected steps in ascending StepIndex order.
    /// </summary>
    internal class VoiceSection_InsertSteptoSentencesbyStepAction : Abstract_StepAction
    {
        #region CTor
        public VoiceSection_InsertSteptoSentencesbyStepAction(ViewModel viewModel, System.Collections.IEnumerable items, List<int> steps)
            : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps, items);
            CopyRedoSteps();
        }
        #endregion // CTor

        private void Execute(List<int> actionIndexs, System.Collections.IEnumerable items)
        {
            var lastStep = (ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null) ?
                ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1] : null;

            var stepList = items.OfType<Step>().ToList();
            stepList.Sort(new System.Comparison<Step>((a, b) => a.StepIndex > b.StepIndex ? 1 : (a.StepIndex < b.StepIndex ? -1 : 0)));

            if (lastStep != null)
            {
                foreach (var step in stepList)
                {
                    foreach (var actionIndex in actionIndexs)
                    {
                        // At the limit, a selected step that is itself the placeholder is filled
                        // with the section. For any other step, the placeholder is removed and the
                        // section is inserted at that step. Either way the action ends.
                        if (ViewModel.Project.Sentences.StepCount == ViewModel.Project.Sentences.Items.MaxStepCount)
                        {
                            if (lastStep.Equals(step))
                            {
                                lastStep.Section.Value = ViewModel.Project.VoiceSection.Items[actionIndex] as ISection;
                                return;
                            }

                            ViewModel.Project.RemoveStep(lastStep.StepIndex);
                            ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.VoiceSection.Items[actionIndex] as ISection, step.SentenceNO, step.SentenceIndex, false);

                            return;
                        }
                        else if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                        {
                            return;
                        }
                        else
                        {
                            ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.VoiceSection.Items[actionIndex] as ISection, step.SentenceNO, step.SentenceIndex, false);
                        }
                    }
                }
            }
            else
            {
                // Without a placeholder, insertion stops at the first index that would exceed
                // MaxStepCount.
                foreach (var step in stepList)
                {
                    foreach (var actionIndex in actionIndexs)
                    {
                        if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                            return;

                        ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.VoiceSection.Items[actionIndex] as ISection, step.SentenceNO, step.SentenceIndex, false);

                    }
                }
            }
        }

        public override void Execute()
        {

        }
    }
}
