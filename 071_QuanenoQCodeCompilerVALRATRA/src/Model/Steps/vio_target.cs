/*
 * Resolves PlayA targets by name against loaded action files or action configs. Each target's
 * TryFind does a case-insensitive lookup through a service. On success it marks the matched file
 * or signal as used, through play mode flags, IsUse or the loop flags. TryFind must run before
 * Exists, IsSingle or GetAsmLabel give resolved answers. VdxOrVixTarget decides whether a bare
 * name means a signal or a whole file, then builds and delegates to a VixTarget or a VdxTarget.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Model;
using System.Diagnostics;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
 [DebuggerDisplay("VDX: {ActionFileName}")]
 class VdxTarget : IPlayATarget
 {
  /// <summary>
  /// Stays null until TryFind finds a file whose name matches.
  /// </summary>
  QCodeActionFile target;
  
  public VdxTarget(string actionFileName)
  {
   this.ActionFileName = actionFileName;
  }

  public bool IsSingle
  {
   get { return false; }
  }

  public string ActionFileName { get; private set; }

  public void TryFind(IServiceProvider provider)
  {
   var vioSvc = provider.GetService<IVioFileService>();

   // Item1 is the file name and is compared ignoring case; the first match wins.
   var res = vioSvc.AllVioFiles.FirstOrDefault(kvp => string.Compare(this.ActionFileName, kvp.Item1, true) == 0);

   if (res != null)
   {
    this.target = res.Item2;
   }

   if (this.target != null)
   {
    // OR-ing keeps modes that other targets set on the same file, so a file played both whole and
    // by signal carries both flags.
    this.target.UserPlayMode |= QCodeActionFile.ActionPlayMode.PlayVdx;
   }
  }

  public bool Exists
  {
   get
   {
    return this.target != null;
   }
  }

  public void EnableLoop()
  {
   if (target == null)
    return;
   target.UserPlayLoop = true;
  }

  public string GetAsmLabel()
  {
   // Built from the name as written, not from the matched file, so "walk" gives "@@DATAA_walk".
   return "@@DATAA_" + this.ActionFileName;
  }
 }

 [DebuggerDisplay("VIX: {ActionFileName}.{SignalName}")]
 class VixTarget : IPlayATarget
 {
  QCodeActionFile targetFile;
  QCodeActionEntry targetSignal;

  public string ActionFileName { get; private set; }
  public string SignalName { get; private set; }

  public VixTarget(string file, string signal)
  {
   this.ActionFileName = file;
   this.SignalName = signal;
  }

  public bool IsSingle
  {
   get { return true; }
  }

  public void TryFind(IServiceProvider provider)
  {
   var vioSvc = provider.GetService<IVioFileService>();


   var res1 = vioSvc.AllVioFiles.FirstOrDefault(kvp => string.Compare(this.ActionFileName, kvp.Item1, true) == 0);

   if (res1 != null)
   {
    this.targetFile = res1.Item2;
   }

   if (this.targetFile != null)
   {
    // A signal matches on either its Name or its Label, ignoring case.
    this.targetSignal = this.targetFile.Labels.FirstOrDefault(
     sig => string.Compare(sig.Name, this.SignalName, true) == 0 ||
      string.Compare(sig.Label, this.SignalName, true) == 0);

    if (this.targetSignal == null)
    {
     // Dropping the file when no signal matches keeps Exists false and leaves the file's play mode
     // unchanged.
     this.targetFile = null;
     return;
    }

    this.targetSignal.IsUse = true;
    this.targetFile.UserPlayMode |= QCodeActionFile.ActionPlayMode.PlayVix;
   }
  }

  public bool Exists
  {
   get
   {
    return targetFile != null && targetSignal != null;
   }
  }

  public void EnableLoop()
  {
   if (targetSignal != null)
    targetSignal.IsUseActionLoop = true;
  }

  public string GetAsmLabel()
  {
   // Needs Exists to be true, because it reads the matched signal's Label. For file "a" and label
   // "L1" it gives "@@DATAA_a_L1".
   return "@@DATAA_" + this.ActionFileName + "_" + this.targetSignal.Label;
  }
 }

 [DebuggerDisplay("VIO: {ConfigName}")]
 class AioTarget : IPlayATarget
 {
  QCodeAioConfig target;

  public AioTarget(string cfgName)
  {
   this.ConfigName = cfgName;
  }

  public string ConfigName { get; private set; }
  /// <summary>
  /// Stays false until TryFind finds the config; after that it comes from the action service.
  /// </summary>
  public bool IsSingle { get; private set; }

  public bool Exists
  {
   get { return this.target != null; }
  }

  public void TryFind(IServiceProvider provider)
  {
   var actSvc = provider.GetService<IActionService>();

   this.target = actSvc.Configs.FirstOrDefault(cfg =>
    {
     return string.Compare(cfg.Label, this.ConfigName, true) == 0;
    });

   if (this.target != null)
   {
    this.IsSingle = actSvc.IsSingle(this.target);
   }
  }

  /// <summary>
  /// Does nothing: no loop flag is recorded for configs.
  /// </summary>
  public void EnableLoop()
  {
  }

  public string GetAsmLabel()
  {
   return RenderFormat.FormatAioLabel(this.ConfigName);
  }
 }

 [DebuggerDisplay("VDX or VIX?: {Name}")]
 class VdxOrVixTarget : IPlayATarget
 {
  /// <summary>
  /// Null until TryFind picks a signal or file target. Every member below forwards to it or gives a
  /// default.
  /// </summary>
  IPlayATarget target;

  public VdxOrVixTarget(string name)
  {
   this.Name = name;
  }

  public string Name { get; private set; }

  public bool Exists
  {
   get
   {
    return this.target != null;
   }
  }

  public bool IsSingle
  {
   get
   {
    return this.target != null && this.target.IsSingle;
   }
  }

  public void EnableLoop()
  {
   if (this.target != null)
    this.target.EnableLoop();
  }

  public string GetAsmLabel()
  {
   if (this.target != null)
    return this.target.GetAsmLabel();
   // An unresolved name yields an empty label.
   return string.Empty;
  }

  public void TryFind(IServiceProvider provider)
  {
   var vioSvc = provider.GetService<IVioFileService>();
   // A signal lookup is tried only when exactly one action file is loaded. With two or more files,
   // the name is only tried as a file name.
   if (vioSvc.AllVioFiles.Count() == 1)
   {
    var vioKvp = vioSvc.AllVioFiles.First();
    var resSignal = vioKvp.Item2.Labels.FirstOrDefault(
     sig => string.Compare(sig.Name, this.Name, true) == 0 ||
      string.Compare(sig.Label, this.Name, true) == 0);

    if (resSignal != null)
    {
     // The new target gets the matched signal's Name. Its own TryFind repeats the lookup and marks
     // the signal used.
     this.target = new VixTarget(vioKvp.Item1, resSignal.Name);
     this.target.TryFind(provider);
     return;
    }
   }

   // When neither a signal nor a file name matches, target stays null and Exists is false.
   if (vioSvc.AllVioFiles.Any(kvp => string.Compare(kvp.Item1, this.Name, true) == 0))
   {
    target = new VdxTarget(this.Name);
    target.TryFind(provider);
   }
  }
 }
}
