/*
 * Generates Nyasm assembly for the program's voices: one labelled block with each voice's header
 * and included data, plus up to three lookup tables for the register-driven PlayV configs. Collect
 * pulls its services from the provider. It first writes every voice into the single files
 * collection, then adds index, address and sample-rate tables to the tables list according to
 * which PlayV config ids are set. Files and Tables expose the results afterwards. Calling Collect
 * again on the same instance appends to both collections.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Infos;
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.Core;

    internal class VoiceFileCollector : INyasmFileProvider,
        INyasmContentProvider, INyasmTableProvider
    {
        /// <summary>
        /// All voice code goes into this one collection; Files wraps it in a one-element array,
        /// which stays empty when there are no voices.
        /// </summary>
        private NyasmCodeCollection files = new NyasmCodeCollection();

        /// <summary>
        /// Each table method adds its own collection, so the list follows Collect's order: index,
        /// then address, then sample rate.
        /// </summary>
        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Files
        {
            get
            {
                return new[] { this.files };
            }
        }

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return this.tables; }
        }

        public void Collect(IServiceProvider provider)
        {
            IVoiceFileService vfService = provider.GetService<IVoiceFileService>();
            // With no voices nothing is emitted and no ROM marks are made, so the table builders
            // never see an empty list.
            if (!vfService.AllVoiceFile.Any())
            {
                return;
            }

            IConvertedResultService result = provider.GetService<IConvertedResultService>();
            ICompileConfig config = provider.GetService<ICompileConfig>();
            INyasmRomMarkService marks = provider.GetService<INyasmRomMarkService>();
            this.collectVoiceFiles(vfService.AllVoiceFile, result, marks, config);
            IProgramConfig progConfig = provider.GetService<IProgramConfig>();
            // Any R1, R2 or R3 variant needs the index table; R2/R3 also need addresses and R1/R3
            // need sample rates. For example, only FG_PLAYV_R1 set yields the index and
            // sample-rate tables.
            if (progConfig.IsAnySet(ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3))
            {
                this.collectVoiceIdxTable(vfService.AllVoiceFile);
            }

            if (progConfig.IsAnySet(ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3))
            {
                this.collectVoiceAddrTable(vfService.AllVoiceFile);
            }

            if (progConfig.IsAnySet(ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R3, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R3, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R3))
            {
                this.collectVoiceSrTable();
            }
        }

        private void collectVoiceFiles(IEnumerable<IQCodeVoiceFile> voices, IConvertedResultService results, INyasmRomMarkService marks, ICompileConfig config)
        {
            // The whole voice block sits between these two labels and is recorded as the voice ROM
            // zone once all voices are written.
            string declStart = "@@DATAV_@@START";
            string declEnd = "@@DATAV_@@END";
            this.files.AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Voice Files"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(declStart));
            foreach (IQCodeVoiceFile voice in voices)
            {
                string voiceStart = RenderFormat.FormatVoiceLabel(voice.Label) + "_@@START";
                string voiceEnd = RenderFormat.FormatVoiceLabel(voice.Label) + "_@@END";
                this.files.AddCode(new NyasmLabel(voiceStart));
                IConvertedVoiceInfo result = results[voice];
                // The header packs the converted rate value into two words. The first holds its
                // low 8 bits. The second holds bits 8 to 13 in its low 6 bits, plus bit 10 unless
                // the factor is AD2BIT3Q. For example, 0x1234 gives 0x34 and 0x412.
                int ph = Utility.convertPh(result.SampleRate);
                bool is8bit = result.ConvertedFactor == VoiceEncodingFactor.AD2BIT3Q;
                var data = new INyasmExpression[] 
                { 
                    (ph & 0xff).AsExpression(), 
                    (((ph >> 8) & 0x3f) | (is8bit ? 0 : 1) << 10).AsExpression()
                };
                if (result is MultipleTargetVoiceInfo)
                {
                    var splitParts = (result as MultipleTargetVoiceInfo).SplitParts;
                    // The index is taken over all split parts, so labels of data parts can skip
                    // the numbers used by non-data parts.
                    var pair = splitParts.Select((o, i) => new KeyValuePair<int, VoiceSplitPart>(i, o));
                    foreach (var item in pair)
                    {
                        VoiceSplitPart part = item.Value;
                        if (part.Type == VoiceSplitPartType.Data)
                        {
                            string partLabel = RenderFormat.FormatVoiceLabel(voice.Label + "_" + item.Key);

                            // Each data part repeats the same header words ahead of its own
                            // included file, whose path is written relative to the build
                            // directory.
                            this.files.AddCode(new NyasmCommand("orgalign", "$".AsExpression(), 14.AsExpression()))
                            .AddCode(new NyasmLabel(partLabel))
                            .AddCode(new NyasmData().Add(data))
                            .AddCode(new NyasmIncludata(Utility.GetRelativePath(part.VoicePath, config.BuildingDirectory)));
                        }
                    }
                }
                else if (result is SingleTargetVoiceInfo)
                {
                    string path = string.Empty;
                    if (result is SingleTargetVoiceInfo)
                    {
                        path = ((SingleTargetVoiceInfo)result).ConvertedFileName;
                    }

                    // A single-target voice uses the formatted label with no index suffix.
                    string lblWithTypeSuffix = RenderFormat.FormatVoiceLabel(voice.Label);
                    this.files.AddCode(new NyasmCommand("orgalign", "$".AsExpression(), 14.AsExpression()))
                        .AddCode(new NyasmLabel(lblWithTypeSuffix))
                        .AddCode(new NyasmData().Add(data))
                        .AddCode(new NyasmIncludata(Utility.GetRelativePath(path, config.BuildingDirectory)));
                }

                // Results of any other type still get start and end labels and a ROM mark, but no
                // data between them.
                this.files.AddCode(new NyasmLabel(voiceEnd))
                    .AddCode(NyasmLineSeparator.Instance);

                marks.MarkItem(ResourceType.Voice, voice.Label, voiceStart, voiceEnd);
            }

            this.files.AddCode(new NyasmLabel(declEnd))
                .AddCode(NyasmLineSeparator.Instance);
            marks.MarkItem(ResourceType.RomZone, RomUsage.DisplayNameVoice, declStart, declEnd);
        }

        private void collectVoiceIdxTable(IEnumerable<IQCodeVoiceFile> voices)
        {
            // Stores the highest valid index, split into low and mid parts; for example, three
            // voices store 2.
            INyasmExpression count = (voices.Count() - 1).AsExpression();
            var codes = new NyasmCodeCollection().AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("PlayV by register tables"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel("T_SPH_IdxNum"))
                .AddCode(new NyasmData().Add(new NyasmLowExpression(count), new NyasmMidExpression(count)))
                .AddCode(NyasmLineSeparator.Instance);

            this.tables.Add(codes);
        }

        /// <summary>
        /// Emits one two-word entry per voice in enumeration order, so entry i is the address of
        /// the i-th voice label. The words are (mid0 &lt;&lt; 8 | low) and (high &lt;&lt; 4 |
        /// mid1).
        /// </summary>
        private void collectVoiceAddrTable(IEnumerable<IQCodeVoiceFile> voices)
        {
            var codes = new NyasmCodeCollection().AddCode(new NyasmLabel("T_SPH_AddrByIdx"));

            foreach (IQCodeVoiceFile voice in voices)
            {
                INyasmExpression addr = RenderFormat.FormatVoiceLabel(voice.Label).AsExpression();
                codes.AddCode(new NyasmData()
                    .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmMid0Expression(addr), 8.AsExpression()), new NyasmLowExpression(addr)))
                    .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmHighExpression(addr), 4.AsExpression()), new NyasmMid1Expression(addr))));
            }

            codes.AddCode(NyasmLineSeparator.Instance);
            this.tables.Add(codes);
        }

        private void collectVoiceSrTable()
        {
            var codes = new NyasmCodeCollection().AddCode(new NyasmLabel("T_QC_SphSrByIdx"));

            // 45 entries, for 4000 to 48000 Hz in 1000 Hz steps, so entry i holds the converted
            // value for 4000 + 1000·i Hz; for example, index 4 is 8000 Hz.
            for (int i = 4000; i <= 48000; i += 1000)
            {
                INyasmExpression ph = Utility.convertPh(i).AsExpression();
                // Each entry is two words: mid0 shifted left 8 bits ORed with low, then mid1.
                codes.AddCode(new NyasmData()
                    .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmMid0Expression(ph), 8.AsExpression()), new NyasmLowExpression(ph)))
                    .Add(new NyasmMid1Expression(ph)));
            }

            codes.AddCode(NyasmLineSeparator.Instance);
            this.tables.Add(codes);
        }
    }
}
