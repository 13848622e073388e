/*
 * Recognizes an assignment of the system variable random to a REGISTER8 operand and emits one
 * Xi_Random command that names two registers. The target name is expanded into two registers by
 * suffix, and each is resolved through IRegisterService to get its page. Validate requires only
 * that the RANDOM option is set. CreateInstance casts without checks and relies on Supports having
 * accepted the expression.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignRandomToReg8 : IOperandCommand
    {
        public NY9TOperand TargetOp { get; set; }
        public NY9TOperand SourceOp { get; set; }

        #region IOperandCommand メンバ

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
            // Unlike the randomh and randoml forms, the target here must be REGISTER8, so a plain
            // REGISTER target is rejected.
            if ((op as NY9TOperand).NY9TType != NY9TSymbolType.REGISTER8) return false;

            if (!(rhs is Quaneno.QCode.Compiler.Model.SingleVariableExpression))
                return false;
            op = (rhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op;
            if (!(op is NY9TOperand)) return false;
            var src = op as NY9TOperand;
            if (src.NY9TType != NY9TSymbolType.SYSVAR)
                return false;

            // The name must be exactly random, ignoring case, so randomh and randoml do not match
            // here.
            return String.Compare("random", src.RegisterValue, ignoreCase: true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            // The casts assume Supports returned true for ex; otherwise the member access on a
            // null cast result throws.
            return new AssignRandomToReg8()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op as NY9TOperand,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op as NY9TOperand,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var idList = new NY9TOperand[] { TargetOp, SourceOp }
                .SelectMany(o => TempRegisterHelper.GetConfigId(o));
            foreach (var id in idList)
                config.Set(id);
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var ops = provider.GetService<IOperandService>();

            // Only the presence of the option is checked, not its value, unlike the randomh form.
            if (option.IsOptionSet(OptionId.RANDOM) == false)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.QCR2E_NEED_OPTION_RANDOM);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regs = provider.GetService<IRegisterService>();
            var option = provider.GetService<IOptionService>();
            // Lookups use lower-case suffixes, while the emitted names use upper-case ones. For a
            // target named x, registers xh and xl are looked up, and the command receives
            // page(xh), xH, page(xl), xL in that order.
            Register hReg = regs.GetRegisterByName(TargetOp.RegisterValue + "h");
            Register lReg = regs.GetRegisterByName(TargetOp.RegisterValue + "l");
            return new NyasmCommand("Xi_Random",
                hReg.Page.AsPageExpression(),
                (TargetOp.RegisterValue + "H").AsExpression(),
                lReg.Page.AsPageExpression(),
                (TargetOp.RegisterValue + "L").AsExpression());
        }
        #endregion
    }
}
