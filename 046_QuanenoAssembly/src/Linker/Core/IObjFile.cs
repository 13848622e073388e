/*
 * Object file as the linker sees it: name, mask ROM and ROM width, sections by name, absolute or
 * all, defined symbols and library dependencies, plus calls that feed references and global
 * symbols into shared counters and tables.
 */
namespace Quaneno.Assembly.Linker.Core
{
    using System.Collections.Generic;
    using Quaneno.Core;

    internal interface IObjFile
    {
        IMaskRom MaskRom { get; }

        string Name { get; }

        bool AddRefSymbol(string symName, IGlobalReferenceCounter counter);

        void CollectGlobalSymbol(ISymbolTable symbolTable);

        ISection[] GetAbsSection();

        ISection[] GetAllSection();

        ISymbol[] GetDefinedSymbols();

        List<string> GetDependLib();

        RomWidth GetRomWidth();

        ISection[] GetSectionByName(string name, bool ignoreNoRefernced);

        void ReferenceUnknownSymbol(IGlobalReferenceCounter counter);
    }
}
