/*
 * Handles an assignment whose left side lists exactly two VAR8 targets and whose right side is a
 * binary operation between a VAR8 and a number, in either order. Supports screens the expression,
 * and CreateInstance builds a fresh command with the VAR8 operand in SourceOp1 and the number in
 * SourceOp2. CollectInformation registers every config id of the four operands, and Codegen emits
 * M_QCI_VarMulDat.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignReg8MulDataToReg8Reg8 : IOperandCommand, INY4plusOperandCommand
  {
    #region IOperandCommand 成员

    public Operand TargetH
    {
      get;
      set;
    }

    public Operand TargetL
    {
      get;
      set;
    }

    public Operand SourceOp1
    {
      get;
      set;
    }

    public Operand SourceOp2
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
      IExpression lhs = (expr as AssignExpression).Lhs;
      IExpression rhs = (expr as AssignExpression).Rhs;
      if (!(lhs is MultipleVariableExpression))
      {
        return false;
      }
      var mlhs = lhs as MultipleVariableExpression;
      // Exactly two targets are required because the emitted command takes a separate TargetH and
      // TargetL. A list of any other length is rejected.
      if (mlhs.Operands.Count() != 2)
      {
        return false;
      }
      if (mlhs.Operands.First().Type != SymbolType.VAR8)
      {
        return false;
      }
      if (mlhs.Operands.Last().Type != SymbolType.VAR8)
      {
        return false;
      }
      if (!(rhs is IBinaryOperationExpression))
      {
        return false;
      }
      var rrhs = rhs as IBinaryOperationExpression;
      // The check accepts VAR8 with NUMBER on either side. Two VAR8 operands fail here and are
      // matched by AssignReg8MulReg8ToReg8Reg8 instead.
      return (rrhs.Lhs.Type == SymbolType.VAR8 && rrhs.Rhs.Type == SymbolType.NUMBER)
        || (rrhs.Lhs.Type == SymbolType.NUMBER && rrhs.Rhs.Type == SymbolType.VAR8);
    }

    public IOperandCommand CreateInstance(IExpression ex)
    {
      // This assumes ex already passed Supports. Otherwise an as-cast yields null and the member
      // access throws a NullReferenceException.
      var mlhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
      var rrhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
      // Operand order is normalized here. With Lhs VAR8 and Rhs NUMBER the order is kept; with Lhs
      // NUMBER and Rhs VAR8 the two are swapped. Either way Codegen can read
      // SourceOp1.RegisterValue and SourceOp2.NumberValue. The first listed target becomes TargetH
      // and the last becomes TargetL.
      return rrhs.Lhs.Type == SymbolType.VAR8 ? new AssignReg8MulDataToReg8Reg8() { TargetH = mlhs.Operands.First(), TargetL = mlhs.Operands.Last(), SourceOp1 = rrhs.Lhs, SourceOp2 = rrhs.Rhs }
          : new AssignReg8MulDataToReg8Reg8() { TargetH = mlhs.Operands.First(), TargetL = mlhs.Operands.Last(), SourceOp1 = rrhs.Rhs, SourceOp2 = rrhs.Lhs };
    }

    public void CollectInformation(IServiceProvider provider)
    {
      IProgramConfigService srv = provider.GetService<IProgramConfigService>();
      // Each operand may yield zero or more config ids from TempRegisterHelper. Every one of them
      // is passed to Set, and the same id is not filtered out if it appears twice.
      foreach (var configId in (new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 }).SelectMany(o => TempRegisterHelper.GetConfigId(o)))
      {
        srv.Set(configId);
      }
    }

    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
    }

    public INyasmCode Codegen(IServiceProvider provider)
    {
      // FirmwareApi.Var8Bit comes first, followed by TargetH, TargetL, the register source and the
      // number. AssignRegMulDataToRegReg emits the same command name with Var4Bit.
      return new NyasmCommand("M_QCI_VarMulDat", new INyasmExpression[]
      {
        FirmwareApi.Var8Bit,
        CodegenHelper.AsExpression(TargetH.RegisterValue),
        CodegenHelper.AsExpression(TargetL.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.NumberValue)
      });
    }

    #endregion
  }
}
