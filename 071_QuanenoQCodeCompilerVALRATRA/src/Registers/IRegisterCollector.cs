/*
 * Collect returns a sequence of RegisterGroupVALRATRA items, using services obtained from the
 * given provider.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Registers;

namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    internal interface IRegisterCollector
    {
        IEnumerable<RegisterGroupVALRATRA> Collect(System.IServiceProvider provider);
    }
}
