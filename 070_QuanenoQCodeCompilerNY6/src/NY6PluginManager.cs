/*
 * Acts as the NY6 plugin's factory. It returns a new QCodeBuilder as the compiler and an
 * NY6IntelliSenseFactory bound to the given mask ROM, and it returns null for a QC converter
 * whatever the source and target.
 */
using System;

using Quaneno.Core;

using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.IntelliSense;
using Quaneno.QCode.Compiler.NY6.IntelliSense;

namespace Quaneno.QCode.Compiler.NY6
{
    class NY6PluginManager : MarshalByRefObject, IPluginManager
    {
        public ICompiler CreateCompiler()
        {
            return new QCodeBuilder();
        }

        public IIntelliSenseFactory CreateIntelliSenseFactory(IMaskRom  body)
        {
            return new NY6IntelliSenseFactory(body);
        }

        public IQcConverter CreateQcConverter(IMaskRom src, IMaskRom target)
        {
            return null;
        }
    }
}
