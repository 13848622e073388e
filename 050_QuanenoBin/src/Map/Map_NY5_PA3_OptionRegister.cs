/*
 * Builds one pin's option table. The constructor stores Register objects through the base class
 * indexer, keyed by OptionItem, and each Register pairs a default value with a map from integer
 * codes to enum values. PinIOMode, PinInputType and OutputInitial get the same trailing arguments
 * (0x0023, 0x0, 4), while OutputCurrent gets 0x0023, 0x4, 1. The sibling pin classes in this
 * document differ only in that 0x0023 value, apart from PB3's extra Oscillator entry.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_PA3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PA3_OptionRegister()
        {
            // Codes 8–15 all give InOut. Below 8, bit 2 picks Input/Reset over Output/IrTx, and
            // bit 0 picks IrTx or Reset. So bit 1 never changes the result: 0b0110 gives Input,
            // the same as 0b0100.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                PinIoModeType.InOut,
                new Dictionary<int, PinIoModeType>
                {
                    [0b00] = PinIoModeType.Output,
                    [0b01] = PinIoModeType.IrTx,
                    [0b10] = PinIoModeType.Output,
                    [0b11] = PinIoModeType.IrTx,
                    [0b0100] = PinIoModeType.Input,
                    [0b0101] = PinIoModeType.Reset,
                    [0b0110] = PinIoModeType.Input,
                    [0b0111] = PinIoModeType.Reset,
                    [0b1000] = PinIoModeType.InOut,
                    [0b1001] = PinIoModeType.InOut,
                    [0b1010] = PinIoModeType.InOut,
                    [0b1011] = PinIoModeType.InOut,
                    [0b1100] = PinIoModeType.InOut,
                    [0b1101] = PinIoModeType.InOut,
                    [0b1110] = PinIoModeType.InOut,
                    [0b1111] = PinIoModeType.InOut
                },
                0x0023,
                0x0,
                4);

            // One-bit code where 0 is Normal and 1 is Large; Normal is also the default.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                SinkCurrentType.Normal,
                new Dictionary<int, SinkCurrentType>
                {
                    [0b0] = SinkCurrentType.Normal,
                    [0b1] = SinkCurrentType.Large,
                    },
                0x0023,
                0x4,
                1);

            // Codes 0–3, which PinIOMode maps to Output or IrTx, have no entry. Bit 0 never
            // matters here, so 0b1010 and 0b1011 both give OpenDrain.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.Floating,
                new Dictionary<int, PinInputType>
                {
                    [0b0100] = PinInputType.Floating,
                    [0b0101] = PinInputType.Floating,
                    [0b0110] = PinInputType.PullHigh,
                    [0b0111] = PinInputType.PullHigh,
                    [0b1000] = PinInputType.PullHigh,
                    [0b1001] = PinInputType.PullHigh,
                    [0b1010] = PinInputType.OpenDrain,
                    [0b1011] = PinInputType.OpenDrain,
                    [0b1100] = PinInputType.PullHigh,
                    [0b1101] = PinInputType.PullHigh,
                    [0b1110] = PinInputType.OpenDrain,
                    [0b1111] = PinInputType.OpenDrain
                },
                0x0023,
                0x0,
                4);

            // Only codes 0–3 are listed, and these are PinIOMode's Output/IrTx codes. Bit 1, which
            // PinIOMode ignores in that range, picks the level, so 0b10 and 0b11 give High.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                OutputInitialType.Low,
                new Dictionary<int, OutputInitialType>
                {
                    [0b00] = OutputInitialType.Low,
                    [0b01] = OutputInitialType.Low,
                    [0b10] = OutputInitialType.High,
                    [0b11] = OutputInitialType.High,
                    },
                0x0023,
                0x0,
                4);
        }
    }
}
