/*
 * Models an assignment from a variable to an output port. Two InPort operands name the port and a
 * MediumVariable holds the value. validate reports VariableOpNoImplent once if either port operand
 * is not an InPort, and once more if the value is not a MediumVariable. codegen emits a single
 * M_QCI_VarToPx command.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// 变量操作 给出口赋值
    /// <remarks>
    /// 流式
    /// PxiO V  出口赋值
    /// </remarks>
    /// </summary>
    class StepVarOpAssignPortXi : AbstractStepVarOp
    {
        /// <summary>
        /// Operands are kept in argument order, and validate and codegen index them by that
        /// position.
        /// </summary>
        public StepVarOpAssignPortXi(Location loc, Operand op0, Operand op1, Operand op2)
            : base(loc)
        {
            this.Operands.Add(op0);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            base.validate(ec, provider);
            if (Operands[0].Type != SymbolType.InPort || Operands[1].Type != SymbolType.InPort)
            {
                ec.Add(this.Location, QCodeErrorId.VariableOpNoImplent);
            }
            if (Operands[2].Type != SymbolType.MediumVariable)
            {
                ec.Add(this.Location, QCodeErrorId.VariableOpNoImplent);
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(System.IServiceProvider provider)
        {

            IRegisterService regService = provider.GetService<IRegisterService>();
            IOptionService optService = provider.GetService<IOptionService>();

            // The page comes from the register named with the l suffix, while the last argument
            // uses the unsuffixed name. Both ports are written as identifiers built from their
            // PortValue text.
            Register reg = regService.GetRegisterByName(Operands[2].RegisterValue + "l");

            return new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmCommand("M_QCI_VarToPx",
                new Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmExpression[]
                {
                    CodegenHelper.AsExpression(1),//PxiO
                    new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(Operands[0].PortValue.ToString()),
                    new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(Operands[1].PortValue.ToString()),
                    CodegenHelper.AsExpression(reg.Page),
                    new Quaneno.QCode.Compiler.CodeGen.Nyasm.NyasmIdentifierExpression(Operands[2].RegisterValue)
                }
                );
        }
    }
}
