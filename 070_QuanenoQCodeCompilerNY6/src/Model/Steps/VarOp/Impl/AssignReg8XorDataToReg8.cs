using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a 8-bit register variable (QRrl = op1(QRsl) XOR op2(data)).
    /// </summary>
    class AssignReg8XorDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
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
        public override SymbolType RequiredSourceOp2Type { get; }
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
            // The page of an 8-bit register is looked up under its name with an "l" suffix, while
            // the bare name is still what gets passed to the macro. For example, a register named
            // r0 is looked up as "r0l" but emitted as r0.
            string byteRegisterName = this.TargetOp.RegisterValue + "l";
            Register targetRegister = registerService.GetRegisterByName(byteRegisterName);
            // The variable is reused for the source name, so the target lookup has to happen
            // before this reassignment.
            byteRegisterName = this.SourceOp1.RegisterValue + "l"; 
            Register sourceRegister = registerService.GetRegisterByName(byteRegisterName);
            // This shares the M_QCI_VarXorDat macro with the 4-bit form. Only the size argument
            // selects 8-bit width, so it must stay Var8Bit.
            NyasmCommand command = new NyasmCommand("M_QCI_VarXorDat", new INyasmExpression[]{ 
                  FirmwareApi.Var8Bit //Size
                , targetRegister.Page.AsExpression() //QPr
                , this.TargetOp.RegisterValue.AsExpression() //r
                , sourceRegister.Page.AsExpression() //QPs
                , this.SourceOp1.RegisterValue.AsExpression() //s
                , this.SourceOp2.NumberValue.AsExpression() //op3
            });

            return command;
        }
        #endregion
    }
}
