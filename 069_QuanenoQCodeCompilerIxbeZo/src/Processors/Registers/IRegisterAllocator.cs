/*
 * Allocates registers using services and returns a success flag.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers
{
    internal interface IRegisterAllocator
    {
        bool Allocate(IServiceProvider provider);
    }
}
