/*
 * Holds the build-time validation rules for the NY3AC variant. Each override checks the project
 * and either returns true, so the check passes, or reports a failure. On failure it focuses the
 * relevant tab, calls ReLoadEmpty with the build result, shows an error code and returns false.
 * Checks on OKY1 sentence counts are real here. The second-section, mute, POP sentence,
 * second-sentence and POP interrupt checks are switched off by always returning true.
 */
using System.Windows;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Core;
using System.Linq;
using Quaneno.QSpeech.Gui;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.Bin;
using Quaneno.QSpeech.Command;

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Adds no state of its own and reuses the NY3BuildCommand constructor.
    /// </summary>
    internal class NY3ACBuildCommand : NY3BuildCommand
    {
        public NY3ACBuildCommand(ViewModel viewModel)
            : base(viewModel)
        {

        }

        /// <summary>
        /// Tests two rules in order, so when both match only the ConversationAuto message is shown.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Rule one: if PowerOnPlay and PowerOnLoop are both off, the OKY1 table may hold at
            // most one sentence. For example, a SentenceCount of 2 fails here.
            if (((NY3Option)project.Option).PowerOnPlay.Value == SwitchType.Off
                && ((NY3Option)project.Option).PowerOnLoop.Value == SwitchType.Off
                && project.Sentences[StepTableType.OKY1].SentenceCount > 1)
            {
                // Focuses the Sentences tab and calls ReLoadEmpty before the message box opens.
                // This is the same failure sequence every check uses.
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.ConversationAuto);

                return false;
            }


            // Rule two: if PowerOnPlay is off and the INIT pin is in input mode, more than one
            // OKY1 sentence also fails.
            if (((NY3Option)project.Option).PowerOnPlay.Value == SwitchType.Off
                && project.Pins[PinType.INIT].IO.Value == PinIoModeType.InputMode
                && project.Sentences[StepTableType.OKY1].SentenceCount > 1)
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.ConversationInput);

                return false;
            }

            return true;
        }


        /// <summary>
        /// Returning true unconditionally switches this check off for this variant. The same holds
        /// for the three overrides that follow.
        /// </summary>
        protected override bool Sentences_2ndSectionFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool MuteSectionUsedFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool POPSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool Sentences_2ndSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Fails when OKY1 holds more sentences than its MaxSentenceCount. The limit is
            // formatted into the message.
            if (project.Sentences[StepTableType.OKY1].SentenceCount > project.Sentences[StepTableType.OKY1].MaxSentenceCount)
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesCountFail2, string.Format("{0}", project.Sentences[StepTableType.OKY1].MaxSentenceCount));

                return false;
            }

            // Step indexes are zero-based, so with a MaxStepCount of 8, indexes 0 to 7 pass and
            // any step at index 8 or above fails.
            if (project.Sentences[StepTableType.OKY1].Any(step => step.SentenceIndex >= project.Sentences[StepTableType.OKY1].MaxStepCount))
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesMaxSectionFail, string.Format("{0}", project.Sentences[StepTableType.OKY1].MaxStepCount));

                return false;
            }

            return true;
        }
    }
}
