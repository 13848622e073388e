/*
 * Resolves modulo expressions through a dedicated resolver alone. Unlike the other operation
 * services here, it keeps no candidate table, so the resolver receives only the provider and the
 * expression.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY45;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class VariableModuloImplementService : Service.IVariableModuloImplementService
    {
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr)
        {
            return new ModuloVarOpImplementResolver().FindImplements(provider, expr);
        }
    }
}
