/*
 * Shared base for serial-transmit steps. It settles one serial control mode per step, records
 * which execution contexts use serial triggering, and turns the mode into the integer TargetMode
 * that subclasses put in their commands. collectInformation must run before codegen, since it is
 * the only place TargetMode is set. validate then checks the settled mode against the
 * SERIAL_CONTROL_MODE option list. Subclasses supply codegen, and ForbiddenPaths bars all task
 * kinds and interrupts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.Action;
using Quaneno.Signal;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
  internal abstract class StepSystemFunctionScTxBase : StepSystemFunction
  {
    /// <summary>
    /// Stays NOT_SET until either the Mode setter or collectInformation picks a mode; a preset mode
    /// skips the option lookup.
    /// </summary>
    private SerialControlMode mode = SerialControlMode.NOT_SET;

    protected StepSystemFunctionScTxBase()
    {
    }

    public override void collectInformation(IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      var config = provider.GetService<IProgramConfig>();

      // As with WaitPN, every caller context of the subroutine is flagged; a subroutine used
      // in both fg and bg1 sets both flags.
      if(InSubroutine)
      {
        if(Subroutine.UsedInFg)
        {
          config.Set(ConfigId.FG_SERIAL_TRIGGER);
        }
        if(Subroutine.UsedInBg1)
        {
          config.Set(ConfigId.BG1_SERIAL_TRIGGER);
        }
        if(Subroutine.UsedInBg2)
        {
          config.Set(ConfigId.BG2_SERIAL_TRIGGER);
        }
      }
      if(IsFg)
      {
        config.Set(ConfigId.FG_SERIAL_TRIGGER);
      }
      if(IsBg1)
      {
        config.Set(ConfigId.BG1_SERIAL_TRIGGER);
      }
      if(IsBg2)
      {
        config.Set(ConfigId.BG2_SERIAL_TRIGGER);
      }

      // A mode is inferred in only two cases. The first is when the option lists exactly one mode,
      // so [INTERRUPT] gives INTERRUPT. The second is when the list option is absent but both the
      // SERIAL_DATA_READY and SERIAL_INTERRUPT options are set. A list of two or more modes leaves
      // NOT_SET.
      if(mode == SerialControlMode.NOT_SET)
      {
        if(option.IsOptionSet(OptionId.SERIAL_CONTROL_MODE))
        {
          var optionModes = (List<SerialControlMode>)option.GetValue(OptionId.SERIAL_CONTROL_MODE);
          if(optionModes.Count == 1)
          {
            mode = optionModes[0];
          }
        }
        else if(option.IsOptionSet(OptionId.SERIAL_DATA_READY) && option.IsOptionSet(OptionId.SERIAL_INTERRUPT))
        {
          mode = SerialControlMode.SERIAL_AND_INT;
        }
      }
      // Maps SERIAL_DATA_READY, INTERRUPT, SERIAL_AND_INT and SERIAL_OR_INT to 0 through 3.
      // NOT_SET matches no case, so TargetMode keeps its prior value, which is 0 by default.
      switch(mode)
      {
      case SerialControlMode.SERIAL_DATA_READY:
        TargetMode = 0;
        break;

      case SerialControlMode.INTERRUPT:
        TargetMode = 1;
        break;

      case SerialControlMode.SERIAL_AND_INT:
        TargetMode = 2;
        break;

      case SerialControlMode.SERIAL_OR_INT:
        TargetMode = 3;
        break;
      }
    }

    public override void validate(IErrorCollect ec, IServiceProvider provider)
    {
      var option = provider.GetService<IOptionService>();
      var option_mode = option.GetValue(OptionId.SERIAL_CONTROL_MODE);
      if(option_mode == null)
      {
        ec.Add(Location, QCodeErrorId.SERIAL_MODE_NOT_SET);
      }
      else
      {
        var optionModes = (List<SerialControlMode>)option_mode;
        // An explicit or inferred mode must appear in the option list. With no mode, a list that
        // is not exactly one entry long is reported as SERIAL_MODE_UNKNOWN.
        if(mode != SerialControlMode.NOT_SET)
        {
          if(!optionModes.Contains(mode))
          {
            ec.Add(Location, QCodeErrorId.SERIAL_MODE_INCONSISTENT, mode.ToString());
          }
        }
        else if(optionModes.Count != 1)
        {
          ec.Add(Location, QCodeErrorId.SERIAL_MODE_UNKNOWN);
        }
      }
    }

    public Quaneno.QCode.SerialControlMode Mode
    {
      get
      {
        return mode;
      }
      set
      {
        mode = value;
      }
    }

    public abstract override INyasmCode codegen(IServiceProvider provider);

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

    protected int TargetMode { get; private set; }
  }
}
