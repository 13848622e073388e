/*
 * Serves as the NY9T plugin entry point, creating the compiler and an IntelliSense factory for a
 * given chip body; CreateQcConverter returns null for any source and target.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.NY9T.IntelliSense;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets the host call the manager through a proxy across
    /// application domains.
    /// </summary>
    class NY9TPluginManager : MarshalByRefObject, IPluginManager
    {
        public ICompiler CreateCompiler()
        {
            return new QCodeBuilder();
        }

        public IIntelliSenseFactory CreateIntelliSenseFactory(IMaskRom body)
        {
            return new NY9TIntelliSenseFactory(body);
        }
        public IQcConverter CreateQcConverter(IMaskRom src, IMaskRom target)
        {
            return null;
        }
    }
}
