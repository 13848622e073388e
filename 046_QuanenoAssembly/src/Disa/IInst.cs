/*
 * Disassembler instruction pattern: Match tests it against the bytes at an offset, and its
 * parameters are counted, read from the same bytes and offset, typed and formatted.
 */
namespace Quaneno.Assembly.Disa
{
    using Quaneno.Assembly.Chips;

    internal interface IInst
    {
        string Name { get; set; }

        int GetLength();

        bool Match(byte[] data, int offset);

        int GetParamCount();

        int GetParam(int index, byte[] data, int offset);

        OperandType GetParamType(int index);

        string FormatParam(int idx, int address, int value);
    }
}
