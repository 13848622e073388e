/*
 * An instruction that never validates and encodes to no bytes, shared through the static Instance.
 */
using System;
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal class InvalidInstruction : IInstruction
  {
    public static InvalidInstruction Instance = new InvalidInstruction();

    /// <summary>
    /// The constructor is protected, so subclasses can exist while other code uses Instance.
    /// </summary>
    protected InvalidInstruction()
    {
    }

    public string Mnemonic
    {
      get { return ""; }
    }

    public bool Validate(params int[] parameters)
    {
      return false;
    }

    public virtual byte[] CombineOpCode(params int[] parameters)
    {
      return new byte[0];
    }

    /// <summary>
    /// Throws NotSupportedException for every operand index.
    /// </summary>
    public IRelocInfo GetRelocInfo(int operandIndex)
    {
      throw new NotSupportedException();
    }
  }
}
