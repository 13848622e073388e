/*
 * Applies a chosen sub-band bandwidth to the selected sections whose NX1 algorithm is ADPCM or
 * Huffman.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;

using System.Linq;

namespace Quaneno.VoiceEncoder.Rules
{
    internal class Rule_BandwidthChange : AbstractGuiRule<VoiceEncodingBandwidth>
    {
        #region Constructor

        public Rule_BandwidthChange(ViewModel viewModel)
            : base(viewModel)
        {
        }

        #endregion

        #region IRule 成員

        public override void Excuse()
        {
            // A section is skipped unless it has an NX1 option, its SubbandBandwidth list contains
            // Value, and that entry is enabled, so sections that do not offer the bandwidth keep
            // their current one; ContainsKey is tested before the indexer so a missing key is
            // never looked up.
            foreach (Section item in
                this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.OfType<Section>().Where(
                    section =>
                    section.IsSelected.Value && section.Options.ContainsKey(ChipFamily.NX1) &&

                    new VoiceEncodingAlgorithm[] { VoiceEncodingAlgorithm.NX1_ADPCM, VoiceEncodingAlgorithm.NX1_Huffman }
                        .Any(algorithm => algorithm == ((NX1Option)section.Options[ChipFamily.NX1]).Algorithm.Value) &&
                    ((NX1Option)section.Options[ChipFamily.NX1]).SubbandBandwidth.List.ContainsKey(Value) &&
                    ((NX1Option)section.Options[ChipFamily.NX1]).SubbandBandwidth.List[Value].Enabled))
            {
                ((NX1Option)item.Options[ChipFamily.NX1]).SubbandBandwidth.Value = Value;
            }
        }

        #endregion
    }
}
