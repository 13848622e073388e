/*
 * Matches an assignment whose left side is a special register named pam through pfm, in any letter
 * case, and whose right side is a data constant, and turns it into one PxM_Data instruction.
 * Supports filters the expressions. CreateInstance copies the two operands into a fresh instance.
 * Validate limits the constant to 0–15, and Codegen emits the register name followed by the value.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignDataToPxM : IOperandCommand, INY45OperandCommand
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

    /// <summary>
    /// Anchored, case-insensitive pattern: "pam" and "PCM" match, but "pgm" and "pam1" do not.
    /// </summary>
    private static Regex pxm = new Regex(@"^p[a-f]m$", RegexOptions.IgnoreCase);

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

      if (lhsOp.Type != SymbolType.SpecialRegister)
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
      return new AssignDataToPxM()
      {
        TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
        SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
      };
    }

    public void CollectInformation(IServiceProvider provider)
    {

    }

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      // The constant must be Data in the range 0–15, which matches the four bits that Codegen
      // keeps.
      var rules = ParameterRules.OfType(SymbolType.Data)
        .Range(0, 15);

      ParameterRules.Apply(rules, SourceOp).PopulateTo(ec);
    }

    public INyasmCode Codegen(IServiceProvider provider)
    {
      // Masking keeps the low four bits, so a value that got past the range check, such as 18,
      // would be emitted as 2.
      return new NyasmCommand("PxM_Data", TargetOp.RegisterValue.AsExpression(), (SourceOp.NumberValue & 0xF).AsExpression());
    }
  }
}
