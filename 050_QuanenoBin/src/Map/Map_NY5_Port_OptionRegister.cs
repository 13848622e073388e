/*
 * Builds the option table for one NY5 port. Every register it adds uses the given pin address.
 * PinIOMode, PinInputType and OutputInitial all read the same low four bits, each in its own way.
 * OutputCurrent and Oscillator each take a single higher bit.
 */
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal class Map_NY5_Port_OptionRegister : BaseOptionRegister
    {
        /// <summary>
        /// pinAddress is passed unchanged to all five registers, so two instances differ only in
        /// this address.
        /// </summary>
        internal Map_NY5_Port_OptionRegister(int pinAddress)
        {
            // Keys 0 to 15 cover every value a 4-bit field can hold. The keys pair up: 0 and 2
            // give Output, 1 and 3 give IrTx, 4 and 6 give Input, 5 and 7 give Reset, and every
            // key from 8 up gives InOut.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                defaultValue: PinIoModeType.InOut,
                valueList: new Dictionary<int, PinIoModeType>()
                {
                    {  0, PinIoModeType.Output },
                    {  1, PinIoModeType.IrTx   },
                    {  2, PinIoModeType.Output },
                    {  3, PinIoModeType.IrTx   },
                    {  4, PinIoModeType.Input  },
                    {  5, PinIoModeType.Reset  },
                    {  6, PinIoModeType.Input  },
                    {  7, PinIoModeType.Reset  },
                    {  8, PinIoModeType.InOut  },
                    {  9, PinIoModeType.InOut  },
                    { 10, PinIoModeType.InOut  },
                    { 11, PinIoModeType.InOut  },
                    { 12, PinIoModeType.InOut  },
                    { 13, PinIoModeType.InOut  },
                    { 14, PinIoModeType.InOut  },
                    { 15, PinIoModeType.InOut  }
                },
                address: pinAddress,
                startBit: 0,
                length: 4);

            // Bit 4 sits just above the shared 4-bit field, so this flag does not overlap the pin
            // mode bits.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(
                defaultValue: SinkCurrentType.Normal,
                valueList: new Dictionary<int, SinkCurrentType>()
                {
                    { 0, SinkCurrentType.Normal },
                    { 1, SinkCurrentType.Large  }
                },
                address: pinAddress,
                startBit: 4,
                length: 1);

            // Reads the same bits 0 to 3 as PinIOMode but lists only keys 4 to 15. Keys 0 to 3,
            // which PinIOMode maps to Output and IrTx, have no input type here.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                defaultValue: PinInputType.Floating,
                valueList: new Dictionary<int, PinInputType>()
                {
                    {  4, PinInputType.Floating  },
                    {  5, PinInputType.Floating  },
                    {  6, PinInputType.PullHigh  },
                    {  7, PinInputType.PullHigh  },
                    {  8, PinInputType.PullHigh  },
                    {  9, PinInputType.PullHigh  },
                    { 10, PinInputType.OpenDrain },
                    { 11, PinInputType.OpenDrain },
                    { 12, PinInputType.PullHigh  },
                    { 13, PinInputType.PullHigh  },
                    { 14, PinInputType.OpenDrain },
                    { 15, PinInputType.OpenDrain }
                },
                address: pinAddress,
                startBit: 0,
                length: 4);

            // Also reads bits 0 to 3 but lists only keys 0 to 3. Here bit 1 of the field sets the
            // level: 0 and 1 give Low, while 2 and 3 give High.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(
                defaultValue: OutputInitialType.Low,
                valueList: new Dictionary<int, OutputInitialType>()
                {
                    { 0, OutputInitialType.Low  },
                    { 1, OutputInitialType.Low  },
                    { 2, OutputInitialType.High },
                    { 3, OutputInitialType.High },
                },
                address: pinAddress,
                startBit: 0,
                length: 4);

            // The meaning is inverted against a plain flag: 0 means Enabled and 1 means Disabled.
            this[OptionItem.Oscillator] = new Register<SwitchType>(
                defaultValue: SwitchType.Disabled,
                valueList: new Dictionary<int, SwitchType>()
                {
                    { 0, SwitchType.Enabled  },
                    { 1, SwitchType.Disabled },
                },
                address: pinAddress,
                startBit: 6,
                length: 1);
        }
    }
}
