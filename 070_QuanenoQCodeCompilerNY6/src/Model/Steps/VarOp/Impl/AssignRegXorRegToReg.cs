using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a register variable (Rr = op1(Rs) XOR op2(Ru)).
    /// </summary>
    class AssignRegXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Operand Type Requirements
        /// <summary>
        /// Gets the required target operand type.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.RegisterVariable;

        /// <summary>
        /// Gets the required source op1 type.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.RegisterVariable;

        /// <summary>
        /// Gets the required source op2 type.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.RegisterVariable; 
        #endregion

        #region IOperandCommand members

        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Each of the three registers may lie on a different page, so each one is looked up
            // separately.
            IRegisterService registerService = provider.GetService<IRegisterService>();
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegister1 = registerService.GetRegisterByName(this.SourceOp1.RegisterValue);
            Register sourceRegister2 = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);
            // The Var4Bit size argument selects 4-bit width for the shared M_QCI_VarXorVar macro.
            // The page and name pairs are ordered target, first source, second source.
            NyasmCommand command = new NyasmCommand("M_QCI_VarXorVar", new INyasmExpression[]{ 
                  FirmwareApi.Var4Bit //Size
                , targetRegister.Page.AsExpression() //QPr
                , this.TargetOp.RegisterValue.AsExpression() //r
                , sourceRegister1.Page.AsExpression() //QPs
                , this.SourceOp1.RegisterValue.AsExpression() //s
                , sourceRegister2.Page.AsExpression() //QPu
                , this.SourceOp2.RegisterValue.AsExpression() //u
            });

            return command;
        }
        #endregion
    }
}
