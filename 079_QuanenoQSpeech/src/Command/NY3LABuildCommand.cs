/*
 * Adapts the NY3 build checks for this command: the sentence-count check and both second-section
 * and second-sentence checks always pass, while the POP interrupt and over-maximum checks apply
 * their own rules. A failing check focuses a tab, calls ReLoadEmpty and reports an ErrorCode
 * before returning false.
 */
#region

using Quaneno.Gui;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using System.Windows;
using Microsoft.Win32;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Gui;
using System.Linq;

#endregion

namespace Quaneno.QSpeech.Command {
    internal class NY3LABuildCommand : NY3BuildCommand {
        public NY3LABuildCommand(ViewModel viewModel)
            : base(viewModel) {
        }

        #region Validate check

        /// <summary>
        /// Returns true without inspecting the project, as do the two Sentences_2nd overrides
        /// below.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            return true;
        }

        protected override bool Sentences_2ndSectionFail(Window window,
                                                         QSpeechProject project,
                                                         BuildRemoveResult result) {
            return true;
        }

        
        protected override bool Sentences_2ndSentenceFail(Window window,
                                                          QSpeechProject project,
                                                          BuildRemoveResult result) {
            return true;
        }

        #region Pin Check

        /// <summary>
        /// Fails only when POPInterrupt is off and Line1, LoopPoint1 and FastForward are all set to
        /// Out. If any one of the three pins has another IO mode, the check passes. The Options tab
        /// is focused for the message.
        /// </summary>
        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            if (((NY3Option)project.Option).POPInterrupt.Value == SwitchType.Off &&
                project.Pins[PinType.Line1].IO.Value == PinIoModeType.Out &&
                project.Pins[PinType.LoopPoint1].IO.Value == PinIoModeType.Out &&
                project.Pins[PinType.FastForward].IO.Value == PinIoModeType.Out) {
                TabItemFocus(window, MenuItemType.Options);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.POPInterruptFail);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same Page1 limits as NY3ABBuildCommand. A sentence count above
        /// MaxSentenceCount fails, and so does any step with a SentenceIndex equal to or above
        /// MaxStepCount; the limit is shown in the message.
        /// </summary>
        protected override bool OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            if (project.Sentences[StepTableType.Page1].SentenceCount > (project.Sentences[StepTableType.Page1]).MaxSentenceCount) {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.OverMaxSentences, string.Format("{0}", (project.Sentences[StepTableType.Page1]).MaxSentenceCount));

                return false;
            }

            if (project.Sentences[StepTableType.Page1].Any(step => step.SentenceIndex >= (project.Sentences[StepTableType.Page1]).MaxStepCount)) {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.OverMaxSentencesStep, string.Format("{0}", (project.Sentences[StepTableType.Page1]).MaxStepCount));

                return false;
            }
            return true;
        }

        #endregion

        #endregion
    }
}
