/*
 * A rule that acts through whatever services the given IServiceProvider supplies.
 */
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    internal interface ISpecialAdjustmentRule
    {
        void Apply(IServiceProvider provider);
    }
}
