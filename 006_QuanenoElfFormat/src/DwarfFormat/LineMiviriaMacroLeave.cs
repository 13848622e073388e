/*
 * Closes the innermost open macro on the custom macro-leave operation. Its end is set to the
 * current address and its start is widened to cover its non-empty children; with no open macro,
 * only the log line is written.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.IO;
    using System;


    internal class LineMiviriaMacroLeave : ILineNumberActionExt
    {
        //
        // DW_LNE_miviria_macro_leave
        //   No arguments
        //
        public void Execute(LineNumberState state, BinaryReader reader, int length)
        {
            if (state.MacroStack.Count > 0)
            {
                var macro = state.MacroStack.Pop();
                macro.AddressEnd = state.Address;

                var minimumAddressStart = macro.AddressStart;
                // Example: the start is still -1, the leave happens at 0x40, and one child spans
                // 0x10 to 0x20. The start first becomes 0x40, then the minimum with 0x10 gives
                // 0x10; a child whose start equals its end is ignored.
                if (minimumAddressStart == -1)
                {
                    minimumAddressStart = macro.AddressEnd;
                }

                // Fix address start for child macros. (e.g. Some-label)
                foreach (var child in macro.Children)
                {
                    if (child.AddressStart != child.AddressEnd)
                    {
                        minimumAddressStart = Math.Min(minimumAddressStart, child.AddressStart);
                    }
                }

                macro.AddressStart = minimumAddressStart;
            }

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) Macro leave");
        }
    }
}
