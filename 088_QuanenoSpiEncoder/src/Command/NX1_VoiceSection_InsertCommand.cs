/*
 * Inserts sections for NX1 projects: each starts with ADPCM and factor 6x, and after its file
 * loads SetOption copies the user's current choices from the view model. Loop and mark are set
 * only when the section enables them, and alignment and padding only when within the section's
 * maximums.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System.Linq;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;

namespace Quaneno.SpiEncoder.Command;

internal class NX1_VoiceSection_InsertCommand : Abstract_VoiceSection_InsertCommand
{
    internal NX1_VoiceSection_InsertCommand(ViewModel viewModel) : base(viewModel) { }

    protected override void InsertVoiceSection(int index) => ViewModel.Project.InsertVoiceSection(index, null, Quaneno.Core.VoiceEncodingAlgorithm.AdpcmForBoth,
        Quaneno.Core.VoiceEncodingFactor.Factor6x);
    protected override void SetOption(int index)
    {
        var voiceSection = ViewModel.Project.VoiceSection.Items[index];
        var data         = voiceSection.Options.GetOption<NX1Option>();

        if (data != null)
        {
            data.Algorithm.Value = ViewModel.Algorithm.Value;
            // The factor is copied only for algorithms outside the subband list, so subband
            // algorithms keep the section's existing factor.
            if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != ViewModel.Algorithm.Value))
            {
                data.Factor.Value = ViewModel.FactorNX1.Value;
            }
        }

        if (voiceSection.Loop.Enabled)
        {
            voiceSection.Loop.Value = ViewModel.Loop.Value;
        }

        // When the QIO number option is disabled, the section is reloaded with ChMode0.
        voiceSection.ReloadQioNumberOption(ViewModel.QIONumber.Enabled ? ViewModel.QIONumber.Value : ChModeTypes.ChMode0);
        voiceSection.NoiseFilter.Value = ViewModel.NoiseFilter.Value;
        voiceSection.Optimizer.Value   = ViewModel.Optimizer.Value;

        if (voiceSection.Mark.Enabled)
        {
            voiceSection.Mark.Value = ViewModel.Mark.Value;
        }

        // The quick-choice setting is mapped to an alignment amount; a value above MaxAlignment is
        // not applied and the section keeps its current alignment.
        var alignmentValue = OptionFactory.GetAlignment(ViewModel.VoiceSectionQuickChoice.Alignment.Value);

        if (voiceSection.MaxAlignment.Value >= alignmentValue)
        {
            voiceSection.Alignment.Value = alignmentValue;
        }

        var paddingValue = OptionFactory.GetPadding(ViewModel.VoiceSectionQuickChoice.Padding.Value);
        if (voiceSection.MaxPadding.Value >= paddingValue)
        {
            voiceSection.Padding.Value = paddingValue;
        }
    }

    protected override INormal_Section_Action GenerateAction() => new NX1_Normal_VoiceSection_Action(ViewModel, new NX1_VoiceSection_AddCommand(ViewModel));
}
