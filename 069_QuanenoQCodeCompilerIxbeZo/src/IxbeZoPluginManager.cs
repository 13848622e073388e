/*
 * Plugin entry point for this target that hands out a new QCodeBuilder as the compiler and an
 * IntelliSense factory bound to the given mask ROM body. MarshalByRefObject lets callers use it
 * across application domain boundaries.
 */
using Quaneno.QCode.Compiler.Plugins;
using System;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.IxbeZo.IntelliSense;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    class IxbeZoPluginManager :MarshalByRefObject, IPluginManager
    {
        public ICompiler CreateCompiler()
        {
            return new QCodeBuilder();
        }

        public IIntelliSenseFactory CreateIntelliSenseFactory(IMaskRom body)
        {
            return new IxbeZoIntelliSenseFactory(body);
        }

        public IQcConverter CreateQcConverter(IMaskRom src, IMaskRom target)
        {
            throw new NotImplementedException();
        }
    }
}
