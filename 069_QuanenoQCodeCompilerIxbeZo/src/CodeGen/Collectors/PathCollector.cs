/*
 * Turns the program's paths into Nyasm assembler definitions and routine code. Collect first hooks
 * a post-process onto the Sleep entry of the static pathInfoCollection table. It then builds
 * enable/disable definitions from which paths exist and which timers are configured. Last, it
 * emits every path's code into one collection: normal foreground paths, then special paths (with
 * defaults filled in from the table), then background paths. Definitions and Routines expose the
 * defs and routines lists, which nothing clears, so each Collect call appends another full set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// Acts as definition, content and routine provider for Nyasm output. Collect must run before
    /// Definitions or Routines are read, or both lists are empty.
    /// </summary>
    class PathCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider
    {
        /// <summary>
        /// Collect path definitions from programming information.
        /// </summary>
        /// <param name="provider">Service provider</param>
        public void Collect(IServiceProvider provider)
        {
            // First throws if no entry matches, but the static table always holds a "Sleep" entry.
            // The match is case-insensitive.
            var sleepInfo = pathInfoCollection.First(info => string.Compare("Sleep", info.Name, true) == 0);
            // pathInfoCollection is static, so this replaces the Sleep entry's hook for every
            // instance, capturing this call's provider. It must be set before collectPaths,
            // because collectSingleSpecialPath invokes PostProcess while emitting Sleep.
            sleepInfo.PostProcess = () => sleepPostProcess(provider);

            collectDefs(provider);
            collectPaths(provider);
        }

        /// <summary>
        /// Collect macro define from programming information.
        /// </summary>
        /// <param name="provider">Service provider</param>
        private void collectDefs(IServiceProvider provider)
        {
            var service = provider.GetService<IPathService>();
            // The foreground thread is always enabled. BG1 and BG2 are enabled only when their
            // path lists are non-empty, matching the sections collectPaths emits.
            defs.Add(new NyasmDefinition() { Name = "FG_Enable", Value = FirmwareApi.Enable });
            defs.Add(new NyasmDefinition() { Name = "BG1_Enable", Value = service.Bg1Paths.Any() ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "BG2_Enable", Value = service.Bg2Paths.Any() ? FirmwareApi.Enable : FirmwareApi.Disable });
            
            // Get can return null. Unlike the other flags, PowerOn counts as used only when it
            // exists and has at least one step, so an empty PowerOn path gives Disable.
            var pop = service.Get("PowerOn", ThreadType.FG);
            defs.Add(new NyasmDefinition() { Name = "QC_PopUsed", Value = pop != null && pop.Steps.Any() ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_MainUsed", Value = service.Exists("Main", ThreadType.FG) ? FirmwareApi.Enable : FirmwareApi.Disable  });
            defs.Add(new NyasmDefinition() { Name = "QC_IntBtUsed", Value = service.Exists("Interrupt", ThreadType.FG) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_SleepUsed", Value = service.Exists("Sleep", ThreadType.FG) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_WakeupUsed", Value = service.Exists("Wakeup", ThreadType.FG) ? FirmwareApi.Enable : FirmwareApi.Disable });

            // These four flags look only at user-defined foreground paths. No configuration
            // setting can turn them on.
            bool hasTimerPath1mS = service.Exists("1ms", ThreadType.FG);
            bool hasTimerPath2mS = service.Exists("2ms", ThreadType.FG);
            bool hasTimerPath4mS = service.Exists("4ms", ThreadType.FG);
            bool hasTimerPath8mS = service.Exists("8ms", ThreadType.FG);

            var configService = provider.GetService<IProgramConfigService>();
            // An interrupt-timer path counts as used if the user wrote it or the matching TIMERn
            // config is set. collectSpecialPaths adds a default Int_TmrN path under the same
            // config test, so the definition and the emitted label stay in step.
            bool hasIntPath0 = service.Exists("Int_Tmr0", ThreadType.FG) || configService.IsAnySet(ConfigId.TIMER0);
            bool hasIntPath1 = service.Exists("Int_Tmr1", ThreadType.FG) || configService.IsAnySet(ConfigId.TIMER1);
            bool hasIntPath2 = service.Exists("Int_Tmr2", ThreadType.FG) || configService.IsAnySet(ConfigId.TIMER2);
            bool hasIntPath3 = service.Exists("Int_Tmr3", ThreadType.FG) || configService.IsAnySet(ConfigId.TIMER3);

            // The general Timer switch is on if any of the eight timer or interrupt-timer flags is
            // true. For example, only TIMER2 being configured still gives Enable.
            defs.Add(new NyasmDefinition() { Name = "Timer", Value = (hasTimerPath1mS || hasTimerPath2mS || hasTimerPath4mS || hasTimerPath8mS || hasIntPath0 || hasIntPath1 || hasIntPath2 || hasIntPath3) ? FirmwareApi.Enable : FirmwareApi.Disable });
            // Path "1ms" maps to TMR_1024uS, "2ms" to TMR_2048uS, and so on. Only the name mapping
            // is made here.
            defs.Add(new NyasmDefinition() { Name = "TMR_1024uS", Value = hasTimerPath1mS ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "TMR_2048uS", Value = hasTimerPath2mS ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "TMR_4096uS", Value = hasTimerPath4mS ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "TMR_8192uS", Value = hasTimerPath8mS ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_IntTmr0Used", Value = hasIntPath0 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_IntTmr1Used", Value = hasIntPath1 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_IntTmr2Used", Value = hasIntPath2 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "QC_IntTmr3Used", Value = hasIntPath3 ? FirmwareApi.Enable : FirmwareApi.Disable });
            // TMR_IntSrv is on when any of the four interrupt-timer flags is true, independent of
            // the periodic-timer paths.
            defs.Add(new NyasmDefinition() { Name = "TMR_IntSrv", Value = (hasIntPath0 || hasIntPath1 || hasIntPath2 || hasIntPath3) ? FirmwareApi.Enable : FirmwareApi.Disable });
            // Built from the same RenderFormat.FormatPathLabel that collectSinglePath uses for
            // foreground labels, so this symbol names the label that path produces.
            defs.Add(new NyasmDefinition { Name = "L_QCP_PowerOn", Value = RenderFormat.FormatPathLabel("PowerOn").AsExpression() });
            defs.Add(new NyasmDefinition { Name = "QC_IOEErrUsed", Value = service.Exists("IoExp_CommFail", ThreadType.FG) ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        /// <summary>
        /// Collection paths from programming information.
        /// </summary>
        /// <param name="provider">Service provider</param>
        private void collectPaths(IServiceProvider provider)
        {
            var service = provider.GetService<IPathService>();
            var optSrv = provider.GetService<IOptionService>();
            var confSrv = provider.GetService<IProgramConfigService>();

            var coll = new NyasmCodeCollection();
            // Each section is framed by a begin and end block comment around a title.
            coll.AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Paths"))
                .AddCode(NyasmEndBlockComment.Instance); ;

            // Only NORMAL paths are emitted here, as foreground code. All other path types go
            // through collectSpecialPaths, which uses the fixed labels from the table.
            foreach (var path in service.Paths.Where(o => o.Type == PathType.NORMAL))
            {
                coll.AddCode(collectSinglePath(path.Name, path.StepsImpl, provider));
            }

            // add special paths.
            coll.AddCode(collectSpecialPaths(provider));

            // A background section and its header are emitted only when that list has entries.
            // Background paths are not filtered by type, and each is emitted with its thread type.
            if (service.Bg1Paths.Any())
            {
                coll.AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Background1 paths"))
                    .AddCode(NyasmEndBlockComment.Instance);

                foreach (var path in service.Bg1Paths)
                {
                    coll.AddCode(collectSinglePath(path.Name, path.StepsImpl, provider, ThreadType.BG1));
                }
            }

            if (service.Bg2Paths.Any())
            {
                coll.AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Background2 paths"))
                    .AddCode(NyasmEndBlockComment.Instance);

                foreach (var path in service.Bg2Paths)
                {
                    coll.AddCode(collectSinglePath(path.Name, path.StepsImpl, provider, ThreadType.BG2));
                }
            }

            // Normal, special and background code all go into this single collection, in that
            // order.
            routines.Add(coll);
        }

        /// <summary>
        /// Collect a single path.
        /// </summary>
        /// <param name="name">Path name.</param>
        /// <param name="steps">Path steps.</param>
        /// <param name="provider">Service provider.</param>
        /// <param name="thread">Thread type</param>
        /// <returns>Nyasm code.</returns>
        private INyasmCodeCollection collectSinglePath(string name, IEnumerable<Step> steps, IServiceProvider provider, ThreadType thread = ThreadType.FG )
        {
            IOptionService optSrv = provider.GetService<IOptionService>();
            // Foreground paths use FormatPathLabel. BG1 and BG2 both use FormatBgPathLabel.
            string label = RenderFormat.FormatPathLabel(name);
            if (thread != ThreadType.FG)
                label = RenderFormat.FormatBgPathLabel(name);
            INyasmExpression pathType = null;

            // Picks the firmware thread constant passed to M_QCI_End. A ThreadType other than
            // these three leaves pathType null.
            switch (thread)
            {
                case ThreadType.FG:
                    pathType = FirmwareApi.FG;
                    break;
                case ThreadType.BG1:
                    pathType = FirmwareApi.BG1;
                    break;
                case ThreadType.BG2:
                    pathType = FirmwareApi.BG2;
                    break;
            }

            var coll = new NyasmCodeCollection();
            // Emitted layout: the label, each step's codegen output in sequence order, then the
            // end macro and a line separator.
            coll.AddCode(new NyasmLabel(label));

            foreach (var step in steps)
            {
                coll.AddCode(step.codegen(provider));
            }

            coll.AddCode(new NyasmCommand("M_QCI_End", pathType)).AddCode(NyasmLineSeparator.Instance);

            return coll;
        }

        /// <summary>
        /// Append special paths.
        /// </summary>
        /// <param name="provider">Service provider</param>
        /// <returns></returns>
        private INyasmCodeCollection collectSpecialPaths(IServiceProvider provider)
        {
            // append default special paths to 'Paths'.
            var pathSrv = provider.GetService<IPathService>();
            var configSrv = provider.GetService<IProgramConfigService>();
            // The sequence combines user paths of non-NORMAL type with table entries marked
            // RequireDefault (Sleep and Wakeup) that the user did not define. Each missing entry
            // becomes a new QCodePath carrying only its name. A program without Sleep still gets
            // an L_QCP_Sleep block. The query is deferred, so Exists runs when the loop below
            // enumerates it.
            var paths = pathSrv.Paths
                .Where(o=>o.Type != PathType.NORMAL)
                .Concat(pathInfoCollection.Where(o => o.RequireDefault && !pathSrv.Exists(o.Name, ThreadType.FG)).Select(o => new QCodePath() { Name = o.Name }));

            // Mirrors the hasIntPath tests in collectDefs. A configured timer with no user-written
            // handler gets a default Int_TmrN path, so its label and QC_IntTmrNUsed stay
            // consistent.
            if (configSrv.IsAnySet(ConfigId.TIMER0) && !pathSrv.Exists("Int_Tmr0", ThreadType.FG))
                paths = paths.Concat(new[] { new QCodePath(){ Name = "Int_Tmr0" } });
            if (configSrv.IsAnySet(ConfigId.TIMER1) && !pathSrv.Exists("Int_Tmr1", ThreadType.FG))
                paths = paths.Concat(new[] { new QCodePath() { Name = "Int_Tmr1" } });
            if (configSrv.IsAnySet(ConfigId.TIMER2) && !pathSrv.Exists("Int_Tmr2", ThreadType.FG))
                paths = paths.Concat(new[] { new QCodePath() { Name = "Int_Tmr2" } });
            if (configSrv.IsAnySet(ConfigId.TIMER3) && !pathSrv.Exists("Int_Tmr3", ThreadType.FG))
                paths = paths.Concat(new[] { new QCodePath() { Name = "Int_Tmr3" } });

            var coll = new NyasmCodeCollection();
            foreach (var path in paths)
            {
                // Name lookup is case-insensitive, so a path named "sleep" uses the "Sleep" entry.
                // Each special path's name is expected to match a table entry.
                var info = pathInfoCollection.FirstOrDefault(o => string.Compare(o.Name, path.Name, true) == 0);
                   
                // An SC_RX path is emitted with the IR_RX entry only when the SC_CTRL option is
                // set and its value equals SerialControlMode.IR. The steps stay the same; only the
                // label and flags change, giving L_QCP_IrRx instead of L_QCP_ScRx.
                if (info.Type == PathType.SC_RX)
                {
                    var optSrv = provider.GetService<IOptionService>();
                    if (optSrv.IsOptionSet(OptionId.SC_CTRL))
                    {
                        if (SerialControlMode.IR.Equals(optSrv.GetValue(OptionId.SC_CTRL)))
                        {
                            info = pathInfoCollection.First(o => o.Type == PathType.IR_RX);
                        }
                    }
                }

                coll.AddCode(collectSingleSpecialPath(info, path.StepsImpl, provider));
            }
            return coll;
        }

        /// <summary>
        /// Collect single special path.
        /// </summary>
        /// <param name="info">Path information.</param>
        /// <param name="steps">Path steps</param>
        /// <param name="provider">Service provider.</param>
        /// <returns></returns>
        private INyasmCodeCollection collectSingleSpecialPath(PathInfo info, IEnumerable<Step> steps, IServiceProvider provider)
        {
            // The last var-op step marks where the restore macro goes. It is null when the path
            // has no var-op steps, which suppresses both backup and restore.
            var lastVarOpStep = steps.OfType<AbstractStepVarOp>().LastOrDefault();

            var coll = new NyasmCodeCollection();
            // Special paths use the table's fixed AsmName rather than a formatted path name.
            coll.AddCode(new NyasmLabel(info.AsmName));

            // Backup is emitted only for entries flagged RequireVarOpBackup (Int_Tmr0–3 and
            // Interrupt) that contain a var-op step. For example, steps [A, V1, B, V2, C] give:
            // label, backup, A, V1, B, V2, restore, C, end.
            if (info.RequireVarOpBackup && lastVarOpStep != null)
            {
                coll.AddCode(new NyasmCommand(CodegenCommand.VarOpBackupMacroName));
            }

            // None of the static table's entries sets PreProcess; only Sleep's PostProcess is
            // assigned, in Collect.
            if (info.PreProcess != null)
            {
                coll.AddCode(info.PreProcess());
            }

            foreach (var step in steps)
            {
                coll.AddCode(step.codegen(provider));

                // The restore follows the last var-op step, compared with ==, so any steps after
                // it run after the restore.
                if (info.RequireVarOpBackup && lastVarOpStep != null && step == lastVarOpStep)
                {
                    coll.AddCode(new NyasmCommand(CodegenCommand.VarOpRestoreMacroName));
                }
            }

            // For Sleep, this calls sleepPostProcess, which reads the option service when the code
            // is generated.
            if (info.PostProcess != null)
            {
                coll.AddCode(info.PostProcess());
            }

            // Special paths always end with the foreground thread constant, unlike
            // collectSinglePath, which passes the path's own thread.
            coll.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                .AddCode(NyasmLineSeparator.Instance);

            return coll;
        }

        /// <summary>
        /// Returns an empty collection unless the NY5-compatible option is on. In that case, it
        /// returns a single M_QCI_NY5SlpJmpClr command placed after the Sleep path's steps.
        /// </summary>
        private INyasmCode sleepPostProcess(IServiceProvider provider)
        {
            NyasmCodeCollection retVal = new NyasmCodeCollection();

            var optService = provider.GetService<IOptionService>();
            if (optService.NY5Compatible)
            {
                retVal.AddCode(new NyasmCommand("M_QCI_NY5SlpJmpClr"));
            }

            return retVal;
        }

        /// <summary>
        /// One entry is added per collectPaths call, holding all path code for that run.
        /// </summary>
        private List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                return routines;
            }
        }

        /// <summary>
        /// Shared by all instances. Collect mutates the Sleep entry's PostProcess on it.
        /// </summary>
        private static List<PathInfo> pathInfoCollection;

        /// <summary>
        /// Name is matched case-insensitively against path names. AsmName is the emitted label.
        /// RequireDefault forces a default path when the user omits it. RequireVarOpBackup wraps
        /// var-op steps with backup and restore. PreProcess and PostProcess add code before and
        /// after the steps.
        /// </summary>
        private class PathInfo
        {
            public string Name;
            public PathType Type;
            public bool RequireVarOpBackup;
            public bool RequireDefault;
            public string AsmName;
            public Func<INyasmCode> PreProcess;
            public Func<INyasmCode> PostProcess;
        }

        /// <summary>
        /// Names are unique, so name lookups find one entry. IR_RX is the only entry with type
        /// IR_RX, which the SC_RX remapping relies on. Only the Lvd label is derived, via
        /// FormatPathLabel on the LVD type's QcText; the rest are literals.
        /// </summary>
        static PathCollector()
        {
            pathInfoCollection = new List<PathInfo>();
            // Sleep and Wakeup are the only entries with RequireDefault true, so their labels are
            // emitted even when the program defines neither.
            pathInfoCollection.Add(new PathInfo() { Name = "Sleep", Type = PathType.SLEEP, RequireDefault = true, RequireVarOpBackup = false, AsmName = "L_QCP_Sleep" });
            pathInfoCollection.Add(new PathInfo() { Name = "Wakeup", Type = PathType.WAKEUP, RequireDefault = true, RequireVarOpBackup = false, AsmName = "L_QCP_Wakeup" });
            pathInfoCollection.Add(new PathInfo() { Name = "Main", Type = PathType.MAIN, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_Main" });
            pathInfoCollection.Add(new PathInfo() { Name = "1ms", Type = PathType._1MS, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_1mS" });
            pathInfoCollection.Add(new PathInfo() { Name = "2ms", Type = PathType._2MS, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_2mS" });
            pathInfoCollection.Add(new PathInfo() { Name = "4ms", Type = PathType._4MS, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_4mS" });
            pathInfoCollection.Add(new PathInfo() { Name = "8ms", Type = PathType._8MS, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_8mS" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd", Type = PathType.LVD, RequireDefault = false, RequireVarOpBackup = false, AsmName = RenderFormat.FormatPathLabel((PathType.LVD).QcText()) });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_2v0", Type = PathType.LVD_2V0, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_2V0" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_2v2", Type = PathType.LVD_2V2, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_2V2" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_2v4", Type = PathType.LVD_2V4, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_2V4" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_2v8", Type = PathType.LVD_2V8, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_2V8"  });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_3v0", Type = PathType.LVD_3V0, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_3V0" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_3v3", Type = PathType.LVD_3V3, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_3V3" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_3v6", Type = PathType.LVD_3V6, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_3V6" });
            pathInfoCollection.Add(new PathInfo() { Name = "Lvd_max", Type = PathType.LVD_MAX, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_LVD_Max" });
            // The four interrupt-timer entries and Interrupt are the only ones that require a
            // var-op backup around their steps.
            pathInfoCollection.Add(new PathInfo() { Name = "Int_Tmr0", Type = PathType.INT_0, RequireDefault = false, RequireVarOpBackup = true, AsmName = "L_QCP_Tmr0" });
            pathInfoCollection.Add(new PathInfo() { Name = "Int_Tmr1", Type = PathType.INT_1, RequireDefault = false, RequireVarOpBackup = true, AsmName = "L_QCP_Tmr1" });
            pathInfoCollection.Add(new PathInfo() { Name = "Int_Tmr2", Type = PathType.INT_2, RequireDefault=false, RequireVarOpBackup = true, AsmName = "L_QCP_Tmr2" });
            pathInfoCollection.Add(new PathInfo() { Name = "Int_Tmr3", Type = PathType.INT_3, RequireDefault = false, RequireVarOpBackup = true, AsmName = "L_QCP_Tmr3" });
            pathInfoCollection.Add(new PathInfo() { Name = "Interrupt", Type = PathType.INTERRUPT, RequireDefault = false, RequireVarOpBackup = true, AsmName = "L_QCP_Interrupt" });
            pathInfoCollection.Add(new PathInfo() { Name = "SC_RX", Type = PathType.SC_RX, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_ScRx" });
            pathInfoCollection.Add(new PathInfo() { Name = "IR_RX", Type = PathType.IR_RX, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_IrRx" });
            pathInfoCollection.Add(new PathInfo() { Name = "SPI_EraseEnd", Type = PathType.SPI_ERSEND, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_SpiErs" });
            pathInfoCollection.Add(new PathInfo() { Name = "I2C_RX", Type = PathType.I2C_RX, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_I2cRx" });
            pathInfoCollection.Add(new PathInfo() { Name = "I2C_TX_Ok", Type = PathType.I2C_TXOK, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_I2cTxOk" });
            pathInfoCollection.Add(new PathInfo() { Name = "UART_RX", Type = PathType.UART_RX, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_UartRx" });
            pathInfoCollection.Add(new PathInfo() { Name = "IoExp_CommFail", Type = PathType.EXP_COM_ERROR, RequireDefault = false, RequireVarOpBackup = false, AsmName = "L_QCP_EXP_Error" });
        }
    }
}
