/*
 * Returns IOperandCommand implementations for a variable NOT expression; a caller can test each
 * one with Supports before creating an instance.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Service
{
    interface IVariableNotImplementService
    {
        /// <param name="provider">环境</param>
        /// <param name="expr">表达式</param>
        IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr);
        
    }
}
