/*
 * A shared instruction that does nothing: Validate always fails, the mnemonic is empty,
 * CombineOpCode returns zero bytes and GetRelocInfo throws NotSupportedException. Callers use the
 * single Instance. The protected constructor still allows subclasses, which may override the
 * virtual CombineOpCode.
 */
using System;
using System.Reflection;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    class InvalidInstruction : IInstruction
    {
        protected InvalidInstruction() { }

        public static InvalidInstruction Instance = new InvalidInstruction();

        #region IInstruction 成员

        public string Mnemonic
        {
            get { return ""; }
        }

        public bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            return false;
        }

        public virtual byte[] CombineOpCode(params int[] parameters)
        {
            return new byte[0];
        }

        public IRelocInfo GetRelocInfo(int operandIndex)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
