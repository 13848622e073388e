/*
 * Compiles a step that switches the action-mark state. Validation rejects it inside an interrupt,
 * and code generation looks up the step's Name in IActionMarkStateService and emits an
 * ActionMark_State command carrying that state's Id.
 */
using System;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.Action;
using Quaneno.Signal;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  internal class StepChangeActionmarkState : Step
  {
    public StepChangeActionmarkState()
      : base()
    {
    }

    public override void collectInformation(IServiceProvider provider)
    {
      // NOP
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      if(InInterrupt)
      {
        // error
        ec.Add(Location, QCodeErrorId.NOT_SUPPORTED_IN_INTERRUPT, "Actionmark state");
      }
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      var service = provider.GetService<IActionMarkStateService>();
      // The lookup happens only during codegen, because collectInformation registers nothing for
      // this step.
      var state = service.Get(Name);
      return new NyasmCommand("ActionMark_State", CodegenHelper.AsExpression(state.Id));
    }
  }

}
