/*
 * Contract for the object file builder that assembled statements feed. Opcodes and raw data are
 * added at the current address, and symbols, sections, scale tables, relocations and source file
 * names are recorded. Save then writes the result to a stream. BeginPass2 and Reset mark the
 * assembler passes, and IMacroRollBackable lets macro work be undone. IBinFileGeneratorImpl
 * exposes the ElfFile built inside.
 */
using System.IO;
using Quaneno.Assembly.Asm.Symbols;
using Quaneno.Assembly.Chips.Micron.Instructions;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Asm.BinFile
{
    internal interface IBinFileGenerator : IMacroRollBackable
    {
        void AddOpcode(ISrcLoc srcLoc, params byte[] code);

        void AddData(params byte[] data);

        void AddAbsSymbol(string name, int value);

        void AddSymbol(string name, bool external);

        void AddSymbol(string name, Label symbol, int offset);

        void ModifySymbol(string name, bool external);

        void Save(Stream outStream);

        void AddScale(SectionName sectionName, int scaleId, byte[] scaleTable);

        void AddSection(IDataSection text, NyRelSection rel);

        void AddSection(int offset, int align);

        void AddReloc(IExpr expr, IRelocInfo relocInfo);

        void AddSourceFile(string fileName);

        void ChangeSegment(string name);

        string GetSegmentName();

        void BeginPass2();

        void Reset();

        int GetSectionIndex();

        int GetSymbolIndex(string name);

        int GetAddr();

        int GetSectionOffset();

        IErrorCollect ErrorCollect { get; set; }
    }

    internal interface IBinFileGeneratorImpl
    {
        ElfFile InternalFile { get; }
    }
}
