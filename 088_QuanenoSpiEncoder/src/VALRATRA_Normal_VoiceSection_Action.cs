/*
 * Snapshots and restores voice sections in the same way as the NY6 action, except that the factor
 * is read from and written to the section's NY7Option.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    /// <summary>
    /// Same as the NY6 snapshot without noise filter and optimizer: path, virtual flag, VALRATRA factor,
    /// alignment, padding, write time.
    /// </summary>
    internal class VALRATRA_Normal_VoiceSection_Action : Abstract_Normal_VoiceSection_Action<Tuple<string, bool, VoiceEncodingFactor, int, int, DateTime>>
    {

        #region CTor
        public VALRATRA_Normal_VoiceSection_Action(ViewModel viewModel, IVoiceSection_AddCommand command)
            : base(viewModel, command)
        {
        }
        #endregion // CTor

        #region Methods
        protected override void CopySections(List<Tuple<string, bool, VoiceEncodingFactor, int, int, DateTime>> sections)
        {
            // Clearing first rebuilds the snapshot in Items order, so position i always
            // corresponds to Items[i].
            sections.Clear();
            sections.AddRange(ViewModel.Project.VoiceSection.Items.Select(section =>
                Tuple.Create(section.Path,
                    section.IsVirtualPath,
                    section.Options.GetOption<NY7Option>().Factor.Value,
                    section.Alignment.Value,
                    section.Padding.Value,
                    section.LastWriteTime)));
        }
        protected override void UpdateVoiceSectionOption(int index, Tuple<string, bool, VoiceEncodingFactor, int, int, DateTime> section)
        {
            // Only factor, alignment and padding are written back. Path, virtual flag and write
            // time are left untouched, so index must address the same section the snapshot came
            // from.
            ViewModel.Project.VoiceSection.Items[index].Options.GetOption<NY7Option>().Factor.Value = section.Item3;
            ViewModel.Project.VoiceSection.Items[index].Alignment.Value = section.Item4;
            ViewModel.Project.VoiceSection.Items[index].Padding.Value = section.Item5;
        }
        protected override string GetFilePath(Tuple<string, bool, VoiceEncodingFactor, int, int, DateTime> section)
        {
            return section.Item1;
        }
        protected override bool IsVirtualPath(Tuple<string, bool, VoiceEncodingFactor, int, int, DateTime> section)
        {
            return section.Item2;
        }
        protected override long LastWriteTime(Tuple<string, bool, VoiceEncodingFactor, int, int, DateTime> section)
        {
            // Ticks give a long, so write times compare exactly.
            return section.Item6.Ticks;
        }

        internal override bool CompareSections()
        {
            // Counts are compared first so that RedoSections[index] stays in range. Any field
            // mismatch at any position yields false, including a one-tick difference in write
            // time.
            return UndoSections.Count == RedoSections.Count
                && !UndoSections.Where((t, index) => t.Item1 != RedoSections[index].Item1
                    || t.Item2 != RedoSections[index].Item2
                    || t.Item3 != RedoSections[index].Item3
                    || t.Item4 != RedoSections[index].Item4
                    || t.Item5 != RedoSections[index].Item5
                    || t.Item6.Ticks != RedoSections[index].Item6.Ticks).Any();
        }

        #endregion // Methods
    }
}
