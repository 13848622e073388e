/*
 * Plugin entry for the NY4 family. It hands out the shared NY45 compiler and an IntelliSense
 * factory bound to the given chip, and offers no converter.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.NY45.IntelliSense;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45
{
    class NY4PluginManager : MarshalByRefObject, IPluginManager
    {
        public ICompiler CreateCompiler()
        {
            return new QCodeBuilderNY45();
        }

        public IIntelliSenseFactory CreateIntelliSenseFactory(IMaskRom body)
        {
            return new NY45IntelliSenseFactory(body);
        }

        public IQcConverter CreateQcConverter(IMaskRom src, IMaskRom target)
        {
            // Returns null for every source and target pair, so callers get no conversion.
            return null;
        }
    }
}
