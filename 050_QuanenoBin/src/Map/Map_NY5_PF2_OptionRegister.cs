/*
 * Builds the option register map for the NY5 PF2 port, using the same four entries and code tables
 * as the PF1 map. The only change is that the first trailing number is 54 instead of 53 in every
 * Register. PinIOMode, PinInputType and OutputInitial share 54, 0, 4, so one code is read three
 * ways, while OutputCurrent uses 54, 4, 1. Changing a table here does not touch the PF1 or PF3
 * maps, so matching behaviour across ports has to be kept by hand.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_PF2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PF2_OptionRegister()
        {
            // Sixteen codes, 0 to 15: the pairs 0/2 give Output, 1/3 give IrTx, 4/6 give Input and
            // 5/7 give Reset, and every code from 8 up gives InOut.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType>
                                                 {
                                                     { 00, PinIoModeType.Output },
                                                     { 01, PinIoModeType.IrTx },
                                                     { 02, PinIoModeType.Output },
                                                     { 03, PinIoModeType.IrTx },
                                                     { 04, PinIoModeType.Input },
                                                     { 05, PinIoModeType.Reset },
                                                     { 06, PinIoModeType.Input },
                                                     { 07, PinIoModeType.Reset },
                                                     { 08, PinIoModeType.InOut },
                                                     { 09, PinIoModeType.InOut },
                                                     { 10, PinIoModeType.InOut },
                                                     { 11, PinIoModeType.InOut },
                                                     { 12, PinIoModeType.InOut },
                                                     { 13, PinIoModeType.InOut },
                                                     { 14, PinIoModeType.InOut },
                                                     { 15, PinIoModeType.InOut },
                                                 }, 54, 0, 4);
            // Two codes only: 0 gives Normal and 1 gives Large, under trailing numbers 54, 4, 1
            // rather than the 54, 0, 4 used by the other entries.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal, new Dictionary<int, SinkCurrentType>
                                                 {
                                                     { 00, SinkCurrentType.Normal },
                                                     { 01, SinkCurrentType.Large }
                                                 }, 54, 4, 1);
            // This table starts at code 4, so codes 0 to 3, which PinIOMode and OutputInitial do
            // list, have no input type here. Worked example: code 14 reads as InOut and OpenDrain,
            // code 6 as Input and PullHigh.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType>
                                                 {
                                                     { 04, PinInputType.Floating },
                                                     { 05, PinInputType.Floating },
                                                     { 06, PinInputType.PullHigh },
                                                     { 07, PinInputType.PullHigh },
                                                     { 08, PinInputType.PullHigh },
                                                     { 09, PinInputType.PullHigh },
                                                     { 10, PinInputType.OpenDrain },
                                                     { 11, PinInputType.OpenDrain },
                                                     { 12, PinInputType.PullHigh },
                                                     { 13, PinInputType.PullHigh },
                                                     { 14, PinInputType.OpenDrain },
                                                     { 15, PinInputType.OpenDrain },
                                                 }, 54, 0, 4);
            // Listed codes 0 to 3 match PinIOMode's Output and IrTx codes: code 3 gives IrTx
            // starting High, and code 0 gives Output starting Low.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>
                                                 {
                                                     { 00, OutputInitialType.Low },
                                                     { 01, OutputInitialType.Low },
                                                     { 02, OutputInitialType.High },
                                                     { 03, OutputInitialType.High }
                                                 }, 54, 0, 4);
        }
    }
}
