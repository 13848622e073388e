using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a 8-bit register variable (QRrl = op1(QRsl) XOR op2(QRul)).
    /// </summary>
    class AssignReg8XorReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Operand Type Requirements
        /// <summary>
        /// Gets the required target operand type.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.RegisterVariable8Bit;

        /// <summary>
        /// Gets the required source op1 type.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.RegisterVariable8Bit;

        /// <summary>
        /// Gets the required source op2 type.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.RegisterVariable8Bit;
        #endregion

        #region IOperandCommand members
        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IRegisterService registerService = provider.GetService<IRegisterService>();
            // Each 8-bit operand is looked up by its name plus "l" to find its page, while the
            // macro still receives the bare name.
            string byteRegisterName = this.TargetOp.RegisterValue + "l";
            Register targetRegister = registerService.GetRegisterByName(byteRegisterName);
            // The variable is reused for each name in turn, so every lookup has to happen before
            // the next reassignment.
            byteRegisterName = this.SourceOp1.RegisterValue + "l";
            Register srouceRegister1 = registerService.GetRegisterByName(byteRegisterName);
            byteRegisterName = this.SourceOp2.RegisterValue + "l";
            Register sourceRegister2 = registerService.GetRegisterByName(byteRegisterName);
            // This shares the M_QCI_VarXorVar macro with the 4-bit form. The Var8Bit size argument
            // is the only thing that selects 8-bit width.
            NyasmCommand command = new NyasmCommand("M_QCI_VarXorVar", new INyasmExpression[]{ 
                  FirmwareApi.Var8Bit //Size
                , targetRegister.Page.AsExpression() //QPr
                , this.TargetOp.RegisterValue.AsExpression() //r
                , srouceRegister1.Page.AsExpression() //QPs
                , this.SourceOp1.RegisterValue.AsExpression() //s
                , sourceRegister2.Page.AsExpression() //QPu
                , this.SourceOp2.RegisterValue.AsExpression() //u
            });

            return command;
        }
        #endregion
    }
}
