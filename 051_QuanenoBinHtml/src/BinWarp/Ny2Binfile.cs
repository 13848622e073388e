/*
 * Adapts a bin file: it reports four step counts from the sentence lists, reads a long list of
 * option items with fixed value types, and builds the mute and voice sections from NY2-specific
 * section types. For the Ny2p2048k chip series it also rewrites the pin list. The rewrite wraps
 * the CTP1 and BSP1 pins in nested adapters and appends a placeholder, so the caller sees an extra
 * hidden CTP1 pin named IO1 at the end.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  class Ny2Binfile : BinFileWrap
  {
    public Ny2Binfile(IBinFile binfile, ConfigData config, OtpId? otp)
      : base(binfile, config, otp)
    {
    }

    public override IResult GetExtOption(ExtOptionItem option)
    {
      // A step count is the size of the sentence list for one mode and table pair. For example,
      // StepCountOky2Mode1 counts the Step1Step sentences of the Oky2 table, and a count of 3
      // gives a TypeResult holding 3 twice.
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

    public override IList<ISectionItem> GetMuteSection()
    {
      return GetSection<NY2MuteSection>();
    }

    /// <summary>
    /// Each item listed here is read with the given type, and several cases share one return;
    /// anything not listed goes to BinFileWrap.
    /// </summary>
    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        case OptionItem.OkyMode:
          return GetFileOption<ChannelModeType>(option);
        case OptionItem.AcousticSingle:
        case OptionItem.AcousticStep3Toggle:
        case OptionItem.AcousticStep10Toggle:
          return GetFileOption<SwitchType>(option);
        // The note, drag, repeat and R0 to R9 note items are plain integers.
        case OptionItem.AcousticNote:
        case OptionItem.AcousticDrag1:
        case OptionItem.AcousticDrag2:
        case OptionItem.AcousticDrag3:
        case OptionItem.AcousticRepeat1:
        case OptionItem.AcousticRepeat2:
        case OptionItem.AcousticRepeat3:
        case OptionItem.AcousticDragRepeat1:
        case OptionItem.AcousticDragRepeat2:
        case OptionItem.AcousticDragRepeat3:
        case OptionItem.AcousticR0Note:
        case OptionItem.AcousticR1Note:
        case OptionItem.AcousticR2Note:
        case OptionItem.AcousticR3Note:
        case OptionItem.AcousticR4Note:
        case OptionItem.AcousticR5Note:
        case OptionItem.AcousticR6Note:
        case OptionItem.AcousticR7Note:
        case OptionItem.AcousticR8Note:
        case OptionItem.AcousticR9Note:
          return GetFileOption<int>(option);
        // All twenty send-step items, audio and terminal alike, are read as StepTableType.
        case OptionItem.AudioSendMessageStep1:
        case OptionItem.AudioSendMessageStep2:
        case OptionItem.AudioSendMessageStep3:
        case OptionItem.AudioSendMessageStep4:
        case OptionItem.AudioSendMessageStep5:
        case OptionItem.AudioSendMessageStep6:
        case OptionItem.AudioSendMessageStep7:
        case OptionItem.AudioSendMessageStep8:
        case OptionItem.AudioSendMessageStep9:
        case OptionItem.AudioSendMessageStep10:
        case OptionItem.TerminalSendStep1:
        case OptionItem.TerminalSendStep2:
        case OptionItem.TerminalSendStep3:
        case OptionItem.TerminalSendStep4:
        case OptionItem.TerminalSendStep5:
        case OptionItem.TerminalSendStep6:
        case OptionItem.TerminalSendStep7:
        case OptionItem.TerminalSendStep8:
        case OptionItem.TerminalSendStep9:
        case OptionItem.TerminalSendStep10:
          return GetFileOption<StepTableType>(option);
        case OptionItem.ExternalCrystalDuty:
          return GetFileOption<PwmFuseType>(option);
        case OptionItem.ExternalCrystalInitPin:
          return GetFileOption<PiezoBuzzerType>(option);
        case OptionItem.ExternalCrystalState:
          return GetFileOption<EnvelopeType>(option);
      }
      return base.GetOption(option);
    }

    public override IList<ISectionItem> GetVoiceSection()
    {
      return GetSection<NY2VoiceSection>();
    }

    protected override List<IPinWarp> GetPinsFromFile()
    {
      var result = base.GetPinsFromFile();
      // Only Ny2p2048k gets a rewritten list; for other series the base list is returned as built.
      // In the rewrite, pin order is kept, CTP1 and BSP1 pins are wrapped, and all other pins are
      // copied as they are.
      if (GetChip().ChipSeries == ChipSeries.Ny2p2048k)
      {
        var pinlist = new List<IPinWarp>();
        foreach (var pin in result)
        {
          if (pin.GetPinType() == PinType.CTP1)
          {
            pinlist.Add(new PinOky(pin));
            continue;
          }
          if (pin.GetPinType() == PinType.BSP1)
          {
            pinlist.Add(new PinIo1(pin));
            continue;
          }
          pinlist.Add(pin);
        }

        // The placeholder always goes last, after every file pin, so the rewritten list is one
        // longer than the base list.
        pinlist.Add(new FakePinOky());
        return pinlist;
      }
      return result;
    }

    /// <summary>
    /// Placeholder pin with no file data. It reports type CTP1, uses IO1 as both its short and full
    /// name, hides its options, and returns null for every option and extended option.
    /// </summary>
    class FakePinOky : IPinWarp
    {
      public string GetFullName()
      {
        return "IO1";
      }

      public string GetName()
      {
        return "IO1";
      }

      public IResult GetOption(OptionItem option)
      {
        return null;
      }

      public PinType GetPinType()
      {
        return PinType.CTP1;
      }

      public bool HideOption { get { return true; } }

      public IResult GetExtOption(ExtOptionItem option)
      {
        return null;
      }
    }

    /// <summary>
    /// Adds no overrides, so every call is left to PinWrapAdapter over the wrapped BSP1 pin.
    /// </summary>
    class PinIo1 : PinWrapAdapter
    {
      public PinIo1(IPinWarp target) : base(target)
      {
      }
    }

    /// <summary>
    /// Wraps the file's CTP1 pin so that its options are hidden and its short name reads IO1.
    /// GetFullName is not overridden, so it is left to PinWrapAdapter.
    /// </summary>
    class PinOky : PinWrapAdapter
    {
      public PinOky(IPinWarp target) : base(target)
      {
      }

      public override bool HideOption
      {
        get { return true; }
      }

      public override string GetName()
      {
        return "IO1";
      }
    }
  }
}
