/*
 * Handles an assignment of a binary operation between two VAR operands into a list of exactly two
 * VAR targets. Supports filters the expression shape and CreateInstance copies the operands in
 * source order into a fresh command. CollectInformation registers every temporary-register config
 * id of the four operands, and Codegen emits M_QCI_VarMulVar with the 4-bit width flag.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
  internal class AssignRegMulRegToRegReg : IOperandCommand, INY4plusOperandCommand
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
      // Two targets are needed to fill TargetH and TargetL. The targets are checked before the
      // right side is looked at.
      if (mlhs.Operands.Count() != 2)
      {
        return false;
      }
      if (mlhs.Operands.First().Type != SymbolType.VAR)
      {
        return false;
      }
      if (mlhs.Operands.Last().Type != SymbolType.VAR)
      {
        return false;
      }
      if (!(rhs is IBinaryOperationExpression))
      {
        return false;
      }
      var rrhs = rhs as IBinaryOperationExpression;
      // Both operands must be VAR. A VAR with a NUMBER on either side is left to
      // AssignRegMulDataToRegReg.
      if (rrhs.Lhs.Type != SymbolType.VAR)
      {
        return false;
      }
      if (rrhs.Rhs.Type != SymbolType.VAR)
      {
        return false;
      }
      return true;
    }

    public IOperandCommand CreateInstance(IExpression ex)
    {
      // This is only valid after Supports returned true, because the as-casts are not checked for
      // null.
      var mlhs = ((ex as AssignExpression).Lhs as MultipleVariableExpression);
      var rrhs = ((ex as AssignExpression).Rhs as IBinaryOperationExpression);
      // No swap is needed because both sources are registers, so SourceOp1 and SourceOp2 keep the
      // right side's Lhs and Rhs order. The first target becomes TargetH.
      return new AssignRegMulRegToRegReg() { TargetH = mlhs.Operands.First(), TargetL = mlhs.Operands.Last(), SourceOp1 = rrhs.Lhs, SourceOp2 = rrhs.Rhs };
    }

    public void CollectInformation(IServiceProvider provider)
    {
      IProgramConfigService srv = provider.GetService<IProgramConfigService>();
      // The ids come from all four operands flattened by SelectMany. An operand that yields no ids
      // adds nothing.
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
      // The argument order is the width flag, TargetH, TargetL, then both sources through
      // RegisterValue. AssignReg8MulReg8ToReg8Reg8 emits the same command name with Var8Bit.
      return new NyasmCommand("M_QCI_VarMulVar", new INyasmExpression[]
      {
        FirmwareApi.Var4Bit,
        CodegenHelper.AsExpression(TargetH.RegisterValue),
        CodegenHelper.AsExpression(TargetL.RegisterValue),
        CodegenHelper.AsExpression(SourceOp1.RegisterValue),
        CodegenHelper.AsExpression(SourceOp2.RegisterValue)
      });
    }

    #endregion
  }
}
