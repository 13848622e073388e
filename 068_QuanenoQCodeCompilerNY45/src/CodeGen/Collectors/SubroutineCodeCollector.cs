/*
 * Generates NY45 assembly for QCode subroutines: one labelled body for each execution context a
 * subroutine is used in (foreground, background 1, background 2), plus the save, call and return
 * macros that callers and bodies rely on. Collect drives everything. It walks the subroutine
 * service once, appends bodies to the routines collection and records which contexts occurred,
 * then appends macro sets only for those contexts. A call stores a local return label in four
 * per-context save registers and jumps to the body; the body ends with the return macro, which
 * checks the saved value, copies it into RPT0–RPT3, zeroes the saved registers and emits LDPC. The
 * three contexts are built by parallel methods that differ only in page, register, macro and path
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
  /// <summary>
  /// Acts as routine, content and macro provider at once. Only Collect fills the two collections it
  /// exposes, so reading them before Collect yields the same instances, still empty.
  /// </summary>
  internal class SubroutineCodeCollector : INyasmRoutineProvider, INyasmContentProvider, INyasmMacroProvider
  {
    /// <summary>
    /// Holds the "Macros for subroutine" banner and the per-context save/call/return macros; each
    /// Collect call appends to it.
    /// </summary>
    private NyasmCodeCollection macros = new NyasmCodeCollection();
    /// <summary>
    /// Holds the "Subroutines" banner and every rendered subroutine body, in the order the service
    /// lists the subroutines.
    /// </summary>
    private NyasmCodeCollection routines = new NyasmCodeCollection();
    /// <summary>
    /// Each enumeration yields the field instance itself, not a copy, so a consumer that enumerates
    /// early still sees code that Collect adds later; Routines below works the same way.
    /// </summary>
    public IEnumerable<INyasmCodeCollection> Macros { get { yield return macros; } }
    public IEnumerable<INyasmCodeCollection> Routines { get { yield return routines; } }

    /// <summary>
    /// Fills both collections from the ISubroutineService obtained from provider. Bodies are
    /// generated first because the macro stage needs the anyFg/anyBg1/anyBg2 flags set while
    /// walking them. A second call appends a second copy of the banners, bodies and macros.
    /// </summary>
    public void Collect(IServiceProvider provider)
    {
      var sub = provider.GetService<ISubroutineService>();
      // With no subroutines nothing is appended, not even the banners, so both collections stay
      // empty.
      if (!sub.Items.Any())
        return;

      // Each flag becomes true once at least one subroutine is used in that context. It gates
      // which macro set is emitted below, so a context with no users gets no macros.
      var anyFg = false;
      var anyBg1 = false;
      var anyBg2 = false;

      // collect
      {
        // Begin comment, title and end comment form the banner that opens the routines output.
        routines.AddCode(
          NyasmBeginBlockComment.Instance);
        routines.AddCode(
          new NyasmComment("Subroutines"));
        routines.AddCode(
          NyasmEndBlockComment.Instance);

        // One subroutine can be rendered up to three times, once for each usage flag that is set,
        // each time under its own label. A subroutine with none of the three flags produces no
        // body at all.
        foreach (var single in sub.Items)
        {
          // The foreground body carries the plain prefixed name. The background bodies add a
          // suffix, so the three copies never share a label.
          if (single.UsedInFg)
          {
            routines.AddCode(
              collectSingleAsFg(single, provider));
            anyFg = true;
          }

          if (single.UsedInBg1)
          {
            routines.AddCode(
              collectSingleAsBg1(single, provider));
            anyBg1 = true;
          }

          // Like the other two checks, this one sets its flag only after the body is appended; the
          // flag is never reset within one Collect call.
          if (single.UsedInBg2)
          {
            routines.AddCode(
              collectSingleAsBg2(single, provider));
            anyBg2 = true;
          }
        }
      }

      // macro
      {
        // The macro banner is written whenever at least one subroutine exists, even if no usage
        // flag was set and no macro set follows it.
        macros.AddCode(
          NyasmBeginBlockComment.Instance);
        macros.AddCode(
          new NyasmComment("Macros for subroutine"));
        macros.AddCode(
          NyasmEndBlockComment.Instance);

        // Every body rendered for a context ends by invoking that context's return macro. Emitting
        // a macro set exactly when the matching flag is set keeps each invoked macro defined.
        if (anyFg)
          macros.AddCode(
            collectFgCallMacros(sub.Items, provider));

        // The BG1 and BG2 sets follow the foreground set, so the macro output order is always FG,
        // BG1, BG2, skipping unused contexts.
        if (anyBg1)
          macros.AddCode(
            collectBg1CallMacros(sub.Items, provider));

        if (anyBg2)
          macros.AddCode(
            collectBg2CallMacros(sub.Items, provider));
      }
    }

    /// <summary>
    /// Builds the three foreground macros in the order save, call, return; the call macro invokes
    /// the save macro by name, and this order places the save macro's definition first. The macro
    /// text does not depend on which subroutines exist.
    /// </summary>
    private INyasmCodeCollection collectFgCallMacros(IEnumerable<QCodeSubroutine> subroutines, IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();
      var codes = new NyasmCodeCollection();
      // Used twice: as the save macro's parameter name and as the local label created inside the
      // call macro, which is the address that gets saved.
      var temp = "RET_ADDR";

      // @save-macro
      {
        // The save macro takes one parameter, the address to remember, and stores it in the
        // foreground save registers.
        codes.AddCode(
          new NyasmBeginMacro(
              CodegenCommand.FgSaveMacroName,
              temp));
        // The page is selected first so the four stores below land in the foreground save
        // registers. The address is split by the Low0, Low1, Mid0 and Mid1 expressions, and each
        // part is loaded with MVLA and stored with MVAM into foreground RPT0 to RPT3 in that
        // order. The return macro reads the same four registers back in the same order.
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.MPG,
            RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_FG_PAGE)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmLow0Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmLow1Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT1)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmMid0Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT2)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmMid1Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT3)));
        // Closes the save macro; the line separator after it only spaces the output.
        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }

      // @call-macro
      {
        // The call macro takes the target label as SUBROUTINE_NAME. For the foreground this is the
        // label built in collectSingleAsFg, the prefix plus the subroutine name with no suffix.
        codes.AddCode(
          new NyasmBeginMacro(
              CodegenCommand.FgCallMacroName,
              "SUBROUTINE_NAME"));
        // Declaring RET_ADDR local gives each expansion of the call macro its own label, so
        // several calls in one program do not clash on the return label.
        codes.AddCode(
          new NyasmCommand("Local",
            CodegenHelper.AsExpression(temp)));
        // The save runs before the jump, so by the time the body starts, the four foreground save
        // registers already hold the address of the label that follows the jump.
        codes.AddCode(
          new NyasmCommand(CodegenCommand.FgSaveMacroName,
            CodegenHelper.AsExpression(temp)));
        // The label sits directly after the XJMPMAIN, so returning to it resumes the caller at the
        // instruction after the call.
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.XJMPMAIN,
            CodegenHelper.AsExpression("SUBROUTINE_NAME")))
        .AddCode(
          new NyasmLabel(temp));
        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }

      // @return-macro
      {
        // The return macro takes no parameters; everything it needs comes from the foreground save
        // registers written by the save macro.
        codes.AddCode(
          new NyasmBeginMacro(CodegenCommand.FgReturnMacroName));

        // The checker is emitted first. It selects the foreground page and sends control to @@MAIN
        // instead of returning when the combined saved parts test as zero.
        codes
          .AddCode(
            new NyasmComment("check whether return address is valid"))
          .AddCode(
            collectFgChecker(provider));

        // One of two copy forms is chosen by whether the foreground RPT0 save-register expression
        // is at least 48. The first form moves the Low0 of each save register into RPT0–RPT3 with
        // MVMR; the second copies each one through the accumulator with MVMA then MVAM. In both
        // forms, save register n goes to RPTn for n from 0 to 3.
        codes
          .AddCode(
            new NyasmComment("return address is valid"))
          .AddCode(
            new NyasmIf(
              new NyasmGreaterEqualExpression(
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0),
                CodegenHelper.AsExpression(48))))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0)),
                CodegenHelper.AsExpression("RPT0")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT1)),
                CodegenHelper.AsExpression("RPT1")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT2)),
                CodegenHelper.AsExpression("RPT2")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT3)),
                CodegenHelper.AsExpression("RPT3")))
          .AddCode(
            NyasmElse.Instance)
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT0")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT1)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT1")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT2)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT2")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT3)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT3")))
          .AddCode(
            NyasmEndIf.Instance);

        // Loads zero with MVLA and stores it in RPT4. The accumulator keeps this zero for every
        // store that follows, including the clearing of the save registers.
        codes
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVLA,
              CodegenHelper.AsExpression(0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              CodegenHelper.AsExpression("RPT4")));

        // Only the NY5 family also writes RPT5, reusing the zero already in the accumulator.
        if (opt.ChipFamily == ChipFamily.NY5)
          codes.AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              CodegenHelper.AsExpression("RPT5")));

        // clear the saved return address
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT1)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT2)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT3)));

        // LDPC
        codes
          .AddCode(
            new NyasmCommand(AsmCommandNY45.LDPC,
              new INyasmExpression[] { }));

        // LDPC is the last instruction before the macro closes, so all RPT writes and the clearing
        // of the save registers come before it.
        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }

      return codes;
    }

    /// <summary>
    /// Mirrors collectFgCallMacros for background 1: the same macro layout and RPT copy logic, but
    /// with the BG1 page, BG1 save registers and Bg1 macro names. A change to one context's macro
    /// sequence has to be repeated in the other two to keep them consistent.
    /// </summary>
    private INyasmCodeCollection collectBg1CallMacros(IEnumerable<QCodeSubroutine> subroutines, IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();
      var codes = new NyasmCodeCollection();
      var temp = "RET_ADDR";

      #region save-macro codes
      {
        codes.AddCode(
          new NyasmBeginMacro(
            CodegenCommand.Bg1SaveMacroName,
            temp));
        // The BG1 page is selected before storing. The address parts Low0, Low1, Mid0 and Mid1 go
        // into BG1 RPT0 to RPT3, the order the BG1 return macro reads them back.
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.MPG,
            RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_BG1_PAGE)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmLow0Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmLow1Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT1)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmMid0Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT2)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmMid1Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT3)));

        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);

      }
      #endregion

      #region call-macro codes
      {
        // The call macro's argument is the label to jump to; the save macro is invoked from inside
        // it under Bg1SaveMacroName.
        codes.AddCode(
          new NyasmBeginMacro(
              CodegenCommand.Bg1CallMacroName,
              "SUBROUTINE_NAME"));
        codes.AddCode(
          new NyasmCommand("Local",
            CodegenHelper.AsExpression(temp)));
        codes.AddCode(
          new NyasmCommand(CodegenCommand.Bg1SaveMacroName,
            CodegenHelper.AsExpression(temp)));
        // Jumps to the caller's label, which for background 1 is the name with the "_BG1" suffix
        // from collectSingleAsBg1. The local RET_ADDR label right after it is the saved address.
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.XJMPMAIN,
            CodegenHelper.AsExpression("SUBROUTINE_NAME")))
        .AddCode(
          new NyasmLabel(temp));
        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }
      #endregion


      #region return-macro codes
      {
        // Invoked by name at the end of every BG1 body, so it is only needed, and only emitted,
        // when anyBg1 is set.
        codes.AddCode(
          new NyasmBeginMacro(CodegenCommand.Bg1ReturnMacroName));

        // The BG1 checker selects the BG1 page, so the copy below reads the BG1 save registers,
        // not the foreground ones.
        codes
          .AddCode(
            new NyasmComment("check whether return address is valid"))
          .AddCode(
            collectBg1Checker(provider));

        // Same 48 threshold and the same two copy forms as the foreground, applied to the BG1 save
        // registers.
        codes
          .AddCode(
            new NyasmComment("return address is valid"))
          .AddCode(
            new NyasmIf(
              new NyasmGreaterEqualExpression(
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0),
                CodegenHelper.AsExpression(48))))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0)),
                CodegenHelper.AsExpression("RPT0")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT1)),
                CodegenHelper.AsExpression("RPT1")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT2)),
                CodegenHelper.AsExpression("RPT2")))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT3)),
                CodegenHelper.AsExpression("RPT3")))
          .AddCode(
            NyasmElse.Instance)
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT0")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT1)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT1")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT2)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT2")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT3)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT3")))
          .AddCode(
            NyasmEndIf.Instance);

        // Zeroes RPT4 (and RPT5 on NY5 below), then uses the same zero to clear the four BG1 save
        // registers, so a later return without a fresh save finds zero in the checker.
        codes
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVLA,
              CodegenHelper.AsExpression(0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              CodegenHelper.AsExpression("RPT4")));

        if (opt.ChipFamily == ChipFamily.NY5)
          codes.AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              CodegenHelper.AsExpression("RPT5")));

        // clear the saved return address
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT1)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT2)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT3)));

        // LDPC
        codes
          .AddCode(
            new NyasmCommand(AsmCommandNY45.LDPC,
              new INyasmExpression[] { }));

        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }
      #endregion

      return codes;
    }

    /// <summary>
    /// Mirrors collectBg1CallMacros for background 2, with the BG2 page, BG2 save registers and Bg2
    /// macro names; only those names differ.
    /// </summary>
    private INyasmCodeCollection collectBg2CallMacros(IEnumerable<QCodeSubroutine> subroutines, IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();
      var codes = new NyasmCodeCollection();
      var temp = "RET_ADDR";

      #region save-macro codes
      {
        codes.AddCode(
          new NyasmBeginMacro(
            CodegenCommand.Bg2SaveMacroName,
            temp));
        // Selects the BG2 page first, then stores the four address parts into BG2 RPT0–RPT3 in
        // Low0, Low1, Mid0, Mid1 order.
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.MPG,
            RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_BG2_PAGE)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmLow0Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmLow1Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT1)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmMid0Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT2)))

        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVLA,
            new NyasmMid1Expression(
              CodegenHelper.AsExpression(temp))))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT3)));

        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);

      }
      #endregion

      #region call-macro codes
      {
        codes.AddCode(
          new NyasmBeginMacro(
              CodegenCommand.Bg2CallMacroName,
              "SUBROUTINE_NAME"));
        codes.AddCode(
          new NyasmCommand("Local",
            CodegenHelper.AsExpression(temp)));
        codes.AddCode(
          new NyasmCommand(CodegenCommand.Bg2SaveMacroName,
            CodegenHelper.AsExpression(temp)));
        // The target label is the caller's argument; for this context it is the "_BG2" label built
        // in collectSingleAsBg2.
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.XJMPMAIN,
            CodegenHelper.AsExpression("SUBROUTINE_NAME")))
        .AddCode(
          new NyasmLabel(temp));
        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }
      #endregion


      #region return-macro codes
      {
        // Closes every BG2 body; it is emitted only when at least one subroutine has UsedInBg2
        // set.
        codes.AddCode(
          new NyasmBeginMacro(CodegenCommand.Bg2ReturnMacroName));

        codes
          .AddCode(
            new NyasmComment("check whether return address is valid"))
          .AddCode(
            collectBg2Checker(provider));

        // Same 48 threshold and copy forms as the other contexts, applied to the BG2 save
        // registers.
        codes
          .AddCode(
            new NyasmComment("return address is valid"))
          .AddCode(
            new NyasmIf(
              new NyasmGreaterEqualExpression(
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0),
                CodegenHelper.AsExpression(48))))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0)),
                CodegenHelper.AsExpression("RPT0")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT1)),
                CodegenHelper.AsExpression("RPT1")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT2)),
                CodegenHelper.AsExpression("RPT2")))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMR,
                new NyasmLow0Expression(
                  RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT3)),
                CodegenHelper.AsExpression("RPT3")))
          .AddCode(
            NyasmElse.Instance)
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT0")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT1)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT1")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT2)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT2")))

            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVMA,
                RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT3)))
            .AddCode(
              new NyasmCommand(AsmCommandNY45.MVAM,
                CodegenHelper.AsExpression("RPT3")))
          .AddCode(
            NyasmEndIf.Instance);

        codes
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVLA,
              CodegenHelper.AsExpression(0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              CodegenHelper.AsExpression("RPT4")));

        // As in the other contexts, only NY5 writes RPT5, and the zero loaded for RPT4 is reused
        // to clear the BG2 save registers.
        if (opt.ChipFamily == ChipFamily.NY5)
          codes.AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              CodegenHelper.AsExpression("RPT5")));

        // clear the saved return address
        codes.AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT1)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT2)))
        .AddCode(
          new NyasmCommand(AsmCommandNY45.MVAM,
            RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT3)));

        // LDPC
        codes
          .AddCode(
            new NyasmCommand(AsmCommandNY45.LDPC,
              new INyasmExpression[] { }));

        codes.AddCode(NyasmEndMacro.Instance);

        codes.AddCode(NyasmLineSeparator.Instance);
      }
      #endregion

      return codes;
    }

    /// <summary>
    /// Renders one subroutine for the foreground: a label, the code of each step in StepsImpl
    /// order, and a closing invocation of the foreground return macro.
    /// </summary>
    private NyasmCodeCollection collectSingleAsFg(QCodeSubroutine sub, IServiceProvider provider)
    {
      var codes = new NyasmCodeCollection();
      var use_level4 = sub.UseLevel4;

      // For a subroutine named Foo the label is SUBROUTINE_PREFIX followed by Foo; the background
      // renderings append "_BG1" or "_BG2" to the same string.
      var name = RenderFormat.SUBROUTINE_PREFIX + sub.Name;

      codes.AddCode(
        new NyasmLabel(name));

      // One path object is created for each rendering and shared by every step of this subroutine,
      // so all its steps see the same foreground path instance.
      var path = new QCodePath();
      {
        foreach (var step in sub.StepsImpl)
        {
          // The same step objects are used in all three contexts, so both path fields are set
          // right before codegen. This replaces any background path left by an earlier rendering
          // of the same subroutine.
          step.FgPath = path;
          step.BgPath = null;

          codes.AddCode(step.codegen(provider));
        }
      }

      // The body ends with the foreground return macro, which copies the saved address into
      // RPT0–RPT3 and finishes with LDPC; the body has no return instruction of its own.
      codes
        .AddCode(
          new NyasmCommand(CodegenCommand.FgReturnMacroName));

      codes.AddCode(NyasmLineSeparator.Instance);

      return codes;
    }

    /// <summary>
    /// Renders the subroutine for background 1: a "_BG1" label, a fresh QCodeBgPath1 shared by all
    /// steps, and the BG1 return macro at the end.
    /// </summary>
    private NyasmCodeCollection collectSingleAsBg1(QCodeSubroutine sub, IServiceProvider provider)
    {
      var codes = new NyasmCodeCollection();

      // Example: a subroutine Foo gets SUBROUTINE_PREFIX followed by Foo_BG1, which is what a BG1
      // call macro must be given as its argument.
      var name = RenderFormat.SUBROUTINE_PREFIX + sub.Name + "_BG1";

      var endmacro = CodegenCommand.Bg1ReturnMacroName;

      codes.AddCode(
        new NyasmLabel(name));

      // A new path object per rendering keeps the state of one rendering separate from the BG2 and
      // foreground renderings of the same subroutine.
      var path = new QCodeBgPath1();
      {
        foreach (var step in sub.StepsImpl)
        {
          // The foreground path is set to null and the background path to this rendering's object,
          // the reverse of the foreground case.
          step.FgPath = null;
          step.BgPath = path;

          codes.AddCode(step.codegen(provider));
        }
      }

      // endmacro holds the BG1 return macro name. That macro is emitted when anyBg1 is set, which
      // is always the case once this method has run.
      codes
        .AddCode(
          new NyasmCommand(endmacro));

      codes.AddCode(NyasmLineSeparator.Instance);

      return codes;
    }

    /// <summary>
    /// Same shape as collectSingleAsBg1 for background 2: a "_BG2" label, a QCodeBgPath2 shared by
    /// its steps, and the BG2 return macro.
    /// </summary>
    private NyasmCodeCollection collectSingleAsBg2(QCodeSubroutine sub, IServiceProvider provider)
    {
      var codes = new NyasmCodeCollection();

      // Example: a subroutine Foo gets SUBROUTINE_PREFIX followed by Foo_BG2, distinct from its
      // foreground and BG1 labels.
      var name = RenderFormat.SUBROUTINE_PREFIX + sub.Name + "_BG2";

      var endmacro = CodegenCommand.Bg2ReturnMacroName;

      codes.AddCode(
        new NyasmLabel(name));

      // Created fresh for this rendering, so all steps of this body share one BG2 path instance.
      var path = new QCodeBgPath2();
      {
        foreach (var step in sub.StepsImpl)
        {
          // As in the other renderings, both path fields are reassigned before each step's codegen
          // because the step objects are shared across contexts.
          step.FgPath = null;
          step.BgPath = path;

          codes.AddCode(step.codegen(provider));
        }
      }

      // Ends the body with the BG2 return macro, which restores from the BG2 save registers.
      codes
        .AddCode(
          new NyasmCommand(endmacro));

      codes.AddCode(NyasmLineSeparator.Instance);

      return codes;
    }

    private IEnumerable<INyasmCode> collectFgChecker(IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();
      // For NY8B062 the test starts from the zero loaded by MVLA, applies ORM with each of the
      // four save registers, then uses CNZZ. Other families copy RPT0 into the TEMP register, OR
      // the other three into it, and test TEMP with CPMZ. Both forms leave the foreground page
      // selected for the return macro's copy.
      if (opt.ChipFamily == ChipFamily.NY8B062)
        yield return new NyasmCodeCollection()
          .AddCode(
            new NyasmCommand("LOCAL", CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MPG,
              RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_FG_PAGE)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVLA,
              CodegenHelper.AsExpression(0)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT1)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT2)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT3)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.CNZZ))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.JMP,
              CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.XJMPMAIN,
              CodegenHelper.AsExpression("@@MAIN")))
          .AddCode(
            new NyasmLabel("RETURN"));
      else
        yield return new NyasmCodeCollection()
          .AddCode(
            new NyasmCommand("LOCAL", CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MPG,
              RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_FG_PAGE)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT1)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT2)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_RPT3)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.CPMZ,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_FG_TEMP)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.JMP,
              CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.XJMPMAIN,
              CodegenHelper.AsExpression("@@MAIN")))
          .AddCode(
            new NyasmLabel("RETURN"));
    }

    /// <summary>
    /// Same check as collectFgChecker, but on the BG1 page and BG1 save registers; the non-NY8B062
    /// form accumulates into the BG1 TEMP register.
    /// </summary>
    private IEnumerable<INyasmCode> collectBg1Checker(IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();
      // The family test is repeated in each checker, so changing which families use the ORM/CNZZ
      // form means editing all three checkers.
      if (opt.ChipFamily == ChipFamily.NY8B062)
        yield return new NyasmCodeCollection()
          .AddCode(
            new NyasmCommand("LOCAL", CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MPG,
              RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_BG1_PAGE)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVLA,
              CodegenHelper.AsExpression(0)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT1)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT2)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT3)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.CNZZ))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.JMP,
              CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.XJMPMAIN,
              CodegenHelper.AsExpression("@@MAIN")))
          .AddCode(
            new NyasmLabel("RETURN"));
      else
        yield return new NyasmCodeCollection()
          .AddCode(
            new NyasmCommand("LOCAL", CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MPG,
              RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_BG1_PAGE)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT1)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT2)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_RPT3)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.CPMZ,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG1_TEMP)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.JMP,
              CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.XJMPMAIN,
              CodegenHelper.AsExpression("@@MAIN")))
          .AddCode(
            new NyasmLabel("RETURN"));
    }

    /// <summary>
    /// Same check for background 2, on the BG2 page and save registers, with BG2 TEMP as the
    /// accumulation register in the non-NY8B062 form.
    /// </summary>
    private IEnumerable<INyasmCode> collectBg2Checker(IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();
      // NY8B062 again takes the ORM/CNZZ form; every other family takes the TEMP/CPMZ form,
      // matching the foreground and BG1 checkers.
      if (opt.ChipFamily == ChipFamily.NY8B062)
        yield return new NyasmCodeCollection()
          .AddCode(
            new NyasmCommand("LOCAL", CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MPG,
              RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_BG2_PAGE)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVLA,
              CodegenHelper.AsExpression(0)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT1)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT2)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT3)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.CNZZ))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.JMP,
              CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.XJMPMAIN,
              CodegenHelper.AsExpression("@@MAIN")))
          .AddCode(
            new NyasmLabel("RETURN"));
      else
        yield return new NyasmCodeCollection()
          .AddCode(
            new NyasmCommand("LOCAL", CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MPG,
              RegisterPageHelper.AsExpression(RegisterPage.SUBROUTINE_BG2_PAGE)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT0)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVAM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT1)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT2)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.MVMA,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_RPT3)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.ORM,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_TEMP)))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.CPMZ,
              RegisterNameHelper.AsExpression(RegisterName.SUBROUTINE_BG2_TEMP)))
          .AddCode(
            new NyasmCommand(AsmCommandNY45.JMP,
              CodegenHelper.AsExpression("RETURN")))

          .AddCode(
            new NyasmCommand(AsmCommandNY45.XJMPMAIN,
              CodegenHelper.AsExpression("@@MAIN")))
          .AddCode(
            new NyasmLabel("RETURN"));
    }
  }
}
