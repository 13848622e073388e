/*
 * Writes output to a StreamWriter with a success flag and renders one Instruction as text.
 */
using System.IO;

namespace Quaneno.BelnoRen.Core
{
    internal interface IAsm
    {
        #region Method

        bool Generate(StreamWriter sw);

        string GenerateInstructionString(Instruction instruction);

        #endregion Method
    }
}
