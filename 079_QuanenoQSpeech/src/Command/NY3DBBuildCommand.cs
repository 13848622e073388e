/*
 * Validates an NY3 project before a build through a set of overridden checks, each returning true
 * to let the build go on or false to stop it. On failure, a check moves focus to the relevant tab,
 * calls ReLoadEmpty with the project and result, shows a coded error, and returns false. The two
 * sentence checks share the inherited SentencesUsedStatus and SentencesUsedStatus_2nd
 * dictionaries, which hold one list of booleans per step table. Pin ranges and the page-two POP
 * sentence set entries in those lists to true. The second-mode check then fails if any entry is
 * still false, so the marking must run before that test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using System.Windows;
using Quaneno.QSpeech.Gui;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Build command whose overrides replace the inherited pre-build checks with NY3 rules covering
    /// pin ranges, POP interrupt, table limits and two-mode consistency.
    /// </summary>
    class NY3DBBuildCommand : NY3BuildCommand
    {
        public NY3DBBuildCommand(ViewModel viewModel)
            : base(viewModel)
        { }

        /// <summary>
        /// Always passes, so this command performs no sentence-count check.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        /// <summary>
        /// First-mode sentence check: rejects any enabled pin range still at -1, marks the
        /// sentences each pin range reaches as used, then defers to the inherited POP sentence
        /// check.
        /// </summary>
        protected override bool SentencesSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Walks every PinType value and keeps only the pins the project defines whose
            // first-mode range is enabled; foreach casts each boxed enum value back to PinType.
            foreach (PinType pinType in Enum.GetValues(typeof(PinType)).Cast<Object>().Where
                (pinType => project.Pins.ContainsKey((PinType)pinType) && project.Pins[(PinType)pinType].Range.Enabled))
            {
                // A range value of -1 fails at once, before any marking, so a later pin is not
                // examined.
                if (project.Pins[pinType].Range.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    // The OKY1 and POP messages also quote the text of the pin's currently
                    // selected trigger function, looked up by index in its list; other pins get
                    // the shorter E00045 message.
                    if (new PinType[]{PinType.OKY1, PinType.POP}.Any(item => item == pinType))
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00036, project.Pins[pinType].Text, ((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.List[((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.Value].Text, string.Empty);
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00045, project.Pins[pinType].Text, string.Empty);
                    }
                    return false;
                }

                // Marks sentences as used so the later all-used test does not flag them; pins
                // outside these cases mark nothing.
                switch (pinType)
                { 
                    case PinType.POP:
                        // The Count > Value guard keeps the highest index in range; with Value 2,
                        // Count must be at least 3.
                        if (SentencesUsedStatus.ContainsKey(StepTableType.MainStepTable) && 
                            SentencesUsedStatus[StepTableType.MainStepTable].Count > project.Pins[pinType].Range.Value)
                        {
                            // POP covers a prefix of the main step table, marking indices 0
                            // through Value inclusive; Value 2 marks 0, 1 and 2.
                            for (int i = 0; i < project.Pins[pinType].Range.Value + 1; i++)
                            {
                                SentencesUsedStatus[StepTableType.MainStepTable][i] = true;
                            }
                        }
                        break;
                    case PinType.OKY1:
                        if (SentencesUsedStatus.ContainsKey(StepTableType.OKYSentence) &&
                            SentencesUsedStatus[StepTableType.OKYSentence].Count > project.Pins[pinType].Range.Value)
                        {
                            // OKY1 marks the same inclusive prefix, but in the OKY sentence table.
                            for (int i = 0; i < project.Pins[pinType].Range.Value + 1; i++)
                            {
                                SentencesUsedStatus[StepTableType.OKYSentence][i] = true;
                            }
                        }
                        break;
                    // Key pins mark a single sentence, at index Value, in whichever table their
                    // range's SentenceType selects; a type missing from the dictionary marks
                    // nothing.
                    case PinType.KEY1:
                    case PinType.KEY2:
                    case PinType.KEY3:
                    case PinType.KEY4:
                        if (SentencesUsedStatus.ContainsKey(project.Pins[pinType].Range.SentenceType.Value) &&
                            SentencesUsedStatus[project.Pins[pinType].Range.SentenceType.Value].Count > project.Pins[pinType].Range.Value)
                        {
                            SentencesUsedStatus[project.Pins[pinType].Range.SentenceType.Value][project.Pins[pinType].Range.Value] = true;
                        }
                        break;
                }
            }

            // Runs the inherited POP sentence check only after all pins have been marked, and
            // passes its failure straight through.
            if (!POPSentenceFail(window, project, result))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Second-mode counterpart of the sentence check, using Range_2nd and
        /// SentencesUsedStatus_2nd. Unlike the first-mode version, it checks the page-two POP
        /// sentence itself and ends with its own all-used test.
        /// </summary>
        protected override bool Sentences_2ndSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            foreach (PinType pinType in Enum.GetValues(typeof(PinType)).Cast<Object>().Where
                (pinType => project.Pins.ContainsKey((PinType)pinType) && project.Pins[(PinType)pinType].Range_2nd.Enabled))
            {
                if (project.Pins[pinType].Range_2nd.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd);
                    ReLoadEmpty(project, result);
                    if (new PinType[] { PinType.OKY1, PinType.POP }.Any(item => item == pinType))
                    {
                        // Same messages as first mode, with " (2nd Mode)" passed as the last
                        // argument.
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00036, project.Pins[pinType].Text, ((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.List[((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.Value].Text, " (2nd Mode)");
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00045, project.Pins[pinType].Text, " (2nd Mode)");
                    }
                    return false;
                }

                switch (pinType)
                {
                    case PinType.POP:
                        if (SentencesUsedStatus_2nd.ContainsKey(StepTableType.MainStepTable) &&
                            SentencesUsedStatus_2nd[StepTableType.MainStepTable].Count > project.Pins[pinType].Range_2nd.Value)
                        {
                            for (int i = 0; i < project.Pins[pinType].Range_2nd.Value + 1; i++)
                            {
                                SentencesUsedStatus_2nd[StepTableType.MainStepTable][i] = true;
                            }
                        }
                        break;
                    case PinType.OKY1:
                        if (SentencesUsedStatus_2nd.ContainsKey(StepTableType.OKYSentence) &&
                            SentencesUsedStatus_2nd[StepTableType.OKYSentence].Count > project.Pins[pinType].Range_2nd.Value)
                        {
                            for (int i = 0; i < project.Pins[pinType].Range_2nd.Value + 1; i++)
                            {
                                SentencesUsedStatus_2nd[StepTableType.OKYSentence][i] = true;
                            }
                        }
                        break;
                    case PinType.KEY1:
                    case PinType.KEY2:
                    case PinType.KEY3:
                    case PinType.KEY4:
                        if (SentencesUsedStatus_2nd.ContainsKey(project.Pins[pinType].Range_2nd.SentenceType.Value) &&
                            SentencesUsedStatus_2nd[project.Pins[pinType].Range_2nd.SentenceType.Value].Count > project.Pins[pinType].Range_2nd.Value)
                        {
                            SentencesUsedStatus_2nd[project.Pins[pinType].Range_2nd.SentenceType.Value][project.Pins[pinType].Range_2nd.Value] = true;
                        }
                        break;
                }
            }

            // The page-two POP sentence is checked only when enabled; -1 fails, and otherwise it
            // marks one entry in the table chosen by its SentenceType.
            if (project.Sentences_Page2.POPSentence.Enabled)
            {
                if (project.Sentences_Page2.POPSentence.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00045, "POP", " (2nd Mode)");
                    return false;
                }

                if (SentencesUsedStatus_2nd.ContainsKey(project.Sentences_Page2.POPSentence.SentenceType.Value) &&
                    SentencesUsedStatus_2nd[project.Sentences_Page2.POPSentence.SentenceType.Value].Count > project.Sentences_Page2.POPSentence.Value)
                {
                    SentencesUsedStatus_2nd[project.Sentences_Page2.POPSentence.SentenceType.Value][project.Sentences_Page2.POPSentence.Value] = true;
                }
            }

            // Flattens every table's flags; one unmarked sentence anywhere in second mode fails
            // with E00030. An empty dictionary passes.
            if (SentencesUsedStatus_2nd.SelectMany(thisSentences => thisSentences.Value).Any(sentencesUsed => !sentencesUsed))
            {
                TabItemFocus(window, MenuItemType.Sentences_2nd);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00030);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails only when POPInterrupt is Switch0 and POP, OKY1 and KEY1 through KEY3 are all
        /// inputs; any of them set otherwise lets the build continue. KEY4 is not consulted.
        /// </summary>
        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            if (((NY3Option)project.Option).POPInterrupt.Value == SwitchType.Switch0 && 
                new PinType[]{ PinType.POP, PinType.OKY1, PinType.KEY1, PinType.KEY2, PinType.KEY3}.All(
                item => project.Pins[item].IO.Value == PinIoModeType.Input))
            {
                TabItemFocus(window, MenuItemType.Options);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00031);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Size limits, checked in order: first-mode tables generally, then main and OKY tables on
        /// both pages, reporting the limit tied to the OKY1Sentence option.
        /// </summary>
        protected override bool OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Only enabled first-mode tables are checked here; the first table over its sentence
            // count stops the loop.
            foreach (var stepTable in project.Sentences.Items)
            {
                if (stepTable.Value.Enabled)
                {
                    if (stepTable.Value.SentenceCount > stepTable.Value.MaxSentenceCount)
                    {
                        TabItemFocus(window, MenuItemType.Sentences);
                        ReLoadEmpty(project, result);
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00050, string.Format("{0}", stepTable.Value.MaxSentenceCount));
                        return false;
                    }

                    // A step fails when its SentenceIndex reaches MaxStepCount; with a limit of
                    // 64, index 64 fails and 63 passes.
                    if (stepTable.Value.Any(step => step.SentenceIndex >= stepTable.Value.MaxStepCount))
                    {
                        TabItemFocus(window, MenuItemType.Sentences);
                        ReLoadEmpty(project, result);
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00051, string.Format("{0}", stepTable.Value.MaxSentenceCount));
                        return false;
                    }
                }
            }

            // E00028 carries 64 for OKYSentence1 and 128 for OKYSentence2; for any other option
            // value this block falls through without failing.
            if (project.Sentences[StepTableType.MainStepTable].Enabled && project.Sentences[StepTableType.MainStepTable].SentenceCount > project.Sentences[StepTableType.MainStepTable].MaxSentenceCount)
            {
                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence1)
                {
                    TabItemFocus(window, MenuItemType.Sentences); 
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 64, "OKY1", string.Empty);
                    return false;
                }

                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence2)
                {
                    TabItemFocus(window, MenuItemType.Sentences); 
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 128, "OKY1", string.Empty);
                    return false;
                }
            }

            // Same test for the page-two main table, with the second-mode tab and suffix.
            if (project.Sentences_Page2[StepTableType.MainStepTable].Enabled && project.Sentences_Page2[StepTableType.MainStepTable].SentenceCount > project.Sentences_Page2[StepTableType.MainStepTable].MaxSentenceCount)
            {
                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence1)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd); 
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 64, "OKY1", " (2nd Mode)");
                    return false;
                }

                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence2)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd); 
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 128, "OKY1", " (2nd Mode)");
                    return false;
                }
            }

            // The OKY sentence table is reported under the label "OKY2", while the main table uses
            // "OKY1".
            if (project.Sentences[StepTableType.OKYSentence].Enabled && project.Sentences[StepTableType.OKYSentence].SentenceCount > project.Sentences[StepTableType.OKYSentence].MaxSentenceCount)
            {
                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence1)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 64, "OKY2", string.Empty);
                    return false;
                }

                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence2)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 128, "OKY2", string.Empty);
                    return false;
                }
            }

            if (project.Sentences_Page2[StepTableType.OKYSentence].Enabled && project.Sentences_Page2[StepTableType.OKYSentence].SentenceCount > project.Sentences_Page2[StepTableType.OKYSentence].MaxSentenceCount)
            {
                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence1)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd); 
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 64, "OKY2", " (2nd Mode)");
                    return false;
                }

                if (((NY3Option)project.Option).OKY1Sentence.Value == OKYSentenceType.OKYSentence2)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd); 
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00028, 128, "OKY2", " (2nd Mode)");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks that needs NY3 options; if the option object is not NY3Option, it fails at once
        /// without focusing a tab or showing a message.
        /// </summary>
        protected override bool SpecialFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            var options = project.Option as NY3Option;
            if (options == null)
            {
                return false;
            }

            // Applies only when ModeSwitch and TableRandom are both Switch0; then the POP and OKY1
            // pins must have equal first- and second-mode range values.
            if (new SwitchType[] {options.ModeSwitch.Value, options.TableRandom.Value}.All(item => item == SwitchType.Switch0))
            {
                // A pin that is not an NY3Pin skips its comparison.
                var pin = project.Pins[PinType.POP] as NY3Pin;
                if (pin != null && pin.Range.Value != pin.Range_2nd.Value)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00015);
                    return false;
                }

                // Same comparison for OKY1, with the same E00015 error.
                pin = project.Pins[PinType.OKY1] as NY3Pin;
                if (pin != null && pin.Range.Value != pin.Range_2nd.Value)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E00015);
                    return false;
                }
            }

            return true;
        }
    }
}
