/*
 * Declares one processing step that runs against a service provider.
 */
using System;

namespace Quaneno.QCode.Compiler.NY9T.Processors
{
    interface IProcessor
    {
        void Execute(IServiceProvider provider);
    }
}
