/*
 * Validates a project before build as a variant of the NY3 build command: five base checks are
 * overridden to pass unconditionally, while the sentence-count limit and the table and RETS checks
 * stay active. Each active check returns true when the project passes. On a violation it focuses
 * the Sentences tab, calls ReLoadEmpty with the project and result, shows an error message with
 * the limit, and returns false.
 */
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Factory;
using System.Windows;

namespace Quaneno.QSpeech.Command
{
    class NY3BBBuildCommand : NY3BuildCommand
    {
        public NY3BBBuildCommand(Gui.ViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Returning true here and in the four overrides below makes these checks always pass for
        /// this variant.
        /// </summary>
        protected override bool SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result)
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
            // Only a count strictly greater than Max fails: with Max 10, ten items pass and eleven
            // fail.
            if (project.VoiceSection.Items.Count > project.VoiceSection.Max)
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.Service_312, string.Format("{0}", project.VoiceSection.Max));

                return false;
            }

            return true;
        }

        protected override bool SpecialFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {

            // Stops at the first enabled table over its MaxStepCount; disabled tables are skipped
            // whatever their size.
            foreach (KeyValuePair<StepTableType, NY3StepTable> item in project.Sentences.Items)
            {
                // 各テーブルのステップ数の最大値チェック
                if ((item.Value.Enabled) && (item.Value.Count > item.Value.MaxStepCount))
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.Service_311, string.Format("{0}", item.Value.MaxStepCount));

                    return false;
                }
            }

            // The RETS checks run only when SentenceSeq is Off; otherwise the method returns true
            // after the table loop.
            if (((NY3Option)project.Option).SentenceSeq.Value == SwitchType.Off)
            {
                // 文章番号なし(RETS none)
                if (project.Sentences[StepTableType.ForRets].SentenceCount != 2)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.Service_305);

                    return false;
                }

                // Any step with a SentenceIndex of 32 or more fails, and "32" is passed as the
                // limit shown in the message.
                if (project.Sentences[StepTableType.ForRets].ToList().Any(step => step.SentenceIndex >= 32))
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.Service_311, "32");

                    return false;
                }
            }

            return true;
        }
    }
}
