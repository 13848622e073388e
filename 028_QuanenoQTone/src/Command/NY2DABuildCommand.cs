/*
 * Build checks for NY2DA. Among the overrides here, ChangedRange does nothing, and every failure
 * check except OverMaxSentencesFail returns true at once. OverMaxSentencesFail tests three limits
 * in order and stops at the first one exceeded. It then focuses the matching tab, calls
 * ReLoadEmpty, shows the error with the limit and returns false.
 */
using System.Windows;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Convert = System.Convert;
using MessageBox = System.Windows.MessageBox;

namespace Quaneno.QTone.Command
{
    class NY2DABuildCommand : NY2BuildCommand
    {
        public NY2DABuildCommand(ViewModel viewModel) : base(viewModel) { }

        protected override void ChangedRange(QToneProject qToneProject) { }

        protected override bool Sentences_2ndSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result) { return true; }
        protected override bool Sentences_2ndSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result) { return true; }
        protected override bool SpecialFail(Window window, QToneProject qToneProject, BuildRemoveResult result) { return true; }

        protected override bool OverMaxSentencesFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            // Mute and MIDI sections share the MIDI maximum: with Max 16, ten MIDI and seven mute
            // sections give 17 and fail, while sixteen in total pass.
            if (qToneProject.MuteSection.Items.Count + qToneProject.MidiSection.Items.Count > qToneProject.MidiSection.Max)
            {
                TabItemFocus(window, MenuItemType.Sections); ReLoadEmpty(qToneProject, result);
                // The message shows the MIDI section maximum, the same limit the test compares
                // against.
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0054, Convert.ToString(qToneProject.MidiSection.Max));
                return false;
            }
            // The Main table may hold at most MaxSentenceCount sentences; a count equal to the
            // maximum passes.
            if (qToneProject.Sentences[StepTableType.Main].SentenceCount > qToneProject.Sentences[StepTableType.Main].MaxSentenceCount)
            {
                TabItemFocus(window, MenuItemType.Sentences); ReLoadEmpty(qToneProject, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0052, Convert.ToString(qToneProject.Sentences[StepTableType.Main].MaxSentenceCount));
                return false;
            }
            // A step fails only when its SentenceIndex is strictly greater than MaxStepCount, so
            // an index equal to the maximum is accepted.
            if (qToneProject.Sentences[StepTableType.Main].Any(step => step.SentenceIndex > qToneProject.Sentences[StepTableType.Main].MaxStepCount))
            {
                TabItemFocus(window, MenuItemType.Sentences); ReLoadEmpty(qToneProject, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0053, Convert.ToString(qToneProject.Sentences[StepTableType.Main].MaxStepCount));
                return false;
            }
            // Returns true when none of the three limits is exceeded.
            return true;
        }

        protected override bool SentencesSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result) { return true; }
    }
}
