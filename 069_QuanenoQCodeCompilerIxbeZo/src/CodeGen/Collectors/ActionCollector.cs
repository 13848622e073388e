/*
 * Turns the program's configuration, pin assignments and action resources into assembler symbol
 * definitions and include-data code for the firmware build. Collect is the only entry point: it
 * reads the configuration and option services, emits the feature switches, then runs vdx and
 * viocfg to add port definitions, and finally collectActionFiles and collectAioFiles to build the
 * data collections. All four helpers append to the shared defs and files lists, which the
 * Definitions and Files properties expose directly. Each emitted data block is also registered
 * with the ROM mark service under its start and end labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// 收集QCode指定的波形信息
    /// </summary>
    internal class ActionCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmFileProvider
    {
        /// <summary>
        /// Filled only by Collect and its helpers and never cleared, so a second Collect call
        /// appends a duplicate of every definition.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        /// <summary>
        /// Kept in emission order: the action header, action data, action end label, then AIO data.
        /// </summary>
        private List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();

        #region IContentProvider Members

        /// <summary>
        /// Returns the live list, so it is empty until Collect has run.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return files; }
        }

        public void Collect(IServiceProvider provider)
        {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            QCodeProgram program = provider.GetService<QCodeProgram>();
            IConvertedResultService conv = provider.GetService<IConvertedResultService>();
            IOptionService ovr = provider.GetService<IOptionService>();

            // 判断Spi是否使用
            bool spiUsed = config.IsAnySet(ConfigId.SPI_ACTION);

            // verify是否开启
            bool verify_enable = config.IsAnySet(ConfigId.PAUSEA);

            // 判断多信号通道的个数
            var vixEnableVector = new ConfigId[] { ConfigId.ACTION_VIX_CH1, ConfigId.ACTION_VIX_CH2, ConfigId.ACTION_VIX_CH3,
                        ConfigId.ACTION_VIX_CH4, ConfigId.ACTION_VIX_CH5, ConfigId.ACTION_VIX_CH6, ConfigId.ACTION_VIX_CH7, ConfigId.ACTION_VIX_CH8}
                        .Where(o => config.IsAnySet(o));

            // Where is deferred, so both channel queries re-run IsAnySet each time Any or Max
            // enumerates them.
            var vdxEnableVector = new ConfigId[] { ConfigId.ACTION_VDX_CH1, ConfigId.ACTION_VDX_CH2, ConfigId.ACTION_VDX_CH3,
                ConfigId.ACTION_VDX_CH4, ConfigId.ACTION_VDX_CH5, ConfigId.ACTION_VDX_CH6, ConfigId.ACTION_VDX_CH7, ConfigId.ACTION_VDX_CH8}.Where(o => config.IsAnySet(o));

            int vixEnableNumber = 0;
            int vdxEnableNumber = 0;
            if (vixEnableVector.Any())
            {
                // The count is the highest enabled channel's enum value minus 30, plus one, not
                // the number of enabled channels: if the highest set value is 33, the result is 4
                // even when only that one channel is set.
                vixEnableNumber = vixEnableVector.Max(ch => ((int)ch - 30) + 1);
            }

            if (vdxEnableVector.Any())
            {
                vdxEnableNumber = vdxEnableVector.Max(ch => ((int)ch - 38) + 1);
            }

            // VIO_Count gets the larger of the two channel counts, so 3 VIX and 5 VDX channels
            // give 5.
            int vioGroupNumber = new int[] { vixEnableNumber, vdxEnableNumber }.Max();

            // 获取LOOP的定义值
            bool loop_enable = config.IsAnySet(ConfigId.ACTION_LOOP);

            // 获取时基设置
            int timebase = ovr.TimebaseInUs;

            // Playback support is switched on when any composite PLAYA option or the SPI action is
            // set.
            this.defs.Add(new NyasmDefinition()
            {
                Name = "VISIO",
                Value = config.IsAnySet(CompositeConfigId.PLAYA) || spiUsed ? FirmwareApi.Enable : FirmwareApi.Disable
            });
            // FG_PlayVio, BG1_PlayVio, BG2_PlayVio
            this.defs.Add(new NyasmDefinition() { Name = "FG_PlayVio", Value = config.IsAnySet(ConfigId.FG_PLAYA) ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "BG1_PlayVio", Value = config.IsAnySet(ConfigId.BG1_PLAYA) ? FirmwareApi.Enable : FirmwareApi.Disable });
            this.defs.Add(new NyasmDefinition() { Name = "BG2_PlayVio", Value = config.IsAnySet(ConfigId.BG2_PLAYA) ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "VIO_Pause", Value = verify_enable ? FirmwareApi.Enable : FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "VIO_Repeat", Value = loop_enable ? FirmwareApi.Enable : FirmwareApi.Disable });
            // Play-by-index is always emitted as disabled, whatever the configuration says.
            defs.Add(new NyasmDefinition() { Name = "VIO_PlayByIdx", Value = FirmwareApi.Disable });
            defs.Add(new NyasmDefinition() { Name = "VIO_Count", Value = CodegenHelper.AsExpression(vioGroupNumber) });
            defs.Add(new NyasmDefinition() { Name = "VIO_VdxCtrl", Value = config.IsAnySet(ConfigId.FG_PLAYA_VDX, ConfigId.BG1_PLAYA_VDX, ConfigId.BG2_PLAYA_VDX) ? FirmwareApi.Enable : FirmwareApi.Disable });
            // The conversion base is the option timebase in microseconds, written as a plain
            // number.
            defs.Add(new NyasmDefinition() { Name = "D_VIO_ConvBase", Value = CodegenHelper.AsExpression(timebase) });
            defs.Add(new NyasmDefinition() { Name = "QC_WaitANUsed", Value = config.IsAnySet(ConfigId.WAITAN) ? FirmwareApi.Enable : FirmwareApi.Disable });
            
            // VDX控制信号
            this.vdx(provider);

            // 输出端口配置
            this.viocfg(provider);

            // Action files must be collected before AIO files, because collectActionFiles inserts
            // its header at index 0 and appends its end label. With the order reversed, the AIO
            // data would fall between the action start and end labels and be counted in the action
            // ROM range.
            collectActionFiles(provider);
            collectAioFiles(provider);
        }

        #endregion

        /// <summary>
        /// Builds a bit mask for each port from the VDX pins and the action pins. It writes a fixed
        /// table of eight port/mask pairs and the VDX action count.
        /// </summary>
        private void vdx(IServiceProvider provider)
        {
            List<MicronPort> ports = new List<MicronPort>();
            Dictionary<MicronPort, int> portMask = new Dictionary<MicronPort, int>();

            // 获取VDX的对应的端口
            var vdx = provider.GetService<IVdxService>();
            var action = provider.GetService<IActionService>();

            // A port already seen keeps its mask and gets the new pin's bit ORed in. Pins at feet
            // 0 and 3 on one port give mask 0b1001 = 9.
            foreach (var pin in vdx.VdxPins.Concat(action.Pins.Select(p => p.Name)))
            {
                if (!ports.Contains(pin.Port))
                {
                    ports.Add(pin.Port);
                }

                int mask = 0;
                if (portMask.ContainsKey(pin.Port))
                {
                    mask = portMask[pin.Port];
                }

                mask |= 1 << pin.Feet;
                portMask[pin.Port] = mask;
            }

            // 排序
            ports.Sort();

            // 写出VDX端口
            for (int i = 0; i < 8; i++)
            {
                INyasmExpression expression = CodegenHelper.AsExpression(0);
                int mask = 0;

                // Unused slots are written with port 0 and mask 0. Only the first eight sorted
                // ports get definitions.
                if (i < ports.Count)
                {
                    expression = CodegenHelper.AsExpression(ports[i]);
                    mask = portMask[ports[i]];
                }

                defs.Add(new NyasmDefinition()
                {
                    Name = string.Format("P_VIO_VdxPort{0}", i),
                    Value = expression
                });

                defs.Add(new NyasmDefinition()
                {
                    Name = string.Format("C_VIO_VdxMask{0}", i),
                    Value = CodegenHelper.AsExpression(mask)
                });
            }
            var config = provider.GetService<IProgramConfigService>();
            // Four actions are counted for each port, so two ports give 8.
            int vdxActNumber = ports.Count * 4; // VDX个数
            // With no VDX ports but a VDX play option set, the count is forced to 1 so it is not
            // zero.
            if (vdxActNumber == 0 && config.IsAnySet(ConfigId.FG_PLAYA_VDX, ConfigId.BG1_PLAYA_VDX, ConfigId.BG2_PLAYA_VDX))
                vdxActNumber = 1;
            defs.Add(new NyasmDefinition()
            {
                Name = "D_VIO_VdxActNum",
                Value = CodegenHelper.AsExpression(vdxActNumber)
            });
        }

        /// <summary>
        /// Writes one configuration mask for each port used by the IO pins. A set bit marks an
        /// output pin that is not busy-low.
        /// </summary>
        private void viocfg(IServiceProvider provider)
        {
            IIxbeZoIoInfo io = provider.GetService<IIxbeZoIoInfo>();
            Dictionary<MicronPort, int> ports = new Dictionary<MicronPort, int>();
            foreach (var pin in io.Pins)
            {
                int mask = 0;
                if (ports.ContainsKey(pin.Port))
                {
                    mask = ports[pin.Port];
                }

                if ((pin.Mode == PinMode.Output) && !pin.OutputBusyLow) // 忙低输出时将其设为0
                {
                    mask |= 1 << pin.Feet;
                }

                // Stored even when no bit was set, so a port whose pins are all inputs or busy-low
                // still gets a definition with value 0.
                ports[pin.Port] = mask;
            }

            foreach (var montage in ports)
            {
                defs.Add(new NyasmDefinition()
                {
                    Name = string.Format("{0}_VioCfg", montage.Key),
                    Value = CodegenHelper.AsExpression(montage.Value)
                });
            }
        }

        private void collectActionFiles(IServiceProvider provider)
        {
            var action = provider.GetService<IActionFileService>();
            var compileConfig = provider.GetService<ICompileConfig>();
            var mark = provider.GetService<INyasmRomMarkService>();

            // When there is no action file, nothing is added to files, not even an empty
            // collection.
            if (action.HasActionFile == false)
            {
                return;
            }

            NyasmCodeCollection aCodes = new NyasmCodeCollection();

            // 波形显示列表
            foreach (var kvp in action.ActionFiles)
            {
                string name = kvp.Item1;
                QCodeActionFile configuration = kvp.Item2;

                // 根据多信号波形文件获取波形
                if (configuration.UserPlayMode.HasFlag(QCodeActionFile.ActionPlayMode.Vdx))
                {
                    string file = configuration.InternalFile;
                    string startLabel = "@@DATAA_" + name + "_VDX_@@START";
                    string endLabel = "@@DATAA_" + name + "_VDX_@@END";

                    // The range start label and the data label are separate. The range marks the
                    // block for ROM accounting, while the data label is the address the loop
                    // pointer refers to.
                    aCodes.AddCode(new NyasmLabel(startLabel))
                          .AddCode(new NyasmLabel("@@DATAA_" + name))
                          .AddCode(new NyasmIncludata(file.GetRelativePath(compileConfig.BuildingDirectory)));

                    // 输出LOOP指针
                    if (configuration.UserPlayLoop)
                    {
                        string looplabel = "@@DATAA_" + name;
                        aCodes.AddCode(new NyasmData()
                            .Add(new NyasmLowExpression(CodegenHelper.AsExpression(looplabel)))
                            .Add(new NyasmMidExpression(CodegenHelper.AsExpression(looplabel)))
                            .Add(new NyasmHighExpression(CodegenHelper.AsExpression(looplabel))));
                    }

                    aCodes.AddCode(new NyasmLabel(endLabel));

                    mark.MarkItem(ResourceType.ActionFile_MultiSignals, name + " for multiple signals", startLabel, endLabel);
                }

                // 根据单信号波形文件获取波形
                string listLabelStart = string.Empty;
                string listLabelEnd = string.Empty;
                // The single-signal range labels are emitted only if at least one label of this
                // file is in use.
                if (configuration.Labels.Any(vix => vix.IsUse))
                {
                    listLabelStart = "@@DATAA_" + name + "_VIX_@@START";
                    listLabelEnd = "@@DATAA_" + name + "_VIX_@@END";

                    mark.MarkItem(ResourceType.ActionFile_SingleSignal, name + " for single signal", listLabelStart, listLabelEnd);
                }

                if (!string.IsNullOrEmpty(listLabelStart))
                {
                    aCodes.AddCode(new NyasmLabel(listLabelStart));
                }

                // Every internal file is matched against every label. Data is included only where
                // the label equals the file key and that label is in use, so unused or unmatched
                // files produce no code.
                foreach (KeyValuePair<string, string> file in configuration.InternalFiles)
                {
                    foreach (var entry in configuration.Labels)
                    {
                        if ((entry.Label == file.Key) && entry.IsUse)
                        {
                            aCodes.AddCode(new NyasmLabel("@@DATAA_" + name + "_" + entry.Label))
                                  .AddCode(new NyasmIncludata(file.Value.GetRelativePath(compileConfig.BuildingDirectory)));

                            // The loop pointer refers back to this entry's own data label, in the
                            // same way as the VDX loop pointer above.
                            if (entry.IsUseActionLoop)
                            {
                                string labelName = "@@DATAA_" + name + "_" + entry.Label;
                                aCodes.AddCode(new NyasmData()
                                    .Add(new NyasmLowExpression(CodegenHelper.AsExpression(labelName)))
                                    .Add(new NyasmMidExpression(CodegenHelper.AsExpression(labelName)))
                                    .Add(new NyasmHighExpression(CodegenHelper.AsExpression(labelName)))
                                    );
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(listLabelEnd))
                {
                    aCodes.AddCode(new NyasmLabel(listLabelEnd));
                }
            }

            // Added even if no code was produced, but the header and end label below are added
            // only when it holds code.
            files.Add(aCodes);

            if (aCodes.CodeCount > 0)
            {
                // Action files
                string listlabelStart = "@@DATAA_@@START";
                string listLabelEnd = "@@DATAA_@@END";
                INyasmCodeCollection c = new NyasmCodeCollection()
                    .AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Action Files"))
                    .AddCode(NyasmEndBlockComment.Instance)
                    .AddCode(new NyasmLabel(listlabelStart));

                // The header goes at index 0 and the end label is appended at the end. Since AIO
                // data has not been added yet, the action range covers exactly the action data.
                files.Insert(0, c);
                files.Add(new NyasmCodeCollection()
                    .AddCode(new NyasmLabel(listLabelEnd))
                    .AddCode(NyasmLineSeparator.Instance));
                mark.MarkItem(ResourceType.ActionFile, RomUsage.DisplayNameAction, listlabelStart, listLabelEnd);
            }
        }

        /// <summary>
        /// Gives each AIO configuration its own labelled block around its result file and registers
        /// each block as a ROM item.
        /// </summary>
        private void collectAioFiles(IServiceProvider provider)
        {
            var action = provider.GetService<IActionService>();
            var compileConfig = provider.GetService<ICompileConfig>();
            var mark = provider.GetService<INyasmRomMarkService>();

            NyasmCodeCollection aios = new NyasmCodeCollection();
            foreach (var config in action.Configs)
            {
                // The base label comes from RenderFormat. The start and end labels derived from it
                // bound the block for the mark service, while the base label marks where the data
                // begins.
                string label = RenderFormat.FormatAioLabel(config.Label);
                string startLabel = label + "_@@START";
                string endLabel = label + "_@@END";
                aios.AddCode(new NyasmLabel(startLabel))
                    .AddCode(new NyasmLabel(label))
                    .AddCode(new NyasmIncludata(action.GetResultFile(config.Label).GetRelativePath(compileConfig.BuildingDirectory)))
                    .AddCode(new NyasmLabel(endLabel))
                    .AddCode(NyasmLineSeparator.Instance);
                mark.MarkItem(ResourceType.Aio, config.Label, startLabel, endLabel);
            }

            // Appended even when empty, and always after the action collections.
            files.Add(aios);
        }
    }
}
