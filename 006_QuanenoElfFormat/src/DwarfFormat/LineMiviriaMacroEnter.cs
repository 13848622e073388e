/*
 * Decodes the custom macro-enter operation into an AsmMacro and pushes it on the shared macro
 * stack, so nesting in the line program becomes a parent/child tree. The new macro's start address
 * stays at -1 until FixCurrentMacroStartAddress copies the current address into the innermost open
 * macro. Top-level macros are also recorded in the version-2 table's macro list.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.IO;


    internal class LineMiviriaMacroEnter : ILineNumberActionExt
    {
        public static void FixCurrentMacroStartAddress(LineNumberState state)
        {
            if (state.MacroStack.Count > 0)
            {
                var macro = state.MacroStack.Peek();
                // -1 marks a start that has not been set, so only the first call after entry takes
                // effect.
                if (macro.AddressStart == -1)
                {
                    macro.AddressStart = state.Address;
                }
            }
        }

        //
        // DW_LNE_miviria_macro_enter
        //   0x84  macro_name
        //
        public void Execute(LineNumberState state, BinaryReader reader, int length)
        {
            var macro = CreateAsmMacro(state, reader);

            // Linking happens before the push so that Peek still returns the enclosing macro
            // rather than the new one.
            if (state.MacroStack.Count > 0)
            {
                this.LinkParentFromMacroStack(state, macro);
            }

            state.MacroStack.Push(macro);
            if (macro.Parent == null)
            {
                state.LineNumTableV2.MacroList.Add(macro);
            }

            state.VerboseOutput.Verbose("cmd", "(NY-Custom) Macro enter {0}", macro.MacroName);
        }

        private void LinkParentFromMacroStack(LineNumberState state, AsmMacro macro)
        {
            macro.Parent = state.MacroStack.Peek();
            macro.Parent.AddChild(macro);
        }

        private static AsmMacro CreateAsmMacro(LineNumberState state, BinaryReader reader)
        {
            var macro = new AsmMacro();

            // The ULEB128 operand indexes MacroNameList, which must already hold the name from an
            // earlier macro-name operation.
            var macroNameIndex = LEB128.DecodeUnsigned(reader);
            macro.MacroName = state.MacroNameList[macroNameIndex];
            
            // State.File is 1-based, so file 1 maps to entry 0; a file of 0 is clamped to entry 0.
            var fileIndex = state.File - 1;
            if (fileIndex < 0)
            {
                // Hack: Handle nyai files.
                fileIndex = 0;
            }

            macro.SourceFileName = state.Header.FileNames[fileIndex].Name;
            macro.SourceLine = state.Line;
            macro.AddressStart = -1;

            return macro;
        }
    }
}
