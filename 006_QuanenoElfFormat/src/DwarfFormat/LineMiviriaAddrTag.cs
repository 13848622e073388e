/*
 * Handles the custom extended operation that attaches a one-byte tag to the next instruction. At
 * most one tag is kept on the shared state's tag stack, and each new tag replaces the earlier one.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.IO;
    using Quaneno.Core;


    internal class LineMiviriaAddrTag : ILineNumberActionExt
    {
        //
        // DW_LNE_miviria_addr_tag
        //   ubyte:  tag
        //
        public void Execute(LineNumberState state, BinaryReader reader, int length)
        {
            if (state.TagStack.Count > 0)
            {
                // Clear stack.
                // Only last tag is valid.
                // Backward branching may be occurred.
                state.TagStack.Clear();
            }

            // An operand length other than 1 is skipped without being read, and the stack has
            // already been cleared by this point.
            if (length != 1)
            {
                var notSupported = length;
                reader.BaseStream.Seek(notSupported, SeekOrigin.Current);
                return;
            }

            var tag = (NyasmLineNumberTag)reader.ReadByte();
            state.TagStack.Push(tag);

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) Tag {0}", tag);
        }
    }
}
