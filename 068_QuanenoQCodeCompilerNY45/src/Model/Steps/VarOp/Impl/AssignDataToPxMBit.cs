/*
 * Turns an assignment of a data constant to one bit of a pam–pfm register into one of two
 * instructions, chosen by the constant's value. Supports requires the left side to be a
 * RegisterBit operand whose register name matches the pattern, and the right side to be Data.
 * Validate limits the constant to 0 or 1. Codegen picks PxM@n_0 or PxM@n_1 and passes the register
 * name and the bit number. CollectInformation records a port only for the lowercase names "pam"
 * and "pbm".
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignDataToPxMBit : IOperandCommand, INY45OperandCommand
  {
    public Operand TargetOp
    {
      get;
      set;
    }

    public Operand SourceOp
    {
      get;
      set;
    }

    public bool ParentIsInterrupt
    {
      get;
      set;
    }

    private Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

    /// <summary>
    /// Stays Invalid unless CollectInformation sees exactly "pam" (P0) or "pbm" (P1). The switch is
    /// case-sensitive, so "PAM" leaves it Invalid even though the regex accepts that name.
    /// </summary>
    private MicronPort port = MicronPort.Invalid;

    public bool Supports(IExpression expr)
    {
      if (!(expr is AssignExpression))
      {
        return false;
      }

      var a = expr as AssignExpression;

      IExpression lhs = a.Lhs;
      IExpression rhs = a.Rhs;

      if (!(lhs is SingleVariableExpression))
      {
        return false;
      }

      var lhsOp = (lhs as SingleVariableExpression).Op;

      if (lhsOp.Type != SymbolType.RegisterBit)
      {
        return false;
      }

      if (!pxm.IsMatch(lhsOp.RegisterValue))
      {
        return false;
      }

      if (!(rhs is SingleVariableExpression))
      {
        return false;
      }

      var rhsOp = (rhs as SingleVariableExpression).Op;

      if (rhsOp.Type != SymbolType.Data)
      {
        return false;
      }

      return true;
    }

    public IOperandCommand CreateInstance(IExpression ex)
    {
      return new AssignDataToPxMBit()
      {
        TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
        SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
      };
    }

    public void CollectInformation(IServiceProvider provider)
    {
      switch (TargetOp.RegisterValue)
      {
        case "pam":
          port = MicronPort.P0;
          break;
        case "pbm":
          port = MicronPort.P1;
          break;
      }
    }

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      var rules = ParameterRules.OfType(SymbolType.Data)
        .Range(0, 1);

      ParameterRules.Apply(rules, SourceOp).PopulateTo(ec);
    }

    public INyasmCode Codegen(IServiceProvider provider)
    {
      // Only the lowest bit decides: 0 and 2 both take the _0 form, and 1 takes the _1 form.
      if ((SourceOp.NumberValue & 1) == 0)
      {
        return new NyasmCommand("PxM@n_0", TargetOp.RegisterValue.AsExpression(), TargetOp.RegisterBitValue.AsExpression());
      }

      return new NyasmCommand("PxM@n_1", TargetOp.RegisterValue.AsExpression(), TargetOp.RegisterBitValue.AsExpression());
    }
  }
}
