/*
 * Rejects instructions whose first operand names a register listed as unimplemented for a specific
 * chip. Subclasses supply one list per instruction family: sfun/sfunr, iost/iostr, and the
 * general-register instructions in gprInsts. Validate picks one list by the wrapped mnemonic the
 * first time it runs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Assembly.Chips.Micron.Instructions.Exceptions;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal abstract class AbstractNy8InvalidRegisterFix:AbstractInstructionFix
  {
    private bool _initial;
    private int[] _invalidArg;

    public AbstractNy8InvalidRegisterFix(IRiscInstImpl inst):base(inst)
    {
    }

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
        MessageId = "System.Linq.Enumerable.Contains<System.Int32>(System.Collections.Generic.IEnumerable`1<!!0>,!!0)", Justification = "((< original Text=\"使用 Assert 或 warning\" />)).")]
    public sealed override bool Validate(params int[] parameters)
    {
      // The wrapped instruction's own checks run first; a false result there is returned without
      // the register check.
      if (!base.Validate(parameters))
        return false;

      // The list is chosen once per wrapper; _initial also caches a null result, so the lookup is
      // not repeated.
      if (!_initial)
      {
        
        _initial = true;
        _invalidArg = LoadInvalidArgs();
      }
      if (_invalidArg == null)
        return true;
      // A listed register throws OperandError rather than returning false; for register 5 the
      // message shows 0x0005. parameters must hold at least one value here.
      if (_invalidArg.Contains(parameters[0]))
      {
        throw new OperandError(string.Format("operand1 try to access the unimplemented SFR(0x{0:X4}", parameters[0]));
      }
      return true;
    }

    private int[] LoadInvalidArgs()
    {
      // Mnemonic matches are exact and case-sensitive.
      if (Target.Mnemonic == "sfun"||Target.Mnemonic == "sfunr")
      {
        return GetInvalidSfunArg();
      }
      if (Target.Mnemonic == "iost" || Target.Mnemonic == "iostr")
      {
        return GetInvalidIostArg();
      }
      if (gprInsts.Contains(Target.Mnemonic))
      {
        return GetInvalidGprArg();
      }
      return null;
    }

    protected abstract int[] GetInvalidSfunArg();

    protected abstract int[] GetInvalidIostArg();

    protected abstract int[] GetInvalidGprArg();

    

    /// <summary>
    /// Register-operand mnemonics that are checked against the general-purpose register list.
    /// </summary>
    private static readonly string[] gprInsts = new[]
    {
      "movr",
      "addar",
      "subar",
      "incr",
      "decr",
      "comr",
      "andar",
      "iorar",
      "xorar",
      "rrr",
      "rlr",
      "swapr",
      "incrsz",
      "decrsz",
      "adcar",
      "sbcar",
    };
  }
}
