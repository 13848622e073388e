/*
 * Compiles a serial-control auto-detect step into a bare SC_AUTO_DETECT command with no arguments.
 * All checks live in validate, which reads the option service, and ForbiddenPaths keeps the step
 * out of every task kind and out of interrupts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using FamilyId = Quaneno.Core.ChipFamily;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  internal class StepSystemFunctionScAutoDetect : StepSystemFunction
  {
    public StepSystemFunctionScAutoDetect()
    {
    }

    public override void collectInformation(IServiceProvider provider)
    {
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      // Any chip family other than NY9D is reported with ONLY_ALLOWED_IN_ASYNC.
      if(option.ChipFamily != FamilyId.NY9D)
      {
        ec.Add(Location, QCodeErrorId.ONLY_ALLOWED_IN_ASYNC);
      }
      // Both branches report SERIAL_MODE_INCONSISTENT with "auto": once when no serial control
      // mode option exists, and once when the configured mode list lacks SERIAL_DATA_READY. The
      // step passes only if that list includes SERIAL_DATA_READY.
      if(!option.IsOptionSet(OptionId.SERIAL_CONTROL_MODE))
      {
        ec.Add(Location, QCodeErrorId.SERIAL_MODE_INCONSISTENT, "auto");
      }
      else if(!((List<Quaneno.QCode.SerialControlMode>)option.GetValue(OptionId.SERIAL_CONTROL_MODE)).Contains(Quaneno.QCode.SerialControlMode.SERIAL_DATA_READY))
      {
        ec.Add(Location, QCodeErrorId.SERIAL_MODE_INCONSISTENT, "auto");
      }
    }

    public override INyasmCode codegen(IServiceProvider provider)
    {
      return new NyasmCommand("SC_AUTO_DETECT");
    }

    protected override IEnumerable<PathType> ForbiddenPaths
    {
      get
      {
        return new PathType[]
        {
          PathType.TYPE_TASK,
          PathType.TYPE_INTERRUPT,
          PathType.TYPE_ONESHOT_TASK,
          PathType.TYPE_SLOW_TASK,
          PathType.TYPE_COMPLEX_TASK
        };
      }
    }
  }
}
