/*
 * Builds the assembler text for user subroutines: each subroutine body is emitted once for each
 * thread flag it has (FG, BG1, BG2), and a set of save, call and return macros is emitted for
 * every thread that got at least one body. Collect is the single entry point. It reads the
 * subroutine list from ISubroutineService, appends bodies to the routines collection and macros to
 * the macros collection, and the Macros and Routines properties hand those two collections out.
 * The three macro builders differ only in the names, page and registers they use, and the three
 * body builders mainly in the path object and the return macro. The call macro stores a return
 * label in four per-thread registers and jumps to the body, and each body ends with the return
 * macro, which tests and uses those same registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;

using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
    /// <summary>
    /// Each instance owns one macros collection and one routines collection that Collect appends
    /// to. Nothing resets them, so a second Collect call on the same instance appends a second copy
    /// of every header, body and macro set.
    /// </summary>
    class SubroutineCodeCollector  :  INyasmContentProvider , INyasmMacroProvider , INyasmRoutineProvider
    {
        /// <summary>
        /// Receives the macro header block and the per-thread save, call and return macro sets, and
        /// is filled only by Collect.
        /// </summary>
        private NyasmCodeCollection macros = new NyasmCodeCollection();
        /// <summary>
        /// Receives the routines header block and every subroutine body, in service order, with
        /// each subroutine's FG, BG1 and BG2 bodies placed in that order.
        /// </summary>
        private NyasmCodeCollection routines = new NyasmCodeCollection();
        /// <summary>
        /// Yields the field itself on each enumeration. Reading before Collect gives an empty
        /// collection, and code added later still shows through the yielded object.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Macros
        {
            get
            {
                yield return macros;
            }
        }
        /// <summary>
        /// Uses the same single-item pattern as Macros, handing out the routines field.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                yield return routines;
            }
        }

        /// <summary>
        /// Must run before the consumers read Macros and Routines. Bodies are emitted first so that
        /// the three flags can record which threads need macro sets. For example, a subroutine used
        /// only in FG and BG2 yields an FG body and a BG2 body, then FG and BG2 macros, and no BG1
        /// macros.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            ISubroutineService sub_srv = provider.GetService<ISubroutineService>();
            // With an empty list both collections stay empty, and not even the header comment
            // blocks are added.
            if(!sub_srv.Items.Any()) return; //no subroutines defined!!

            // Each flag is set once at least one body was emitted for that thread. A thread with
            // no users gets no macro definitions at all.
            var genFGRoutines = false;
            var genBG1Routines = false;
            var genBG2Routines = false;


            // The header is added before the loop, so it sits above the first body.
            routines.AddCode(NyasmBeginBlockComment.Instance);
            routines.AddCode(new NyasmComment("Subroutines"));
            routines.AddCode(NyasmEndBlockComment.Instance);
            // Each subroutine is checked against all three flags independently, so one subroutine
            // can produce up to three bodies. The same step objects are rendered for each of them,
            // which is why every body builder resets both step paths.
            foreach(var sub in sub_srv.Items)
            {
                if(sub.UsedInFg)
                {
                    routines.AddCode(collectSingleAsFg(sub,provider));
                    genFGRoutines = true;
                }
                if(sub.UsedInBg1)
                {
                    routines.AddCode(collectSingleAsBg1(sub,provider));
                    genBG1Routines = true;
                }
                if(sub.UsedInBg2)
                {
                    routines.AddCode(collectSingleAsBg2(sub, provider));
                    genBG2Routines = true;
                }
            }


            // The macro header is added whenever the list is non-empty, even when no subroutine
            // has any thread flag and no macro set follows it.
            macros.AddCode(NyasmBeginBlockComment.Instance);
            macros.AddCode(new NyasmComment("Macros for subroutine"));
            macros.AddCode(NyasmEndBlockComment.Instance);
            // One macro set per thread serves every subroutine of that thread, because the call
            // macro takes its target as the SUBROUTINE_NAME parameter.
            if(genFGRoutines)
            {
                macros.AddCode(collectFgCallMacros(sub_srv.Items,provider));
            }
            if(genBG1Routines)
            {
                macros.AddCode(collectBg1CallMacros(sub_srv.Items,provider));
            }
            if(genBG2Routines)
            {
                macros.AddCode(collectBg2CallMacros(sub_srv.Items,provider));
            }





        }

        /// <summary>
        /// Builds three FG macros in a fixed order: save, call, then return. The call macro invokes
        /// the save macro by name, so the save definition is placed ahead of it.
        /// </summary>
        private INyasmCodeCollection collectFgCallMacros(IEnumerable<QCodeSubroutine> subroutines,IServiceProvider provider)
        {
            var opts = provider.GetService<IOptionService>();
            INyasmCodeCollection result= new NyasmCodeCollection();
            //subroutine call : SAVE.RPT 
            var RETADDR = "RET_ADDR";
            // In the save macro, the RET_ADDR parameter is split into four parts by the Low0,
            // Low1, Mid0 and Mid1 expressions after an MPG naming SUB_FG_PAGE. Each part is paired
            // through an MVLA and MVAM pair with SUB_FG_RPT0 to SUB_FG_RPT3, in that order. The
            // return macro copies the registers in this same order.
            result.AddCode(new NyasmBeginMacro(CodegenCommand.FgSaveMacroName,new string[]{
                 RETADDR
            }))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_FG_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmLow0Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmLow1Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmMid0Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmMid1Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT3.AsExpression()))
            ;
            // This closes the save macro and builds the call macro. RET_ADDR is declared Local,
            // passed to the save macro, and placed as a label right after the JMP to
            // SUBROUTINE_NAME, so it marks where execution continues after the subroutine. The
            // code after that label writes 0 into all four registers. The return macro's zero test
            // reads these registers, so it finds them zero unless another save has run.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);
            //subroutine call : call
            result.AddCode(new NyasmBeginMacro(CodegenCommand.FgCallMacroName,new string[]{
                "SUBROUTINE_NAME"
            }))
            .AddCode(new NyasmCommand("Local",RETADDR.AsExpression()))
            .AddCode(new NyasmCommand(CodegenCommand.FgSaveMacroName,RETADDR.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.JMP,"SUBROUTINE_NAME".AsExpression()))
            .AddCode(new NyasmLabel(RETADDR))
            .AddCode(new NyasmComment("clear return address"))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_FG_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_FG_RPT3.AsExpression()))
            ;
            // This closes the call macro and builds the return macro. The four registers are
            // combined with ORM onto a 0 loaded by MVLA, so the combined value is non-zero when
            // any one part is non-zero; for example, parts 0,0,5,0 count as a set address. CNZZ
            // sits between that combine and the JMP to the local RETURN label, and the other path
            // emits XJMPMAIN to @@MAIN.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);
            //subroutine return : return
            result.AddCode(new NyasmBeginMacro(CodegenCommand.FgReturnMacroName,new string[]{}))

            .AddCode(new NyasmCommand("local",CodegenHelper.AsExpression("RETURN")))
            .AddCode(new NyasmComment("check whether return address is 0"))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_FG_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_FG_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_FG_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_FG_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_FG_RPT3.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.CNZZ))
            .AddCode(new NyasmCommand(AsmCommand.JMP,"RETURN".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN,"@@MAIN".AsExpression()))
            .AddCode(new NyasmLabel("RETURN"))
            .AddCode(new NyasmComment("return address is valid"))
            .AddCode(new NyasmIf(new NyasmGreaterEqualExpression(RegisterName.SUB_FG_RPT0.AsExpression(),48.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_FG_RPT0.AsExpression()),"RPT0".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_FG_RPT1.AsExpression()),"RPT1".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_FG_RPT2.AsExpression()),"RPT2".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_FG_RPT3.AsExpression()),"RPT3".AsExpression()))
            .AddCode(NyasmElse.Instance)
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_FG_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT0".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_FG_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT1".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_FG_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT2".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_FG_RPT3.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT3".AsExpression()))
            .AddCode(NyasmEndIf.Instance)
            .AddCode(new NyasmCommand(AsmCommand.LDPC))
            ;
            // The return macro ends with an assembler-time NyasmIf on SUB_FG_RPT0 >= 48 that picks
            // one of two copy forms. The first is an MVMR with each register's Low0 part; the
            // second is an MVMA and MVAM pair per register. Both copy into RPT0 to RPT3 in the
            // same order before LDPC. The choice depends only on the register symbol's value, not
            // on runtime data.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);

            // Collect appends this whole collection as one item after the macro header.
            return result;
        }

        /// <summary>
        /// Emits the same three macros as the FG builder, but with SUB_BG1_PAGE, the SUB_BG1_RPT
        /// registers and the Bg1 macro names. Any change to the macro layout has to be repeated in
        /// all three builders, or the threads will save and return differently.
        /// </summary>
        private INyasmCodeCollection collectBg1CallMacros(IEnumerable<QCodeSubroutine> subroutines,IServiceProvider provider)
        {
            var opts = provider.GetService<IOptionService>();
            INyasmCodeCollection result= new NyasmCodeCollection();
            //subroutine call : SAVE.RPT 
            var RETADDR = "RET_ADDR";
            // The BG1 save macro uses the same part-to-register pairing as FG, Low0 into RPT0
            // through Mid1 into RPT3.
            result.AddCode(new NyasmBeginMacro(CodegenCommand.Bg1SaveMacroName,new string[]{
                 RETADDR
            }))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_BG1_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmLow0Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmLow1Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmMid0Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmMid1Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT3.AsExpression()))
            ;
            // The BG1 call macro invokes the BG1 save macro, so a BG1 call never touches the FG or
            // BG2 return registers.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);
            //subroutine call : call
            result.AddCode(new NyasmBeginMacro(CodegenCommand.Bg1CallMacroName,new string[]{
                "SUBROUTINE_NAME"
            }))
            .AddCode(new NyasmCommand("Local",RETADDR.AsExpression()))
            .AddCode(new NyasmCommand(CodegenCommand.Bg1SaveMacroName,RETADDR.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.JMP,"SUBROUTINE_NAME".AsExpression()))
            .AddCode(new NyasmLabel(RETADDR))
            .AddCode(new NyasmComment("clear return address"))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_BG1_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG1_RPT3.AsExpression()))
            ;
            // The BG1 return macro tests and copies only the SUB_BG1_RPT registers, with the same
            // 48 threshold and the same @@MAIN fallback as FG.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);
            //subroutine return : return
            result.AddCode(new NyasmBeginMacro(CodegenCommand.Bg1ReturnMacroName,new string[]{}))

            .AddCode(new NyasmCommand("local",CodegenHelper.AsExpression("RETURN")))
            .AddCode(new NyasmComment("check whether return address is 0"))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_BG1_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG1_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG1_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG1_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG1_RPT3.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.CNZZ))
            .AddCode(new NyasmCommand(AsmCommand.JMP,"RETURN".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN,"@@MAIN".AsExpression()))
            .AddCode(new NyasmLabel("RETURN"))
            .AddCode(new NyasmComment("return address is valid"))
            .AddCode(new NyasmIf(new NyasmGreaterEqualExpression(RegisterName.SUB_BG1_RPT0.AsExpression(),48.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG1_RPT0.AsExpression()),"RPT0".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG1_RPT1.AsExpression()),"RPT1".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG1_RPT2.AsExpression()),"RPT2".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG1_RPT3.AsExpression()),"RPT3".AsExpression()))
            .AddCode(NyasmElse.Instance)
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG1_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT0".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG1_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT1".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG1_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT2".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG1_RPT3.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT3".AsExpression()))
            .AddCode(NyasmEndIf.Instance)
            .AddCode(new NyasmCommand(AsmCommand.LDPC))
            ;
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);

            return result;
        }
        /// <summary>
        /// Emits the BG2 copy of the macro set, using SUB_BG2_PAGE, the SUB_BG2_RPT registers and
        /// the Bg2 macro names.
        /// </summary>
        private INyasmCodeCollection collectBg2CallMacros(IEnumerable<QCodeSubroutine> subroutines,IServiceProvider provider)
        {
            var opts = provider.GetService<IOptionService>();
            INyasmCodeCollection result= new NyasmCodeCollection();
            //subroutine call : SAVE.RPT 
            var RETADDR = "RET_ADDR";
            // The BG2 save macro keeps the Low0, Low1, Mid0, Mid1 to RPT0..RPT3 order that the BG2
            // return macro depends on.
            result.AddCode(new NyasmBeginMacro(CodegenCommand.Bg2SaveMacroName,new string[]{
                 RETADDR
            }))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_BG2_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmLow0Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmLow1Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmMid0Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,new NyasmMid1Expression(RETADDR.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT3.AsExpression()))
            ;
            // The BG2 call macro invokes the BG2 save macro and clears the SUB_BG2_RPT registers
            // after its return label.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);
            //subroutine call : call
            result.AddCode(new NyasmBeginMacro(CodegenCommand.Bg2CallMacroName,new string[]{
                "SUBROUTINE_NAME"
            }))
            .AddCode(new NyasmCommand("Local",RETADDR.AsExpression()))
            .AddCode(new NyasmCommand(CodegenCommand.Bg2SaveMacroName,RETADDR.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.JMP,"SUBROUTINE_NAME".AsExpression()))
            .AddCode(new NyasmLabel(RETADDR))
            .AddCode(new NyasmComment("clear return address"))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_BG2_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,RegisterName.SUB_BG2_RPT3.AsExpression()))
            ;
            // The BG2 return macro keeps its RETURN label local to each expansion, like the other
            // threads do.
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);
            //subroutine return : return
            result.AddCode(new NyasmBeginMacro(CodegenCommand.Bg2ReturnMacroName,new string[]{}))

            .AddCode(new NyasmCommand("local",CodegenHelper.AsExpression("RETURN")))
            .AddCode(new NyasmComment("check whether return address is 0"))
            .AddCode(new NyasmCommand(AsmCommand.MPG,RegisterPage.SUB_BG2_PAGE.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVLA,0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG2_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG2_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG2_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.ORM,RegisterName.SUB_BG2_RPT3.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.CNZZ))
            .AddCode(new NyasmCommand(AsmCommand.JMP,"RETURN".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.XJMPMAIN,"@@MAIN".AsExpression()))
            .AddCode(new NyasmLabel("RETURN"))
            .AddCode(new NyasmComment("return address is valid"))
            .AddCode(new NyasmIf(new NyasmGreaterEqualExpression(RegisterName.SUB_BG2_RPT0.AsExpression(),48.AsExpression())))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG2_RPT0.AsExpression()),"RPT0".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG2_RPT1.AsExpression()),"RPT1".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG2_RPT2.AsExpression()),"RPT2".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMR,new NyasmLow0Expression(RegisterName.SUB_BG2_RPT3.AsExpression()),"RPT3".AsExpression()))
            .AddCode(NyasmElse.Instance)
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG2_RPT0.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT0".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG2_RPT1.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT1".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG2_RPT2.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT2".AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVMA,RegisterName.SUB_BG2_RPT3.AsExpression()))
            .AddCode(new NyasmCommand(AsmCommand.MVAM,"RPT3".AsExpression()))
            .AddCode(NyasmEndIf.Instance)
            .AddCode(new NyasmCommand(AsmCommand.LDPC))
            ;
            result.AddCode(NyasmEndMacro.Instance)
            .AddCode(NyasmLineSeparator.Instance);

            return result;
        }

        /// <summary>
        /// Emits one FG body in three parts: the start label from SUBROUTINE_PREFIX with
        /// QCodeThread.FG, then each step's generated code, then an invocation of the FG return
        /// macro.
        /// </summary>
        private NyasmCodeCollection collectSingleAsFg(QCodeSubroutine sub,IServiceProvider provider)
        {
            NyasmCodeCollection result = new NyasmCodeCollection();

            var subLocalVarCnt = sub.UseLevel4 ? 4 : 4; //FG 에서는 최대 4bank 로컬변수 필요함.
            var subStartLabel = RenderFormat.SUBROUTINE_PREFIX(sub.Name,QCodeThread.FG);

                result.AddCode(new NyasmLabel(subStartLabel));
            // One path object is created per body and shared by every step in it. FgPath is set
            // and BgPath cleared because the same step objects are also rendered for BG1 and BG2,
            // and they must not keep the other thread's path.
            var fgPath = new NY9TQCodePath();
            foreach(var step in sub.StepsImpl)
            {
                step.FgPath = fgPath;
                step.BgPath = null;
                // Each step's codegen runs after its path fields are assigned, so the assignments
                // must stay ahead of this call.
                result.AddCode(step.codegen(provider));
            }
            // The body ends with the return macro, so control leaves through the saved return
            // registers rather than running on into whatever follows in the routines collection.
            result.AddCode(new NyasmCommand(CodegenCommand.FgReturnMacroName))
                .AddCode(NyasmLineSeparator.Instance);

            return result;
        }
        /// <summary>
        /// Emits the same three-part body as the FG builder, but with QCodeThread.BG1, a
        /// NY9TQCodeBgPath1 in BgPath, and the BG1 return macro.
        /// </summary>
        private NyasmCodeCollection collectSingleAsBg1(QCodeSubroutine sub,IServiceProvider provider)
        {
            NyasmCodeCollection result = new NyasmCodeCollection();

            var subStartLabel = RenderFormat.SUBROUTINE_PREFIX(sub.Name,QCodeThread.BG1);
            var returnCommand = CodegenCommand.Bg1ReturnMacroName;

            result.AddCode(new NyasmLabel(subStartLabel));
            // FgPath is cleared here so that a step rendered for FG earlier in the same Collect
            // loop does not keep its FG path.
            var bg1Path = new NY9TQCodeBgPath1();
            foreach(var step in sub.StepsImpl)
            {
                step.FgPath = null;
                step.BgPath = bg1Path;
                // The steps emit in the order StepsImpl yields them, so the body's code order
                // follows that list.
                result.AddCode(step.codegen(provider));
            }
            result.AddCode(new NyasmCommand(returnCommand))
            .AddCode(NyasmLineSeparator.Instance);

            return result;
        }
        /// <summary>
        /// Emits the same three-part body again, this time with QCodeThread.BG2, a NY9TQCodeBgPath2
        /// and the BG2 return macro.
        /// </summary>
        private NyasmCodeCollection collectSingleAsBg2(QCodeSubroutine sub,IServiceProvider provider)
        {
            NyasmCodeCollection result = new NyasmCodeCollection();

            var subStartLabel = RenderFormat.SUBROUTINE_PREFIX(sub.Name,QCodeThread.BG2);
            var returnCommand = CodegenCommand.Bg2ReturnMacroName;

            result.AddCode(new NyasmLabel(subStartLabel));
            // A fresh BG2 path is created for each body, so state from a BG1 rendering of the same
            // steps is not shared with this one.
            var bg2Path = new NY9TQCodeBgPath2();
            foreach(var step in sub.StepsImpl)
            {
                step.FgPath = null;
                step.BgPath = bg2Path;
                result.AddCode(step.codegen(provider));
            }
            // The BG2 return macro is the one emitted by collectBg2CallMacros, which Collect
            // produces whenever this builder has run at least once.
            result.AddCode(new NyasmCommand(returnCommand))
            .AddCode(NyasmLineSeparator.Instance);

            return result;
        }
    }
}
