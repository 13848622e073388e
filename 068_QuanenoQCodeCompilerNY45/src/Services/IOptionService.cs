/*
 * Read access to compile options: target body, chip family and group, clock, debounce, package
 * test mode and pins, power-on trigger, ramp, random, serial control, voice output and IR
 * settings. Timebase is the only settable option. Any option can also be read, tested for being
 * set, or located in source by OptionId.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IOptionService
    {
        IMaskRom Body { get; }
        ChipFamily ChipFamily { get; }
        ChipGroup ChipGroup { get; }
        SystemClock Clock { get; }
        int Debounce { get; }
        bool PackageTestMode { get; }
        PinName PackageTestInputPin { get; }
        PinName PackageTestOutputPin { get; }
        bool PowerOnTrigger { get; }
        bool Ramp { get; }
        int Random { get; }
        SerialControlMode SerialControlMode { get; }
        ClockTimeBase Timebase { get; set; }
        VoiceOutput VoiceOutput { get; }
        IrCarry IrActive { get; }
        IrFreq IrFreq { get; }

        object GetValue(OptionId id);

        bool IsOptionSet(OptionId id);

        ITextLocation GetOptionLocation(OptionId id);
    }
}
