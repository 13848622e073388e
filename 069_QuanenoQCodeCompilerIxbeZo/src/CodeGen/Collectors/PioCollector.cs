/*
 * Generates assembler content for PWM-IO data: include blocks for each PIO config, optional index
 * tables, and ROM usage marks. Collect reads the PIO configs and builds the index tables only when
 * PLAYPWM_IDX is set; it builds the file blocks on every call. Each config's include is bracketed
 * by start and end labels that are recorded with the ROM mark service. When any blocks exist, the
 * whole file list is framed by an auto-include header and footer that are marked as well. Files
 * and Tables are filled only by Collect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class PioCollector : INyasmFileProvider, INyasmContentProvider, INyasmTableProvider
    {
        /// <summary>
        /// Order matters here: the auto-include header is inserted at the front and the footer is
        /// appended last, so together they enclose all config blocks.
        /// </summary>
        private List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();
        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return files; }
        }

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }

        public void Collect(IServiceProvider provider)
        {
            IPioService pio = provider.GetService<IPioService>();
            IProgramConfigService pcService = provider.GetService<IProgramConfigService>();
            INyasmRomMarkService mark = provider.GetService<INyasmRomMarkService>();

            if (pcService.IsAnySet(ConfigId.PLAYPWM_IDX))
            {
                collectTables(pio);
            }

            // The PLAYPWM_LOOP config decides whether each data block is followed by its own
            // address.
            collectFiles(pio, pcService.IsAnySet(ConfigId.PLAYPWM_LOOP), mark);
        }

        private void collectTables(IPioService service)
        {
            // The MPIO table takes configs for which IsMulti is true, and SPIO takes those for
            // which IsSingle is true. A config matching neither appears in no table.
            collectCategorizedTables("MPIO", service.Configs.Where(c => service.IsMulti(c)));
            collectCategorizedTables("SPIO", service.Configs.Where(c => service.IsSingle(c)));
        }

        private void collectCategorizedTables(string name, IEnumerable<PwmConfig> configs)
        {
            NyasmCodeCollection collection = new NyasmCodeCollection();
            // configs is a deferred Where query, so it is enumerated here by Count and again by
            // the foreach. The count is emitted as a two-part (low, mid) data entry, and each
            // address as a three-part (low, mid, high) entry.
            int count = configs.Count();

            collection.AddCode(NyasmBeginBlockComment.Instance)
                      .AddCode(new NyasmComment("PlayPWM(Ri) " + name + " table"))
                      .AddCode(NyasmEndBlockComment.Instance);

            collection.AddCode(new NyasmLabel("T_" + name + "_IdxNum"))
                      .AddCode(new NyasmData()
                          .Add(new NyasmLowExpression(CodegenHelper.AsExpression(count)))
                          .Add(new NyasmMidExpression(CodegenHelper.AsExpression(count))))
                      .AddCode(NyasmLineSeparator.Instance);

            // Entries follow the order of the filtered configs, so an index selects the config at
            // that position. An empty category still emits both labels, with a count of 0.
            collection.AddCode(new NyasmLabel("T_" + name + "_AddrByIdx"));

            foreach (var config in configs)
            {
                INyasmExpression label = CodegenHelper.AsExpression(formatPioLabel(config.Label));
                collection.AddCode(
                    new NyasmData()
                        .Add(new NyasmLowExpression(label))
                        .Add(new NyasmMidExpression(label))
                        .Add(new NyasmHighExpression(label)));
            }

            collection.AddCode(NyasmLineSeparator.Instance);

            tables.Add(collection);
        }

        private void collectFiles(IPioService service, bool loop, INyasmRomMarkService marks)
        {
            NyasmCodeCollection collection = new NyasmCodeCollection();

            foreach (var config in service.Configs)
            {
                string label = formatPioLabel(config.Label);
                // The start and end labels bracket this config's block so the mark service can
                // record its span under ResourceType.PwmIo and the config label.
                string start = label + "_@@START";
                string end = label + "_@@END";

                collection.AddCode(new NyasmLabel(start))
                          .AddCode(new NyasmLabel(label))
                          .AddCode(new NyasmInclude(service.GetConvertedFile(config)));

                // In loop mode, the block's own label address is appended after the included data
                // as three parts.
                if (loop)
                {
                    collection.AddCode(
                        new NyasmData()
                            .Add(new NyasmLowExpression(CodegenHelper.AsExpression(label)))
                            .Add(new NyasmMidExpression(CodegenHelper.AsExpression(label)))
                            .Add(new NyasmHighExpression(CodegenHelper.AsExpression(label))));
                }

                collection.AddCode(new NyasmLabel(end))
                          .AddCode(NyasmLineSeparator.Instance);

                marks.MarkItem(ResourceType.PwmIo, config.Label, start, end);
            }

            // The collection is added even when there are no configs.
            files.Add(collection);

            // CodeCount is above zero only if at least one config produced a block. Otherwise no
            // header, footer or AutoInclude mark is emitted.
            if (collection.CodeCount > 0)
            {
                /// auto-include pioConfig
                const string start = "@@PIO_CONFIG_@@START";
                const string end = "@@PIO_CONFIG_@@END";

                INyasmCodeCollection pioHeader = new NyasmCodeCollection()
                          .AddCode(NyasmBeginBlockComment.Instance)
                          .AddCode(new NyasmComment("PWM-IO Config data"))
                          .AddCode(NyasmEndBlockComment.Instance)
                          .AddCode(new NyasmLabel(start));

                files.Insert(0, pioHeader);

                files.Add(new NyasmCodeCollection()
                          .AddCode(new NyasmLabel(end))
                          .AddCode(NyasmLineSeparator.Instance));

                marks.MarkItem(ResourceType.AutoInclude, RomUsage.DisplayNamePio, start, end);
            }
        }

        /// <summary>
        /// Both the table entries and the file-block labels go through this formatter, which keeps
        /// the table addresses matching the labels defined in the file blocks.
        /// </summary>
        private string formatPioLabel(string label)
        {
            return RenderFormat.FormatPwmLabel(label);
        }
    }
}
