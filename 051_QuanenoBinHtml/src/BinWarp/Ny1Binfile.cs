/*
 * Adapts a bin file. Four extended items report step counts derived from the sentence lists, four
 * option items are read with specific value types, and the voice section is built from
 * NY1SignalSection. Everything else goes to BinFileWrap.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny1Binfile : BinFileWrap
  {
    public Ny1Binfile(IBinFile binfile, ConfigData config, OtpId? otp)
      : base(binfile, config, otp)
    {
    }

    public override IResult GetExtOption(ExtOptionItem option)
    {
      // Each step-count item pairs a step mode with a step table and counts what GetSentences
      // returns, e.g. Step2Step with Oky1 for StepCountOky1Mode2. The count is passed twice to
      // TypeResult, followed by an empty string.
      switch (option)
      {
        case ExtOptionItem.StepCountOky1Mode1:
          {
            var result = GetSentences(SentencesModeType.Step1Step, StepTableType.Oky1).Count;
            return new TypeResult<int>(result, result, "");
          }

        case ExtOptionItem.StepCountOky1Mode2:
          {
            var result = GetSentences(SentencesModeType.Step2Step, StepTableType.Oky1).Count;
            return new TypeResult<int>(result, result, "");
          }

        case ExtOptionItem.StepCountOky2Mode1:
          {
            var result = GetSentences(SentencesModeType.Step1Step, StepTableType.Oky2).Count;
            return new TypeResult<int>(result, result, "");
          }

        case ExtOptionItem.StepCountOky2Mode2:
          {
            var result = GetSentences(SentencesModeType.Step2Step, StepTableType.Oky2).Count;
            return new TypeResult<int>(result, result, "");
          }
      }


      return base.GetExtOption(option);
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        // AcousticSingle and FilterSingle are both read as on/off switches, VoltageLevel as
        // VoltageType and RG as a pull-high resistor type.
        case OptionItem.AcousticSingle:
          return GetFileOption<SwitchType>(option);
        case OptionItem.VoltageLevel:
          return GetFileOption<VoltageType>(option);
        case OptionItem.RG:
          return GetFileOption<PullHighResistorType>(option);
        case OptionItem.FilterSingle:
          return GetFileOption<SwitchType>(option);
      }

      return base.GetOption(option);
    }

    public override IList<ISectionItem> GetVoiceSection()
    {
      return GetSection<NY1SignalSection>();
    }
  }
}
