/*
 * Bin file wrapper that gives types to eleven display and LCD options and hands the rest to
 * BinFileWrap; it keeps no state of its own.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;

namespace Quaneno.Bin.Html.BinWarp
{
  /// <summary>
  /// TELTENIX wrapper for the LCD options: clocks as divide ratios and the two output level lists as
  /// lists of percentage options.
  /// </summary>
  class TelteNixBinfile : BinFileWrap
  {
    public TelteNixBinfile(IBinFile binfile, ConfigData config, OtpId? otpid)
      : base(binfile, config, otpid)
    {
    }

    public override IResult GetOption(OptionItem option)
    {
      switch (option)
      {
        // B100HzMode, RCToneMode, SegmentSwitchMode and CPE are on/off switches. LcdVoltageSource
        // is read as ConnectType, the charge pump as LcdChargePumpType, and the drive voltage as
        // VlcdSourceType.
        case OptionItem.B100HzMode:
          return GetFileOption<SwitchType>(option);
        case OptionItem.DisplayClock:
          return GetFileOption<DivideType>(option);
        case OptionItem.ChargePumpMode:
          return GetFileOption<LcdChargePumpType>(option);
        case OptionItem.LcdVoltageSource:
          return GetFileOption<ConnectType>(option);
        case OptionItem.ContrastClock:
          return GetFileOption<DivideType>(option);
        case OptionItem.RCToneMode:
          return GetFileOption<SwitchType>(option);
        case OptionItem.SegmentSwitchMode:
          return GetFileOption<SwitchType>(option);
        case OptionItem.CPE:
          return GetFileOption<SwitchType>(option);
        // Both level items share one element type, so code reading either can handle the result
        // the same way.
        case OptionItem.SegmentOutputLevel:
          return GetFileOption<List<Option<PercentageType>>>(option);
        case OptionItem.CharacterOutputLevel:
          return GetFileOption<List<Option<PercentageType>>>(option);
        case OptionItem.LcdDriveVoltage:
          return GetFileOption<VlcdSourceType>(option);
      }
      return base.GetOption(option);
    }
  }
}
