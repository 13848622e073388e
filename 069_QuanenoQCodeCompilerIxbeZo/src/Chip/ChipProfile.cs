using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using IoPin = Quaneno.QCode.Compiler.IxbeZo.IOPinMappings.Pin;

namespace Quaneno.QCode.Compiler.IxbeZo.Chip
{
    /// <summary>
    /// 芯片群档案: fills the body's mask options from the program's options and pin allocation
    /// and converts them to the config block.
    /// </summary>
    internal abstract class ChipProfile
    {
        internal abstract ConfigBlockConvertResult GenerateOption(IServiceProvider provider);

        /// <summary>
        /// A body of another kind gets the empty profile, which converts the body as it is.
        /// </summary>
        public static ChipProfile GetProfile(IMicronMaskRom body)
        {
            if (body is IxbeZoMaskRom)
                return new IxbeZoChipProfile();
            if (body is IxbeZoVirtualMaskRom)
                return new IxbeZoVirtualChipProfile();
            return new EmptyProfile();
        }

        /// <summary>
        /// The config block knows bidirectional, IR TX, reset and PWM output pins only.
        /// </summary>
        protected static MicronPinType PinTypeOf(IoPin pin)
        {
            if (pin == null)
                return MicronPinType.BIDIR;
            if (pin.Mode == PinMode.W_RESET)
                return MicronPinType.RESET;
            if (pin.Mode == PinMode.IR_TX)
                return MicronPinType.IR_TX;
            if (pin.Mode == PinMode.PWM_OUTPUT)
                return MicronPinType.PWM_OUTPUT;
            return MicronPinType.BIDIR;
        }

        /// <summary>
        /// Pull-high follows the input mode; a pin without an input mode keeps the body's value.
        /// </summary>
        protected static OptionSwitch PullHighOf(IoPin pin, OptionSwitch current)
        {
            if (pin == null)
                return current;
            switch (pin.InputMode)
            {
                case PinInputMode.PULLHIGH:
                case PinInputMode.PULLHIGH_RC:
                case PinInputMode.BIDIR_PULLHIGH:
                    return OptionSwitch.ENABLE;
                case PinInputMode.FLOATING:
                case PinInputMode.PULL_LOW:
                case PinInputMode.BIDIR_OD:
                    return OptionSwitch.DISABLE;
                default:
                    return current;
            }
        }

        protected static OptionSwitch LargeSinkOf(IoPin pin)
        {
            if (pin == null)
                return OptionSwitch.DISABLE;
            switch (pin.OutputMode)
            {
                case PinOutputMode.LARGE_SINK:
                case PinOutputMode.LARGE_SINK_33:
                case PinOutputMode.LARGE_SINK_50:
                case PinOutputMode.LARGE_SINK_80:
                    return OptionSwitch.ENABLE;
                default:
                    return OptionSwitch.DISABLE;
            }
        }

        /// <summary>
        /// The DAC is on unless the voice goes out by PWM only.
        /// </summary>
        protected static OptionSwitch DacOf(QCodeProgram prog)
        {
            return prog.Option.VoiceOutput == VoiceOutput.PWM ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
        }

        /// <summary>
        /// LVD is on when a step or path uses it.
        /// </summary>
        protected static OptionSwitch LvdOf(IServiceProvider provider)
        {
            return provider.GetService<IProgramConfigService>().IsAnySet(ConfigId.LVD) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        protected static IoPin PinOf(QCodeProgram prog, MicronPin mp)
        {
            return prog.IOPinMapping.Pins.FirstOrDefault(p => p.Port == mp.Port && p.Feet == mp.Feet);
        }

        protected static void SetClock(QCodeProgram prog, Action<SystemClock> set)
        {
            var clock = prog.Option.GetValue(OptionId.Clock);
            if (clock is SystemClock)
                set((SystemClock)clock);
        }
    }

    /// <summary>
    /// NY5+ bodies.
    /// </summary>
    internal class IxbeZoChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(IServiceProvider provider)
        {
            var prog = provider.GetService<QCodeProgram>();
            var rom = (IxbeZoMaskRom)prog.Option.Body;
            rom.VddVoltage = prog.Option.Voltage;
            rom.IrFrequency = prog.Option.IrFreq;
            rom.IrCarry = prog.Option.IrCarry;
            rom.PwmCurrent = prog.Option.PwmCurrent;
            SetClock(prog, c => rom.SystemClock = c);
            rom.DacEnable = DacOf(prog);
            rom.LvdEnable = LvdOf(provider);

            foreach (var mp in rom.Pins.OfType<IxbeZoMicronPin>())
            {
                var pin = PinOf(prog, mp);
                mp.Type = PinTypeOf(pin);
                mp.PullHigh = PullHighOf(pin, mp.PullHigh);
                mp.LargeSink = LargeSinkOf(pin);
            }
            return ConfigBlockConverter.ConvertFrom(rom);
        }
    }

    /// <summary>
    /// NY4+ bodies.
    /// </summary>
    internal class IxbeZoVirtualChipProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(IServiceProvider provider)
        {
            var prog = provider.GetService<QCodeProgram>();
            var rom = (IxbeZoVirtualMaskRom)prog.Option.Body;
            rom.VddVoltage = prog.Option.Voltage;
            rom.IrFrequency = prog.Option.IrFreq;
            rom.IrCarry = prog.Option.IrCarry;
            rom.PwmCurrent = prog.Option.PwmCurrent;
            SetClock(prog, c => rom.SystemClock = c);
            rom.DacEnable = DacOf(prog);
            rom.LvdEnable = LvdOf(provider);

            foreach (var mp in rom.Pins.OfType<IxbeZoVirtualMicronPin>())
            {
                var pin = PinOf(prog, mp);
                mp.Type = PinTypeOf(pin);
                mp.PullHigh = PullHighOf(pin, mp.PullHigh);
                mp.LargeSink = LargeSinkOf(pin);
            }
            return ConfigBlockConverter.ConvertFrom(rom);
        }
    }

    /// <summary>
    /// Other bodies are converted with the mask options they carry.
    /// </summary>
    internal class EmptyProfile : ChipProfile
    {
        internal override ConfigBlockConvertResult GenerateOption(IServiceProvider provider)
        {
            var prog = provider.GetService<QCodeProgram>();
            return ConfigBlockConverter.ConvertFrom((IMicronMaskRom)prog.Option.Body);
        }
    }
}
