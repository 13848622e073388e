/*
 * Recognizes an assignment of the system variable randomh to a plain register and turns it into
 * one Ri_RandomH command. Supports checks the exact expression shape, and CreateInstance then
 * casts along that same shape without any checks, so it is meant only for expressions Supports
 * accepted. CollectInformation passes the config ids of both bound operands to IProgramConfig.
 * Validate requires the RANDOM option with a value above 15 before Codegen resolves the target
 * register's page and emits the command.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignRandomHToReg : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        #region IOperandCommand メンバ

        /// <summary>
        /// Every test returns false instead of throwing, so an expression of any other shape is
        /// just rejected. For example, a register assigned randoml gets through every test and
        /// fails only at the final name comparison.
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

            // The comparison ignores case, so RandomH and RANDOMH both match. A null name compares
            // unequal, so it returns false.
            return String.Compare("randomh", src.RegisterValue, ignoreCase: true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // The as-casts assume Supports accepted ex. For any other expression a cast yields
            // null, and the following member access throws NullReferenceException.
            return new AssignRandomHToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Both operands go to TempRegisterHelper.GetConfigId, and SelectMany flattens the
            // resulting id sequences so that each id from either operand is passed to config.Set.
            var idList = new NY9TOperand[] { TargetOp, SourceOp }
                .SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var id in idList)
                config.Set(id);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ops = provider.GetService<IOperandService>();
            var option = provider.GetService<IOptionService>();

            if (option.IsOptionSet(OptionId.RANDOM) == false)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.QCR2E_NEED_OPTION_RANDOM);
            }
            else if (option.Random <= 15)
            {
                // Reached only when RANDOM is set, so at most one error is added per call. For
                // example, Random = 15 reports this error, while 16 reports nothing.
                ec.Add(SourceOp.Location, QCodeErrorId.QCR2E_OPTION_RANDOM_IS_NOT_HIGH);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regs = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();
            // The target register's page comes from IRegisterService, and the command carries that
            // page followed by the register name.
            Register reg = regs.GetRegisterByName(TargetOp.RegisterValue);
            return new NyasmCommand("Ri_RandomH",
                reg.Page.AsPageExpression(),
                TargetOp.RegisterValue.AsExpression());
        }
        #endregion
    }
}
