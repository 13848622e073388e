using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a port variable (PPxy = op1(Pxy) XOR op2(rs)).
    /// </summary>
    class AssignPortXorRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Operand Type Requirements
        /// <summary>
        /// Gets the required target operand type.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.PortVariable;

        /// <summary>
        /// Gets the required source op1 type.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.PortVariable;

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
            // Only the register source needs a page lookup, because ports are addressed directly.
            IRegisterService registerService = provider.GetService<IRegisterService>();
            Register sourceRegister = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);
            // The argument order is target port, source port, source page, source register. The
            // macro reads them by position.
            NyasmCommand command = new NyasmCommand("M_QCI_PyXorVar", new INyasmExpression[]{ 
                this.TargetOp.PortValue.AsExpression() //PPx
                , this.SourceOp1.PortValue.AsExpression() //Pxy
                , sourceRegister.Page.AsExpression() //QPs
                , this.SourceOp2.RegisterValue.AsExpression() //s
            });

            return command;
        }
        #endregion
    }
}
