/*
 * Emits Ri_RandomH to load the special register randomh into an ordinary Register. Supports
 * requires a Register on the left and, on the right, a SpecialRegister named randomh, matched
 * case-insensitively. CollectInformation gives both operands config ids, plus interrupt ids inside
 * an interrupt. Validate checks the Random option. Codegen emits the target register's page and
 * name.
 */
using System;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
  class AssignRandomHToReg : IOperandCommand, INY45OperandCommand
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

      // The name test is the last check, so its result is returned directly.
      return String.Compare("randomh", rhsOp.RegisterValue, true) == 0;
    }

    public IOperandCommand CreateInstance(IExpression ex)
    {
      return new AssignRandomHToReg()
      {
        TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
        SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
      };
    }

    public void CollectInformation(IServiceProvider provider)
    {
      var cfgService = provider.GetService<IProgramConfig>();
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
      var opService = provider.GetService<IOperandService>();
      var optService = provider.GetService<IOptionService>();

      // The two checks are independent. A Random of 0 reports both RandomNotDefined and
      // RandomIsTooSmall; 10 reports only RandomIsTooSmall; 16 or above reports nothing.
      if (optService.Random == 0)
      {
        // Both errors point at the randomh operand's source location.
        ec.Add(SourceOp.Location, QCodeErrorId.RandomNotDefined);
      }

      if (optService.Random <= 15)
      {
        ec.Add(SourceOp.Location, QCodeErrorId.RandomIsTooSmall);
      }
    }

    public INyasmCode Codegen(IServiceProvider provider)
    {
      var optService = provider.GetService<IOptionService>();
      var regService = provider.GetService<IRegisterService>();
      var targetRegister = regService.GetRegisterByName(TargetOp.RegisterValue);
      // No source operand is passed; only the target page and name follow the instruction name.
      return new NyasmCommand(
        "Ri_RandomH",
        targetRegister.Page.AsPageExpression(),
        TargetOp.RegisterValue.AsExpression());
    }
  }
}
