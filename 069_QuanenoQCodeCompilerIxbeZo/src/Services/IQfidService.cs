/*
 * Exposes Qfid settings: the enable and slow flags, the En, Rx, Slow and Tx pins, Vid and Pid,
 * charge and stable times in microseconds, debounce, slow gap, tag group settings, states and an
 * option test.
 */
using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IQfidService
    {
        bool Enable { get; }
        bool Slow { get; }
        PinName EnPin { get; }
        PinName RxPin { get; }
        PinName SlowPin { get; }
        PinName TxPin { get; }

        int Vid { get; }
        int Pid { get; }
        int ChargeTimeInUs { get; }
        int Debounce { get; }
        int SlowGap { get; }
        int StableTimeInUs { get; }
        int TagGroupNum { get; }
        bool TagGroupInput { get; }

        IEnumerable<IQCodeQfidState> States { get; }

        bool IsOptionSet(OptionId id);
    }
}
