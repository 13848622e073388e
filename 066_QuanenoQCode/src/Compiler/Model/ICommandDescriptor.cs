using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// Describes one QCode command: its reserved word, its parameter patterns and which chip bodies
    /// accept it.
    /// </summary>
    interface ICommandDescriptor
    {
        /// <summary>
        /// 描述的QCode指令类型
        /// </summary>
        ReservedWordId Command { get; }

        /// <summary>
        /// 从命令开始的QCode文本
        /// </summary>
        string QcText();

        /// <summary>
        /// 参数表
        /// </summary>
        IEnumerable<IParameterPattern> Parameters { get; }


        /// <summary>
        /// 是否支持IC(jup file是否支持该命令)
        /// </summary>
        bool Supports(IMaskRom body);
    }
}
