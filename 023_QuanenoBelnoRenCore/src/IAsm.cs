using System.IO;

namespace Quaneno.BelnoRen.Core
{
    internal interface IAsm
    {
        /// <summary>
        /// Writes the assembly code to a stream.
        /// </summary>
        /// <param name="sw">The stream writer to write assembly code.</param>
        /// <returns>Whether the generation succeed.</returns>
        bool Generate(StreamWriter sw);

        /// <summary>
        /// Convert an instruction to the MCU-specific assembly.
        /// </summary>
        string GenerateInstructionString(Instruction instruction);
    }

    /// <summary>
    /// Fallback for unrecognised chips: always reports failure and gives no instruction text.
    /// </summary>
    internal class UnknownAsm : IAsm
    {
        public bool Generate(StreamWriter sw)
        {
            return false;
        }

        public string GenerateInstructionString(Instruction instruction)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Always reports success without writing anything and gives empty instruction text.
    /// </summary>
    internal class QuanenoAsm : IAsm
    {
        public bool Generate(StreamWriter sw)
        {
            return true;
        }

        public string GenerateInstructionString(Instruction instruction)
        {
            return string.Empty;
        }
    }
}
