/*
 * One unit of work, run through Execute using services taken from the given provider.
 */
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Processors
{
    internal interface IProcessor
    {
        void Execute( IServiceProvider provider );
    }
}
