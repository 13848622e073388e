using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    /// <summary>
    /// Collects the assembly for every subroutine and the save, call and return macros used to
    /// enter and leave it. A subroutine is emitted once for each of FG, BG1 and BG2 it is used in;
    /// each copy saves its return address in the four slots of its own register page.
    /// </summary>
    internal class SubroutineCodeCollector : INyasmRoutineProvider, INyasmContentProvider, INyasmMacroProvider
    {
        private NyasmCodeCollection macros = new NyasmCodeCollection();
        private NyasmCodeCollection routines = new NyasmCodeCollection();

        public IEnumerable<INyasmCodeCollection> Macros
        {
            get { yield return macros; }
        }

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { yield return routines; }
        }

        /// <summary>
        /// The save, call and return macro names, the return address slots, their register page
        /// and the firmware path argument of one of FG, BG1 and BG2.
        /// </summary>
        private class Thread
        {
            public string Save, Call, Return, LabelSuffix;
            public RegisterName[] Slots;
            public RegisterPage Page;
            public INyasmExpression Path;
        }

        private static readonly Thread Fg = new Thread
        {
            Save = CodegenCommand.FgSaveMacroName, Call = CodegenCommand.FgCallMacroName, Return = CodegenCommand.FgReturnMacroName, LabelSuffix = "",
            Slots = new[] { RegisterName.SUB_FG_RPT0, RegisterName.SUB_FG_RPT1, RegisterName.SUB_FG_RPT2, RegisterName.SUB_FG_RPT3 },
            Page = RegisterPage.SUB_FG_PAGE, Path = FirmwareApi.FG,
        };

        private static readonly Thread Bg1 = new Thread
        {
            Save = CodegenCommand.Bg1SaveMacroName, Call = CodegenCommand.Bg1CallMacroName, Return = CodegenCommand.Bg1ReturnMacroName, LabelSuffix = "_BG1",
            Slots = new[] { RegisterName.SUB_BG1_RPT0, RegisterName.SUB_BG1_RPT1, RegisterName.SUB_BG1_RPT2, RegisterName.SUB_BG1_RPT3 },
            Page = RegisterPage.SUB_BG1_PAGE, Path = FirmwareApi.BG1,
        };

        private static readonly Thread Bg2 = new Thread
        {
            Save = CodegenCommand.Bg2SaveMacroName, Call = CodegenCommand.Bg2CallMacroName, Return = CodegenCommand.Bg2ReturnMacroName, LabelSuffix = "_BG2",
            Slots = new[] { RegisterName.SUB_BG2_RPT0, RegisterName.SUB_BG2_RPT1, RegisterName.SUB_BG2_RPT2, RegisterName.SUB_BG2_RPT3 },
            Page = RegisterPage.SUB_BG2_PAGE, Path = FirmwareApi.BG2,
        };

        /// <summary>
        /// Bodies are collected first; a thread's macros are emitted only if at least one body was
        /// generated for it, since they use that thread's register page.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var service = provider.GetService<ISubroutineService>();
            if (!service.Subroutines.Any())
            {
                return;
            }

            var used = new List<Thread>();
            routines.AddCode(NyasmBeginBlockComment.Instance);
            routines.AddCode(new NyasmComment("Subroutines"));
            routines.AddCode(NyasmEndBlockComment.Instance);
            foreach (var sub in service.Subroutines)
            {
                if (sub.UsedInFg)
                {
                    routines.AddCode(collectSingle(sub, Fg, provider));
                    if (!used.Contains(Fg)) used.Add(Fg);
                }
                if (sub.UsedInBg1)
                {
                    routines.AddCode(collectSingle(sub, Bg1, provider));
                    if (!used.Contains(Bg1)) used.Add(Bg1);
                }
                if (sub.UsedInBg2)
                {
                    routines.AddCode(collectSingle(sub, Bg2, provider));
                    if (!used.Contains(Bg2)) used.Add(Bg2);
                }
            }

            macros.AddCode(NyasmBeginBlockComment.Instance);
            macros.AddCode(new NyasmComment("Macros for subroutine"));
            macros.AddCode(NyasmEndBlockComment.Instance);
            foreach (var thread in new[] { Fg, Bg1, Bg2 }.Where(used.Contains))
            {
                macros.AddCode(collectMacros(thread, provider));
            }
        }

        /// <summary>
        /// The save macro stores the return label in four parts (Low0, Low1, Mid0, Mid1) in the
        /// thread's slots; the call macro saves a local return label, jumps and clears the slots
        /// on return; the return macro ends the thread when no address is saved, else loads the
        /// address into RPT0 to RPT3 (and clears RPT4, and RPT5 where the body has it) and jumps.
        /// </summary>
        private INyasmCodeCollection collectMacros(Thread thread, IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var coll = new NyasmCodeCollection();
            var retArg = "RET_ADDR";
            var page = new NyasmCommand(AsmCommand.MPG, thread.Page.AsExpression());

            coll.AddCode(new NyasmBeginMacro(thread.Save, retArg))
                .AddCode(page)
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, thread.Slots[0].AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmLow1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, thread.Slots[1].AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid0Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, thread.Slots[2].AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVLA, new NyasmMid1Expression(retArg.AsExpression())))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, thread.Slots[3].AsExpression()))
                .AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            // RET_ADDR is declared Local, so each expansion of the call macro gets its own label.
            coll.AddCode(new NyasmBeginMacro(thread.Call, "SUBROUTINE_NAME"))
                .AddCode(new NyasmCommand("Local", retArg.AsExpression()))
                .AddCode(new NyasmCommand(thread.Save, retArg.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "SUBROUTINE_NAME".AsExpression()))
                .AddCode(new NyasmLabel(retArg))
                .AddCode(new NyasmComment("clean return address"))
                .AddCode(page)
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()));
            foreach (var slot in thread.Slots)
            {
                coll.AddCode(new NyasmCommand(AsmCommand.MVAM, slot.AsExpression()));
            }
            coll.AddCode(NyasmEndMacro.Instance)
                .AddCode(NyasmLineSeparator.Instance);

            // The four slots are ORed into the accumulator starting from zero, so the test sees
            // zero only when no return address is saved.
            coll.AddCode(new NyasmBeginMacro(thread.Return))
                .AddCode(new NyasmCommand("Local", "IGNORE".AsExpression(), "RETURN".AsExpression()))
                .AddCode(new NyasmComment("check whether return address is 0"))
                .AddCode(page)
                .AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()));
            foreach (var slot in thread.Slots)
            {
                coll.AddCode(new NyasmCommand(AsmCommand.ORA, slot.AsExpression()));
            }
            coll.AddCode(new NyasmCommand(AsmCommand.JZ, "IGNORE".AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.JMP, "RETURN".AsExpression()))
                .AddCode(new NyasmLabel("IGNORE"))
                .AddCode(new NyasmCommand("M_QCI_End", thread.Path))
                .AddCode(new NyasmLabel("RETURN"))
                .AddCode(new NyasmComment("return address is valid, do return"));
            for (int i = 0; i < thread.Slots.Length; i++)
            {
                coll.AddCode(new NyasmCommand(AsmCommand.MVMA, thread.Slots[i].AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, ("RPT" + i).AsExpression()));
            }
            coll.AddCode(new NyasmCommand(AsmCommand.MVLA, 0.AsExpression()))
                .AddCode(new NyasmCommand(AsmCommand.MVAM, "RPT4".AsExpression()));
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
        /// The steps are given a fresh path of the thread's kind, so they generate code for that
        /// thread; every body ends with the thread's return macro.
        /// </summary>
        private NyasmCodeCollection collectSingle(QCodeSubroutine sub, Thread thread, IServiceProvider provider)
        {
            var coll = new NyasmCodeCollection();
            coll.AddCode(new NyasmLabel(RenderFormat.SUBROUTINE_PREFIX + sub.Name + thread.LabelSuffix));

            foreach (var step in sub.StepsImpl)
            {
                if (thread == Fg)
                {
                    step.ParentPath = step.FgPath = new QCodePath();
                    step.BgPath = null;
                }
                else
                {
                    step.ParentPath = step.BgPath = thread == Bg1 ? (QCodeBgPath)new QCodeBgPath1() : new QCodeBgPath2();
                    step.FgPath = null;
                }
                coll.AddCode(step.codegen(provider));
            }

            coll.AddCode(new NyasmCommand(thread.Return))
                .AddCode(NyasmLineSeparator.Instance);
            return coll;
        }
    }
}
