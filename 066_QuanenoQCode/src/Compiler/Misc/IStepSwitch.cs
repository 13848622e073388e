/*
 * Step that branches over a list of StepSwitchPath entries.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
    internal interface IStepSwitch : IQCodeStep
    {
        IList<StepSwitchPath> Paths { get; }
    }
}
