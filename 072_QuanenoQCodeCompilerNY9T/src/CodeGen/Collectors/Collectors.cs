/*
 * Turns the compiler's asm items, paths and PWM-IO files into Nyasm code collections.
 * AsmCodegenHelper splits asm items into those emitted as macros and unreferenced extras, and
 * converts single source lines into Nyasm comments, include commands or raw lines. Each collector
 * fills its own fields in Collect from services obtained through the provider. Its Macros,
 * Routines, Files or Definitions members then expose what was built, so Collect has to run before
 * they are read. PathCodeCollector inlines asm bodies for the asm steps of Asm paths, which is why
 * GetAsmsAsMacro leaves out asm items named by such steps.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors {
  internal static class AsmCodegenHelper {
    /// <summary>
    /// Lazily yields referenced asm items (RefCount not zero) that expand as macros, minus any
    /// whose name matches a StepAsm in an Asm-type path, ignoring case. PathCodeCollector inlines
    /// those bodies directly, so listing them as macros as well would emit them twice.
    /// </summary>
    public static IEnumerable<QCodeAsm> GetAsmsAsMacro (IServiceProvider provider) {
      var asmService = provider.GetService<IAsmService> ();
      var pathService = provider.GetService<IPathService> ();

      foreach (var ny9tAsm in 
        from ny9tAsmItem in asmService.Items
        where ny9tAsmItem.RefCount != 0 &&
        ny9tAsmItem.ExpansionType == QCode.ExpansionType.Macro
        select ny9tAsmItem) {

        var isUsedInAsmPath = false;

        // The loop only tests whether the query yields anything: the first match sets the flag and
        // breaks.
        foreach (var step in
          from props in from path in pathService.Paths.OfType<NY9TQCodePath> ()
                        where path.Type == PathType.Asm
                        select path
          from step in from stepItem in props.StepsImpl
                       where stepItem is StepAsm
                       select stepItem
          where string.Compare (ny9tAsm.Name, step.Name, true) == 0
          select step) {
          isUsedInAsmPath = true;
          break;
        }

        if (!isUsedInAsmPath) {
          yield return ny9tAsm;
        }
      }
    }

    /// <summary>
    /// Returns asm items whose RefCount is zero; the query is re-evaluated each time the result is
    /// enumerated.
    /// </summary>
    public static IEnumerable<QCodeAsm> GetExtraAsms (IServiceProvider provider) {
      var asmService = provider.GetService<IAsmService> ();
      return from item in asmService.Items
             where item.RefCount == 0
             select item;
    }

    /// <summary>
    /// Matches a whole #include or includata (with or without '#') line with a quoted file name
    /// and an optional trailing ; comment, ignoring case.
    /// </summary>
    static Regex includeStmtRegex = new Regex (@"^[ \t]*(?<CMD>#(include)|#?(includata))[ \t]*\""(?<FILE>[^\""]*)\""[ \t]*(?<COMMENT>;.*)?$", RegexOptions.IgnoreCase);

    /// <summary>
    /// Checks for a comment line first, then for an include or includata line; any other line is
    /// passed through unchanged as a raw line.
    /// </summary>
    public static INyasmCode ConvertLine (string line, IServiceProvider provider) {
      var fileFinder = provider.GetService<IFindUserFileService> ();

      // A line whose first non-blank character is ';' becomes a NyasmComment built from the line
      // without its first character.
      if (line.Trim ().StartsWith (";")) {
        return new NyasmComment (line.Substring (1));
      }

      // For example, the line `  #Include "data.bin" ; x` gives CMD "#Include", FILE "data.bin"
      // and COMMENT "; x". CMD keeps the input's case, and it keeps the '#' when one is present.
      var match = includeStmtRegex.Match (line);

      if (match.Success) {
        var cmd = match.Groups["CMD"].Value;
        // The quoted name is resolved through IFindUserFileService, so the command carries
        // whatever path that service returns rather than the literal text.
        var file = fileFinder.FindUserFile (match.Groups["FILE"].Value);
        var comment = match.Groups["COMMENT"].Value;


        return new NyasmCommand (cmd, new NyasmStringExpression (file));
      }

      return new NyasmRawLine (line);
    }
  }

  internal class ChecksumCollector : INyasmDefinitionProvider, INyasmContentProvider {
    public IEnumerable<INyasmDefinition> Definitions {
      get {
        yield return new NyasmDefinition {
          Name = "@@CHECKSUM",
          Value = CodegenHelper.AsExpression ("__CHECKSUM_ADDR__")
        };
      }
    }

    public void Collect (IServiceProvider provider) {
    }
  }

  internal class PathCodeCollector : INyasmMacroProvider, INyasmContentProvider, INyasmRoutineProvider {
    public IEnumerable<INyasmCodeCollection> Macros {
      get { return macros; }
    }

    public IEnumerable<INyasmCodeCollection> Routines {
      get { return routines; }
    }

    /// <summary>
    /// Builds one collection holding every path's code and appends it to routines, so each further
    /// call adds another full copy.
    /// </summary>
    public void Collect (IServiceProvider provider) {
      var jmpStatements = new[] { "Interrupt", "4sec", "4ms", "1ms", "2ms", "256us", "Int_512us", "Wakeup", "Sleep", "Main", "Enforce_Calibrate" };
      var pathService = provider.GetService<IPathService> ();
      var asmService = provider.GetService<IAsmService> ();

      var pathCode = new NyasmCodeCollection ()
        .AddCode (NyasmBeginBlockComment.Instance)
        .AddCode (new NyasmComment ("Paths"))
        .AddCode (NyasmEndBlockComment.Instance);

      // Interrupt paths are emitted before all other paths, each under its formatted path label.
      foreach (var path in from o in pathService.Paths
                           where o.Type == PathType.Interrupt
                           select o) {
        pathCode.AddCode (new NyasmLabel (RenderFormat.FormatPathLabel (path.Name)));

        foreach (var step in from o in path.Steps.OfType<Step> ()
                             select o) {
          pathCode.AddCode (step.codegen (provider));
        }

        // Appends a jump to @@MAIN when the path has no steps or its last step is neither a PATH
        // step, a StepSystemFunctionEnd nor a StepSystemFunctionIntRet. For example, an empty
        // interrupt path produces its label followed by XJMPMAIN @@MAIN.
        if (path.Steps.Count () == 0 ||
          (path.Steps.OfType<Step> ().Last ().Type != StepType.PATH &&
            !(path.Steps.Last () is StepSystemFunctionEnd) &&
            !(path.Steps.Last () is StepSystemFunctionIntRet))) {
          pathCode.AddCode (new NyasmCommand (AsmCommand.XJMPMAIN, CodegenHelper.AsExpression ("@@MAIN")));
        }

        pathCode.AddCode (NyasmLineSeparator.Instance);
      }

      foreach (var path in from o in pathService.Paths
                           where o.Type != PathType.Interrupt
                           select o) {
        pathCode.AddCode (new NyasmLabel (RenderFormat.FormatPathLabel (path.Name)));

        foreach (var step in from o in path.Steps.OfType<Step> ()
                             select o) {
          {
            // A trailing StepSystemFunctionEnd is skipped because the ending code is appended
            // after this loop.
            if (step == path.Steps.Last () && step is StepSystemFunctionEnd) {
              continue;
            }
          }

          // Inside Asm paths, an ASM step is replaced by the original text of each line of the asm
          // item with the same name, ignoring case. First throws if no such item exists.
          if (path.Type == PathType.Asm && step.Type == StepType.ASM) {
            var asmName = step.Name.ToLower ();

            foreach (var line in from asm in asmService.Items.First (o => string.Compare (o.Name, asmName, true) == 0).Lines
                                 select asm.OriginalText) {
              pathCode.AddCode (new NyasmCommand (line));
            }

            continue;
          }

          pathCode.AddCode (step.codegen (provider));
        }

        // Timer paths end with their matching return macro unless their last step already is that
        // return. All other paths jump back through XJMPMAIN.
        if (path.Type == PathType.per1ms) {
          if (path.Steps.Count == 0 || !(path.Steps.Last () is StepSystemFunction1MsRet)) {
            pathCode.AddCode (new NyasmCommand ("INT_1MS_RET"));
          }
        } else if (path.Type == PathType.per4ms) {
          if (path.Steps.Count == 0 || !(path.Steps.Last () is StepSystemFunction4MsRet)) {
            pathCode.AddCode (new NyasmCommand ("INT_4MS_RET"));
          }
        } else {
          var retAdddr = "@@MAIN";

          // A path named "Sleep" in any case jumps to @@PATH_SLEEP_RET; every other path jumps to
          // @@MAIN.
          if (string.Compare (path.Name, "sleep", true) == 0) {
            retAdddr = string.Format ("@@PATH_{0}_RET", path.Name.ToUpper ());
          }

          pathCode.AddCode (new NyasmCommand (AsmCommand.XJMPMAIN, CodegenHelper.AsExpression (retAdddr)));
        }

        pathCode.AddCode (NyasmLineSeparator.Instance);
      }

      routines.Add (pathCode);
    }

    List<INyasmCodeCollection> routines = new List<INyasmCodeCollection> ();
    List<INyasmCodeCollection> macros = new List<INyasmCodeCollection> ();
  }

  /// <summary>
  /// Emits the PWM-IO section, which holds an includata block for each vio file using PWM and an
  /// optional index table. The section is wrapped in start and end labels, and that range is marked
  /// as Pio ROM usage.
  /// </summary>
  internal class PioCollector : INyasmFileProvider, INyasmContentProvider {
    public IEnumerable<INyasmCodeCollection> Files {
      get {
        // Always yields the single codes collection, which stays empty if Collect has not run or
        // found no PWM file.
        yield return codes;
      }
    }

    public void Collect (IServiceProvider provider) {
      var vioService = provider.GetService<IVioFileService> ();
      var programConfg = provider.GetService<IProgramConfig> ();
      var ccfg = provider.GetService<ICompileConfig> ();
      var marks = provider.GetService<INyasmRomMarkService>();

      // When no file uses the PWM function, nothing is emitted and no ROM range is marked.
      if (!(from kvp in vioService.AllVioFiles
            where kvp.Item2.UsePwmFunction
            select kvp).Any ()) {
        return;
      }

      var startLabel = RenderFormat.PWM_PREFIX + "@@START";
      var endLabel = RenderFormat.PWM_PREFIX + "@@END";

      codes
        .AddCode (NyasmBeginBlockComment.Instance)
        .AddCode (new NyasmComment ("PWM-IO Files"))
        .AddCode (NyasmEndBlockComment.Instance)
        .AddCode (new NyasmLabel (startLabel));

      renderFiles (vioService.AllVioFiles, ccfg, marks);

      // The index table is added only when one of the three PLAYPWMR options is set.
      if (programConfg.IsSet (ConfigId.FG_PLAYPWMR)
        || programConfg.IsSet (ConfigId.BG1_PLAYPWMR)
        || programConfg.IsSet (ConfigId.BG2_PLAYPWMR)) {
        collectPwmTable (vioService.AllVioFiles);
      }

      codes
        .AddCode (new NyasmLabel (endLabel))
        .AddCode (NyasmLineSeparator.Instance);

      marks.MarkItem (ResourceType.Pio, RomUsage.DisplayNamePio, startLabel, endLabel);
    }

    /// <summary>
    /// For each PWM file, writes a start label, the entry label, and an includata of
    /// InternalPwmFile relative to the building directory, then an end label. It marks that range
    /// as a Vio item named after the file plus " for PWM-IO".
    /// </summary>
    void renderFiles (IEnumerable<Tuple<string, NY9TQCodeActionFile>> files, ICompileConfig cconfig, INyasmRomMarkService marks) {
      foreach (var kvp in files) {
        var file = kvp.Item2;
        var fileName = kvp.Item1;

        if (!file.UsePwmFunction) {
          continue;
        }

        var pwmFunc = RenderFormat.PWM_PREFIX + fileName;
        var startLabel = pwmFunc + "_@@START";
        var endLabel = pwmFunc + "_@@END";

        codes
          .AddCode (new NyasmLabel (startLabel))
          .AddCode (new NyasmLabel (pwmFunc))
          .AddCode (new NyasmIncludata (Quaneno.QCode.Compiler.Util.Utility.GetRelativePath(file.InternalPwmFile, cconfig.BuildingDirectory)))
          .AddCode (new NyasmLabel (endLabel))
          .AddCode (NyasmLineSeparator.Instance);

        marks.MarkItem (ResourceType.Vio, fileName + " for PWM-IO", startLabel, endLabel);
      }
    }

    /// <summary>
    /// Adds one data entry per file in the list, in list order, holding the low and mid parts of
    /// the file's entry label, so a file's table index is its position in the list.
    /// </summary>
    void collectPwmTable (IEnumerable<Tuple<string, NY9TQCodeActionFile>> files) {
      var indexTbl = new NyasmCodeCollection ()
        .AddCode (new NyasmLabel ("@@PWM_INDEX_TABLE"));

      foreach (var kvp in files) {
        var file = kvp.Item2;
        var fileName = kvp.Item1;
        var pwmFunc = RenderFormat.PWM_PREFIX + fileName;

        indexTbl.AddCode (new NyasmData ()
          .Add (new NyasmLowExpression (CodegenHelper.AsExpression (pwmFunc)))
          .Add (new NyasmMidExpression (CodegenHelper.AsExpression (pwmFunc))));
      }

      indexTbl.AddCode (NyasmLineSeparator.Instance);
      codes.AddCode (indexTbl);
    }

    /// <summary>
    /// Shared by Files, renderFiles and collectPwmTable; its content accumulates across Collect
    /// calls.
    /// </summary>
    INyasmCodeCollection codes = new NyasmCodeCollection ();
  }
}
