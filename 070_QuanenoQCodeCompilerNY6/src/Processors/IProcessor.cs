/*
 * A pass invoked through Execute, which pulls whatever services it needs from the given provider.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Processors {
    /// <summary>
    /// 负责(反)优化、加跳转代码、添加库函数等对语法树造成较大影响的处理
    /// </summary>
    interface IProcessor {
        void Execute(IServiceProvider provider);
    }
}
