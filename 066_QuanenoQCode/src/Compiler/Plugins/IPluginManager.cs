/*
 * Creates a compiler, an IQcConverter for a pair of source and target IMaskRom values, and an
 * IntelliSense factory bound to one IMaskRom. Only the converter method declares
 * NotSupportedException.
 */
using Quaneno.Core;

using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.IntelliSense;

namespace Quaneno.QCode.Compiler.Plugins
{
    interface IPluginManager
    {
        /// <summary>
        /// 创建编译器
        /// </summary>
        ICompiler CreateCompiler();

        /// <summary>
        /// 获取转换器
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        IQcConverter CreateQcConverter(IMaskRom src, IMaskRom target);


        /// <summary>
        /// 获取IntellSenseFactory
        /// </summary>
        IIntelliSenseFactory CreateIntelliSenseFactory(IMaskRom body);
    }
}
