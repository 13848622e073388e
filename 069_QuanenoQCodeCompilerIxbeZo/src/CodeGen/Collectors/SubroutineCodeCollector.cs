/*
 * Generates the assembler text for QCode subroutines. Collect reads every subroutine from the
 * subroutine service and emits one labelled body for each context the subroutine is used in:
 * foreground, background 1 and background 2. It then emits the save, call and return macros for
 * each context that got at least one body. Each body ends with its context's return macro. Each
 * call macro stores a four-part return address in that context's own SUB_* registers before
 * jumping, so the contexts keep separate return storage. Output accumulates in two private
 * collections exposed through Routines and Macros, so Collect has to run before either is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    internal class SubroutineCodeCollector : INyasmRoutineProvider, INyasmContentProvider, INyasmMacroProvider
    {
        /// <summary>
        /// Receives the banner comment and the per-context macro sets. Collect only appends, so
        /// running it twice duplicates the headers and macros.
        /// </summary>
        private NyasmCodeCollection macros = new NyasmCodeCollection();
        /// <summary>
        /// Yields the single macros collection as a one-element sequence. Before Collect runs, or
        /// when there are no subroutines, that element is an empty collection rather than an empty
        /// sequence.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Macros
        {
            get
            {
                yield return macros;
            }
        }

        /// <summary>
        /// Receives the banner comment and one labelled body per subroutine and context, in the
        /// order of service.Subroutines.
        /// </summary>
        private NyasmCodeCollection routines = new NyasmCodeCollection();
        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                yield return routines;
            }
        }

        /// <summary>
        /// Fills both collections in two passes. Bodies are generated first so the three flags can
        /// record which contexts are in use. Only those contexts then get macros emitted, which
        /// keeps unused macro sets out of the output.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var service = provider.GetService<ISubroutineService>();
            // With no subroutines both collections stay empty, so not even the banner comments are
            // written.
            if (!service.Subroutines.Any())
            {
                return;
            }

            // Each flag goes true as soon as one subroutine is emitted for that context, so each
            // macro set is added at most once, however many subroutines share the context.
            var hasFgSub = false;
            var hasBg1Sub = false;
            var hasBg2Sub = false;

            // routines
            routines.AddCode(NyasmBeginBlockComment.Instance);
            routines.AddCode(new NyasmComment("Subroutines"));
            routines.AddCode(NyasmEndBlockComment.Instance);
            // A subroutine flagged for several contexts produces several bodies. For example, a
            // subroutine used in Fg and Bg2 is emitted twice, under two different labels, and its
            // steps are generated once per context.
            foreach (var sub in service.Subroutines)
            {
                if (sub.UsedInFg)
                {
                    routines.AddCode(collectSingleAsFg(sub, provider));
                    hasFgSub = true;
                }
                if (sub.UsedInBg1)
                {
                    routines.AddCode(collectSingleAsBg1(sub, provider));
                    hasBg1Sub = true;
                }
                if (sub.UsedInBg2)
                {
                    routines.AddCode(collectSingleAsBg2(sub, provider));
                    hasBg2Sub = true;
                }
            }

            // macros
            macros.AddCode(NyasmBeginBlockComment.Instance);
            macros.AddCode(new NyasmComment("Macros for subroutine"));
            macros.AddCode(NyasmEndBlockComment.Instance);
            // The order of the three checks fixes the order of the macro sets in the output: Fg
            // first, then Bg1, then Bg2.
            if (hasFgSub)
            {
                macros.AddCode(collectFgCallMacros(provider));
            }
            if (hasBg1Sub)
            {
                macros.AddCode(collectBg1CallMacros(provider));
            }
            if (hasBg2Sub)
            {
                macros.AddCode(collectBg2CallMacros(provider));
            }
        }

        /// <summary>
        /// Builds the three foreground macros: save, call and return. The call macro uses the save
        /// macro, and the return macro reads the SUB_FG_RPT0..3 registers that save writes and call
        /// clears afterwards. A zero in all four registers therefore means "no pending caller".
        /// </summary>
        private INyasmCodeCollection collectFgCallMacros(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var coll = new NyasmCodeCollection();

            // The same name serves as the save macro's parameter and as the local label that the
            // call macro places after its jump. Save therefore records the address just past the
            // JMP.
            var retArg = "RET_ADDR";
            // Splits the address argument into four parts with the Low0, Low1, Mid0 and Mid1
            // expressions. Each part is loaded and then stored into its own SUB_FG_RPT register,
            // so the four register names must stay in step with those in the return macro.
            coll.AddCode(new NyasmBeginMacro(CodegenCommand.FgSaveMacroName, retArg))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT3.AsExpression()))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            // Saves the return label, jumps to the subroutine, and on coming back zeroes all four
            // saved parts. A later return that is reached without a fresh call then finds zero and
            // takes the IGNORE branch.
            coll.AddCode(new NyasmBeginMacro(CodegenCommand.FgCallMacroName, "SUBROUTINE_NAME"))
                .AddCode(new NyasmCommand("Local", retArg.AsExpression()))
                .AddCode(new NyasmCommand(CodegenCommand.FgSaveMacroName, retArg.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "SUBROUTINE_NAME".AsExpression()))
                .AddCode(new NyasmLabel(retArg))
                .AddCode(new NyasmComment("clean return address"))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_FG_RPT3.AsExpression()))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            // ORs the four saved parts together. The two jumps that follow SZEZ choose between
            // IGNORE and RETURN depending on that zero test. IGNORE invokes M_QCI_End for the
            // foreground firmware target. RETURN copies the saved parts into RPT0..RPT3 and zeroes
            // RPT4 before RJMP.
            coll.AddCode(new NyasmBeginMacro(CodegenCommand.FgReturnMacroName))
                .AddCode(new NyasmCommand("Local", "IGNORE".AsExpression(), "RETURN".AsExpression()))
                .AddCode(new NyasmComment("check whether return address is 0"))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_FG_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_FG_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_FG_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_FG_RPT3.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.SZEZ))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "IGNORE".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "RETURN".AsExpression()))
                .AddCode(new NyasmLabel("IGNORE"))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                .AddCode(new NyasmLabel("RETURN"))
                .AddCode(new NyasmComment("return address is valid, do return"))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_FG_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT0".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_FG_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT1".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_FG_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT2".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_FG_RPT3.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT3".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT4".AsExpression()));
            // RPT5 is written only when the option body requires it. The store has no operand, so
            // it reuses the 0 just loaded for RPT4 and must stay directly after that store.
            if (CodegenHelper.NeedRpt5(opt.Body))
            {
                coll.AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT5".AsExpression()));
            }
            // RJMP closes the return path after every RPT register it needs has been set, so it
            // has to follow the optional RPT5 store.
            coll.AddCode(new NyasmCommand(AsmCommand.RJMP))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }
        /// <summary>
        /// Mirrors the foreground macros exactly, but uses the Bg1 macro names, the SUB_BG1_RPT
        /// registers and FirmwareApi.BG1 for the end call. A change to one context's macro sequence
        /// has to be repeated in the other two.
        /// </summary>
        private INyasmCodeCollection collectBg1CallMacros(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var coll = new NyasmCodeCollection();

            var retArg = "RET_ADDR";
            coll.AddCode(new NyasmBeginMacro(CodegenCommand.Bg1SaveMacroName, retArg))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT3.AsExpression()))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            coll.AddCode(new NyasmBeginMacro(CodegenCommand.Bg1CallMacroName, "SUBROUTINE_NAME"))
                .AddCode(new NyasmCommand("Local", retArg.AsExpression()))
                .AddCode(new NyasmCommand(CodegenCommand.Bg1SaveMacroName, retArg.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "SUBROUTINE_NAME".AsExpression()))
                .AddCode(new NyasmLabel(retArg))
                .AddCode(new NyasmComment("clean return address"))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG1_RPT3.AsExpression()))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            coll.AddCode(new NyasmBeginMacro(CodegenCommand.Bg1ReturnMacroName))
                .AddCode(new NyasmCommand("Local", "IGNORE".AsExpression(), "RETURN".AsExpression()))
                .AddCode(new NyasmComment("check whether return address is 0"))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG1_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG1_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG1_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG1_RPT3.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.SZEZ))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "IGNORE".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "RETURN".AsExpression()))
                .AddCode(new NyasmLabel("IGNORE"))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1))
                .AddCode(new NyasmLabel("RETURN"))
                .AddCode(new NyasmComment("return address is valid, do return"))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG1_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT0".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG1_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT1".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG1_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT2".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG1_RPT3.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT3".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT4".AsExpression()));
            // The same RPT5 condition as the foreground variant, evaluated against the same option
            // body.
            if (CodegenHelper.NeedRpt5(opt.Body))
            {
                coll.AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT5".AsExpression()));
            }
            coll.AddCode(new NyasmCommand(AsmCommand.RJMP))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }
        /// <summary>
        /// The background 2 counterpart of the save, call and return macros. It uses the
        /// SUB_BG2_RPT registers, the Bg2 macro names and FirmwareApi.BG2 in the IGNORE branch.
        /// </summary>
        private INyasmCodeCollection collectBg2CallMacros(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var coll = new NyasmCodeCollection();

            var retArg = "RET_ADDR";
            coll.AddCode(new NyasmBeginMacro(CodegenCommand.Bg2SaveMacroName, retArg))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT3.AsExpression()));
            // Ending the save macro in a separate statement yields the same sequence as in the Fg
            // and Bg1 variants.
            coll.AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            coll.AddCode(new NyasmBeginMacro(CodegenCommand.Bg2CallMacroName, "SUBROUTINE_NAME"))
                .AddCode(new NyasmCommand("Local", retArg.AsExpression()))
                .AddCode(new NyasmCommand(CodegenCommand.Bg2SaveMacroName, retArg.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "SUBROUTINE_NAME".AsExpression()))
                .AddCode(new NyasmLabel(retArg))
                .AddCode(new NyasmComment("clean return address"))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.SUB_BG2_RPT3.AsExpression()))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            coll.AddCode(new NyasmBeginMacro(CodegenCommand.Bg2ReturnMacroName))
                .AddCode(new NyasmCommand("Local", "IGNORE".AsExpression(), "RETURN".AsExpression()))
                .AddCode(new NyasmComment("check whether return address is 0"))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG2_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG2_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG2_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.ORA, RegisterName.SUB_BG2_RPT3.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.SZEZ))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "IGNORE".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "RETURN".AsExpression()))
                .AddCode(new NyasmLabel("IGNORE"))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2))
                .AddCode(new NyasmLabel("RETURN"))
                .AddCode(new NyasmComment("return address is valid, do return"))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG2_RPT0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT0".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG2_RPT1.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT1".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG2_RPT2.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT2".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.SUB_BG2_RPT3.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT3".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT4".AsExpression()));
            // The RPT5 store again depends on the 0 loaded for RPT4 immediately before it.
            if (CodegenHelper.NeedRpt5(opt.Body))
            {
                coll.AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT5".AsExpression()));
            }
            coll.AddCode(new NyasmCommand(AsmCommand.RJMP))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }

        /// <summary>
        /// Emits the foreground body: the label, the generated code of each step, then the
        /// foreground return macro. The label has no context suffix, unlike the Bg1 and Bg2 bodies.
        /// </summary>
        private NyasmCodeCollection collectSingleAsFg(QCodeSubroutine sub, IServiceProvider provider)
        {
            var coll = new NyasmCodeCollection();
            var asLevel4 = sub.UseLevel4;

            // For a subroutine named Foo the label is SUBROUTINE_PREFIX + "Foo", while the
            // background bodies use "Foo_BG1" and "Foo_BG2". The names therefore stay distinct
            // when one subroutine is emitted in several contexts.
            var prefix = RenderFormat.SUBROUTINE_PREFIX + sub.Name;
            coll.AddCode(new NyasmLabel(prefix));

            // A fresh QCodePath is assigned as each step's parent before codegen, so the steps
            // generate for the foreground context. The same step objects are reassigned by the
            // background variants, so after Collect a step keeps the path of the last context it
            // was generated for.
            var dummyPath = new QCodePath();
            foreach (var step in sub.StepsImpl)
            {
                step.ParentPath = dummyPath;
                coll.AddCode(step.codegen(provider));
            }

            // The body always ends by expanding the return macro. That macro jumps back through
            // the saved address, or ends the context when no address was saved.
            coll.AddCode(new NyasmCommand(CodegenCommand.FgReturnMacroName))
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }
        /// <summary>
        /// Emits the background 1 body under the "_BG1" label. The steps run with a QCodeBgPath1
        /// parent and the body ends with the Bg1 return macro.
        /// </summary>
        private NyasmCodeCollection collectSingleAsBg1(QCodeSubroutine sub, IServiceProvider provider)
        {
            var coll = new NyasmCodeCollection();

            var prefix = RenderFormat.SUBROUTINE_PREFIX + sub.Name + "_BG1";
            var retMacro = CodegenCommand.Bg1ReturnMacroName;
            coll.AddCode(new NyasmLabel(prefix));

            // The background path type passed as parent is the only thing that makes the steps
            // generate Bg1 code; the step list is the same one used for the other contexts.
            var dummyPath = new QCodeBgPath1();
            foreach (var step in sub.StepsImpl)
            {
                step.ParentPath = dummyPath;
                coll.AddCode(step.codegen(provider));
            }

            coll.AddCode(new NyasmCommand(retMacro))
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }
        /// <summary>
        /// Emits the background 2 body under the "_BG2" label. The steps run with a QCodeBgPath2
        /// parent and the body ends with the Bg2 return macro, which reads the SUB_BG2_RPT
        /// registers.
        /// </summary>
        private NyasmCodeCollection collectSingleAsBg2(QCodeSubroutine sub, IServiceProvider provider)
        {
            var coll = new NyasmCodeCollection();

            var prefix = RenderFormat.SUBROUTINE_PREFIX + sub.Name + "_BG2";
            var retMacro = CodegenCommand.Bg2ReturnMacroName;
            coll.AddCode(new NyasmLabel(prefix));

            var dummyPath = new QCodeBgPath2();
            foreach (var step in sub.StepsImpl)
            {
                step.ParentPath = dummyPath;
                coll.AddCode(step.codegen(provider));
            }

            // The Bg2 return macro must match the context of this body. Using another context's
            // macro would read that context's return registers instead.
            coll.AddCode(new NyasmCommand(retMacro))
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }
    }
}
