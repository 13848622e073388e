/*
 * Turns the program's low-voltage-detect (LVD) paths, options and config into assembler
 * definitions and a fallback routine. Collect pulls the path, option and config services from the
 * provider and fills the definitions list and routine collection in place, so it must run before
 * Definitions or Routines are read. Each call appends to these lists rather than replacing them.
 * The master LVD flag is on when any leveled Lvd path exists, a plain Lvd path exists, or the LVD
 * config is set. When LVD is on but no plain Lvd path exists, a stub routine is emitted so that
 * L_QCP_LVD still has a target.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class LvdCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider
    {
        /// <summary>
        /// Pairs one LVD level's QC source text with its assembler label name.
        /// </summary>
        private class LvdInfo
        {
            public string QcText { get; set; }
            public string AsmPathName { get; set; }
        }

        private List<NyasmDefinition> defs = new List<NyasmDefinition>();
        private NyasmCodeCollection routines = new NyasmCodeCollection();

        /// <summary>
        /// Keyed by leveled path type. It is filled once by the static constructor and shared by
        /// every instance.
        /// </summary>
        private static Dictionary<PathType, LvdInfo> lvdInfo;

        static LvdCollector()
        {
            lvdInfo = new Dictionary<PathType, LvdInfo>();
            lvdInfo[PathType.Lvd_2v0] = new LvdInfo { QcText = "Lvd_2v0", AsmPathName = "L_QCP_LVD_2V0" };
            lvdInfo[PathType.Lvd_2v2] = new LvdInfo { QcText = "Lvd_2v2", AsmPathName = "L_QCP_LVD_2V2" };
            lvdInfo[PathType.Lvd_2v4] = new LvdInfo { QcText = "Lvd_2v4", AsmPathName = "L_QCP_LVD_2V4" };
            lvdInfo[PathType.Lvd_2v8] = new LvdInfo { QcText = "Lvd_2v8", AsmPathName = "L_QCP_LVD_2V8" };
            lvdInfo[PathType.Lvd_3v0] = new LvdInfo { QcText = "Lvd_3v0", AsmPathName = "L_QCP_LVD_3V0" };
            lvdInfo[PathType.Lvd_3v3] = new LvdInfo { QcText = "Lvd_3v3", AsmPathName = "L_QCP_LVD_3V3" };
            lvdInfo[PathType.Lvd_3v6] = new LvdInfo { QcText = "Lvd_3v6", AsmPathName = "L_QCP_LVD_3V6" };
            lvdInfo[PathType.Lvd_max] = new LvdInfo { QcText = "Lvd_max", AsmPathName = "L_QCP_LVD_Max" };
        }

        public IEnumerable<INyasmCodeCollection> Routines
        {
            // Wraps the single routines collection in a one-element array. Its content exists only
            // after Collect has run.
            get { return new NyasmCodeCollection[] { routines }; }
        }

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            IOptionService optService = provider.GetService<IOptionService>();
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();

            PathType[] vdPathTyes = new PathType[]
            {
                PathType.Lvd_2v0, PathType.Lvd_2v2, PathType.Lvd_2v4, PathType.Lvd_2v8,
                PathType.Lvd_3v0, PathType.Lvd_3v3, PathType.Lvd_3v6, PathType.Lvd_max,
            };

            // The three checks are OR'd. For example, a program whose only LVD path is Lvd_3v3,
            // with no LVD config, still gets LVD enabled. These checks test path types over all of
            // Paths without a thread argument.
            bool enableLvd = pathService.Paths.Any(o => vdPathTyes.Contains(o.Type))
                             || pathService.Paths.Any(o => o.Type == PathType.Lvd)
                             || configService.IsAnySet(ConfigId.LVD);

            // The level flags use a by-name lookup restricted to ThreadType.FG, so they can differ
            // from enableLvd, which has no thread filter.
            bool lv0 = pathService.Exists("Lvd_2v0", ThreadType.FG);
            bool lv1 = pathService.Exists("Lvd_2v2", ThreadType.FG);
            bool lv2 = pathService.Exists("Lvd_2v4", ThreadType.FG);
            bool lv3 = pathService.Exists("Lvd_2v8", ThreadType.FG);
            bool lv4 = pathService.Exists("Lvd_3v0", ThreadType.FG);
            bool lv5 = pathService.Exists("Lvd_3v3", ThreadType.FG);
            bool lv6 = pathService.Exists("Lvd_3v6", ThreadType.FG);
            bool lv7 = pathService.Exists("Lvd_max", ThreadType.FG);

            // LVD is written first, then LVD_LV0 to LVD_LV7 in the same order as the levels 2v0,
            // 2v2, 2v4, 2v8, 3v0, 3v3, 3v6 and max.
            defs.Add(new NyasmDefinition { Name = "LVD", Value = enableLvd ? FirmwareApi.Enable : FirmwareApi.Disable });

            defs.Add(new NyasmDefinition { Name = "LVD_LV0", Value = lv0 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV1", Value = lv1 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV2", Value = lv2 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV3", Value = lv3 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV4", Value = lv4 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV5", Value = lv5 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV6", Value = lv6 ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition { Name = "LVD_LV7", Value = lv7 ? FirmwareApi.Enable : FirmwareApi.Disable });
            // Enable results only when the LvdPod option value equals OptionSwitch.On. Any other
            // value yields Disable.
            defs.Add(new NyasmDefinition { Name = "LVD_POD", Value = OptionSwitch.On.Equals(optService.GetValue(OptionId.LvdPod)) ? FirmwareApi.Enable : FirmwareApi.Disable });

            // Debounce time: the option's value cast to int when LvdDbTime is set, otherwise 50.
            // For example, an unset option gives D_LVD_DbTime = 50.
            defs.Add(new NyasmDefinition { Name = "D_LVD_DbTime", Value = CodegenHelper.AsExpression(optService.IsOptionSet(OptionId.LvdDbTime) ? (int)optService.GetValue(OptionId.LvdDbTime) : 50) });

            //routines
            if (enableLvd)
            {
                // Binds L_QCP_LVD to the formatted "Lvd" path label so that assembler code can
                // refer to the handler by a fixed name.
                defs.Add(new NyasmDefinition { Name = "L_QCP_LVD", Value = CodegenHelper.AsExpression(RenderFormat.FormatPathLabel("Lvd")) });

                // Without a user-written Lvd path, a stub is generated under the same label. It
                // holds only an M_QCI_End for the FG thread, so the L_QCP_LVD reference resolves.
                if (!pathService.Paths.Any(o => o.Type == PathType.Lvd))
                {
                    routines.AddCode(
                        new NyasmLabel(RenderFormat.FormatPathLabel("Lvd")),
                        new NyasmCommand("M_QCI_End", FirmwareApi.FG),
                        NyasmLineSeparator.Instance);
                }
            }

        }
    }
}
