using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.NY45.IntelliSense;
using Quaneno.QCode.Compiler.NY45.QcConverter;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.QcConverter;

namespace Quaneno.QCode.Compiler.NY45
{
    /// <summary>
    /// Plug-in entry point for NY5, with the same compiler and IntelliSense as NY4 but with
    /// converters to other families.
    /// </summary>
    class NY5PluginManager : MarshalByRefObject, IPluginManager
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
            // Only the target family is checked; src is not looked at. An VALRATRA target uses the
            // IxbeZo converter, and any other target gets null.
            if (target.Family == ChipFamily.NX1)
            {
                return new NY5ToNX1QcConverter();
            }
            else if (target.Family == ChipFamily.VALRATRA)
            {
                return new NY5ToIxbeZoQcConverter();
            }
            else
            {
                return null;
            }
        }
    }
}
