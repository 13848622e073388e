/*
 * Compiles a PauseA step that takes an optional action channel operand. collectInformation marks
 * PauseA, and the chosen channel, as used in the shared program config. validate checks the
 * channel operand and reports an error when the config has no PlayA flag set; it therefore depends
 * on whatever set those flags earlier. codegen emits the firmware call with a channel index.
 */
using System;
using System.Collections.Generic;


using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.Validators;


using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
 class StepPauseA : StepSystemFunction
 {
  public StepPauseA()
  {
  }

  public Operand Channel { get; set; }

  public override void collectInformation(System.IServiceProvider provider)
  {
   var cfg = provider.GetService<IProgramConfig>();

   cfg.Set(ConfigId.PAUSEA);

   if (this.Channel != null)
   {
    // Values other than 1 to 8, including 0, set no channel flag. Only the PAUSEA flag above is
    // recorded.
    switch (this.Channel.NumberValue)
    {
    case 0:
    default:
     break;
    case 1:
     cfg.Set(ConfigId.ACTION_CH1);
     break;
    case 2:
     cfg.Set(ConfigId.ACTION_CH2);
     break;
    case 3:
     cfg.Set(ConfigId.ACTION_CH3);
     break;
    case 4:
     cfg.Set(ConfigId.ACTION_CH4);
     break;
    case 5:
     cfg.Set(ConfigId.ACTION_CH5);
     break;
    case 6:
     cfg.Set(ConfigId.ACTION_CH6);
     break;
    case 7:
     cfg.Set(ConfigId.ACTION_CH7);
     break;
    case 8:
     cfg.Set(ConfigId.ACTION_CH8);
     break;
    }
   }
  }

  public override void validate(IErrorCollect ec, System.IServiceProvider provider)
  {
   var cfg = provider.GetService<IProgramConfig>();

   if (this.Channel != null)
   {
    // The operand is checked against the supported action channels only when one was written.
    ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), this.Channel)
     .PopulateTo(ec);
   }

   if (!cfg.IsAnySet(CompositeConfigId.PLAYA))
   {
    ec.Add(this.Location, QCodeErrorId.COM1_PLAY_CHECKER_STATEMENT_NOT_FOUND,
     "PlayA");
   }
  }

  public override INyasmCode codegen(System.IServiceProvider provider)
  {
   // Without a channel the argument is 8. Otherwise it is the channel minus one, so channel 3
   // gives 2 and channel 8 gives 7.
   return new NyasmCommand("M_QCI_PauseA", 
    new  NyasmNumberExpression(this.Channel == null ? 8 : (this.Channel.NumberValue - 1), 16, 4));
  }

  /// <summary>
  /// Step.IsForbiddenIn parses the enclosing path's name into a PathType and rejects PauseA in any
  /// of these kinds.
  /// </summary>
  protected override IEnumerable<PathType> ForbiddenInPaths
  {
   get
   {
    yield return PathType.Interrupt;
    yield return PathType.AdConvert;
    yield return PathType.Timer;
    yield return PathType.AdTrig;
    yield return PathType.Voice;
    yield return PathType.BgActionmark;
   }
  }
 }
}
