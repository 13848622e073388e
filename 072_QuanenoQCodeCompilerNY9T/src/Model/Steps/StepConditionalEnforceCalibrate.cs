/*
 * Conditional step that jumps to its true path through the Enforce_Calibrate_E_LABEL command and
 * then emits the false path; validate adds Feature_N_Is_Not_Supported unless the chip series is
 * NY9TA.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  using System;
  using Quaneno.QCode.Compiler.Model;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY9T.Services;

  internal class StepConditionalEnforceCalibrate :
    Quaneno.QCode.Compiler.NY9T.Model.Steps.StepConditionalBase
  {
    public override INyasmCode codegen(IServiceProvider provider)
    {
      var nc = new NyasmCommand("Enforce_Calibrate_E_LABEL",
        TruePathLabel(provider, TruePath.Text));
      var nc_root = new NyasmCodeCollection().AddCode(nc);
      codegenFalsePath(nc_root, provider);
      return nc_root;
    }

    public override void collectInformation(IServiceProvider provider)
    {
      // Only delegates to the base class, so the true and false paths are handled there and
      // nothing step-specific is gathered.
      base.collectInformation(provider);
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      base.validate(ec, provider);
      var option = provider.GetService<IOptionService>();
      if (option.ChipSeries != ChipGroup.NY9TA) {
        ec.Add(this.Location, QCodeErrorId.Feature_N_Is_Not_Supported);
      }
      
    }
  }
}
