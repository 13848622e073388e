/*
 * Build command variant whose failure hooks replace the base's checks. Three of them return true
 * without inspecting their arguments. The over-limit hook checks project size against three limits
 * in order and stops at the first one exceeded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    internal class NY2AABuildCommand : NY2BuildCommand
    {
        #region ctor/dtor

        public NY2AABuildCommand(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion ctor/dtor

        #region method

        protected override bool Sentences_2ndSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool Sentences_2ndSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool SpecialFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            return true;
        }

        protected override bool OverMaxSentencesFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            // Voice and MIDI sections are counted together against VoiceSection.Max; for example,
            // 10 voice plus 7 MIDI sections against a maximum of 16 gives 17 > 16, so E0054 is
            // shown with "16".
            if (qToneProject.VoiceSection.Items.Count + qToneProject.MidiSection.Items.Count > qToneProject.VoiceSection.Max)
            {
                TabItemFocus(window, MenuItemType.Sections);
                // Each failed check focuses the matching tab, calls ReLoadEmpty with the project
                // and build result, puts the exceeded limit in the message and returns false.
                ReLoadEmpty(qToneProject, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0054, Convert.ToString(qToneProject.VoiceSection.Max));
                return false;
            }

            if (qToneProject.Sentences[StepTableType.Main].SentenceCount > qToneProject.Sentences[StepTableType.Main].MaxSentenceCount)
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(qToneProject, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0052, Convert.ToString(qToneProject.Sentences[StepTableType.Main].MaxSentenceCount));
                return false;
            }

            // Fails when any step in the main table has a SentenceIndex above MaxStepCount; a step
            // exactly equal to the maximum passes.
            if (qToneProject.Sentences[StepTableType.Main].Any(step => step.SentenceIndex > qToneProject.Sentences[StepTableType.Main].MaxStepCount))
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(qToneProject, result);

                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0053, Convert.ToString(qToneProject.Sentences[StepTableType.Main].MaxStepCount));
                return false;
            }

            return true;
        }

        #endregion method
    }
}
