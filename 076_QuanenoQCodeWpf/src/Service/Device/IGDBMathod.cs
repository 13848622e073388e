/*
 * Declares debugger queries: the current location, breakpoints set by symbol or by file and line,
 * a temporary breakpoint by symbol, removal by number, and watches by symbol.
 */
using Quaneno.QCode.Wpf.Service.Debug;
using Quaneno.QCode.Wpf.Utils;
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Service.Device
{
    interface IGDBMathod
    {
        LocationInfo CurrentLocation { get; }
        BreakPointInfo AddBreakpoint(String symbol);
        BreakPointInfo AddBreakpoint(String file, Int32 line);        
        BreakPointInfo InsertTempBreakpoint(String symbol);
        Boolean RemoveBreakpointAt(Int32 num);
        WatchInfo AddToWatch(String symbol);
        /// <summary>
        /// Fills the caller's list instead of returning a new one, and takes socs as a
        /// variable-length string argument list.
        /// </summary>
        void GetRegisterOnly(List<RegisterItem> registers, params String[] socs);
    }
}
