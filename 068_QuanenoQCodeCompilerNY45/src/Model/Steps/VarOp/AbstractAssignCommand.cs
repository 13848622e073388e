/*
 * Base for operand commands that copy one variable into another. Supports accepts only an
 * assignment whose two sides are single variables of the types the subclass requires.
 * CreateInstance then builds a fresh instance of the concrete subclass bound to those two
 * operands, ready for CollectInformation, Validate and Codegen. The class also answers whether the
 * command is forbidden on a given path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp
{
    // Op形式の$A = $B; を扱うための基底になります。
    abstract class AbstractAssignCommand : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
    {
        /// <summary>
        /// Supports compares these against the operand type on each side, so a subclass matches
        /// only the exact pair of types it declares.
        /// </summary>
        public abstract SymbolType RequiredTargetType { get; }
        public abstract SymbolType RequiredSourceType { get; }
        public abstract INyasmCode Codegen(IServiceProvider provider);

        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        public bool ParentIsInterrupt { get; set; }


        public virtual void CollectInformation(IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();
            // Both operands get their temp-register config ids; ParentIsInterrupt must already be
            // set for the interrupt ids to be registered too.
            foreach (var op in new Operand[] { TargetOp, SourceOp })
            {
                TempRegisterHelper.SetConfigId(op, cfg);
                if (ParentIsInterrupt)
                    TempRegisterHelper.SetConfigIdInterrupt(op, cfg);
            }
        }

        /// <summary>
        /// Empty by default, so a command adds no errors unless a subclass overrides this.
        /// </summary>
        public virtual void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public virtual bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
            {
                return false;
            }
            if ((lhs as SingleVariableExpression).Op.Type != RequiredTargetType)
            {
                return false;
            }
            if (!(rhs is SingleVariableExpression))
            {
                return false;
            }
            if ((rhs as SingleVariableExpression).Op.Type != RequiredSourceType)
            {
                return false;
            }

            return true;
        }



        public virtual IOperandCommand CreateInstance(IExpression ex)
        {
            var expr = ex as AssignExpression;

            // Activator needs a public parameterless constructor on the concrete subclass; expr
            // must be one that Supports accepted, otherwise the as casts give null and reading Op
            // throws.
            var newInstance = (AbstractAssignCommand)Activator.CreateInstance(GetType());
            newInstance.TargetOp = (expr.Lhs as SingleVariableExpression).Op;
            newInstance.SourceOp = (expr.Rhs as SingleVariableExpression).Op;
            return newInstance;
        }

        /// <summary>
        /// このステップが禁止しているパスを取得。
        /// </summary>
        protected virtual IEnumerable<PathType> ForbiddenPaths { get { return new PathType[0]; } }

        /// <summary>
        /// 式が指定した経路で利用できるのかを調べます。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // E.g. a path that is not a QCodePath, or a path type not supported for the current
            // option body id, is never forbidden; any other path type is looked up in
            // ForbiddenPaths, which is empty here.
            if (!(path is Paths.QCodePath))
            {
                return false;
            }

            var pathType = PathTypeUtil.ParsePathType(path.Name);
            var optionService = provider.GetService<IOptionService>();
            if (!PathTypeUtil.Supports(pathType, optionService.Body.Id))
            {
                return false;
            }

            return ForbiddenPaths.Contains(pathType);
        }
    }
}
