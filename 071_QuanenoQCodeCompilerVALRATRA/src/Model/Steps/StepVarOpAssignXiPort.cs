/*
 * Emits a single M_QCI_PxToVar command that loads two port values into a variable's register, with
 * no implementation lookup. validate checks the operand kinds, and codegen reads register data
 * from IRegisterService.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// AssignXiPort
    /// </summary>
    class StepVarOpAssignXiPort : AbstractStepVarOp
    {
        public StepVarOpAssignXiPort(Location loc, Operand op0, Operand op1, Operand op2)
            : base(loc)
        {
            // Operands[0] must be a Variable, and Operands[1] and Operands[2] must be PortValues,
            // as validate checks.
            this.Operands.Add(op0);
            this.Operands.Add(op1);
            this.Operands.Add(op2);
        }
        /// <summary>
        /// Each failing check adds its own SyntaxError, so a step with a wrong target and a wrong
        /// port value reports two.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            // op0 == Variable
            if (this.Operands[0].Type != SymbolType.Variable)
                ec.Add(this.Location, QCodeErrorId.SyntaxError);

            // op1 and op2 must be port value
            if (this.Operands[1].Type != SymbolType.PortValue || this.Operands[2].Type != SymbolType.PortValue)
                ec.Add(this.Location, QCodeErrorId.SyntaxError);
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();
            // The register is looked up by the variable's register name with "l" appended, so "r1"
            // becomes "r1l". Only its Page is used below.
            var regvars = registerService.GetRegisterByName(this.Operands[0].RegisterValue + "l");

            // Arguments in order: the constant 1, the page found above, the register name, then
            // both port values as text.
            return new NyasmCommand("M_QCI_PxToVar",
                CodegenHelper.AsExpression(1),
                CodegenHelper.AsExpression(regvars.Page),
                new NyasmIdentifierExpression(this.Operands[0].RegisterValue),
                new NyasmIdentifierExpression(this.Operands[1].PortValue.ToString()),
                new NyasmIdentifierExpression(this.Operands[2].PortValue.ToString()));
        }
    }
}
