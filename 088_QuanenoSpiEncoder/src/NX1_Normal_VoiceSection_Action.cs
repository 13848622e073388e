/*
 * Specialises the snapshot-based voice-section undo action for the NX1 option set by storing each
 * section as a tuple. The tuple holds the path (Item1), the virtual-path flag (Item2), algorithm,
 * bandwidth and factor (Item3 to Item5), and a nested tuple of seven per-item settings (Item6). It
 * also holds the last write time (Item7). The base class uses the path, flag and ticks accessors
 * to match items. It then calls UpdateVoiceSectionOption to write the remaining fields back.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    #region UndoableAction

    internal class NX1_Normal_VoiceSection_Action : Abstract_Normal_VoiceSection_Action<Tuple<string, bool, VoiceEncodingAlgorithm, VoiceEncodingBandwidth, VoiceEncodingFactor, Tuple<ChModeTypes, bool, NoiseFilterEqOptimizerType, bool, bool, int, int>, DateTime>>
    {
        public NX1_Normal_VoiceSection_Action(ViewModel viewModel, IVoiceSection_AddCommand command)
            : base(viewModel, command)
        {
        }

        #region Copy

        /// <summary>
        /// Clears the list and fills it in current item order, so snapshot positions line up with
        /// item indexes at backup time.
        /// </summary>
        protected override void CopySections(System.Collections.Generic.List<Tuple<string, bool, VoiceEncodingAlgorithm, VoiceEncodingBandwidth, VoiceEncodingFactor, Tuple<ChModeTypes, bool, NoiseFilterEqOptimizerType, bool, bool, int, int>, DateTime>> sections)
        {
            sections.Clear();
            sections.AddRange(ViewModel.Project.VoiceSection.Items.Select(section => Tuple.Create(section.Path, section.IsVirtualPath, section.Options.GetOption<NX1Option>().Algorithm.Value, section.Options.GetOption<NX1Option>().SubbandBandwidth.Value, section.Options.GetOption<NX1Option>().Factor.Value, Tuple.Create(section.QIONumber.Value, section.NoiseFilter.Value, section.Optimizer.Value, section.Loop.Value, section.Mark.Value, section.Alignment.Value, section.Padding.Value), section.LastWriteTime)));
        }

        /// <summary>
        /// Writes back every field except path, virtual flag and time, which the base class sets
        /// itself.
        /// </summary>
        protected override void UpdateVoiceSectionOption(int index, Tuple<string, bool, VoiceEncodingAlgorithm, VoiceEncodingBandwidth, VoiceEncodingFactor, Tuple<ChModeTypes, bool, NoiseFilterEqOptimizerType, bool, bool, int, int>, DateTime> section)
        {
            ViewModel.Project.VoiceSection.Items[index].Options.GetOption<NX1Option>().Algorithm.Value = section.Item3;
            ViewModel.Project.VoiceSection.Items[index].Options.GetOption<NX1Option>().SubbandBandwidth.Value = section.Item4;
            ViewModel.Project.VoiceSection.Items[index].Options.GetOption<NX1Option>().Factor.Value = section.Item5;
            ViewModel.Project.VoiceSection.Items[index].QIONumber.Value = section.Item6.Item1;
            ViewModel.Project.VoiceSection.Items[index].NoiseFilter.Value = section.Item6.Item2;
            ViewModel.Project.VoiceSection.Items[index].Optimizer.Value = section.Item6.Item3;
            ViewModel.Project.VoiceSection.Items[index].Loop.Value = section.Item6.Item4;
            ViewModel.Project.VoiceSection.Items[index].Mark.Value = section.Item6.Item5;
            ViewModel.Project.VoiceSection.Items[index].Alignment.Value = section.Item6.Item6;
            ViewModel.Project.VoiceSection.Items[index].Padding.Value = section.Item6.Item7;
        }

        protected override string GetFilePath(Tuple<string, bool, VoiceEncodingAlgorithm, VoiceEncodingBandwidth, VoiceEncodingFactor, Tuple<ChModeTypes, bool, NoiseFilterEqOptimizerType, bool, bool, int, int>, DateTime> section)
        {
            return section.Item1;
        }

        protected override bool IsVirtualPath(Tuple<string, bool, VoiceEncodingAlgorithm, VoiceEncodingBandwidth, VoiceEncodingFactor, Tuple<ChModeTypes, bool, NoiseFilterEqOptimizerType, bool, bool, int, int>, DateTime> section)
        {
            return section.Item2;
        }

        /// <summary>
        /// Returns ticks so the base class can compare it directly with an item's
        /// LastWriteTime.Ticks.
        /// </summary>
        protected override long LastWriteTime(Tuple<string, bool, VoiceEncodingAlgorithm, VoiceEncodingBandwidth, VoiceEncodingFactor, Tuple<ChModeTypes, bool, NoiseFilterEqOptimizerType, bool, bool, int, int>, DateTime> section)
        {
            return section.Item7.Ticks;
        }
        /// <summary>
        /// Returns true only when both lists have the same count and every index matches on all
        /// fields. The count check runs first, so RedoSections[index] stays in range. For example,
        /// two items each that differ only in Padding at index 1 make Where yield one element, so
        /// Any is true and the result is false.
        /// </summary>
        internal override bool CompareSections()
        {
            return UndoSections.Count == RedoSections.Count && !UndoSections.Where(
                    (t, index) =>
                        t.Item1 != RedoSections[index].Item1 || t.Item2 != RedoSections[index].Item2 ||
                        t.Item3 != RedoSections[index].Item3 || t.Item4 != RedoSections[index].Item4 ||
                        t.Item5 != RedoSections[index].Item5 || t.Item6.Item1 != RedoSections[index].Item6.Item1 ||
                        t.Item6.Item2 != RedoSections[index].Item6.Item2 || t.Item6.Item3 != RedoSections[index].Item6.Item3 ||
                        t.Item6.Item4 != RedoSections[index].Item6.Item4 || t.Item6.Item5 != RedoSections[index].Item6.Item5 ||
                        t.Item6.Item6 != RedoSections[index].Item6.Item6 || t.Item6.Item7 != RedoSections[index].Item6.Item7 ||
                        t.Item7.Ticks != RedoSections[index].Item7.Ticks
                ).Any();
        }


        #endregion Copy
    }

    #endregion
}
