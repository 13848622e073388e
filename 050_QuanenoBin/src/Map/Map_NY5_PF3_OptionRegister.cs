/*
 * Builds the option register map for the NY5 PF3 port. It has the same four entries and code
 * tables as the PF1 and PF2 maps, with 55 as the first trailing number. It adds a fifth entry,
 * Oscillator. PinIOMode, PinInputType and OutputInitial share 55, 0, 4, so one code yields a mode,
 * an input type and an initial level together. OutputCurrent uses 55, 4, 1 and Oscillator uses 55,
 * 6, 1. Only this port's map carries an Oscillator entry.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_PF3_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PF3_OptionRegister()
        {
            // All sixteen codes 0 to 15 are listed: 0 and 2 give Output, 1 and 3 give IrTx, 4 and
            // 6 give Input, 5 and 7 give Reset, and 8 through 15 give InOut.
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
                                                 }, 55, 0, 4);
            // Codes 0 (Normal) and 1 (Large) only; the trailing 55, 4, 1 set this entry apart from
            // the 55, 0, 4 entries around it.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal, new Dictionary<int, SinkCurrentType>
                                                 {
                                                     { 00, SinkCurrentType.Normal },
                                                     { 01, SinkCurrentType.Large },
                                                 }, 55, 4, 1);
            // No entries exist for codes 0 to 3, while PinIOMode and OutputInitial have entries
            // for them under the same trailing numbers. For example, code 12 reads as InOut with
            // PullHigh, code 11 as InOut with OpenDrain, and code 7 as Reset with PullHigh.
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
                                                 }, 55, 0, 4);
            // Just codes 0 to 3, the ones PinIOMode maps to Output or IrTx: code 2 gives Output
            // starting High, code 1 gives IrTx starting Low.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>
                                                 {
                                                     { 00, OutputInitialType.Low }, 
                                                     { 01, OutputInitialType.Low }, 
                                                     { 02, OutputInitialType.High }, 
                                                     { 03, OutputInitialType.High },
                                                 }, 55, 0, 4);
            // Code 0 maps to Enabled and 1 to Disabled, the reverse of the 0-then-1 order seen in
            // OutputCurrent. SwitchType.Disabled is passed as the first argument, and the trailing
            // 55, 6, 1 differ from every other entry in this map.
            this[OptionItem.Oscillator] = new Register<SwitchType>(SwitchType.Disabled, new Dictionary<int, SwitchType>
                                                 {
                                                     { 0, SwitchType.Enabled },
                                                     { 1, SwitchType.Disabled }
                                                 }, 55, 6, 1);
        }
    }
}
