/*
 * Undoable edits on a project's MIDI section list and on how its sections are inserted into the
 * sentence step list. Each step action calls CopyUndoSteps before changing anything and
 * CopyRedoSteps after, all inside its constructor, so the edit happens at construction and the two
 * snapshots bracket it. One action shifts selected MIDI sections one position up. Two others
 * insert chosen MIDI sections into sentences, either at the start of each selected step's sentence
 * or before each selected step, within the project's step and sentence limits. The last class
 * compares before and after section snapshots.
 */
using Quaneno.Action;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Quaneno.SpiEncoder
{
    internal class MidiSection_UpAction : Abstract_StepAction
    {
        protected List<int> Steps = new List<int>();

        public MidiSection_UpAction(ViewModel viewModel, List<int> steps) : base(viewModel, false)
        {
            this.Steps.Clear();

            foreach (int index in steps)
                this.Steps.Add(index);

            CopyUndoSteps();

            Execute(steps);

            CopyRedoSteps();
        }

        private void Execute(IEnumerable<int> steps)
        {
            // Only steps from 1 to Count - 1 move, and each section at step is handed to position
            // step - 1; steps [2, 3] move item 2 to 1 and then item 3 to 2.
            foreach (int step in steps.Where(index => (index - 1) >= 0 && index < ViewModel.Project.MidiSection.Items.Count))
                ViewModel.Project.ModifyMidiSection((step - 1), ViewModel.Project.MidiSection.Items[step]);
        }

        public override void Undo()
        {
            // Undo moves each section back from step - 1 to step and works the list in reverse, so
            // the last move made is the first undone; for steps [2, 3] it handles index 2 before
            // index 1.
            List<int> indexs = Steps.Select(step => step - 1).ToList();

            indexs.Reverse();

            foreach (int index in indexs.Where(index => (index + 1) < ViewModel.Project.MidiSection.Items.Count && index < ViewModel.Project.MidiSection.Items.Count))
                ViewModel.Project.ModifyMidiSection((index + 1), ViewModel.Project.MidiSection.Items[index]);

            base.Undo();
        }

        public override void Redo()
        {
            Execute(Steps);

            base.Redo();
        }

        /// <summary>
        /// Left empty because the work happens in the constructor and in the private overload.
        /// </summary>
        public override void Execute()
        {

        }
    }

    internal class MidiSection_InsertSteptoSentencesbySentenceAction : Abstract_StepAction
    {
        public MidiSection_InsertSteptoSentencesbySentenceAction(ViewModel viewModel, IEnumerable items, List<int> steps) : base(viewModel, false)
        {
            CopyUndoSteps();

            Execute(steps, items);

            CopyRedoSteps();
        }

        private void Execute(List<int> steps, IEnumerable items)
        {
            // last_step is the final sentence step only when it holds no section, an empty slot
            // that may be filled or dropped once the limits are reached.
            Step last_step = null;
            if(ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null)
            {
                last_step = ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1];
            }

            List<Step> sentences_first_steps = new List<Step>();

            // Collects, once each, the first step (SentenceIndex 0) of every sentence that a
            // selected step belongs to, then orders these steps by StepIndex.
            foreach (Step step in items.OfType<Step>())
            {
                foreach (Step sentences_step in ViewModel.Project.Sentences.Items)
                {
                    if (sentences_step.SentenceNO == step.SentenceNO && sentences_step.SentenceIndex == 0)
                    {
                        if (sentences_first_steps.Contains(sentences_step))
                            break;
                        else
                            sentences_first_steps.Add(sentences_step);

                        break;
                    }
                }
            }

            sentences_first_steps.Sort(new Comparison<Step>((a, b) => a.StepIndex > b.StepIndex ? 1 : a.StepIndex < b.StepIndex ? -1 : 0));

            foreach (Step first_step in sentences_first_steps)
            {
                foreach (int step in steps)
                {
                    // Each chosen MIDI section is inserted at the start of the sentence while one
                    // more step and one more sentence both fit the limits.
                    if ((ViewModel.Project.Sentences.StepCount + 1) <= ViewModel.Project.Sentences.Items.MaxStepCount && (ViewModel.Project.Sentences.SentenceCount + 1) <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                        ViewModel.Project.InsertStep(first_step.StepIndex, ViewModel.Project.MidiSection.Items[step], first_step.SentenceNO, 0, true);
                    else
                    {
                        // At the limit the method always stops. With no empty last step nothing
                        // more is done. If the target sentence starts at that empty step, the step
                        // gets the section. Otherwise the empty step is removed and one more
                        // insert is tried if it now fits.
                        if (last_step == null)
                            return;

                        if (first_step.Equals(last_step))
                        {
                            last_step.Section.Value = ViewModel.Project.MidiSection.Items[step];
                            return;
                        }
                        else
                        {
                            ViewModel.Project.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);

                            if ((ViewModel.Project.Sentences.StepCount + 1) <= ViewModel.Project.Sentences.Items.MaxStepCount && (ViewModel.Project.Sentences.SentenceCount + 1) <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                                ViewModel.Project.InsertStep(first_step.StepIndex, ViewModel.Project.MidiSection.Items[step], first_step.SentenceNO, 0, true);

                            return;
                        }
                    }
                }
            }
        }

        public override void Execute() { }
    }

    internal class MidiSection_InsertSteptoSentencesbyStepAction : Abstract_StepAction
    {
        public MidiSection_InsertSteptoSentencesbyStepAction(ViewModel viewModel, IEnumerable items, List<int> steps) : base(viewModel, false)
        {
            CopyUndoSteps();

            Execute(steps, items);

            CopyRedoSteps();
        }

        private void Execute(List<int> actionIndexs, IEnumerable items)
        {
            Step last_step = null;
            if (ViewModel.Project.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null)
            {
                last_step = ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1];
            }

            // Selected steps are handled in ascending StepIndex, and for each one the chosen MIDI
            // sections are inserted at that step's own position and sentence index.
            List<Step> allSteps = items.OfType<Step>().ToList();

            allSteps.Sort(new Comparison<Step>((a, b) => a.StepIndex > b.StepIndex ? 1 : a.StepIndex < b.StepIndex ? -1 : 0));

            if (last_step != null)
            {
                foreach (Step step in allSteps)
                {
                    foreach (int actionIndex in actionIndexs)
                    {
                        // With an empty last step and a full list, the insert reuses that slot.
                        // The slot either takes the section itself, when it is the target, or is
                        // removed to make room for one insert; either way the method ends.
                        if (ViewModel.Project.Sentences.StepCount == ViewModel.Project.Sentences.Items.MaxStepCount)
                        {
                            if (last_step.Equals(step))
                            {
                                last_step.Section.Value = ViewModel.Project.MidiSection.Items[actionIndex];

                                return;
                            }

                            ViewModel.Project.RemoveStep(last_step.StepIndex);
                            ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.MidiSection.Items[actionIndex], step.SentenceNO, step.SentenceIndex, false);

                            return;
                        }

                        // Without room for one more step the method stops, leaving the rest
                        // uninserted.
                        if ((ViewModel.Project.Sentences.StepCount + 1) > ViewModel.Project.Sentences.Items.MaxStepCount)
                            return;

                        ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.MidiSection.Items[actionIndex], step.SentenceNO, step.SentenceIndex, false);
                    }
                }
            }
            else
            {
                foreach (Step step in allSteps)
                {
                    foreach (int actionIndex in actionIndexs)
                    {
                        if ((ViewModel.Project.Sentences.StepCount + 1) > ViewModel.Project.Sentences.Items.MaxStepCount)
                            return;

                        ViewModel.Project.InsertStep(step.StepIndex, ViewModel.Project.MidiSection.Items[actionIndex], step.SentenceNO, step.SentenceIndex, false);
                    }
                }
            }
        }

        public override void Execute() { }
    }

    internal class Normal_MidiSection_Action : Abstract_MidiSectionAction, INormal_Section_Action
    {
        public Normal_MidiSection_Action(ViewModel viewModel) : base(viewModel) { }

        internal void BackupUndoSections()
        {
            UndoSections = CopySections();

            CopyUndoSteps();
        }

        internal void BackupRedoSections()
        {
            RedoSections = CopySections();

            CopyRedoSteps();
        }

        /// <summary>
        /// Returns true only when both snapshots match: the first two fields, the list length, the
        /// ticks of the fourth field and then every list entry field by field, with times compared
        /// by ticks.
        /// </summary>
        internal bool CompareSections()
        {
            if (UndoSections.Item1 != RedoSections.Item1 ||
                UndoSections.Item2 != RedoSections.Item2 ||
                UndoSections.Item3.Count != RedoSections.Item3.Count ||
                UndoSections.Item4.Ticks != RedoSections.Item4.Ticks)
                return false;

            return !UndoSections.Item3.Where((t, index) =>
                t.Item1 != RedoSections.Item3[index].Item1 ||
                t.Item2 != RedoSections.Item3[index].Item2 ||
                t.Item3 != RedoSections.Item3[index].Item3 ||
                t.Item4 != RedoSections.Item3[index].Item4 ||
                t.Item5.Ticks != RedoSections.Item3[index].Item5.Ticks).Any();
        }

        /// <summary>
        /// These explicit interface members forward to the internal methods, so callers holding
        /// INormal_Section_Action run the same logic.
        /// </summary>
        void INormal_Section_Action.BackupUndoSections() { BackupUndoSections(); }

        void INormal_Section_Action.BackupRedoSections() { BackupRedoSections(); }

        bool INormal_Section_Action.CompareSections() { return CompareSections(); }
    }
}
