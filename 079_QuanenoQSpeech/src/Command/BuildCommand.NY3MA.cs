/*
 * Holds the NY3MA variant's build checks. POP interrupt is tested against three fixed pins, the
 * limits apply to the Sentences table, and a parameter-combination rule is added. Each override
 * returns true to pass. On failure it focuses a tab, calls ReLoadEmpty, shows an error code and
 * returns false.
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
    internal class NY3MABuildCommand : NY3BuildCommand
    {
        public NY3MABuildCommand(ViewModel viewModel)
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

        protected override bool POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Fails when POPInterrupt is off and INIT, OP1 and OP0 are all in input mode. The Pins
            // indexer is read for each of the three, so all three must be present.
            if (((NY3Option)project.Option).POPInterrupt.Value == SwitchType.Off
                && new[] { PinType.INIT, PinType.OP1, PinType.OP0 }.All(item => project.Pins[item].IO.Value == PinIoModeType.InputMode))
            {
                TabItemFocus(window, MenuItemType.Options);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.POPInterruptFail);
                return false;

            }

            return true;
        }

        protected override bool OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Unlike the AC and CB variants, the limits here are checked on the Sentences table
            // instead of OKY1.
            if (project.Sentences[StepTableType.Sentences].SentenceCount > project.Sentences[StepTableType.Sentences].MaxSentenceCount)
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesCountFail2, string.Format("{0}", project.Sentences[StepTableType.Sentences].MaxSentenceCount));

                return false;
            }

            // Any step whose zero-based SentenceIndex reaches MaxStepCount fails. With a
            // MaxStepCount of 4, index 4 is rejected.
            if (project.Sentences[StepTableType.Sentences].Any(step => step.SentenceIndex >= project.Sentences[StepTableType.Sentences].MaxStepCount))
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SentencesMaxSectionFail, string.Format("{0}", project.Sentences[StepTableType.Sentences].MaxStepCount));

                return false;
            }

            return true;
        }

        protected override bool SpecialFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Uses a safe cast, so an option object of another type does not throw.
            NY3Option options = project.Option as NY3Option;
            if (null == options)
            {
                // Returns false without focusing a tab, reloading or showing a message.
                return false;
            }

            // if mutex sentences available
            if (new[] { options.ModeSwitch.Value, options.TableRandom.Value }.All(item => item == SwitchType.Off)
                && project.Pins[PinType.INIT].Range.Value != project.Pins[PinType.INIT].Range_2nd.Value
                  )
            {
                // Reached when ModeSwitch and TableRandom are both off and INIT's Range differs
                // from its Range_2nd. For example, ranges 2 and 3 fail here with ParamCombine.
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.ParamCombine);
                return false;
            }

            return true;
        }
    }
}
