/*
 * Builds the assembler constants and the one lookup table that configure the QFID feature, taking
 * their values from compiler options, the program configuration and the recorded QFID state.
 * Collect gets its services from the provider and appends named definitions to defs in a fixed
 * order. Each of the enable, receive and slow pin groups emits either real pin values or zeros.
 * When the QFID_USE option is set, Collect also fills the table with a label followed by two data
 * entries per group-0 tag, each built by getTableEntry. Definitions and Tables only expose what
 * Collect has gathered, so defs stays empty until Collect runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    internal class QfidCodeCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        /// <summary>
        /// The same list instance is filled by Collect and returned by Definitions, so callers who
        /// hold the enumerable see later additions.
        /// </summary>
        private readonly List<INyasmDefinition> defs = new List<INyasmDefinition>();
        /// <summary>
        /// The only table this collector produces; Collect writes to it only when QFID_USE is set.
        /// </summary>
        private readonly INyasmCodeCollection table = new NyasmCodeCollection();

        public IEnumerable<INyasmDefinition> Definitions 
        {
            get { return defs; }
        }

        public IEnumerable<INyasmCodeCollection> Tables
        {
            // Each enumeration yields this one shared collection instance.
            get { yield return table; }
        }

        #region INyasmCodeCollector Members

        public void Collect(IServiceProvider provider)
        {
            IOptionService optionService = provider.GetService<IOptionService>();
            IQfidStateService qfidStateService = provider.GetService<IQfidStateService>();
            IProgramConfig config = provider.GetService<IProgramConfig>();

            // The value is 1 only when the option value equals OptionSwitch.Enabled; any other
            // value, including an unset one, gives 0. Every number expression in this method
            // passes the same 16, 4 arguments.
            defs.Add(new NyasmDefinition {
                Name = "QFID",
                Value = new NyasmNumberExpression(OptionSwitch.Enabled.Equals(optionService.GetValue(OptionId.QFID_USE)) ? 1 : 0, 16, 4) });

            // The value is 1 when either the VID or the PID option has a value, so setting only
            // one of them is enough.
            defs.Add(new NyasmDefinition {
                Name = "QFID_VPID",
                Value = new NyasmNumberExpression(
                    optionService.IsOptionSet(OptionId.QFID_VID) || optionService.IsOptionSet(OptionId.QFID_PID) ? 1 : 0,
                    16, 4)
            });

            // An unset option falls back to 0. The cast requires the stored value to be a boxed
            // int.
            defs.Add(new NyasmDefinition {
                Name = "D_QFID_VID",
                Value = new NyasmNumberExpression(
                    optionService.IsOptionSet(OptionId.QFID_VID) ? (int)optionService.GetValue(OptionId.QFID_VID) : 0,
                    16, 4) 
            });
            defs.Add(new NyasmDefinition { 
                Name = "D_QFID_PID",
                Value = new NyasmNumberExpression(
                    optionService.IsOptionSet(OptionId.QFID_PID) ? (int)optionService.GetValue(OptionId.QFID_PID) : 0,
                    16, 4)
            });
            // The stored count is written minus one. For example, an option value of 4 gives 3,
            // and an unset option also gives 3, so leaving it unset matches a setting of 4.
            defs.Add(new NyasmDefinition {
                Name = "D_QFID_DbCnt",
                Value = new NyasmNumberExpression(
                    optionService.IsOptionSet(OptionId.QFID_DATABIT_CONT) ? (int)optionService.GetValue(OptionId.QFID_DATABIT_CONT) - 1: 3,
                    16, 4)
            });

            // This flag comes from the program configuration through IsAnySet, not from the option
            // service.
            defs.Add(new NyasmDefinition
            {
                Name = "QFID_Slow",
                Value = new NyasmNumberExpression(
                    config.IsAnySet(ConfigId.QFID_SLOW) ? 1 : 0,
                    16, 4)
            });
            // This and the next two values are read with no IsOptionSet check, unlike the guarded
            // options above, so GetValue must return something castable to int.
            defs.Add(new NyasmDefinition
            {
                Name = "D_QFID_SlowGap",
                Value = new NyasmNumberExpression(
                    (int)optionService.GetValue(OptionId.QFID_SLOW_REPEAT_GAP),
                    16, 4)
            });
            defs.Add(new NyasmDefinition
            {
                Name = "D_QFID_ChrgTime",
                Value = new NyasmNumberExpression(
                    (int)optionService.GetValue(OptionId.QFID_CHARGE_TIME),
                    16, 4)
            });
            defs.Add(new NyasmDefinition
            {
                Name = "D_QFID_StbTime",
                Value = new NyasmNumberExpression(
                    (int)optionService.GetValue(OptionId.QFID_STABLE_TIME),
                    16, 4)
            });

            // This definition is always 0 and no option changes it.
            defs.Add(new NyasmDefinition { Name = "QFID_GupBct", Value = new NyasmNumberExpression(0, 16, 4) });

            // For a configured pin, the mask is a single bit at the pin's Feet position (Feet 3
            // gives 1 << 3 = 8). The control port is the port name with "IO" appended, and the
            // data port is the bare port name.
            if (optionService.IsOptionSet(OptionId.QFID_ENABLE_PIN))
            {
                PinName enPin = (PinName)optionService.GetValue(OptionId.QFID_ENABLE_PIN);
                defs.Add(new NyasmDefinition
                {
                    Name = "C_QFID_En",
                    Value = new NyasmNumberExpression(1 << enPin.Feet, 16, 4)
                });
                defs.Add(new NyasmDefinition
                {
                    Name = "P_QFID_EnCtrl",
                    Value = String.Format("{0}IO", enPin.Port).AsExpression()
                });
                defs.Add(new NyasmDefinition
                {
                    Name = "P_QFID_EnData",
                    Value = enPin.Port.AsExpression()
                });
            }
            else
            {
                // With no enable pin configured, the mask and both port definitions are written as
                // the number 0, so the symbols still get values.
                defs.AddRange(new[]{
                    new NyasmDefinition{
                        Name = "C_QFID_EN",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    },
                    new NyasmDefinition{
                        Name = "P_QFID_EnCtrl",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    },
                    new NyasmDefinition{
                        Name = "P_QFID_EnData",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    }
                });
            }

            // The receive pin uses the same mask, control-port and data-port pattern as the enable
            // pin.
            if (optionService.IsOptionSet(OptionId.QFID_RX_PIN))
            {
                PinName rxPin = (PinName)optionService.GetValue(OptionId.QFID_RX_PIN);
                defs.Add(new NyasmDefinition
                {
                    Name = "C_QFID_Rx",
                    Value = new NyasmNumberExpression(1 << rxPin.Feet, 16, 4)
                });
                defs.Add(new NyasmDefinition
                {
                    Name = "P_QFID_RxCtrl",
                    Value = String.Format("{0}IO", rxPin.Port).AsExpression()
                });
                defs.Add(new NyasmDefinition
                {
                    Name = "P_QFID_RxData",
                    Value = rxPin.Port.AsExpression()
                });
            }
            else
            {
                // With no receive pin configured, its mask and ports are all written as 0.
                defs.AddRange(new[]{
                    new NyasmDefinition{
                        Name = "C_QFID_RX",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    },
                    new NyasmDefinition{
                        Name = "P_QFID_RxCtrl",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    },
                    new NyasmDefinition{
                        Name = "P_QFID_RxData",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    }
                });
            }

            // The slow pin uses the same pattern as well. Its zero fallback below uses the same
            // names as this branch.
            if (optionService.IsOptionSet(OptionId.QFID_SLOW_PIN))
            {
                PinName slowPin = (PinName)optionService.GetValue(OptionId.QFID_SLOW_PIN);
                defs.Add(new NyasmDefinition
                {
                    Name = "C_QFID_Slow",
                    Value = new NyasmNumberExpression(1 << slowPin.Feet, 16, 4)
                });
                defs.Add(new NyasmDefinition
                {
                    Name = "P_QFID_SlowCtrl",
                    Value = String.Format("{0}IO", slowPin.Port).AsExpression()
                });
                defs.Add(new NyasmDefinition
                {
                    Name = "P_QFID_SlowData",
                    Value = slowPin.Port.AsExpression()
                });
            }
            else
            {
                defs.AddRange(new[]{
                    new NyasmDefinition{
                        Name = "C_QFID_Slow",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    },
                    new NyasmDefinition{
                        Name = "P_QFID_SlowCtrl",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    },
                    new NyasmDefinition{
                        Name = "P_QFID_SlowData",
                        Value = new NyasmNumberExpression(0, 16, 4)
                    }
                });
            }

            // The tag count for group 0 comes from QFID_GUP_NUM, or 0 if that option is unset. The
            // loop that builds the table below reads the same option, so the constant and the
            // number of table entries agree.
            defs.Add(new NyasmDefinition
            {
                Name = "QFID_Gup0TagNum",
                Value = new NyasmNumberExpression(
                    optionService.IsOptionSet(OptionId.QFID_GUP_NUM) ? (int)optionService.GetValue(OptionId.QFID_GUP_NUM) : 0,
                    16, 4)
            });
            // The value is 1 only when QFID_MODE equals QfidMode.Command.
            defs.Add(new NyasmDefinition
            {
                Name = "QFID_Gup0TagInput",
                Value = new NyasmNumberExpression(
                    QfidMode.Command.Equals(optionService.GetValue(OptionId.QFID_MODE)) ? 1 : 0,
                    16, 4)
            });
            // Groups 1 through 7 are always written with zero counts and zero input flags; only
            // group 0 takes values from options and gets table rows.
            defs.AddRange(new[]
            {
                new NyasmDefinition {
                    Name = "QFID_Gup1TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup1TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup2TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup2TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup3TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup3TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup4TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup4TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup5TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup5TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup6TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup6TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup7TagNum",
                    Value = new NyasmNumberExpression(0, 16, 4) },
                new NyasmDefinition {
                    Name = "QFID_Gup7TagInput",
                    Value = new NyasmNumberExpression(0, 16, 4) },
            });

            // This checks only that QFID_USE has a value, not that it equals Enabled as the QFID
            // constant above does, so the table is built whenever the option is set at all.
            if (optionService.IsOptionSet(OptionId.QFID_USE))
            {
                IQCodeQfidState qfid = null;
                // Only the first recorded state is used. If there are none, a newly constructed
                // QCodeQfidState is used so that the loop still runs.
                if (qfidStateService.States.Any())
                {
                    qfid = qfidStateService.States.First();
                }
                else
                {
                    qfid = new QCodeQfidState();
                }

                int qfidTagCount = optionService.IsOptionSet(OptionId.QFID_GUP_NUM)
                    ? (int)optionService.GetValue(OptionId.QFID_GUP_NUM)
                    : 0;

                table.AddCode(new NyasmLabel("T_QC_QfidGup0"));
                // Each tag adds an up entry followed by a down entry. With 3 tags the table holds
                // the label and then six two-word entries, in the order up0, down0, up1, down1,
                // up2, down2.
                for (int i = 0; i < qfidTagCount; i++)
                {
                    IQCodeInputStatePath path = null;
                    // When the state has fewer paths than the tag count, the remaining tags get a
                    // null path. Both of their entries are then built from an empty string and
                    // take the fixed fallback pair in getTableEntry.
                    if (qfid.Paths.Count() > i)
                    {
                        path = qfid.Paths.ElementAt(i);
                    }

                    var upPath = getTableEntry(path == null ? String.Empty : path.UpPath, provider);
                    var downPath = getTableEntry(path == null ? String.Empty : path.DownPath, provider);

                    table.AddCode(upPath);
                    table.AddCode(downPath);
                }
            }
        }

        /// <summary>
        /// Converts one path name into a two-word data entry that packs a path-type identifier and
        /// the parts of the path's label.
        /// </summary>
        private NyasmData getTableEntry(string path, IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();

            NyasmData data = new NyasmData();
            // An empty path, or "x" in either case, counts as no path and takes the else branch.
            if (!String.IsNullOrEmpty(path) && String.Compare("x", path, true) != 0)
            {
                string pathType = String.Empty;
                string formattedPath = String.Empty;
                // The path service is checked in the order FG, BG1, BG2, and the first match wins.
                // FG paths use FormatPathLabel to build the label, and both BG kinds use
                // FormatBgPathLabel.
                if (pathService.ContainsFgPath(path))
                {
                    pathType = "FG";
                    formattedPath = path.FormatPathLabel();
                }
                else if (pathService.ContainsBg1Path(path))
                {
                    pathType = "BG1";
                    formattedPath = path.FormatBgPathLabel();
                }
                else if (pathService.ContainsBg2Path(path))
                {
                    pathType = "BG2";
                    formattedPath = path.FormatBgPathLabel();
                }

                // The first word ORs the type identifier shifted left by 10, the label's High part
                // shifted left by 4, and its Mid1 part. The second word ORs the Mid0 part shifted
                // left by 8 with the Low part. Together the two words hold the type and the
                // label's address pieces.
                data.Add(
                    new NyasmBitOrExpression(
                        new NyasmLeftShiftExpression(
                            new NyasmIdentifierExpression(pathType),
                            new NyasmNumberExpression(10, 16, 4)),
                        new NyasmLeftShiftExpression(
                            new NyasmHighExpression(
                                new NyasmIdentifierExpression(formattedPath)),
                            new NyasmNumberExpression(4, 16, 4)),
                        new NyasmMid1Expression(new NyasmIdentifierExpression(formattedPath))
                    )).Add(
                    new NyasmBitOrExpression(
                        new NyasmLeftShiftExpression(
                            new NyasmMid0Expression(new NyasmIdentifierExpression(formattedPath)),
                            new NyasmNumberExpression(8, 16, 4)),
                        new NyasmLowExpression(new NyasmIdentifierExpression(formattedPath))
                    ));
            }
            else
            {
                // The fallback pair is 3072 and 0. 3072 equals 3 << 10, so it sits in the same bit
                // field that the type identifier fills in the other branch.
                data.Add(new NyasmNumberExpression(3072, 16, 4))
                    .Add(new NyasmNumberExpression(0, 16, 4));
            }

            // Every path produces exactly two Add calls, whichever branch runs, so each entry
            // keeps the same size.
            return data;
        }

        #endregion
    }
}
