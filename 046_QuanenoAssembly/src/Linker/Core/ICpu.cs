/*
 * CPU model for the linker: bank count, splitting an address into bank and in-bank part, byte
 * builders for bank-select, return, no-op and named instructions, and call or goto detection.
 */
using System;

namespace Quaneno.Assembly.Linker.Core
{
    internal interface ICpu
    {
        int BankCount { get; }

        int GetAddressWithoutBank(int address);

        int GetAddressBank(int address);

        byte[] InstBankSel(int origBank, int newBank, int instWordLeng);

        byte[] InstRET();

        byte[] InstNOP();

        byte[] InstBankSelBK0(int bank);

        byte[] InstBankSelBK1(int bank);

        byte[] Inst(string name, int arg1);

        Boolean IsCallInst(byte[] data, int addr);

        Boolean IsGotoInst(byte[] data, int addr);
    }
}
