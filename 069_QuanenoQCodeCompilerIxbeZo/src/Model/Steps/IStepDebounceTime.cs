/*
 * A step with a settable debounce time in microseconds that also reports NY4plus support.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal interface IStepDebounceTime : INY4plusStep
    {
        Int32 TimeInUs { get; set; }
    }
}
