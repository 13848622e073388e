/*
 * Keeps the waveform selection and the section list selection in step. SetReportSelectArea selects
 * a section's sample range in the waveform and raises the shared static addSelected flag.
 * SetReportIndex finds the section matching the waveform's base line and selects it in the list;
 * if the flag is raised, it only clears the flag instead.
 */
using Quaneno.Audio.Nyw;
using System.Collections.Generic;

namespace Quaneno.QSound.Command
{
    internal abstract class SelectedCommand : MenuCommand
    {
        protected static bool addSelected = false;

        /// <summary>
        /// 初期化での選択処理に大事なもの
        /// </summary>
        protected static List<int> indexs = new List<int>();
        /// <summary>
        /// The list starts empty, so Valid is false for every index until entries are added.
        /// </summary>
        protected List<int> validIndex = new List<int>();

        public bool Valid(int Index)
        {
            if (validIndex == null)
                return false;

            return validIndex.Contains(Index);
        }
    }

    /// <summary>
    /// 帯の選択に対する動作
    /// </summary>
    internal class SelectedCommand_SetReportSelectArea : SelectedCommand
    {
        private readonly int index;

        public SelectedCommand_SetReportSelectArea(List<int> SecectedIndexs, int CurrentSelectedIndex)
        {
            // This replaces the static list shared by every SelectedCommand, not a per-instance
            // copy.
            indexs = SecectedIndexs;
            this.index = CurrentSelectedIndex;
        }


        public override void Run()
        {
            if (CurrentFile != null)
            {
                // An out-of-range index does nothing and leaves the flag as it was.
                if (index >= 0 && CurrentFile.Sections != null && index < CurrentFile.Sections.Count)
                {
                    addSelected = true;
                    FormSingleton.WaveComponent.SetSelect(CurrentFile.Sections[index].SampleOffset, CurrentFile.Sections[index].Length);
                }
            }
        }
    }

    /// <summary>
    /// 波形に対する動作
    /// </summary>
    internal class SelectedCommand_SetReportIndex : SelectedCommand
    {
        private readonly int index = -1;

        public SelectedCommand_SetReportIndex()
        {
            if (CurrentFile.Sections != null)
            {
                int start = FormSingleton.WaveComponent.BaseLineStart;
                int end = FormSingleton.WaveComponent.BaseLineEnd;
                foreach (var item in CurrentFile.Sections)
                {
                    // A section matches whether the base line end is its last sample or one past
                    // it: offset 100 and length 50 match an end of 149 or 150. The first matching
                    // section wins; with no match, index stays -1.
                    if (item.SampleOffset == start && (item.SampleOffset + item.Length - 1) == end)
                    {
                        index = CurrentFile.Sections.IndexOf(item);
                        break;
                    }
                    if (item.SampleOffset == start && (item.SampleOffset + item.Length) == end)
                    {
                        index = CurrentFile.Sections.IndexOf(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 選択対象を指定のリストにセットする
        /// </summary>
        public override void Run()
        {
            if (!addSelected)
            {
                FormSingleton.SplitPreviewComponent.SetSelectedIndex(index);
            }

            addSelected = false;
        }


    }
}
