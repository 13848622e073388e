/*
 * Implements undo and redo for step-table edits by snapshot. The constructor runs the edit through
 * the abstract Execute and, when recording, captures the project's steps before and after it as
 * UndoStep lists. Undo and Redo pass the matching list to UpdateSteps. UpdateSteps reshapes the
 * live steps to that list's length and sentence numbers, then rebinds each step's section from the
 * snapshot's number, mute or label.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder
{
    abstract class Abstract_StepAction : IUndoable
    {
        protected List<UndoStep> RedoSteps = new List<UndoStep>();
        protected List<UndoStep> UndoSteps = new List<UndoStep>();
        protected bool Record { get; private set; }
        protected ViewModel ViewModel { get; private set; }

        /// <summary>
        /// Execute runs inside this base constructor, so it sees only what is set here and nothing
        /// a subclass constructor assigns later; the undo snapshot must be taken before it and the
        /// redo snapshot after it.
        /// </summary>
        protected Abstract_StepAction(ViewModel viewModel,bool record)
        {
            ViewModel = viewModel;
            Record = record;
            if (Record) { CopyUndoSteps(); }
            Execute();
            if (Record) { CopyRedoSteps(); }
        }

        public abstract void Execute();

        protected void CopyRedoSteps()
        {
            RedoSteps = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
        }

        protected void CopyUndoSteps()
        {
            UndoSteps = ProjectFactory.BackupSteps(ViewModel.Project.Sentences.Items);
        }

        public virtual void Redo()
        {
            UpdateSteps(ViewModel.Project, RedoSteps);
        }

        public virtual void Undo()
        {
             UpdateSteps(ViewModel.Project, UndoSteps);
        }

        private static void UpdateSteps(SpiEncoderProject project, IList<UndoStep> steps)
        {
            // Drops trailing steps until the project has no more steps than the snapshot, which
            // also keeps steps[index] in the check below within bounds.
            while (steps.Count < project.Sentences.Items.Count)
            {
                project.RemoveStep(project.Sentences.Items.Count - 1);
            }

            // If the project is empty or any remaining step's SentenceNO differs from the snapshot
            // at the same index, every step is removed and rebuilt; e.g. live 3,5 against snapshot
            // 3,6,7 clears both.
            if (project.Sentences.Items.Count == 0 ||
                project.Sentences.Items.Where((t, index) => t.SentenceNO != steps[index].SentenceNO).Any())
            {
                while (project.Sentences.Items.Count > 0)
                {
                    project.RemoveStep(project.Sentences.Items.Count - 1);
                }
            }

            for (int i = 0; i < steps.Count; i++)
            {
                if (i >= project.Sentences.Items.Count)
                {
                    // Appends missing steps; a step added to an empty project gets sentence number
                    // 0, later ones take the snapshot's SentenceNO.
                    project.AddStep(project.Sentences.Items.Count == 0 ? 0 : steps[i].SentenceNO, null);
                }
                Step step = project.Sentences.Items[i];
                ISection section = null;

                //没有处理 Abstract_Section.SectionType.Lyrics 及 Abstract_Section.SectionType.Custom 类型，默认通过 Label 名称进行识别


            if (steps[i].Number != 0) //Mark_Section id coresponds to Mark_Section.Number
            {
                // A nonzero Number means a mark section: an existing mark section is renumbered in
                // place, otherwise a new one is generated and assigned below.
                MarkSection section1 = step.Section.Value as MarkSection;
                if (section1?.SectionType == SectionTypes.Mark)
                {
                    if (section1.Number.Value == steps[i].Number)
                    {
                        continue;
                    }
                    section1.Number.Value = steps[i].Number;
                    continue;
                }

                section = project.GenerateMarkSection(steps[i].Number);
            }
            else if (steps[i].Mute != 0)//Voice_Section id coresponds to Voice_Section.Mute
            {
                // Likewise a nonzero Mute reuses an existing voice section by updating its mute
                // value, or else generates a mute section.
                Voice_Section section1 = step.Section.Value as Voice_Section;
                if (section1 != null && section1.SectionType == SectionTypes.Voice)
                {
                    if (section1.Mute.Value == steps[i].Mute)
                    {
                        continue;
                    }
                    section1.Mute.Value = steps[i].Mute;
                    continue;
                }

                section = project.GenerateMuteSection(steps[i].Mute);
            }
            else
            {
                //Voice_Section id coresponds to Voice_Section.Label
                if (project.VoiceSection.Enabled)
                {
                    // With neither number nor mute set, the section is found by label in each
                    // enabled collection; a later match overrides an earlier one, so action wins
                    // over midi over voice, and no match leaves section null.
                    foreach (Voice_Section voice in project.VoiceSection.Items)
                    {
                        if (voice.Label != steps[i].Sentence) { continue; }
                        section = voice;
                        break;
                    }
                }
                //Midi_Section id coresponds to Midi_Section.Label
                if (project.MidiSection.Enabled)
                {
                    foreach (Midi_Section midi in project.MidiSection.Items)
                    {
                        if (midi.Label != steps[i].Sentence) { continue; }
                        section = midi;
                        break;
                    }
                }

                //Action_Section id coresponds to Action_Section.Label
                if (project.ActionSection.Enabled)
                {
                    foreach (Action_Section action in project.ActionSection.Items)
                    {
                        if (action.Label != steps[i].Sentence) { continue; }
                        section = action;
                        break;
                    }
                }
            }

                // Writes the section only when it changed.
                if (step.Section.Value == section)
                    continue;

                step.Section.Value = section;
            }
        }
    }
}
