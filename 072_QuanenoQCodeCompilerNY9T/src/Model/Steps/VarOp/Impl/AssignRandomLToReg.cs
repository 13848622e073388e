/*
 * Recognizes an assignment of the system variable randoml to a plain register and emits one
 * Ri_RandomL command for it. CreateInstance binds the two operands by casting without checks,
 * relying on Supports having accepted the expression. CollectInformation passes both operands'
 * config ids to IProgramConfig. Validate only requires the RANDOM option to be set and does not
 * check its value, and Codegen resolves the target register's page.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignRandomLToReg : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        #region IOperandCommand メンバ

        /// <summary>
        /// The target must be a REGISTER operand and the source a SYSVAR operand. Any other shape
        /// returns false at the first test that fails.
        /// </summary>
        public bool Supports(Quaneno.QCode.Compiler.Model.IExpression expr)
        {
            if (!(expr is AssignExpression)) return false;
            var ae = expr as AssignExpression;
            var lhs = ae.Lhs;
            var rhs = ae.Rhs;

            if (!(lhs is Quaneno.QCode.Compiler.Model.SingleVariableExpression))
                return false;
            var op = (lhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op;
            if (!(op is NY9TOperand)) return false;
            if ((op as NY9TOperand).NY9TType != NY9TSymbolType.REGISTER) return false;

            if (!(rhs is Quaneno.QCode.Compiler.Model.SingleVariableExpression))
                return false;
            op = (rhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op;
            if (!(op is NY9TOperand)) return false;
            var src = op as NY9TOperand;
            if (src.NY9TType != NY9TSymbolType.SYSVAR)
                return false;

            // The comparison ignores case, so RandomL matches, while randomh and random fall
            // through to false.
            return String.Compare("randoml", src.RegisterValue, ignoreCase: true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // Valid only for expressions Supports accepted; otherwise the as-casts produce null
            // and the Lhs or Op access throws.
            return new AssignRandomLToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Ids from both operands are flattened into one sequence, and each one is passed to
            // config.Set.
            var idList = new NY9TOperand[] { TargetOp, SourceOp }
                .SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var id in idList)
                config.Set(id);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var ops = provider.GetService<IOperandService>();

            // A missing RANDOM option is the only failure reported here, at the source operand's
            // location. Any value of the option passes.
            if (option.IsOptionSet(OptionId.RANDOM) == false)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.QCR2E_NEED_OPTION_RANDOM);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regs = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();
            // The page of the named target register is looked up so that the command can carry it
            // ahead of the register name.
            Register reg = regs.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("Ri_RandomL",
                reg.Page.AsPageExpression(),
                TargetOp.RegisterValue.AsExpression());
        }
        #endregion
    }
}
