/*
 * Models a two-operand comparison that jumps to a true path. collectInformation resolves both
 * operands and wraps them in a comparison expression chosen by OpType. It then asks the
 * conditional jump service for the commands that implement that expression. validate checks the
 * operands and those commands, and codegen emits each command's code followed by the false path.
 * collectInformation must run before validate and codegen, because it is the only place that fills
 * impls.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System.Collections.Generic;
  using System.Linq;
  using System;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.Model;
  using Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional;
  using Quaneno.QCode.Compiler.NY9T.Services;
  using Quaneno.QCode.Compiler.Service;
  using Quaneno.QCode.Core;

  internal class StepConditional :
    StepConditionalBase
  {

    /// <summary>
    /// Holds the commands found for the comparison; stays null until collectInformation runs with
    /// one of the six handled OpType values.
    /// </summary>
    private IEnumerable<IOperandCommand> impls;
    public StepConditional()
    {
      this.Type = StepType.CONDITION;
    }

    public NY9TOperand Op1 { get; set; }
    public NY9TOperand Op2 { get; set; }
    public ConditionalOpType OpType { get; set; }

    override public void collectInformation(IServiceProvider provider)
    {
      var os = provider.GetService<IOperandService>();
      base.collectInformation(provider);
      os.findOperand(Op1);
      os.findOperand(Op2);

      IBinaryCompareExpression be = null;

      // An OpType outside these six cases leaves be null. No implementations are then looked up,
      // and validate later reports NO_JMP_OPERATION_SELECTED.
      switch (OpType) {
        case ConditionalOpType.EQUAL:
          be = new BinaryEqualExpression() {
            Op1 = Op1,
            Op2 = Op2
          };
          break;
        case ConditionalOpType.GREATER:
          be = new BinaryGreaterExpression() {
            Op1 = Op1,
            Op2 = Op2
          };
          break;
        case ConditionalOpType.GREATER_OR_EQUAL:
          be = new BinaryGreaterOrEqualExpression() {
            Op1 = Op1,
            Op2 = Op2
          };
          break;
        case ConditionalOpType.LESS:
          be = new BinaryLessExpression() {
            Op1 = Op1,
            Op2 = Op2
          };
          break;
        case ConditionalOpType.LESS_OR_EQUAL:
          be = new BinaryLessOrEqualExpression() {
            Op1 = Op1,
            Op2 = Op2
          };
          break;
        case ConditionalOpType.NOT_EQUAL:
          be = new BinaryNotEqualExpression() {
            Op1 = Op1,
            Op2 = Op2
          };
          break;
      }

      if (be != null) {
        var svc = provider.GetService<IConditionalJumpImplementService>();
        impls = svc.FindImplements(provider,
          be);
        // Each implementation gathers its own information here, so it is ready for its Validate
        // call.
        foreach (var impl in impls) {
          impl.CollectInformation(provider);
        }
      }

    }

    override public void validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.validate(ec, provider);
      var option = provider.GetService<IOptionService>();
      var os = provider.GetService<IOperandService>();
      if (Op1 != null) {
        os.validateOperand(ec, Op1);
      }
      if (Op2 != null) {
        os.validateOperand(ec, Op2);
      }
      // A numeric first operand ends validation at this point, so the implementation checks below
      // are skipped for it.
      if (this.Op1 != null && this.Op1.NY9TType == NY9TSymbolType.NUMBER) {
        // 對於數字開頭的暫存器而言, 這其實是意義不大的。
        ec.Add(Op1.Location, QCodeErrorId.INVALID_REGISTER_ADDRESS_OP,
          Op1.RegisterValue);
        return;
      }
      // A null or empty implementation set means no jump command was found for this comparison.
      if (impls != null && impls.Any()) {

        foreach (var impl in impls) {
          impl.Validate(ec, provider);
        }
      }
      else {
        ec.Add(Location, QCodeErrorId.NO_JMP_OPERATION_SELECTED);
      }
    }

    override public INyasmCode codegen(IServiceProvider provider)
    {
      provider.GetService<INyasmFormatterProvider>();

      var ncc = new NyasmCodeCollection();
      // Before each binary-operand command generates code, its TruePath is set to the text of the
      // last expression of the true-path label. This makes its jump target that label.
      foreach (var codePath in impls.Select(o => {
        if (o is AbstractBinaryOperandConditionalCommand) {
          (o as AbstractBinaryOperandConditionalCommand).TruePath
            = TruePathLabel(provider, TruePath.Text).Expressions.Last().ToString();
        }
        return o.Codegen(provider);
      })) {
        ncc.AddCode(codePath);
      }

      // The false-path code is appended after the code of every command.
      codegenFalsePath(ncc, provider);
      return ncc;
    }

  }
}
