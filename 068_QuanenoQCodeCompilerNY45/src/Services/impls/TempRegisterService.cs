/*
 * Hands out one of three fixed temporary registers as typed operands. The index, 1 to 3, picks the
 * register, and the method called picks the operand width. No state is kept, so the same index
 * always yields an operand naming the same register. Keeping two live temporaries apart is up to
 * the caller, who must pass distinct indexes.
 */
using System;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class TempRegisterService : ITempRegisterService
    {
        public Operand Request1Bit(int index, int bit)
        {
            // Index 1 gives VAROP_TEMP1L carrying the given bit. Any index outside 1 to 3,
            // including 0, throws ArgumentException.
            switch (index)
            {
                case 1: return new Operand(RegisterName.VAROP_TEMP1L.ToString(),bit){Type = SymbolType.Register1Bit };
                case 2: return new Operand(RegisterName.VAROP_TEMP2L.ToString(), bit) { Type = SymbolType.Register1Bit };
                case 3: return new Operand(RegisterName.VAROP_TEMP3L.ToString(), bit) { Type = SymbolType.Register1Bit };
                default: throw new ArgumentException("out of temp register");
            }
        }

        public Operand Request4Bit(int index)
        {
            switch (index)
            {
                // The 4-bit request names the same registers as the 1-bit one and differs only in
                // carrying no bit and having the Register4Bit type.
                case 1: return new Operand(RegisterName.VAROP_TEMP1L.ToString()) { Type = SymbolType.Register4Bit };
                case 2: return new Operand(RegisterName.VAROP_TEMP2L.ToString()) { Type = SymbolType.Register4Bit };
                case 3: return new Operand(RegisterName.VAROP_TEMP3L.ToString()) { Type = SymbolType.Register4Bit };
                default: throw new ArgumentException("out of temp register");
            }
        }

        public Operand Request8Bit(int index)
        {
            switch (index)
            {
                // The 8-bit request uses the VAROP_TEMP1 to VAROP_TEMP3 names, with the same 1 to
                // 3 range.
                case 1: return new Operand(RegisterName.VAROP_TEMP1.ToString()) { Type = SymbolType.Register8Bit };
                case 2: return new Operand(RegisterName.VAROP_TEMP2.ToString()) { Type = SymbolType.Register8Bit };
                case 3: return new Operand(RegisterName.VAROP_TEMP3.ToString()) { Type = SymbolType.Register8Bit };
                default: throw new ArgumentException("out of temp register");
            }
        }

    }
}
