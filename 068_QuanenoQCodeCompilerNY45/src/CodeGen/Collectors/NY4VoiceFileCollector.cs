/*
 * Embeds every voice file in one labelled data block and records the ROM range of each file and of
 * the block as a whole. Collect returns with no output when there are no voice files. Otherwise
 * collectFiles adds a collection holding the global start label, then one collection per file,
 * then one holding the global end label. Each file takes one of three routes: split WAV, split Ny4
 * or plain file. The split routes include each file-type part under an indexed label. The plain
 * route includes the file and, when its table exists, a QIO/wavemark table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class NY4VoiceFileCollector : INyasmFileProvider, INyasmContentProvider
    {
        /// <summary>
        /// The list order is the emission order: global start, the files in service order, global
        /// end.
        /// </summary>
        List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return files; }
        }

        public void Collect(IServiceProvider provider)
        {
            var voiceService = provider.GetService<IVoiceFileService>();
            if (!voiceService.AllVoiceFile.Any())
            {
                return;
            }

            var config = provider.GetService<ICompileConfig>();
            var marks = provider.GetService<INyasmRomMarkService>();
            collectFiles(voiceService.AllVoiceFile, config, marks);
        }

        private void collectFiles(IEnumerable<IQCodeVoiceFile> files, ICompileConfig config, INyasmRomMarkService marks)
        {
            if (!files.Any())
            {
                return;
            }

            var globalStart = "@@DATAV_@@START";
            var globalEnd = "@@DATAV_@@END";
            // Kept in its own collection so it comes before every file's collection.
            this.files.Add(new NyasmCodeCollection().AddCode(new NyasmLabel(globalStart)));

            foreach (var item in files)
            {
                // Splitting happens only for WAV or Ny4 files with EnableSplit set. Any other
                // file, split flag or not, goes through collectVoiceFile. A WAV- or Ny4-typed file
                // must be the matching class, since `as` yields null otherwise.
                if (item.EnableSplit && item.FileType == QCodeVoiceFileType.Wav)
                {
                    collectSplitWavFile(item as QCodeWavFile, config, marks);
                }
                else if (item.EnableSplit && item.FileType == QCodeVoiceFileType.Ny4)
                {
                    collectSplitNywFile(item as QCodeNywFile, config, marks);
                }
                else
                {
                    collectVoiceFile(item, config, marks);
                }
            }

            this.files.Add(new NyasmCodeCollection().AddCode(new NyasmLabel(globalEnd)));
            // The voice database range runs from the global start to the global end label, across
            // all files.
            marks.MarkItem(ResourceType.VoiceDatabase, RomUsage.DisplayNameVoice, globalStart, globalEnd);
        }

        /// <summary>
        /// Labels use the AIO format. Only parts of type File get a label and an include, and each
        /// label keeps the part's list index. For three parts where part 1 is not a File, the
        /// labels are aioLabel_0 and aioLabel_2. No bare aioLabel is emitted, unlike a plain file.
        /// </summary>
        private void collectSplitWavFile(QCodeWavFile file, ICompileConfig config, INyasmRomMarkService marks)
        {
            var col = new NyasmCodeCollection();
            {
                var aioLabel = RenderFormat.FormatAioLabel(file.Label);
                var aioStart = aioLabel + "_@@START";
                var aioEnd = aioLabel + "_@@END";

                col.AddCode(new NyasmLabel(aioStart));
                for (var i = 0; i < file.SplitList.Count; i++)
                {
                    var part = file.SplitList[i];
                    if (part.Type == VoiceSplitPartType.File)
                    {
                        var voiceLabel = aioLabel + "_" + i;
                        var voicePath = part.VoicePath.GetRelativePath(config.BuildingDirectory);
                        col
                            .AddCode(new NyasmLabel(voiceLabel))
                            .AddCode(new NyasmIncludata(voicePath));
                    }
                }
                col
                    .AddCode(new NyasmLabel(aioEnd))
                    .AddCode(NyasmLineSeparator.Instance);

                files.Add(col);

                marks.MarkItem(ResourceType.Voice, file.Label, aioStart, aioEnd);
            }
        }

        /// <summary>
        /// Same layout as the split WAV route, except the labels come from FormatVoiceLabel instead
        /// of FormatAioLabel.
        /// </summary>
        private void collectSplitNywFile(QCodeNywFile file, ICompileConfig config, INyasmRomMarkService marks)
        {
            var col = new NyasmCodeCollection();
            {
                var nywLabel = RenderFormat.FormatVoiceLabel(file.Label);
                var nywStart = nywLabel + "_@@START";
                var nywEnd = nywLabel + "_@@END";

                col.AddCode(new NyasmLabel(nywStart));
                for (var i = 0; i < file.SplitList.Count; i++)
                {
                    var part = file.SplitList[i];
                    if (part.Type == VoiceSplitPartType.File)
                    {
                        var voiceLabel = nywLabel + "_" + i;
                        var voicePath = part.VoicePath.GetRelativePath(config.BuildingDirectory);
                        col
                            .AddCode(new NyasmLabel(voiceLabel))
                            .AddCode(new NyasmIncludata(voicePath));
                    }
                }
                col
                    .AddCode(new NyasmLabel(nywEnd))
                    .AddCode(NyasmLineSeparator.Instance);

                files.Add(col);

                marks.MarkItem(ResourceType.Voice, file.Label, nywStart, nywEnd);
            }
        }

        /// <summary>
        /// The voice label shares its address with the start label. When present, the table follows
        /// the voice data, so the marked range covers both.
        /// </summary>
        private void collectVoiceFile(IQCodeVoiceFile file, ICompileConfig config, INyasmRomMarkService marks)
        {
            var voiceLabel = RenderFormat.FormatVoiceLabel(file.Label);
            var voiceStart = voiceLabel + "_@@START";
            var voiceEnd = voiceLabel + "_@@END";
            var col = new NyasmCodeCollection()
                .AddCode(new NyasmLabel(voiceStart))
                .AddCode(new NyasmLabel(voiceLabel))
                .AddCode(new NyasmIncludata(file.InternalFileName.GetRelativePath(config.BuildingDirectory)));
            if (file.SupportQIO || file.SupportWavemark)
            {
                // The table path swaps the extension for _qm.tbl, e.g. dir/a.wav becomes
                // dir/a_qm.tbl.
                var qmPath = file.InternalFileName.Replace(Path.GetExtension(file.InternalFileName), "_qm.tbl");
                var qmRelative = qmPath.GetRelativePath(config.BuildingDirectory);
                // If the table file is not on disk it is skipped and no QIO label is emitted. The
                // voice data itself is still included.
                if (File.Exists(qmPath))
                {
                    col
                        .AddCode(new NyasmLabel(RenderFormat.FormatVoiceQioLabel(file.Label)))
                        .AddCode(new NyasmIncludata(qmRelative));
                }
            }
            col
                .AddCode(new NyasmLabel(voiceEnd))
                .AddCode(NyasmLineSeparator.Instance);

            files.Add(col);

            marks.MarkItem(ResourceType.Voice, file.Label, voiceStart, voiceEnd);
        }
    }
}
