/*
 * Holds the DWARF line-number state machine registers plus the reader's bookkeeping, shared by
 * every action the reader dispatches to. Clear starts a new program by resetting the header, both
 * tables, the macro stack and name list, and the address, line and file. Other fields, such as
 * TagStack, UserData and IsStmt, keep their values across Clear.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    using System.Collections.Generic;
    using Quaneno.Core;

    internal class LineNumberState
    {
        public int Address;
        public bool BasicBlock;
        public int Column;
        public int Discriminator;
        public bool EndSequence;
        public bool EpilogueBegin;

        public int File = 1; // Start from 1.

        public int Isa;
        public LineNumTable LineNumTableV1;
        public LineNumTable2 LineNumTableV2;
        public List<string> MacroNameList;

        public Stack<AsmMacro> MacroStack;

        public int OpIndex; // Index of multiple operations.

        public LineNumPrgHeader Header = new LineNumPrgHeader();

        public bool IsStmt = true;

        public int Line = 1; // Start from 1.

        public bool PrologueEnd;

        public bool Reading { get; set; }

        public readonly Stack<NyasmLineNumberTag> TagStack = new Stack<NyasmLineNumberTag>();

        /// <summary>
        /// Set while a user-data block is open; the reader records no rows during that time.
        /// </summary>
        public bool UserData;

        public int UserDataStart;
        public IDwarfDebugVerboseOutput VerboseOutput;
        
        internal void Clear()
        {
            Header.Clear();
            LineNumTableV1 = new LineNumTable();
            LineNumTableV2 = new LineNumTable2();
            MacroStack = new Stack<AsmMacro>();
            MacroNameList = new List<string>();
            Address = 0;
            Line = 1;
            File = 1;
        }
    }
}
