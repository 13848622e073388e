/*
 * Inserts sections for NY6 projects, creating each with Factor46dot875kHz_3bit and Hz7812 play
 * speed, then applying the view model's NY6 factor, noise filter, optimizer, and quick-choice
 * alignment and padding once the file has loaded.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command;

internal class NY6_VoiceSection_InsertCommand : Abstract_VoiceSection_InsertCommand
{
    internal NY6_VoiceSection_InsertCommand(ViewModel viewModel) : base(viewModel) { }

    protected override void InsertVoiceSection(int index) =>
        ViewModel.Project.InsertVoiceSection(index, null, Quaneno.Core.VoiceEncodingFactor.Factor46dot875kHz_3bit, PlaySpeed.Hz7812);

    protected override void SetOption(int index)
    {
        var voiceSection = ViewModel.Project.VoiceSection.Items[index];
        var data         = voiceSection.Options.GetOption<NY6Option>();

        // A section without an NY6 option skips the factor but still gets the remaining settings.
        if (data != null)
        {
            data.Factor.Value = ViewModel.FactorNY6.Value;
        }

        voiceSection.NoiseFilter.Value = ViewModel.NoiseFilter.Value;
        voiceSection.Optimizer.Value   = ViewModel.Optimizer.Value;

        var alignmentValue = OptionFactory.GetAlignment(ViewModel.VoiceSectionQuickChoice.Alignment.Value);

        // Alignment or padding above the section's maximum is not applied, leaving the existing
        // value.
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

    protected override INormal_Section_Action GenerateAction() => new NY6_Normal_VoiceSection_Action(ViewModel, new NY6_VoiceSection_AddCommand(ViewModel));
}
