/*
 * Holds the NY3CB variant's build checks. The variant turns off the sentence count, second-section
 * and second-sentence checks. It checks POP interrupt against every NY3 pin and limits the OKY1
 * sentence table. A failing check focuses a tab, calls ReLoadEmpty, shows an error code and
 * returns false. A passing check returns true.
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
    internal class NY3CBBuildCommand : NY3BuildCommand
    {
        public NY3CBBuildCommand(ViewModel viewModel)
            : base(viewModel)
        {

        }

        /// <summary>
        /// This override and the next two return true unconditionally, so those checks never block
        /// a build for this variant.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool Sentences_2ndSectionFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool Sentences_2ndSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // The pin test only runs when the POPInterrupt option is switched off.
            if (((NY3Option)project.Option).POPInterrupt.Value == SwitchType.Off)
            {
                // Keeps only the pin values that are NY3Pin instances. Other pin types are dropped
                // rather than cast.
                var triggerPins = from pin in project.Pins.Select(pin => pin.Value as NY3Pin)
                                  where null != pin
                                  select pin;

                // Fails when every remaining pin is in input mode. All returns true on an empty
                // sequence, so a project with no NY3Pin pins also fails.
                if (triggerPins.All(item => item.IO.Value == PinIoModeType.InputMode))
                {
                    TabItemFocus(window, MenuItemType.Options);
                    ReLoadEmpty(project,result);

                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.POPInterruptFail);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same two limits as the other variants on the OKY1 table. The sentence count
        /// must not exceed MaxSentenceCount, and every step's SentenceIndex must stay below
        /// MaxStepCount.
        /// </summary>
        protected override bool OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            if (project.Sentences[StepTableType.OKY1].SentenceCount > project.Sentences[StepTableType.OKY1].MaxSentenceCount)
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesCountFail2, string.Format("{0}", project.Sentences[StepTableType.OKY1].MaxSentenceCount));

                return false;
            }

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
