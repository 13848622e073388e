/*
 * Builds the assembler definitions and routines for the Lvd foreground paths. Collect reads the
 * option, program-config and path services, then works in three steps. First it adds
 * option-derived definitions. Next it adds one enable/disable define per numbered Lvd path. Last,
 * when config.Lvd is set, it adds routines. Each routine is a label, a group of the path's step
 * code and a jump to a return label. Results build up in the defs and routines lists, which
 * nothing clears, so a second Collect appends duplicates. The path table is static and shared by
 * every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class LvdCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider
    {
        /// <summary>
        /// Row of the static path table: the user path name to look up, the assembler label its
        /// routine gets, and where that routine jumps when done. NeedsEmtpy asks for a stub routine
        /// when the path is absent.
        /// </summary>
        private class PathInfo
        {
            public string UserCode;
            public bool NeedsEmtpy;
            public string AsmLabel;
            public string ReturnLabel;
        }

        /// <summary>
        /// Built once by the static constructor and only read afterwards. Its order is the order in
        /// which routines are emitted.
        /// </summary>
        private static List<PathInfo> pathInfoCollection;

        List<INyasmDefinition> defs = new List<INyasmDefinition>();
        List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();

        static LvdCollector()
        {
            pathInfoCollection = new List<PathInfo>();
            // Only this plain Lvd entry sets NeedsEmtpy and returns to L_QCP_LVD_RET. All later
            // entries jump back to @@main and produce nothing when their path is missing.
            pathInfoCollection.Add(new PathInfo {
                UserCode = "Lvd",
                AsmLabel = "L_QCP_LVD",
                NeedsEmtpy = true,
                ReturnLabel = "L_QCP_LVD_RET",
            });
            pathInfoCollection.Add(new PathInfo {
                UserCode = "Lvd_2v0",
                AsmLabel = "L_QCP_LVD_2V0",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_2v2",
                AsmLabel = "L_QCP_LVD_2V2",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_2v4",
                AsmLabel = "L_QCP_LVD_2V4",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_2v8",
                AsmLabel = "L_QCP_LVD_2V8",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_3v0",
                AsmLabel = "L_QCP_LVD_3V0",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_3v3",
                AsmLabel = "L_QCP_LVD_3V3",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_3v6",
                AsmLabel = "L_QCP_LVD_3V6",
                ReturnLabel = "@@main",
            });
            pathInfoCollection.Add(new PathInfo
            {
                UserCode = "Lvd_max",
                AsmLabel = "L_QCP_LVD_Max",
                ReturnLabel = "@@main",
            });
        }

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return routines; }
        }

        public void Collect(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfig>();
            var paths = provider.GetService<IPathService>();

            // pathDefs runs whatever config.Lvd holds, so the LVD_LV* names are always defined,
            // even when pathCodes emits no routines.
            optionDefs(options, config);
            pathDefs(paths);
            pathCodes(paths, config, provider);
        }

        /// <summary>
        /// Outside the NT110 series the values are fixed: channel 0x32 and LVD_POD enabled. Only
        /// NT110 takes both from the options.
        /// </summary>
        private void optionDefs(IOptionService options, IProgramConfig config)
        {
            var lvdChannel = 0x32;
            var lvdPod = true;
            if (options.Body.Series == ChipSeries.NT110)
            {
                lvdChannel = (int)options.GetValue(OptionId.LvdDurationTime);
                lvdPod = OptionSwitch.On.Equals(options.GetValue(OptionId.LVD_POD));
            }
            // Unlike the other two values, LVD follows the program config on every chip series.
            defs.Add(new NyasmDefinition { Name = "LVD", Value = config.Lvd ? FirmwareApi.Enable : FirmwareApi.Disable });
            // On a non-NT110 chip this is the expression for 0x32, i.e. 50.
            defs.Add(new NyasmDefinition { Name = "D_LVD_DbTime", Value = CodegenHelper.AsExpression(lvdChannel) });
            defs.Add(new NyasmDefinition { Name = "LVD_POD", Value = lvdPod ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        /// <summary>
        /// Maps the eight numbered paths, in table order, to LVD_LV0 through LVD_LV7. The plain Lvd
        /// path gets no define here. A new path needs both a table row and a line here.
        /// </summary>
        private void pathDefs(IPathService paths)
        {
            checkAndAddDefine("Lvd_2v0", "LVD_LV0", paths);
            checkAndAddDefine("Lvd_2v2", "LVD_LV1", paths);
            checkAndAddDefine("Lvd_2v4", "LVD_LV2", paths);
            checkAndAddDefine("Lvd_2v8", "LVD_LV3", paths);
            checkAndAddDefine("Lvd_3v0", "LVD_LV4", paths);
            checkAndAddDefine("Lvd_3v3", "LVD_LV5", paths);
            checkAndAddDefine("Lvd_3v6", "LVD_LV6", paths);
            checkAndAddDefine("Lvd_max", "LVD_LV7", paths);
        }

        /// <summary>
        /// Adds exactly one define per call: Enable when the path exists, otherwise Disable.
        /// </summary>
        private void checkAndAddDefine(string pathName, string defineName, IPathService paths)
        {
            var parsed = paths.ContainsFgPath(pathName);
            defs.Add(new NyasmDefinition { Name = defineName, Value = parsed ? FirmwareApi.Enable : FirmwareApi.Disable });
        }

        private void pathCodes(IPathService paths, IProgramConfig config, IServiceProvider provider)
        {
            // When Lvd is off, no routine is emitted, not even the L_QCP_LVD stub.
            if (!config.Lvd)
            {
                return;
            }

            foreach (var info in pathInfoCollection)
            {
                // A present path gets a full routine. An absent one gets a stub only if NeedsEmtpy
                // is set; otherwise no label is emitted at all.
                if (paths.ContainsFgPath(info.UserCode))
                {
                    collectSinglePath(paths.GetFgPath(info.UserCode), info, provider);
                }
                else if (info.NeedsEmtpy)
                {
                    collectEmptyPath(info);
                }
            }
        }

        /// <summary>
        /// Emits the path's steps in their order between the group markers. Items that are not Step
        /// are dropped by OfType and produce no code. The closing XJMP sends control to the row's
        /// ReturnLabel.
        /// </summary>
        private void collectSinglePath(IQCodePath path, PathInfo info, IServiceProvider provider)
        {
            var col = new NyasmCodeCollection()
                .AddCode(new NyasmLabel(info.AsmLabel))
                .AddCode(NyasmBeginGroupCode.Instance);
            foreach (var step in path.Steps.OfType<Step>())
            {
                col.AddCode(step.codegen(provider));
            }
            col.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(info.ReturnLabel)))
                .AddCode(NyasmEndGroupCode.Instance)
                .AddCode(NyasmLineSeparator.Instance);
            routines.Add(col);
        }

        private void collectEmptyPath(PathInfo info)
        {
            // Stub that only jumps to its ReturnLabel, keeping the L_QCP_LVD label defined for code
            // that jumps to it.
            routines.Add(new NyasmCodeCollection()
                .AddCode(new NyasmLabel(info.AsmLabel))
                .AddCode(NyasmBeginGroupCode.Instance)
                .AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(info.ReturnLabel)))
                .AddCode(NyasmEndGroupCode.Instance)
                .AddCode(NyasmLineSeparator.Instance));
        }
    }
}
