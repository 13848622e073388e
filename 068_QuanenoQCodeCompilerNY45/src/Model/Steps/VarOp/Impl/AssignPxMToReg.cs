/*
 * Emits Ri_PxM to copy a pam–pfm special register into an ordinary Register. Supports checks that
 * the target is a Register and the source is a SpecialRegister matching the pattern.
 * CollectInformation records the port and assigns config ids to both operands, adding interrupt
 * ids when ParentIsInterrupt is set. Validate adds no errors. Codegen looks up the target
 * register's page and emits that page, the target name and the source name.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignPxMToReg : IOperandCommand, INY45OperandCommand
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
    /// Only lowercase "pam" and "pbm" change this from Invalid, to P0 and P1 respectively. "pcm"
    /// through "pfm" and upper-case spellings leave it Invalid.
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

      if (lhsOp.Type != SymbolType.Register)
      {
        return false;
      }

      if (!(rhs is SingleVariableExpression))
      {
        return false;
      }

      var rhsOp = (rhs as SingleVariableExpression).Op;

      if (rhsOp.Type != SymbolType.SpecialRegister)
      {
        return false;
      }

      if (!pxm.IsMatch(rhsOp.RegisterValue))
      {
        return false;
      }

      return true;
    }

    public IOperandCommand CreateInstance(IExpression ex)
    {
      return new AssignPxMToReg()
      {
        TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
        SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
      };
    }

    public void CollectInformation(IServiceProvider provider)
    {
      switch (SourceOp.RegisterValue)
      {
        case "pam":
          port = MicronPort.P0;
          break;
        case "pbm":
          port = MicronPort.P1;
          break;
      }

      var cfgService = provider.GetService<IProgramConfig>();
      // Both operands always get the normal config id. Inside an interrupt they also get the
      // interrupt id, so the normal call is never skipped.
      foreach (var op in new[] { TargetOp, SourceOp })
      {
        op.SetConfigId(cfgService);

        if (ParentIsInterrupt)
        {
          op.SetConfigIdInterrupt(cfgService);
        }
      }
    }

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {

    }

    public INyasmCode Codegen(IServiceProvider provider)
    {
      var optService = provider.GetService<IOptionService>();
      var regService = provider.GetService<IRegisterService>();
      // Only the target needs a page; the source goes out by name alone.
      var targetRegister = regService.GetRegisterByName(TargetOp.RegisterValue);
      return new NyasmCommand(
        "Ri_PxM",
        targetRegister.Page.AsPageExpression(),
        TargetOp.RegisterValue.AsExpression(),
        SourceOp.RegisterValue.AsExpression());
    }
  }
}
