/*
 * Collects IxbeZo register groups from the services in the given provider.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers
{
    internal interface IRegisterCollector
    {
        IEnumerable<RegisterGroupIxbeZo> Collect(IServiceProvider provider);
    }
}
