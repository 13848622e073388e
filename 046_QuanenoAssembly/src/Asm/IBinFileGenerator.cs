using System;
using Quaneno.Assembly.Asm;
using Quaneno.Core;
using Quaneno.Assembly.Asm.Messages;
using System.IO;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm
{
    interface IBinFileGenerator : IMacroRollBackable
    {
        void AddAbsSymbol(String name, int value);
        /// <summary>
        /// Because the parameter is params, callers can pass single bytes or a ready array.
        /// </summary>
        void AddData(ISrcLoc srcLoc, params byte[] data);
        void AddLibraryPragma(String lib_name);
        void AddOpcode(ISrcLoc srcLoc, params byte[] code);
        void AddReloc(IExpr expr, IRelocInfo relocInfo);
        void AddScale(SectionName sectionName, int scaleId, byte[] scaleTable);
        void AddSection(string name, int offset, int align_low, int align_bitcount);

        void AddSourceFile(string fileName);
        /// <summary>
        /// The type defaults to 0, so callers may leave it out.
        /// </summary>
        void AddSymbol(string name, SymbolBind binding, ElfSymbolType type = 0);
        void AddSymbol(String name, String label_symbol_name, int offset);
        void AddSymbolBanksel();
        void BeginPass2(System.IServiceProvider provider);
        void ChangeSegment(string name);
        int GetAddr();
        int GetSymbolIndex(String name);
        int GetSectionIndex();
        int GetSectionOffset();
        IErrorCollect ErrorCollect { set; get; }

        void ModifySymbolToCurrentLocation(String name);

        ElfFile InternalFile { get; }

        void Initial();
        void Save(Stream outStream);

        void Reset(IServiceProvider provider);

        void MacroEnter(ISrcLoc loc, String macroName);
        void MacroLeave();
        void SetTagForNextInst(NyasmLineNumberTag tag);

        IDataSection GetCurrentTextSection();

        String GetSegmentName();

    }
}
