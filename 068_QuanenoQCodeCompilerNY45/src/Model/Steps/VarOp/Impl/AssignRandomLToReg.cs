/*
 * Compiles an assignment of the randoml special function into a register. A matched statement is
 * copied into a fresh instance that holds both operands. Both operands are then recorded in the
 * shared program configuration, and again on the interrupt side when ParentIsInterrupt is set.
 * Validation requires the Random option. The output is one command that addresses the target
 * register by page and name. ParentIsInterrupt must be assigned on the new instance before
 * information is collected, because CreateInstance leaves it false.
 */
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignRandomLToReg : IOperandCommand, INY45OperandCommand
    {
        public Quaneno.QCode.Compiler.Operand TargetOp { get; set; }
        public Quaneno.QCode.Compiler.Operand SourceOp { get; set; }
        public Boolean ParentIsInterrupt { get; set; }

        /// <summary>
        /// Accepts only one shape: an assignment whose left side is a single REGISTER variable and
        /// whose right side is a single SPECIAL_FUNCTION operand named randoml. The name is
        /// compared ignoring case, so RandomL and RANDOML also match. Each failed check returns
        /// false before the next cast is attempted.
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
            if ((leftExpr as SingleVariableExpression).Op.Type != Quaneno.QCode.Compiler.SymbolType.REGISTER)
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
            return String.Compare("randoml", target.RegisterValue, true) == 0;
        }

        /// <summary>
        /// Assumes Supports has already accepted ex. For any other expression the as-casts yield
        /// null and dereferencing them throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomLToReg()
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
            var service = provider.GetService<IOperandService>();

            var opt = provider.GetService<IOptionService>();
            // When the Random option is zero, the error is reported at the source operand's
            // location. Codegen does not check the option again.
            if (opt.Random == 0)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.QCP_S833_NEED_R1);
            }
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();

            // The target register's page comes from the register service and is emitted ahead of
            // the register name.
            var reg0 = registerService.GetRegisterByName(TargetOp.RegisterValue);

            return new NyasmCommand("Ri_RandomL", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg0.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue)
            });
        }
    }
}
