/*
 * Runs each registered collector against the service provider and returns their register groups
 * concatenated in registration order. The constructor registers only the subroutine collector.
 */
using Quaneno.QCode.Compiler.NY6.Registers.Collectors;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Registers
{
    class RegisterCollectorCollection
    {
        List<IRegisterCollector> collectors = new List<IRegisterCollector>();

        public RegisterCollectorCollection()
        {
            collectors.Add(new SubroutineRegisterCollector());
        }

        public IEnumerable<RegisterGroupNY6> Collect(IServiceProvider provider)
        {
            List<RegisterGroupNY6> lst = new List<RegisterGroupNY6>();
            foreach (var c in collectors)
            {
                lst.AddRange(c.Collect(provider));
            }
            return lst;
        }
    }
}
