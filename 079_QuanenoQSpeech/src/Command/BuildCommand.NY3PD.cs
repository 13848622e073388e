/*
 * Holds the NY3PD variant's build checks. SentencesSentenceFail validates each enabled pin range.
 * It marks the sentence or mute entries each range covers in SentencesUsedStatus, then runs the
 * POP sentence check. POP interrupt is tested against INIT, REPEAT and PWS. Limits apply to every
 * enabled step table, with an extra pass over the Sentences and Mute tables. Failing checks focus
 * a tab, call ReLoadEmpty, show an error code and return false. The sentence count,
 * second-sentence and special checks always pass.
 */
using System;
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
    internal class NY3PDBuildCommand : NY3BuildCommand
    {
        public NY3PDBuildCommand(ViewModel viewModel)
            : base(viewModel)
        {

        }

        /// <summary>
        /// The sentence count check always passes for this variant.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        /// <summary>
        /// Visits each PinType in enum declaration order, but only those present in Pins with an
        /// enabled Range. It stops at the first pin whose Range is -1.
        /// </summary>
        protected override bool SentencesSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            foreach (PinType pinType in Enum.GetValues(typeof(PinType)).OfType<PinType>().Where(pinType => 
                project.Pins.ContainsKey(pinType)
                && project.Pins[pinType].Range.Enabled))
            {
                // check out of range
                if (project.Pins[pinType].Range.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);

                    // INIT and REPEAT get a message naming the pin and the text of its selected
                    // trigger function. This reads the pin as NY3Pin and indexes its
                    // TriggerFunction list by the current value. Other pins get a plain range
                    // message.
                    if (new[] { PinType.INIT, PinType.REPEAT}.Any(item => item == pinType))
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.NY3PinTriggerFunctionFail,
                            project.Pins[pinType].Text,
                            ((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.List[((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.Value].Text,
                            string.Empty);
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.NY3PinTriggerRangeFail, project.Pins[pinType].Text, string.Empty);
                    }

                    return false;
                }

                // if sentence used status
                switch (pinType)
                {
                    // Marks Sentences entries 0 through Range inclusive, but only when the status
                    // list is long enough. For example, a Range of 3 needs a Count of at least 4
                    // and then marks four entries. A shorter list marks nothing.
                    case PinType.INIT:
                        if (SentencesUsedStatus.ContainsKey(StepTableType.Sentences)
                            && SentencesUsedStatus[StepTableType.Sentences].Count > project.Pins[pinType].Range.Value)
                        {
                            for (int i = 0; i < project.Pins[pinType].Range.Value + 1; ++i)
                            {
                                SentencesUsedStatus[StepTableType.Sentences][i] = true;
                            }
                        }

                        break;
                    // Same inclusive marking as INIT, applied to the Mute status list instead.
                    case PinType.REPEAT:
                        if (SentencesUsedStatus.ContainsKey(StepTableType.Mute)
                            && SentencesUsedStatus[StepTableType.Mute].Count > project.Pins[pinType].Range.Value)
                        {
                            for (int i = 0; i < project.Pins[pinType].Range.Value + 1; ++i)
                            {
                                SentencesUsedStatus[StepTableType.Mute][i] = true;
                            }
                        }

                        break;
                    // Marks a single entry at index Range in the status list chosen by the pin's
                    // own SentenceType, not a span from 0.
                    case PinType.PWS:
                        if (SentencesUsedStatus.ContainsKey(project.Pins[pinType].Range.SentenceType.Value)
                            && SentencesUsedStatus[project.Pins[pinType].Range.SentenceType.Value].Count > project.Pins[pinType].Range.Value)
                        {
                            SentencesUsedStatus[project.Pins[pinType].Range.SentenceType.Value][project.Pins[pinType].Range.Value] = true;
                        }

                        break;
                    // Other pins are only checked for the -1 range and mark nothing.
                    default:
                        break;
                }
            }

            // The POP sentence check runs only after every pin passes, so it sees the usage marks
            // set above. Its result decides the outcome.
            if (!POPSentenceFail(window, project, result))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The second-sentence check always passes for this variant.
        /// </summary>
        protected override bool Sentences_2ndSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Fails when POPInterrupt is off and INIT, REPEAT and PWS are all in input mode.
            if (((NY3Option)project.Option).POPInterrupt.Value == SwitchType.Off
                && new[] { PinType.INIT, PinType.REPEAT, PinType.PWS }.All(type => project.Pins[type].IO.Value == PinIoModeType.InputMode))
            {
                TabItemFocus(window, MenuItemType.Options);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.POPInterruptFail);
                return false;

            }

            return true;
        }

        /// <summary>
        /// Checks every enabled step table in the collection's order and stops at the first table
        /// over either limit. Disabled tables are skipped entirely.
        /// </summary>
        protected override bool OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            foreach(var stepTable in project.Sentences.Items)
            {
                if(stepTable.Value.Enabled)
                {
                    if(stepTable.Value.SentenceCount > stepTable.Value.MaxSentenceCount)
                    {
                        TabItemFocus(window, MenuItemType.Sentences);
                        ReLoadEmpty(project, result);

                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesCountFail2, string.Format("{0}", stepTable.Value.MaxSentenceCount));

                        return false;
                    }

                    // SentenceIndex is zero-based, so it must stay strictly below the table's
                    // MaxStepCount.
                    if (stepTable.Value.Any(step => step.SentenceIndex >= stepTable.Value.MaxStepCount))
                    {
                        TabItemFocus(window, MenuItemType.Sentences);
                        ReLoadEmpty(project, result);

                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesMaxSectionFail, string.Format("{0}", stepTable.Value.MaxStepCount));

                        return false;
                    }
                }
            }

            // A further pass over Sentences and Mute, when enabled, that reports
            // DoublePlaybackMaxCountFail. It passes the max count and the table type's name as
            // message arguments.
            foreach (var stepType in new[] { StepTableType.Sentences, StepTableType.Mute })
            {
                if(project.Sentences[stepType].Enabled
                    && project.Sentences[stepType].SentenceCount > project.Sentences[stepType].MaxSentenceCount)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);

                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.DoublePlaybackMaxCountFail, project.Sentences[stepType].MaxSentenceCount, string.Format("{0}", stepType), string.Empty);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The special check always passes for this variant.
        /// </summary>
        protected override bool SpecialFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }
    }
}
