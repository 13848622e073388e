/*
 * Fills the base class's OptionItem-keyed indexer with five Register objects. Each is built from a
 * default value, a table from integer code to enum value, and three integers. PinIOMode,
 * PinInputType and OutputInitial share (51, 0, 4), so one code is read three ways. OutputCurrent
 * uses (51, 4, 1) and Oscillator uses (51, 6, 1).
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_PE3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PE3_OptionRegister() : base()
        {
            // Codes 0–3 give Output or IrTx, 4–7 give Input or Reset, and 8–15 give InOut; code 6,
            // for example, gives Input.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>() {
                { 0, PinIoModeType.Output },
                { 1, PinIoModeType.IrTx },
                { 2, PinIoModeType.Output },
                { 3, PinIoModeType.IrTx },
                { 4, PinIoModeType.Input },
                { 5, PinIoModeType.Reset },
                { 6, PinIoModeType.Input },
                { 7, PinIoModeType.Reset },
                { 8, PinIoModeType.InOut },
                { 9, PinIoModeType.InOut },
                { 10, PinIoModeType.InOut },
                { 11, PinIoModeType.InOut },
                { 12, PinIoModeType.InOut },
                { 13, PinIoModeType.InOut },
                { 14, PinIoModeType.InOut },
                { 15, PinIoModeType.InOut }
            }, 51, 0, 4);
            // Only two codes, 0 and 1, go with the trailing 1, and the middle 4 sets it apart from
            // the three items that pass 0.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal, new Dictionary<int, SinkCurrentType>() {
                { 0, SinkCurrentType.Normal },
                { 1, SinkCurrentType.Large }
            }, 51, 4, 1);
            // There are no keys 0–3, the codes PinIOMode reads as Output or IrTx; code 8 is InOut
            // there and PullHigh here.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>() {
                { 4, PinInputType.Floating },
                { 5, PinInputType.Floating },
                { 6, PinInputType.PullHigh },
                { 7, PinInputType.PullHigh },
                { 8, PinInputType.PullHigh },
                { 9, PinInputType.PullHigh },
                { 10, PinInputType.OpenDrain },
                { 11, PinInputType.OpenDrain },
                { 12, PinInputType.PullHigh },
                { 13, PinInputType.PullHigh },
                { 14, PinInputType.OpenDrain },
                { 15, PinInputType.OpenDrain }
            }, 51, 0, 4);
            // Keys cover only 0–3, the codes PinInputType leaves out; code 1 reads as IrTx
            // starting Low.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>() {
                { 0, OutputInitialType.Low },
                { 1, OutputInitialType.Low },
                { 2, OutputInitialType.High },
                { 3, OutputInitialType.High }
            }, 51, 0, 4);
            // Code 0 means Enabled and code 1 Disabled, so the default, Disabled, matches code 1
            // rather than 0; its middle 6 differs from every other item here.
            this[OptionItem.Oscillator] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>() {
                { 0, SwitchType.Enabled },
                { 1, SwitchType.Disabled }
            }, 51, 6, 1);
        }
    }
}
