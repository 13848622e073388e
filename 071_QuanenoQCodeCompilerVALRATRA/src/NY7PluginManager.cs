/*
 * Hands out the VALRATRA compiler and IntelliSense factory; deriving from MarshalByRefObject lets
 * a caller in another application domain use it through a proxy.
 */
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.VALRATRA.IntelliSense;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.QcConverter;
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class NY7PluginManager:MarshalByRefObject, IPluginManager
    {

        public ICompiler CreateCompiler()
        {
            return new QCodeBuilder();
        }

        public IIntelliSenseFactory CreateIntelliSenseFactory(IMaskRom body)
        {
            return new NY7IntelliSenseFactory(body);
        }

        public IQcConverter CreateQcConverter(IMaskRom src, IMaskRom target)
        {
            // No converter exists for any source and target pair.
            return null;
        }
    }
}
