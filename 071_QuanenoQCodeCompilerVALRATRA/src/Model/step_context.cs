/*
 * Models background specifications and StepUnknown. A background specification is a pair of names,
 * each with its text location. StepUnknown is a step whose kind is not known when it is parsed.
 * Resolve asks a service what the name refers to and creates a concrete step with the same path,
 * background path, location and macro. After that, the placement properties and the validate,
 * collect, ref-count and codegen passes all forward to the new step. Until Resolve finds a target,
 * validate reports the name as not found and codegen throws.
 */
using System;

using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;


using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Validators;
using Quaneno.QCode.Compiler.VALRATRA.Services;

using System.IO;

using Quaneno.QCode.Syntax;
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
 internal class BgSpecItem
 {
  /// <summary>
  /// Keeps the original casing for ToString, while Name holds the lowercased form.
  /// </summary>
  readonly string _text;
  public BgSpecItem(Location loc, string text)
  {
   this.Location = loc;
   // For example, "Bg1" is stored in Name as "bg1".
   this.Name = text.ToLower();
   _text = text;
  }

  public string Name { get; set; }
  public ITextLocation Location { get; set; }

  public override string ToString()
  {
   return _text;
  }
 }

 internal class BgSpecPair
 {
  public BgSpecPair(Location loc, BgSpecItem bg1, BgSpecItem bg2)
  {
   this.Location = loc;
   this.Bg1 = bg1;

   // A missing second item becomes an empty-named item at the pair's location, so Bg2 is not null
   // and ToString can test for an empty Name.
   if (bg2 == null)
    this.Bg2 = new BgSpecItem(loc, "");
   else
    this.Bg2 = bg2;
  }
  public BgSpecItem Bg1 { get; set; }
  public BgSpecItem Bg2 { get; set; }

  public ITextLocation Location { get; set; }

  /// <summary>
  /// Each item keeps its own location when the two are swapped.
  /// </summary>
  public void Swap()
  {
   var bg1New = this.Bg2;
   this.Bg2 = this.Bg1;
   this.Bg1 = bg1New;
  }

  public override string ToString()
  {
   // A lone "a" prints as "a"; a pair prints as "a, b".
   if (string.IsNullOrEmpty(Bg2.Name))
    return Bg1.ToString();

   return string.Format("{0}, {1}", Bg1, Bg2);
  }
 }

 internal class BgSpec
 {
  public BgSpec(Location loc, BgSpecPair pair)
  {
   this.Location = loc;
   this.Pair = pair;
  }

  public BgSpecPair Pair { get; set; }
  
  public string Bg1
  {
   get
   {
    return this.Pair.Bg1.Name;
   }
  }
  public string Bg2
  {
   get
   {
    // The pair's constructor already fills Bg2; this guard covers a later null set through the
    // setter.
    if (this.Pair.Bg2 != null)
     return this.Pair.Bg2.Name;
    return "";
   }
  }

  public ITextLocation Bg1Location
  {
   get
   {
    return this.Pair.Bg1.Location;
   }
  }
  public ITextLocation Bg2Location
  {
   get
   {
    return this.Pair.Bg2.Location;
   }
  }

  public ITextLocation Location { get; set; }

  public override string ToString()
  {
   // For example, a pair "a, b" prints as "&[a, b]".
   return string.Format("&[{0}]", Pair);
  }
 }

 internal class StepUnknown : Step
 {
  /// <summary>
  /// Null until Resolve maps the name to a known kind of step.
  /// </summary>
  Step targetStep;
  public StepUnknown()
  {
   this.Type = StepType.UNKNOWN;
  }

  public Step TargetStep { get { return this.targetStep; } }

  public override QCodePath FgPath
  {
   get
   {
    if (targetStep != null)
    {
     return targetStep.FgPath;
    }
    else
    {
     return base.FgPath;
    }
   }
   // Writes to both the target and this step's own value, so the getter's answer does not depend
   // on whether a target exists yet.
   set
   {
    if (targetStep != null)
    {
     targetStep.FgPath = value;
    }
    base.FgPath = value;
   }
  }

  public override QCodeBgPath BgPath
  {
   get
   {
    if (targetStep != null)
    {
     return targetStep.BgPath;
    }
    else
    {
     return base.BgPath;
    }
   }
   set
   {
    if (targetStep != null)
    {
     targetStep.BgPath = value;
    }
    base.BgPath = value;
   }
  }

  public override QCodeMacro Macro
  {
   get
   {
    if (targetStep != null)
    {
     return targetStep.Macro;
    }
    else
    {
     return base.Macro;
    }
   }
   set
   {
    if (targetStep != null)
    {
     targetStep.Macro = value;
    }
    base.Macro = value;
   }
  }

  public override bool SupportsSentence
  {
   get
   {
    if (targetStep != null)
    {
     return targetStep.SupportsSentence;
    }
    return base.SupportsSentence;
   }
  }

  public override void calcRefCount(System.IServiceProvider provider)
  {
   if (targetStep != null)
   {
    targetStep.calcRefCount(provider);
    return;
   }
  }

  /// <summary>
  /// An unresolved name is reported with COM1_STEP_NOT_FOUND and its text.
  /// </summary>
  public override void validate(IErrorCollect ec, System.IServiceProvider provider)
  {
   if (targetStep == null)
   {
    ec.Add(this.Location, QCodeErrorId.COM1_STEP_NOT_FOUND, this.Name);
    return;
   }

   targetStep.validate(ec, provider);
  }

  public override void Resolve(System.IServiceProvider provider)
  {
   var typeSearch = provider.GetService<IStepTargetTypeService>();
   var voices = provider.GetService<IVoiceFileService>();
   var mdb = provider.GetService<IMdbService>();
   var errors = provider.GetService<IErrorCollect>();

   // The type service decides what the name refers to; the branches below build one step type for
   // each kind.
   var targetType = typeSearch.GetTargetType(this.Name);

   // New steps get the lowercased name, so "MyLabel" becomes "mylabel".
   var stepName = this.Name.ToLower();

   if (targetType == StepTargetType.InputState)
   {
    // Each branch copies the current FgPath, BgPath and Location, so the new step sits in the same
    // place. The macro is copied once after the chain.
    targetStep = new StepChangeInputState() { StateName = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.OutputState)
   {
    targetStep = new StepChangeOutputState() { StateName = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.Asm)
   {
    targetStep = new StepAsm() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.Subroutine)
   {
    targetStep = new StepSubroutine() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.Macro)
   {
    targetStep = new StepMacro() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }

   else if (targetType == StepTargetType.Sentence)
   {
    targetStep = new StepSystemFunctionPlayS() { SentenceName = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }

   else if (targetType == StepTargetType.PathFg)
   {
    targetStep = new StepPath() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.PathBg)
   {
    targetStep = new StepBgPath() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }

   else if (targetType == StepTargetType.ActionMarkState)
   {
    targetStep = new StepChangeActionmarkState() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.MelodyMarkState)
   {
    targetStep = new StepChangeMelodymarkState() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }
   else if (targetType == StepTargetType.NoteOnState)
   {
    targetStep = new StepChangeNoteOnState() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }

   else if (targetType == StepTargetType.Label)
   {
    targetStep = new StepSystemFunctionJumpLabel() { Name = stepName, FgPath = this.FgPath, BgPath = this.BgPath, Location = this.Location };
   }

   else
   {
    // When no kind matches, the name is tried as a voice file label, or as the file name without
    // its directory, both ignoring case.
    bool isVoice = false;
    string voiceName = "";
    foreach (IQCodeVoiceFile file in voices.AllVoiceFile)
    {
     var voiceLabel = file.Label.ToLower();
     var fileName = System.IO.Path.GetFileName(file.FileName.Text).ToLower();

     // The loop does not stop at a match; if several voice files match, the last one's label is
     // used.
     if (stepName == voiceLabel || stepName == fileName)
     {
      voiceName = voiceLabel;
      isVoice = true;
     }
    }

    if (isVoice)
    {
     // If no voice matches either, targetStep stays null and validate later reports the step as
     // not found.
     targetStep = new StepSystemFunctionVoiceNameWithoutCh() { Location = Location, Name = voiceName, VoiceName = voiceName, FgPath = this.FgPath, BgPath = this.BgPath };
    }
   }

   if (targetStep != null)
   {
    // This step takes the target's Type, so anything that checks Type sees the resolved kind.
    this.Type = targetStep.Type;
    // base.Macro is read directly, because this.Macro now returns the target's macro.
    if (base.Macro != null)
     targetStep.Macro = base.Macro;
   }
  }

  public override void collectInformation(System.IServiceProvider provider)
  {
   if (targetStep != null)
   {
    targetStep.collectInformation(provider);
    return;
   }
  }

  public override INyasmCode codegen(System.IServiceProvider provider)
  {
   // Throws when Resolve found no target; validate reports the same case as COM1_STEP_NOT_FOUND.
   if (targetStep == null)
    throw new Exception("The method or operation is not implemented.");

   return targetStep.codegen(provider);
  }
  public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
  {
   // Forbidden-path rules come from the resolved step; an unresolved step is allowed in any path.
   if (this.targetStep != null && targetStep is IUsageRestrictedStep)
   {
    return (targetStep as IUsageRestrictedStep).IsForbiddenIn(path, provider);
   }

   return false;
  }
 }
}
