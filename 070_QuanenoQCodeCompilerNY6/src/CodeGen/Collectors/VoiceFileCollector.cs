/*
 * Gathers every voice file into one Nyasm code collection of data includes, bracketed by labels
 * and registered with the ROM mark service. Collect takes the voice, converted-result, config and
 * mark services from the provider and passes them to collectVoiceFiles. That method looks up each
 * voice item's converted result and sends the item to one of three builders, chosen by file type
 * and split flag. Each builder returns its own labelled block and marks that range as VoiceData,
 * while the enclosing block is marked as Voice. The finished collection is exposed through Files.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class VoiceFileCollector : INyasmFileProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect appends one collection per call that finds voice items, and nothing here clears
        /// the list, so a second call adds a second block.
        /// </summary>
        private List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return files; }
        }

        public void Collect(IServiceProvider provider)
        {
            var voiceService = provider.GetService<IVoiceFileService>();
            var resultService = provider.GetService<IConvertedResultService>();
            var config = provider.GetService<ICompileConfig>();
            var marks = provider.GetService<INyasmRomMarkService>();
            collectVoiceFiles(voiceService, resultService, marks, config);
        }

        private void collectVoiceFiles(IVoiceFileService voiceService, 
            IConvertedResultService resultService, 
            INyasmRomMarkService marks,
            ICompileConfig config)
        {
            // With no voice items, no block is built, nothing is marked and Files stays empty.
            if (!voiceService.Any())
                return;

            // These fixed labels enclose every per-file block, so the Voice mark spans all voice
            // data at once.
            var dataStart = "@@DATAV_@@START";
            var dataEnd = "@@DATAV_@@END";
            var builder = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Voice Files"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(dataStart));
           
            foreach (var item in voiceService.Items)
            {
                var conv = resultService[item];
                // 8000 is kept for any converted result that is not a SingleTargetVoiceInfo, such
                // as a split file's MultipleTargetVoiceInfo.
                var splayrate = 8000;
                if (conv is SingleTargetVoiceInfo)
                {
                    splayrate = (conv as SingleTargetVoiceInfo).SampleRate;
                }
                Utility.convertNY6Ph(splayrate);
                // Only Wav and Nyw items with EnableSplit set take the split builders. Every other
                // case, including a split-enabled item of another type, goes to
                // collectSingleVoice, which reads the result as a SingleTargetVoiceInfo.
                if (item.FileType == QCodeVoiceFileType.Wav && item.EnableSplit)
                {
                    builder.AddCode(collectSplitWav(item,conv, marks, config));
                }
                else if (item.FileType == QCodeVoiceFileType.Nyw && item.EnableSplit)
                {
                    builder.AddCode(collectSplitNyw(item,conv, marks, config));
                }
                else
                {
                    builder.AddCode(collectSingleVoice(item,conv, marks, config));
                }
            }

            builder.AddCode(new NyasmLabel(dataEnd))
                .AddCode(NyasmLineSeparator.Instance);
            // The Voice range is marked under a display name rather than an item label, and it
            // covers the labels of the per-file blocks as well as their data.
            marks.MarkItem
                (ResourceType.Voice,
                RomUsage.DisplayNameVoice,
                dataStart, dataEnd);
            files.Add(builder);
        }

        private INyasmCodeCollection collectSplitWav(IQCodeVoiceFile voice,
            IConvertedVoiceInfo result,
            INyasmRomMarkService marks,
            ICompileConfig config)
        {
            // The split path depends on the converted result being a MultipleTargetVoiceInfo; the
            // "as" cast gives null for any other type.
            var typedResult = (result as MultipleTargetVoiceInfo);
            var parts = typedResult.SplitParts;
            var dataStart = "@@DATAV__" + voice.Label + "_@@START";
            var dataEnd = "@@DATAV__" + voice.Label + "_@@END";
            var builder = new NyasmCodeCollection()
                .AddCode(new NyasmLabel(dataStart));
            // The index is the part's position among all SplitParts, including non-physical ones.
            // For example, parts [Physical, other, Physical] produce labels built from Label_0 and
            // Label_2, with no Label_1.
            var splitparts = parts.Select((part, index) => new { Index = index, Part = part });
            foreach (var item in splitparts)
            {
                var part = item.Part;
                switch (part.Type)
                {
                    // Only physical parts emit data; any other part type adds nothing to the
                    // block.
                    case VoiceSplitPartType.Physical:
                        {
                            var partLabel = RenderFormat.FormatVoiceLabel(voice.Label + "_" + item.Index);
                            // Each part gets the same orgalign argument, 0xE, that an unsplit
                            // voice without Qio gets.
                            builder.AddCode(new NyasmRawLine("orgalign $,0xE"))
                                .AddCode(new NyasmLabel(partLabel))
                                .AddCode(new NyasmIncludata(Utility.GetRelativePath(part.VoicePath, config.BuildingDirectory)))
                                .AddCode(NyasmLineSeparator.Instance);
                        }
                        break;
                    default:
                        break;
                }
            }
            builder.AddCode(new NyasmLabel(dataEnd))
                .AddCode(NyasmLineSeparator.Instance);
            // The mark uses the raw voice label, while the part labels go through
            // FormatVoiceLabel.
            marks.MarkItem(ResourceType.VoiceData, voice.Label, dataStart, dataEnd);
            return builder;
        }

        private INyasmCodeCollection collectSplitNyw(IQCodeVoiceFile voice,
            IConvertedVoiceInfo result,
            INyasmRomMarkService marks,
            ICompileConfig config)
        {
            var typedResult = (result as MultipleTargetVoiceInfo);
            var parts = typedResult.SplitParts;
            var dataStart = "@@DATAV__" + voice.Label + "_@@START";
            var dataEnd = "@@DATAV__" + voice.Label + "_@@END";
            var builder = new NyasmCodeCollection()
                .AddCode(new NyasmLabel(dataStart));
            // This works the same way as collectSplitWav, with i standing in for the paired index.
            // Count and ElementAt walk parts again on every pass.
            for (int i = 0; i < parts.Count(); i++)
            {
                var part = parts.ElementAt(i);
                switch (part.Type)
                {
                    case VoiceSplitPartType.Physical:
                        {
                            var partLabel = RenderFormat.FormatVoiceLabel(voice.Label + "_" + i);
                            builder.AddCode(new NyasmRawLine("orgalign $,0xE"))
                                .AddCode(new NyasmLabel(partLabel))
                                .AddCode(new NyasmIncludata(Utility.GetRelativePath(part.VoicePath, config.BuildingDirectory)))
                                .AddCode(NyasmLineSeparator.Instance);
                        }
                        break;
                    default:
                        break;
                }
            }
            builder.AddCode(new NyasmLabel(dataEnd))
                .AddCode(NyasmLineSeparator.Instance);
            marks.MarkItem(ResourceType.VoiceData, voice.Label, dataStart, dataEnd);
            return builder;
        }

        private INyasmCodeCollection collectSingleVoice(IQCodeVoiceFile voice,
            IConvertedVoiceInfo result,
            INyasmRomMarkService marks,
            ICompileConfig config)
        {
            var fileResult = (result as SingleTargetVoiceInfo);
            var file = fileResult.ConvertedFileName;
            // The default 14 becomes 11 when the result contains Qio, and the {0:X} format writes
            // it as "orgalign $,0xE" or "orgalign $,0xB".
            var limitAlign = 14;
            if (fileResult.ContainsQio)
            {
                limitAlign -= 3;
            }
            // Unlike the split builders, the start and end labels come from the formatted label
            // and carry no "@@DATAV__" prefix.
            var dataLabel = RenderFormat.FormatVoiceLabel(voice.Label);
            var dataStart = dataLabel + "_@@START";
            var dataEnd = dataLabel + "_@@END";

            // dataStart is placed ahead of the orgalign line, so the marked range also covers
            // whatever that line emits before dataLabel.
            marks.MarkItem
                (ResourceType.VoiceData, voice.Label, dataStart, dataEnd);
            var builder = new NyasmCodeCollection()
                .AddCode(new NyasmLabel(dataStart))
                .AddCode(new NyasmRawLine(string.Format("orgalign $,0x{0:X}", limitAlign)))
                .AddCode(new NyasmLabel(dataLabel))
                .AddCode(new NyasmIncludata(Utility.GetRelativePath(file, config.BuildingDirectory)))
                .AddCode(new NyasmLabel(dataEnd))
                .AddCode(NyasmLineSeparator.Instance);
            return builder;
        }
    }
}
