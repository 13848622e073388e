/*
 * Disassembler input section: IC body ID, word mode flag, code bytes, symbol table, section type,
 * and instruction or user-data address tests.
 */
namespace Quaneno.Assembly.Disa
{
    using Quaneno.Core;

    internal interface IInputSection
    {
        MaskRomId GetIcBody();

        bool IsWordMode();

        byte[] GetCodeData();

        ISymbolTable GetSymbolTable();

        InputSectionType GetSectionType();

        bool AddrIsInst(int addr);

        bool AddrIsUserData(int offset);
    }
}
