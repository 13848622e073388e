/*
 * Collects RegisterGroupNY6 groups, using services taken from the provider.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Registers {
    interface IRegisterCollector {
        IEnumerable<RegisterGroupNY6> Collect(IServiceProvider provider);
    }
}
