/*
 * Registers PA2's four options, identical to PA0 and PA1 except that the first integer is 34.
 * Three of the options read the same raw code through (34, 0, 4): the I/O mode, the input type for
 * codes 4–15, and the initial output level for codes 0–3. OutputCurrent sits at 34, 4, 1.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_PA2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PA2_OptionRegister ()
        {
            // Codes 0 and 2 both decode as Output and 4 and 6 both as Input, so several codes name
            // one mode.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.InOut, new Dictionary<int, PinIoModeType> {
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
            }, 34, 0, 4);

            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal, new Dictionary<int, SinkCurrentType> { 
                { 0, SinkCurrentType.Normal }, 
                { 1, SinkCurrentType.Large }
            }, 34, 4, 1);

            // Only codes 4–15, the Input, Reset and InOut modes, carry an input type; code 14, for
            // example, is OpenDrain.
            this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.Floating, new Dictionary<int, PinInputType> {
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
            }, 34, 0, 4);

            // This covers only codes 0–3, the output modes: 0 and 1 give Low, 2 and 3 give High.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType> {
                { 0, OutputInitialType.Low }, 
                { 1, OutputInitialType.Low }, 
                { 2, OutputInitialType.High }, 
                { 3, OutputInitialType.High }
            }, 34, 0, 4);
        }
    }
}
