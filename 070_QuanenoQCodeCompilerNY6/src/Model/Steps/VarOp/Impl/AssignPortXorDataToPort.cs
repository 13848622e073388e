using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a port variable (PPxy = op1(Pxy) XOR op2(data)).
    /// </summary>
    class AssignPortXorDataToPort : AbstractCommutativeBinaryOperandAssignCommand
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
            // The argument order is target port, source port, constant. Reordering these arguments
            // changes the macro's meaning, because the macro reads them by position.
            NyasmCommand command = new NyasmCommand("M_QCI_PyXorDat", new INyasmExpression[]{ 
                this.TargetOp.PortValue.AsExpression() //PPx
                , this.SourceOp1.PortValue.AsExpression() //Pxy
                , this.SourceOp2.NumberValue.AsExpression() //op3
            });

            return command;
        }
        #endregion
    }
}
