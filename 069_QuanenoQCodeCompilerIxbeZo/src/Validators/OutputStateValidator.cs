/*
 * Checks output states and, for one chip family, the steps of the program, and reports each
 * problem into the shared error collector. OutputStateValidator takes each state from the output
 * state service. It reports a reserved name and reports a state with more paths than the body has
 * direct-output pins. It then lets each pin output in the state validate itself.
 * NY4plusStepValidator does nothing unless the body family is IxbeZoVirtual; otherwise it walks
 * the whole program and reports each step that lacks NY4plus support.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.States;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using IServiceProvider = System.IServiceProvider;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
  /// <summary>
  /// State validator for output state
  /// </summary>
  class OutputStateValidator : IIxbeZoValidator
  {
    #region IIxbeZoValidator Members

    /// <summary>
    /// Each state is cast to QCodeOutputState before validateState runs, once per state.
    /// </summary>
    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      foreach (var state in provider.GetService<IOutputStateService>().States)
      {
        QCodeOutputState qstate = state as QCodeOutputState;
        validateState(ec, provider, qstate);
      }
    }

    #endregion


    private void validateState(IErrorCollect ec, IServiceProvider provider, QCodeOutputState state)
    {
      IIxbeZoIoInfo io = provider.GetService<IIxbeZoIoInfo>();
      IOptionService options = provider.GetService<IOptionService>();
      IActionFileService files = provider.GetService<IActionFileService>();

      #region Validate name
      // check Name
      if (QCodeReservedNames.Exists(state.Name))
        ec.Add(state.Location, QCodeErrorId.CannotUseReservedName, state.Name);
      #endregion

      // check paths count
      if (state.Paths.Count > io.Pins.Where(o => o.IsDirectOutput()).Count())
      {
        // The limit in the message is the number of body pins for which IsDirectOutput is true;
        // for example, a state with 5 paths on a body with 4 such pins reports 4.
        ec.Add(state.Location, QCodeErrorId.OutStateCannotFit, state.Name, io.Pins.Where(o => o.IsDirectOutput()).Count());
      }

      // validate list
      foreach (IPinOutput output in state.OutputList)
        output.Validate(ec, provider);
    }

  }


  class NY4plusStepValidator : IIxbeZoValidator
  {
    public void Validate(IErrorCollect ec, IServiceProvider provider)
    {
      // These step checks apply only to the NY4plus (IxbeZoVirtual) family; every other family skips them.
      if (provider.GetService<IOptionService>().Body.Family != Quaneno.Core.ChipFamily.IxbeZoVirtual)
        return;

      QCodeProgram program = provider.GetService<QCodeProgram>();
      StepWalker iter = new StepWalker();
      iter.Handler = s =>
        {
          validateStep(s, ec);
        };
      program.Accept(iter);
    }

    /// <summary>
    /// A step passes only when it implements INY4plusStep and its SupportsNY4plus is true; any
    /// other step gets one StepNotSupportMicron error at its own location.
    /// </summary>
    private void validateStep(IQCodeStep step, IErrorCollect ec)
    {
      INY4plusStep ixbezoStep = step as INY4plusStep;
      if (ixbezoStep == null || !ixbezoStep.SupportsNY4plus)
      {
        ec.Add(step.Location, QCodeErrorId.StepNotSupportMicron);
      }
    }

    class StepWalker : IxbeZoModelWalker
    {
      public Action<IQCodeStep> Handler;

      /// <summary>
      /// The base visit runs before the handler, and with no handler set the walker only walks.
      /// </summary>
      public override void VisitStep(IQCodeStep step)
      {
        base.VisitStep(step);
        if (Handler != null)
          Handler(step);
      }
    }
  }
}
