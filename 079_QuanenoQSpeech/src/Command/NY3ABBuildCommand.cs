/*
 * Adapts the NY3 build checks for this command: it applies its own sentence-count and over-maximum
 * rules, and several other checks always pass. A failing check focuses a tab, restores the removed
 * empty items with ReLoadEmpty and reports an ErrorCode before returning false.
 */
#region using

using System.Linq;
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using System.Windows.Interop;
#endregion

namespace Quaneno.QSpeech.Command {
    internal class NY3ABBuildCommand : NY3BuildCommand {
        public NY3ABBuildCommand(ViewModel viewModel)
            : base(viewModel) {
        }

        #region Validate check

        /// <summary>
        /// The options come from ViewModel.QSpeechProject and the pins from project; called from
        /// Execute, both are the same project. Both rules need a nonzero Line1 range. With
        /// PowerOnPlay and PowerOnLoop both off, the check fails with SentencesCountFail.
        /// Otherwise, with PowerOnPlay off and Line1 set to Out, it fails with
        /// SentencesInCountFail. Example: PowerOnPlay Off, PowerOnLoop On, Line1 Out, range 3 skips
        /// the first rule and fails the second.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            if (((NY3Option)ViewModel.QSpeechProject.Option).PowerOnPlay.Value == SwitchType.Off &&
                ((NY3Option)ViewModel.QSpeechProject.Option).PowerOnLoop.Value == SwitchType.Off &&
                project.Pins[PinType.Line1].Range.Value != 0) {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesCountFail);

                return false;
            }

            if (((NY3Option)ViewModel.QSpeechProject.Option).PowerOnPlay.Value == SwitchType.Off &&
                project.Pins[PinType.Line1].IO.Value == PinIoModeType.Out &&
                project.Pins[PinType.Line1].Range.Value != 0) {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesInCountFail);

                return false;
            }
            return true;
        }

        /// <summary>
        /// This override and the three that follow return true without looking at the project, so
        /// this command never fails on those checks.
        /// </summary>
        protected override bool Sentences_2ndSectionFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            return true;
        }

        protected override bool MuteSectionUsedFail(Window window,
                                                    QSpeechProject project,
                                                    BuildRemoveResult result) {
            return true;
        }

        protected override bool POPSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            return true;
        }

        protected override bool Sentences_2ndSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            return true;
        }

        #region Pin Check

        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result) {
            return true;
        }

        /// <summary>
        /// Only the Page1 table is checked. More sentences than MaxSentenceCount fails, and so does
        /// any step whose SentenceIndex reaches MaxStepCount; with MaxStepCount 8, an index of 8
        /// already fails. The limit is formatted as text for the message, and the tab returned by
        /// TabItemFocus is not used.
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
