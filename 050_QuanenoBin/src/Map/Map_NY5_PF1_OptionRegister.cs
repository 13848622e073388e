/*
 * Builds the option register map for the NY5 PF1 port in its constructor, which stores four
 * Register entries through the BaseOptionRegister indexer. Each Register gets an enum value first,
 * then a table from integer codes to enum values, then three numbers. PinIOMode, PinInputType and
 * OutputInitial all take 53, 0, 4, so one code gets three readings. OutputCurrent takes 53, 4, 1.
 * The class keeps no state beyond these entries.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    internal class Map_NY5_PF1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY5_PF1_OptionRegister()
        {
            // Codes 0 to 15 all have entries here: 0 and 2 give Output, 1 and 3 give IrTx, 4 and 6
            // give Input, 5 and 7 give Reset, and 8 through 15 all give InOut; InOut is also
            // passed as the first argument.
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
                                                   }, 53, 0, 4);
            // Only codes 0 (Normal) and 1 (Large) are listed, and this entry's trailing numbers
            // 53, 4, 1 differ from the 53, 0, 4 shared by the other three entries in this
            // constructor.
            this[OptionItem.OutputCurrent] = new Register<SinkCurrentType>(SinkCurrentType.Normal, new Dictionary<int, SinkCurrentType>
                                                   {
                                                       { 00, SinkCurrentType.Normal },
                                                       { 01, SinkCurrentType.Large }
                                                   }, 53, 4, 1);
            // Codes 0 to 3 have no entry in this table, though PinIOMode and OutputInitial list
            // them under the same 53, 0, 4. For example, code 9 reads as InOut with PullHigh, code
            // 10 as InOut with OpenDrain, and code 5 as Reset with Floating.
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
                                                   }, 53, 0, 4);
            // Only codes 0 to 3 appear, which are the codes that PinIOMode maps to Output or IrTx.
            // For example, code 2 reads as Output with a High initial level, and code 1 as IrTx
            // with Low.
            this[OptionItem.OutputInitial] = new Register<OutputInitialType>(OutputInitialType.Low, new Dictionary<int, OutputInitialType>
                                                   {
                                                       { 00, OutputInitialType.Low },
                                                       { 01, OutputInitialType.Low },
                                                       { 02, OutputInitialType.High },
                                                       { 03, OutputInitialType.High }
                                                   }, 53, 0, 4);
        }
    }
}
