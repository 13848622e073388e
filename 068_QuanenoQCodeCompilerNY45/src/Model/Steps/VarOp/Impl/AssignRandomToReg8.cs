/*
 * Compiles an assignment of the random special function into a REGISTER_8 variable. It follows the
 * same match, copy, collect and validate sequence as the randoml step, including the Random option
 * check. Code generation treats the target as a high and low pair. It looks up both halves by
 * derived name and emits one command carrying each half's page and name. ParentIsInterrupt must be
 * set before information is collected, because it decides whether the interrupt-side configuration
 * is updated as well.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRandomToReg8 : IOperandCommand, INY45OperandCommand
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Quaneno.QCode.Compiler.Operand SourceOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Matches an assignment with a single REGISTER_8 variable on the left and a single
        /// SPECIAL_FUNCTION named random on the right, compared ignoring case. randoml does not
        /// match here, because the comparison covers the whole string.
        /// </summary>
        public Boolean Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }
            var leftExpr = (expr as AssignExpression).Lhs;
            var rightExpr = (expr as AssignExpression).Rhs;

            if (!(leftExpr is SingleVariableExpression))
            {
                return false;
            }
            if ((leftExpr as SingleVariableExpression).Op.Type != Quaneno.QCode.Compiler.SymbolType.REGISTER_8)
            {
                return false;
            }
            if (!(rightExpr is SingleVariableExpression))
            {
                return false;
            }
            var target = (rightExpr as SingleVariableExpression).Op;
            if (target.Type != Quaneno.QCode.Compiler.SymbolType.SPECIAL_FUNCTION)
            {
                return false;
            }
            return String.Compare("random", target.RegisterValue, true) == 0;
        }

        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomToReg8()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IProgramConfig>();

            foreach (var it in new Operand[] { TargetOp, SourceOp })
            {
                TempRegisterHelper.SetConfigId(it, service);
                if (ParentIsInterrupt)
                {
                    TempRegisterHelper.SetConfigIdInterrupt(it, service);
                }
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            // A zero Random option produces the error at the source operand. Other values pass
            // without further checks.
            if (opt.Random == 0)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.QCP_S833_NEED_R1);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();

            var registerService = provider.GetService<IRegisterService>();

            // The halves are derived from the target name. For a target named x0, the service is
            // asked for x0h and x0l, and each half supplies its own page.
            var regH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var regL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The arguments are the high page, the high name, the low page and the low name, in
            // that order. The emitted names use uppercase H and L suffixes, while the lookups
            // above use lowercase ones.
            return new NyasmCommand("Xi_Random", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(regH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(regL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L")
            });
        }
    }
}
