/*
 * Read-only view of one instruction: its IrType, an optional register, constant and bit, a
 * main-instruction flag and comment lines. GetCode turns it into ushort words from the given
 * definitions and registerBit value, with isLongAddress defaulting to false.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    internal interface IInstruction
    {
        #region Properties

        IrType IrType { get; }

        byte? Register { get; }

        ushort? Constant { get; }

        byte? Bit { get; }

        bool IsMainInstruction { get; }

        List<string> Comment { get; }

        #endregion Properties

        #region Methods

        ushort[] GetCode(List<InstructionDefinition> instructionDefinitions, byte registerBit, bool isLongAddress = false);

        #endregion
    }
}
