/*
 * Snapshots every voice section as a tuple of path, virtual-path flag, NY6 encoding factor,
 * noise-filter flag, optimizer type, an alignment and padding pair, and last write time. It also
 * writes the editable parts of one snapshot back to the live section at a given index.
 * CompareSections checks whether the UndoSections and RedoSections snapshot lists hold identical
 * data. The accessor overrides read path, virtual flag and write-time ticks out of a snapshot.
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
    /// Alignment and padding are nested in one inner Tuple as Item6, which keeps the outer tuple at
    /// seven items.
    /// </summary>
    internal class NY6_Normal_VoiceSection_Action : Abstract_Normal_VoiceSection_Action<Tuple<string, bool, VoiceEncodingFactor, bool, NoiseFilterEqOptimizerType, Tuple<int, int>, DateTime>>
    {
        #region CTor
        public NY6_Normal_VoiceSection_Action(ViewModel viewModel, IVoiceSection_AddCommand command)
            : base(viewModel, command)
        {
        }
        #endregion // CTor

        #region Methods
        protected override void CopySections(List<Tuple<string, bool, VoiceEncodingFactor, bool, NoiseFilterEqOptimizerType, Tuple<int, int>, DateTime>> sections)
        {
            // Clearing first rebuilds the snapshot in Items order, so snapshot position i always
            // corresponds to Items[i].
            sections.Clear();
            sections.AddRange(ViewModel.Project.VoiceSection.Items.Select(section =>
                Tuple.Create(section.Path,
                    section.IsVirtualPath,
                    section.Options.GetOption<NY6Option>().Factor.Value,
                    section.NoiseFilter.Value,
                    section.Optimizer.Value,
                    Tuple.Create(section.Alignment.Value, section.Padding.Value),
                    section.LastWriteTime)));
        }
        protected override void UpdateVoiceSectionOption(int index, Tuple<string, bool, VoiceEncodingFactor, bool, NoiseFilterEqOptimizerType, Tuple<int, int>, DateTime> section)
        {
            // Only factor, noise filter, optimizer, alignment and padding are written back. Path,
            // virtual flag and write time stay as they are on the live item, so index must address
            // the section the snapshot was taken from.
            ViewModel.Project.VoiceSection.Items[index].Options.GetOption<NY6Option>().Factor.Value = section.Item3;
            ViewModel.Project.VoiceSection.Items[index].NoiseFilter.Value = section.Item4;
            ViewModel.Project.VoiceSection.Items[index].Optimizer.Value = section.Item5;
            ViewModel.Project.VoiceSection.Items[index].Alignment.Value = section.Item6.Item1;
            ViewModel.Project.VoiceSection.Items[index].Padding.Value = section.Item6.Item2;
        }
        protected override string GetFilePath(Tuple<string, bool, VoiceEncodingFactor, bool, NoiseFilterEqOptimizerType, Tuple<int, int>, DateTime> section)
        {
            return section.Item1;
        }
        protected override bool IsVirtualPath(Tuple<string, bool, VoiceEncodingFactor, bool, NoiseFilterEqOptimizerType, Tuple<int, int>, DateTime> section)
        {
            return section.Item2;
        }
        protected override long LastWriteTime(Tuple<string, bool, VoiceEncodingFactor, bool, NoiseFilterEqOptimizerType, Tuple<int, int>, DateTime> section)
        {
            // Ticks give a long that compares exactly, down to a single tick.
            return section.Item7.Ticks;
        }

        internal override bool CompareSections()
        {
            // The count check runs first, so RedoSections[index] stays in range. The result is
            // true only if every pair at the same position matches on all fields, with the inner
            // pair compared by component. Example: equal-length lists that differ only in one
            // section's padding give false.
            return UndoSections.Count == RedoSections.Count
                && !UndoSections.Where((t, index) => t.Item1 != RedoSections[index].Item1
                    || t.Item2 != RedoSections[index].Item2
                    || t.Item3 != RedoSections[index].Item3
                    || t.Item4 != RedoSections[index].Item4
                    || t.Item5 != RedoSections[index].Item5
                    || t.Item6.Item1 != RedoSections[index].Item6.Item1
                    || t.Item6.Item2 != RedoSections[index].Item6.Item2
                    || t.Item7.Ticks != RedoSections[index].Item7.Ticks).Any();
        }
        #endregion // Methods
    }
}
