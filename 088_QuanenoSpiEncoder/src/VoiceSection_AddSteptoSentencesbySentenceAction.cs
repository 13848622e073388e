/*
 * Appends one step for each given voice section index, passing the current SentenceCount each
 * time, while keeping an empty trailing step. If the last step has no section it is removed first,
 * and after the sections are added an empty step is put back. That step goes into a new sentence
 * or into the last sentence, as space and its former position allow.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class VoiceSection_AddSteptoSentencesbySentenceAction : Abstract_StepAction
    {
        public VoiceSection_AddSteptoSentencesbySentenceAction(
            ViewModel viewModel,
            IEnumerable<int> steps) : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }

        private void Execute(IEnumerable<int> steps)
        {
            // lastStep is the final item only when its section value is null; otherwise no
            // trailing step is handled.
            var lastStep = ViewModel.Project.Sentences.Items.Count > 0 &&
                           ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section
                               .Value == null
                ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1]
                : null;

            var isAppendSection = false;

            if (lastStep != null)
            {
                // isAppendSection is set when the empty last step shares its SentenceNO with the
                // step before it, so it sat inside an existing sentence.
                if (ViewModel.Project.Sentences.StepCount >= 2)
                    if (ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO ==
                        ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 2].SentenceNO)
                        isAppendSection = true;

                ViewModel.Project.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);
            }

            // An index that does not fit is skipped rather than ending the loop; each one checks
            // StepCount + 1 against MaxStepCount and SentenceCount + 1 against MaxSentenceCount.
            foreach (var fileSection in steps)
                if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount)
                    if (ViewModel.Project.Sentences.SentenceCount + 1 <=
                        ViewModel.Project.Sentences.Items.MaxSentenceCount)
                        ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount,
                            ViewModel.Project.VoiceSection.Items[fileSection]);

            if (lastStep != null)
            {
                if (!isAppendSection && ViewModel.Project.Sentences.StepCount + 1 <=
                    ViewModel.Project.Sentences.Items.MaxStepCount && ViewModel.Project.Sentences.SentenceCount + 1 <=
                    ViewModel.Project.Sentences.Items.MaxSentenceCount)
                {
                    ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount, null);
                }
                else
                {
                    // The empty step goes into the last sentence (SentenceCount - 1) when it was
                    // there before or no new sentence fits, as long as one more step still fits.
                    if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount)
                        ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount - 1, null);
                }
            }
        }

        public override void Execute()
        {
        }
    }
}
