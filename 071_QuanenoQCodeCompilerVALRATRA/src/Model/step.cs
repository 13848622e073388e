/*
 * Base class for compiled steps. It holds a step's placement (path, background path, macro and
 * location) and default no-op versions of the compile passes, which subclasses override. It also
 * derives whether a step runs in the foreground, BG1 or BG2; FBG turns that into the firmware
 * context expression that code generation uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
 internal abstract class Step : IQCodeStep, IUsageRestrictedStep
 {
  public string Name { get; set; } = "";
  public virtual ITextLocation Location { get; set; }
  public StepType Type { get; set; }
  public bool InMacro { get; set; }

  public IQCodePath ParentPath { get; set; }

  public virtual QCodePath FgPath { get; set; }
  public virtual QCodeBgPath BgPath { get; set; }
  public virtual QCodeMacro Macro { get; set; }

  public bool Resolved
  {
   get { return true; }
  }

  public virtual void Accept(IQCodeModelVisitor visitor)
  {
   visitor.VisitStep(this);
  }
  /// <summary>
  /// Does nothing by default; only steps that reference other elements override it.
  /// </summary>
  public virtual void calcRefCount(System.IServiceProvider provider)
  {
   return;
  }

  /// <summary>
  /// Returns an empty collection, so a step with no code adds nothing to the output.
  /// </summary>
  public virtual INyasmCode codegen(System.IServiceProvider provider)
  {
   return new NyasmCodeCollection();
  }

  public virtual INyasmCode codegenForSentence(System.IServiceProvider provider)
  {
   return new NyasmCodeCollection();
  }

  public abstract void collectInformation(System.IServiceProvider provider);

  public abstract void validate(IErrorCollect ec, System.IServiceProvider provider);

  public virtual void Resolve(System.IServiceProvider provider)
  {
   
  }
  /// <summary>
  /// Empty by default, so IsForbiddenIn returns false unless a subclass lists path types.
  /// </summary>
  protected virtual IEnumerable<PathType> ForbiddenInPaths
  {
   get
   {
    yield break;
   }
  }
  /// <summary>
  /// The enclosing path's name is parsed into a PathType and looked up in the subclass's list.
  /// </summary>
  public virtual bool IsForbiddenIn(IQCodePath path, System.IServiceProvider provider)
  {
   var pathtype1 = PathTypeUtil.ParsePathType(path.Name);
                    
                    
   if (this.ForbiddenInPaths.Contains(pathtype1))
    return true;

   return false;
  }

  public virtual bool SupportsSentence { get { return false; } }

  internal bool InInterrupt
  {
   get
   {
    // Only FgPath is checked, by name and ignoring case.
    return FgPath != null && string.Compare(FgPath.Name, "Interrupt", true) == 0;
   }
  }

  protected INyasmExpression FBG
  {
   get
   {
    // BG1 is tested before BG2, so a step in a subroutine used in both contexts gets BG1. FG is
    // the fallback.
    if (IsBg1)
    {
     return FirmwareApi.BG1;
    }
    else if (IsBg2)
    {
     return FirmwareApi.BG2;
    }

    return FirmwareApi.FG;
   }
  }
  protected bool IsBg1
  {
   get
   {
    // Inside a subroutine, the subroutine's usage flags decide and BgPath is ignored.
    if (this.FgPath is QCodeSubroutine)
     return (this.FgPath as QCodeSubroutine).UsedInBg1;

    return BgPath != null && BgPath.IsBg1;
   }
  }

  protected bool IsBg2
  {
   get
   {
    if (this.FgPath is QCodeSubroutine)
     return (this.FgPath as QCodeSubroutine).UsedInBg2;

    return BgPath != null && BgPath.IsBg2;
   }
  }

  protected bool IsFg
  {
   get
   {
    if (this.FgPath is QCodeSubroutine)
     return (this.FgPath as QCodeSubroutine).UsedInFg;

    // Only a plain foreground path counts as FG; macros, sentences and a missing FgPath do not.
    if (this.FgPath != null)
    {
     if (this.FgPath is QCodeMacro)
      return false;
     if (this.FgPath is QCodeSubroutine)
      return false;
     if (this.FgPath is QCodeSentence)
      return false;

     return true;
    }

    return false;
   }
  }
 }
}
