/*
 * Gathers register groups through a service provider and returns them as a sequence.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Parse.Register
{
    interface IRegisterCollector
    {
        IEnumerable<RegisterGroupNY9T> Collect(IServiceProvider provider);
    }
}
