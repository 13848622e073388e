/*
 * Collects register groups through a service provider and exposes them as Results once Collect has
 * run.
 */
using System;

using Quaneno.QCode.Syntax;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Processors.Registers
{
    interface IRegisterCollector
    {
        void Collect(IServiceProvider provider);
        IEnumerable<RegisterGroup> Results { get; }
    }
}
