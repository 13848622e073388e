/*
 * Declares the binary assign commands for Int registers, Int8 registers and ports. Each class only
 * fixes the symbol types required of the target and of its two sources and builds one NyasmCommand
 * from them; the rest comes from the abstract base classes. Int and Int8 variants share macro
 * names and differ only in passing FirmwareApi.Var4Bit or FirmwareApi.Var8Bit first, while port
 * macros take no width argument. Registers are emitted by RegisterValue, literals by NumberValue
 * and ports by PortValue, always in the order target, source 1, source 2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    #region Int

    /// <summary>
    /// Or of two Int registers into an Int register. It and AssignRegOrDataToReg are the only
    /// classes here built on the commutative base; subtraction and shifts use the plain binary
    /// base.
    /// </summary>
    internal class AssignRegOrRegToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Emits M_QCI_VarOrVar with the Var4Bit width, then the target, first source and
            // second source register names.
            return new NyasmCommand("M_QCI_VarOrVar",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Int register minus Int register into an Int register, on the plain binary base; SourceOp1 is
    /// passed before SourceOp2 to M_QCI_VarSubVar.
    /// </summary>
    internal class AssignRegSubRegToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarSubVar",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Literal minus Int register: the number must be the first source and the register the second,
    /// emitted as M_QCI_DatSubVar with Var4Bit.
    /// </summary>
    internal class AssignDataSubRegToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Number;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The first source is read through NumberValue because its required type is Number.
            return new NyasmCommand("M_QCI_DatSubVar",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.NumberValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Or of an Int register and a literal; the required types put the register in SourceOp1 and
    /// the number in SourceOp2.
    /// </summary>
    internal class AssignRegOrDataToReg : AbstractCommutativeBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Register names are emitted for the target and first source, the literal's number for
            // the second.
            return new NyasmCommand("M_QCI_VarOrDat",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Int register minus literal, the reverse of AssignDataSubRegToReg; M_QCI_VarSubDat receives
    /// the register name before the number.
    /// </summary>
    internal class AssignRegSubDataToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarSubDat",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Right shift of an Int register by a count held in a second Int register, both emitted by
    /// name to M_QCI_VarRsVar.
    /// </summary>
    internal class AssignRegRightShiftRegToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarRsVar",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Right shift of an Int register by a literal count, emitted as M_QCI_VarRsDat with Var4Bit.
    /// </summary>
    internal class AssignRegRightShiftDataToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarRsDat",
                                    FirmwareApi.Var4Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }


    /// <summary>
    /// Int8 form of AssignDataSubRegToReg: target and second source are Int8, and the first source
    /// is a literal.
    /// </summary>
    internal class AssignDataSubReg8ToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Number;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Same macro as the Int version; only the Var8Bit width argument differs.
            return new NyasmCommand("M_QCI_DatSubVar",
                                    FirmwareApi.Var8Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.NumberValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Int8 register minus literal into an Int8 register, the Int8 form of AssignRegSubDataToReg.
    /// </summary>
    internal class AssignReg8SubDataToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarSubDat",
                                    FirmwareApi.Var8Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Int8 minus Int8 into Int8, reusing M_QCI_VarSubVar with the Var8Bit width.
    /// </summary>
    internal class AssignReg8SubReg8ToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarSubVar",
                                    FirmwareApi.Var8Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Right shift of an Int8 register by a literal count into an Int8 register.
    /// </summary>
    internal class AssignReg8RightShiftDataToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_VarRsDat",
                                    FirmwareApi.Var8Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Right shift of an Int8 register, but the count register's required type is Int, not Int8.
    /// </summary>
    internal class AssignReg8RightShiftRegToReg8 : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Int8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The Int count register is passed by name after the Var8Bit width and the two Int8
            // names.
            return new NyasmCommand("M_QCI_VarRsVar",
                                    FirmwareApi.Var8Bit,
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    #endregion

    #region Port

    /// <summary>
    /// Port minus Int register into a port. M_QCI_PySubVar gets no width argument, only the two
    /// port values and the register name.
    /// </summary>
    internal class AssignPortSubRegToPort : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The target and first source are both emitted through PortValue.
            return new NyasmCommand("M_QCI_PySubVar",
                                    CodegenHelper.AsExpression(TargetOp.PortValue),
                                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Port minus literal into a port, via M_QCI_PySubDat.
    /// </summary>
    internal class AssignPortSubDataToPort : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PySubDat",
                                    CodegenHelper.AsExpression(TargetOp.PortValue),
                                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Port minus Int register, with the result stored in an Int register; with a register target
    /// the macro is M_QCI_PxSubVar, not the Py form used for a port target.
    /// </summary>
    internal class AssignPortSubRegToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Int;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The target is a register here, so it is emitted through RegisterValue, while the
            // source port uses PortValue.
            return new NyasmCommand("M_QCI_PxSubVar",
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                                    CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                                   );
        }

        #endregion
    }

    /// <summary>
    /// Port minus literal into an Int register, emitted as M_QCI_PxSubDat with the register name
    /// first.
    /// </summary>
    internal class AssignPortSubDataToReg : AbstractBinaryOperandAssignCommand, INY4plusOperandCommand
    {
        #region Overrides

        public override SymbolType RequiredTargetType { get; } = SymbolType.Int;

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Number;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_PxSubDat",
                                    CodegenHelper.AsExpression(TargetOp.RegisterValue),
                                    CodegenHelper.AsExpression(SourceOp1.PortValue),
                                    CodegenHelper.AsExpression(SourceOp2.NumberValue)
                                   );
        }

        #endregion
    }
    
    #endregion
}
