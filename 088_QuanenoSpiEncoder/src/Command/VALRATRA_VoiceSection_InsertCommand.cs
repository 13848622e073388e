/*
 * Inserts sections for VALRATRA projects, creating each with Factor36dot10kHz_3bit and Hz7812,
 * then applying only the factor, alignment and padding; noise filter, optimizer, loop and mark are
 * left as created.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command;

internal class VALRATRA_VoiceSection_InsertCommand : Abstract_VoiceSection_InsertCommand
{
    internal VALRATRA_VoiceSection_InsertCommand(ViewModel viewModel) : base(viewModel) { }

    protected override void InsertVoiceSection(int index) =>
        ViewModel.Project.InsertVoiceSection(index, null, Quaneno.Core.VoiceEncodingFactor.Factor36dot10kHz_3bit, PlaySpeed.Hz7812);

    protected override void SetOption(int index)
    {
        // The VALRATRA factor is written through the section's NY7Option; without one, only
        // alignment and padding are applied.
        var data = ViewModel.Project.VoiceSection.Items[index].Options.GetOption<NY7Option>();

        if (data != null)
        {
            data.Factor.Value = ViewModel.FactorVALRATRA.Value;
        }

        var alignmentValue = OptionFactory.GetAlignment(ViewModel.VoiceSectionQuickChoice.Alignment.Value);

        // As in the other variants, a value above MaxAlignment or MaxPadding is skipped.
        if (ViewModel.Project.VoiceSection.Items[index].MaxAlignment.Value >= alignmentValue)
        {
            ViewModel.Project.VoiceSection.Items[index].Alignment.Value = alignmentValue;
        }

        var paddingValue = OptionFactory.GetPadding(ViewModel.VoiceSectionQuickChoice.Padding.Value);
        if (ViewModel.Project.VoiceSection.Items[index].MaxPadding.Value >= paddingValue)
        {
            ViewModel.Project.VoiceSection.Items[index].Padding.Value = paddingValue;
        }
    }

    protected override INormal_Section_Action GenerateAction() => new VALRATRA_Normal_VoiceSection_Action(ViewModel, new VALRATRA_VoiceSection_AddCommand(ViewModel));
}
