/*
 * Produces the assembler definitions for low-voltage detection, plus stub routines where a handler
 * label is needed but no path supplies one. Collect decides whether voltage detection is in use
 * from path types and LVD config, then writes LVDCtrl, LVD_POD, the debounce time, an enable flag
 * for each threshold type and label references. canonicalType lets a path of a chip-specific
 * voltage type match a generic threshold type. Definitions and Routines expose the two fields that
 * Collect fills, so Collect must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using ChipId = Quaneno.Core.MaskRomId;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    /// <summary>
    /// VoltageDetectionCollector
    /// </summary>
    internal class VoltageDetectionCollector :
        INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider
    {
        private List<NyasmDefinition> defs = new List<NyasmDefinition>();
        private NyasmCodeCollection routines = new NyasmCodeCollection();

        #region INyasmDefinitionProvider

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        #endregion

        #region INyasmRoutineProvider

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return new NyasmCodeCollection[] { this.routines }; }
        }

        #endregion

        #region INyasmContentProvider

        public void Collect(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var options = provider.GetService<IOptionService>();
            var configService = provider.GetService<IProgramConfigService>();

            // This is ChipProfile.IsLvdEnable's list minus Lvr, and Lvr is checked separately in
            // the next statement.
            var vdPathTyes =
                new[] { 
                    PathType.RTN, PathType.VTT, PathType.NOP, PathType.GT, 
                    PathType.LT, PathType.VDD_RISE, PathType.VDD_FALL, PathType.GND_RISE, 
                    PathType.GND_FALL, PathType.GND_END, PathType.EXT_RISE, PathType.EXT_FALL, 
                    PathType.THR_RISE, PathType.THR_FALL, PathType.Aging};

            // Voltage detection counts as used when any listed path type or an Lvr path exists, or
            // when any LVD config is set.
            var anyVD =
                pathService.Paths.Any(o => vdPathTyes.Contains(o.Type)) ||
                pathService.Paths.Any(o => o.Type == PathType.Lvr) ||
                configService.IsAnySet(ConfigId.LVD);

            defs.Add(
                new NyasmDefinition { Name = "LVDCtrl", Value = (anyVD ? 1 : 0).AsExpression() });

            // 1 only when the LvdPOD option equals OptionSwitch.On; an unset option gives 0.
            defs.Add(new NyasmDefinition
            {
                Name = "LVD_POD",
                Value =
                    OptionSwitch.On.Equals(options.GetValue(OptionId.LvdPOD))
                        ? 1.AsExpression()
                        : 0.AsExpression()
            });

            // 50 is used when the debounce option is not set.
            defs.Add(
                new NyasmDefinition
                {
                    Name = "D_LVD_DbTime",
                    Value =
                        (options.IsOptionSet(OptionId.LvdDebounceTime)
                            ? (int)options.GetValue(OptionId.LvdDebounceTime)
                            : 50).AsExpression()
                });

            // Each threshold type yields a name-to-label definition when it is enabled, and always
            // yields a flag named by its QC text.
            foreach (var type in new[] { PathType.LT, PathType.GT, PathType.NOP, PathType.VTT, PathType.RTN })
            {
                // A path matches either the generic type itself or the chip-specific type that
                // canonicalType maps it to.
                var path = pathService.Paths.FirstOrDefault(o => o.Type == type || o.Type== canonicalType(type, options));
                // The LVD config alone enables every one of the five types, even those with no
                // path.
                var enable = path != null || configService.IsAnySet(ConfigId.LVD);

                if (enable)
                {
                    // With no path, the label comes from the type's QC text, and the stub routine
                    // below is labelled from that same text.
                    var name = path == null ? type.QcText() : path.Name;
                    defs.Add(new NyasmDefinition
                    {
                        Name = string.Format("L_QCP_{0}", type),
                        Value = ("@@path_" + name).AsExpression()
                    });
                }

                // A null QC text gives an empty definition name.
                defs.Add(new NyasmDefinition { Name = type.QcText() ?? "", Value = enable ? 1.AsExpression() : 0.AsExpression() });

                // add none routime
                if (configService.IsAnySet(ConfigId.LVD) && path == null)
                {
                    routines.AddCode(new INyasmCode[]
                    {
                        new NyasmLabel(RenderFormat.FormatPathLabel(type.QcText())),
                        new NyasmCommand("M_QCI_End", FirmwareApi.FG),
                        NyasmLineSeparator.Instance
                    });
                }
            }

            // L_QCP_LVD always refers to the lvd path label; a stub 'lvd' routine is added when no
            // Lvr path supplies that label.
            if (anyVD)
            {
                defs.Add(new NyasmDefinition { Name = "L_QCP_LVD", Value = "@@path_lvd".AsExpression() });

                if (!pathService.Paths.Any(o => o.Type == PathType.Lvr))
                {
                    //add none routime
                    routines.AddCode(new INyasmCode[]
                    {
                        new NyasmLabel(RenderFormat.FormatPathLabel("lvd")),
                        new NyasmCommand("M_QCI_End", FirmwareApi.FG),
                        NyasmLineSeparator.Instance
                    });
                }
            }
        }

        /// <summary>
        /// Maps a threshold type to the type used on this chip.
        /// </summary>
        private PathType canonicalType(PathType type, IOptionService options)
        {
            // A null mapping leaves the type unchanged, which applies to every chip other than
            // NY6BX, NY6CX and NY6P025A.
            IDictionary<PathType, PathType> mapping = null;
            if (options.ChipSeries == ChipGroup.NY6BX || options.ChipSeries == ChipGroup.NY6CX)
                mapping = Info.LvdPathMappingNY6BC;
            else if (options.Body.Id == ChipId.NY6P025A)
            {
                // On NY6P025A, LvdSelect LVD_AP3 picks the LVD1 table, and any other selection
                // picks the LVD2 table.
                mapping = (LvdSelect)options.GetValue(OptionId.LvdSelect) == LvdSelect.LVD_AP3
                    ? Info.LvdPathMappingNY6P025A_LVD1
                    : Info.LvdPathMappingNY6P025A_LVD2;
            }
            // The tables are keyed Voltage0..Voltage4; a type they do not name keeps its own type.
            PathType mapped;
            return mapping != null && mapping.TryGetValue(type, out mapped) ? mapped : type;
        }

        #endregion
    }
}
