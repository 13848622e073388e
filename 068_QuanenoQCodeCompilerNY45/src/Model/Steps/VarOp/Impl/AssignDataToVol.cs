/*
 * Handles assigning a data constant to the special register vol, with limits and output that
 * depend on the chip series. CollectInformation flags in the program config that vol is used.
 * Validate allows 0–2 on the QCI series and 0–15 on any other. Codegen emits M_QCI_DatToVol on QCI
 * and Vol_Data elsewhere, each with the masked constant. As a usage-restricted step, it also
 * reports itself forbidden inside Bells and StartAlarm paths when the selected chip supports that
 * path type.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignDataToVol : IOperandCommand, INY45OperandCommand, IUsageRestrictedStep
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

      // The comparison ignores case, so "VOL" and "Vol" also match.
      if (String.Compare("vol", lhsOp.RegisterValue, true) != 0)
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
      return new AssignDataToVol()
      {
        TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
        SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
      };
    }

    public void CollectInformation(IServiceProvider provider)
    {
      var cfgService = provider.GetService<IProgramConfig>();
      // Sets the shared HasVol flag. Nothing here clears it, so a single vol assignment anywhere
      // keeps it true.
      cfgService.HasVol = true;
    }

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      var optService = provider.GetService<IOptionService>();

      int limit = 15;

      // QCI chips narrow the accepted range to 0–2; every other series keeps 0–15.
      if (optService.Body.Series == Quaneno.Core.ChipSeries.QCI)
      {
        limit = 2;
      }

      var rules = ParameterRules.OfType(SymbolType.Data)
        .Range(0, limit);

      ParameterRules.Apply(rules, SourceOp).PopulateTo(ec);
    }

    public INyasmCode Codegen(IServiceProvider provider)
    {
      var optService = provider.GetService<IOptionService>();

      if (optService.Body.Series == Quaneno.Core.ChipSeries.QCI)
      {
        // The 0xF mask keeps the low four bits in both branches, so a checked QCI value of at most
        // 2 passes through unchanged.
        return new NyasmCommand("M_QCI_DatToVol", (SourceOp.NumberValue & 0xF).AsExpression());
      }

      return new NyasmCommand("Vol_Data", (SourceOp.NumberValue & 0xF).AsExpression());
    }

    public bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
    {
      // Paths of any other IQCodePath kind are never restricted by this step.
      if (!(path is QCodePath))
      {
        return false;
      }

      var pathType = path.Name.ParsePathType();

      var opts = provider.GetService<IOptionService>();
      // If the chip identified by opts.Body.Id does not support this path type, the step is
      // allowed there.
      if (!pathType.Supports(opts.Body.Id))
      {
        return false;
      }

      switch (pathType)
      {
        case PathType.Bells:
        case PathType.StartAlarm:
          return true;
      }

      return false;
    }
  }
}
