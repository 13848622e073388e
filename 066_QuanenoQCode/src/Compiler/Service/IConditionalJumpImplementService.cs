using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Service
{
    /// <summary>
    /// 实现者抽象
    /// </summary>
    interface IConditionalJumpImplementService
    {
        /// <param name="provider">环境</param>
        IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression compareExpr);
        
    }
}
