/*
 * Four wrappers for NY9 variants each choose the value type used to read an option item from the
 * bin file and pass unlisted items to BinFileWrap. The same item can have a different type in each
 * variant. vdd is a SwitchType for Ny9TBinfile but a VoltageType for the other three. PrivodeCvr
 * is a CurrentType in Ny9UBBinfile but a SwitchType in Ny9UBinfile. Ny9UBBinfile also serves one
 * extended option by wrapping each IR protocol section of the file.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    class Ny9TBinfile : BinFileWrap
    {
        public Ny9TBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {
        }
        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                // Debounce time is read here as DebounceTimeType, while Ny9UBBinfile reads the
                // same item as TimeType.
                case OptionItem.DebounceTime: return GetFileOption<DebounceTimeType>(option);
                case OptionItem.LockPassword: return GetFileOption<int>(option);
                case OptionItem.ObroriaHifiDrive: return GetFileOption<ObroriaType>(option);
                // The four wake-up key stop time items fall through to one case and are all read
                // as TimesType.
                case OptionItem.IRST_WakeupKeyStopTime1:
                case OptionItem.IRST_WakeupKeyStopTime2:
                case OptionItem.IRST_WakeupKeyStopTime3:
                case OptionItem.IRST_WakeupKeyStopTime4:
                    return GetFileOption<TimesType>(option);
                case OptionItem.vdd: return GetFileOption<SwitchType>(option);
                default: return base.GetOption(option);
            }
        }
    }

    class NY9TS02A_Binfile : BinFileWrap
    {
        public NY9TS02A_Binfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.vdd: return GetFileOption<VoltageType>(option);
                case OptionItem.FusBeat1Time: return GetFileOption<TimeType>(option);
                // Output pins are read as an array, one PinType per entry.
                case OptionItem.OutputPinSet: return GetFileOption<PinType[]>(option);
                case OptionItem.OPMode: return GetFileOption<PinOutputType>(option);
                // OPN is read as a raw byte, not an enumeration.
                case OptionItem.OPN: return GetFileOption<byte>(option);
                case OptionItem.FusResetMode: return GetFileOption<PinOutputType>(option);
                default: return base.GetOption(option);
            }
        }
    }

    class Ny9UBBinfile : BinFileWrap
    {
        public Ny9UBBinfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.ComSet: return GetFileOption<CommandTransmissionMode>(option);
                case OptionItem.DebounceTime: return GetFileOption<TimeType>(option);
                case OptionItem.IRDriveMethod: return GetFileOption<IRDriveMethod>(option);
                case OptionItem.DistanceType: return GetFileOption<DistanceType>(option);
                case OptionItem.PrivodeCvr: return GetFileOption<CurrentType>(option);
                case OptionItem.KeyNumber: return GetFileOption<KeyNumber>(option);
                case OptionItem.vdd: return GetFileOption<VoltageType>(option);
                case OptionItem.LockFunction: return GetFileOption<SwitchType>(option);
                case OptionItem.ReadControl: return GetFileOption<TimeType>(option);
                case OptionItem.Go_CouplingType_SelectedType: return GetFileOption<IRSelectedCode>(option);
                default: return base.GetOption(option);
            }
        }

        /// <summary>
        /// Only NY9US01_KeyTable is handled here. The result holds one NY9US_IrProtocolWrap for
        /// each IRProtocolSection, in the order GetSections yields them, and the list is empty when
        /// none are yielded. The TypeResult carries 0 and an empty string alongside the list. All
        /// other extended items go to the base.
        /// </summary>
        public override IResult GetExtOption(ExtOptionItem option)
        {
            if (option == ExtOptionItem.NY9US01_KeyTable)
            {
                var result = new List<NY9US_IrProtocolWrap>();
                foreach (var item in BinFile.GetSections<IRProtocolSection>())
                {
                    result.Add(new NY9US_IrProtocolWrap(item));
                }

                return new TypeResult<List<NY9US_IrProtocolWrap>>(result, 0, "");
            }
                
            return base.GetExtOption(option);
        }
    }

    /// <summary>
    /// This smaller relative of Ny9UBBinfile handles only three items and reads PrivodeCvr as an
    /// on/off switch.
    /// </summary>
    class Ny9UBinfile : BinFileWrap
    {
        public Ny9UBinfile(IBinFile binfile, ConfigData config, OtpId? otp) : base(binfile, config, otp)
        {
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.PrivodeCvr: return GetFileOption<SwitchType>(option);
                case OptionItem.vdd: return GetFileOption<VoltageType>(option);
                case OptionItem.LockFunction: return GetFileOption<SwitchType>(option);
                default: return base.GetOption(option);
            }
        }
    }
}
