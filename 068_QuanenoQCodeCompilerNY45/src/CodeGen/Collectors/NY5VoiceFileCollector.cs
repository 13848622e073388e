/*
 * Builds the assembler data blocks that embed voice data: the ramp-up and ramp-down clips first,
 * then one block per voice file, each voice block wrapped in start and end labels and registered
 * with the ROM mark service. Collect pulls the services it needs from the provider and fills the
 * shared files list in output order. When the blocks hold any code, it wraps the whole list in a
 * header comment and an overall start and end label pair, recorded as voice data. Collect must run
 * before Files is read, and the list is never cleared, so a second call appends another full set.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class NY5VoiceFileCollector : INyasmFileProvider
    {
        /// <summary>
        /// Ordered list of code blocks filled by Collect; Files returns this list itself, so its
        /// order is the emitted order.
        /// </summary>
        List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Files
        {
            get { return this.files; }
        }

        public void Collect(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfig>();
            var voices = provider.GetService<IVoiceFileService>();
            var mdb = provider.GetService<IMdbService>();
            var compileConfig = provider.GetService<ICompileConfig>();
            var romMark = provider.GetService<INyasmRomMarkService>();

            // The ramp block is added first, so it sits right after the header inserted at index
            // 0; voice files follow in AllVoiceFile order.
            collectRampFiles(options, config, voices, mdb);
            collectVoiceFiles(voices.AllVoiceFile, compileConfig, romMark);

            // The wrapper is added only when the blocks hold some code, so an empty set gets no
            // header, no labels and no ROM mark.
            if (files.Sum(f => f.CodeCount) > 0)
            {
                var beginLable = "@@DATAV_@@START";
                var endLable = "@@DATAV_@@END";

                // Inserting at index 0 puts the header and start label before the ramp block, and
                // the end label is appended after the last voice block, so the marked range spans
                // every block.
                this.files.Insert(0, new NyasmCodeCollection()
                                        .AddCode(NyasmBeginBlockComment.Instance)
                                        .AddCode(new NyasmComment("Voice Files"))
                                        .AddCode(NyasmEndBlockComment.Instance)
                                        .AddCode(new NyasmLabel(beginLable))
                                     );

                this.files.Add(new NyasmCodeCollection()
                                        .AddCode(new NyasmLabel(endLable))
                                        .AddCode(NyasmLineSeparator.Instance)
                                     );

                romMark.MarkItem(ResourceType.VoiceData, RomUsage.DisplayNameVoice, beginLable, endLable);
            }
        }

        /// <summary>
        /// Emits the ramp clips only when output is PWM or DAC and something needs them: any voice
        /// file, an MDB, or a ramp flag in the program config. Otherwise it still defines both ramp
        /// labels at one spot with no data, so both label names exist in either case.
        /// </summary>
        private void collectRampFiles(IOptionService options, IProgramConfig config, IVoiceFileService voices, IMdbService mdb)
        {
            var files = new NyasmCodeCollection();

            if ((options.VoiceOutput == VoiceOutput.PWM
                    || options.VoiceOutput == VoiceOutput.DAC)
                && (voices.AllVoiceFile.Any()
                        || mdb.HasMdb
                        || config.hasRampDn
                        || config.hasRampUp
                        ))
            {
                var rampUpPath = "_RampUp_New.v5x";
                var rampDnPath = "_RampDn_New.v5x";

                // UseOldV5x swaps both includes to the older ramp file names.
                if (config.UseOldV5x)
                {
                    rampUpPath = "_RampUp.v5x";
                    rampDnPath = "_RampDn.v5x";
                }

                // Each include is preceded by orgalign on the current address with 7 and then its
                // label, so the label marks the aligned start of the data; every voice include
                // below follows the same pattern.
                files.AddCode(new NyasmCommand("orgalign",
                                                            CodegenHelper.AsExpression("$"),
                                                            CodegenHelper.AsExpression(7)))
                     .AddCode(new NyasmLabel(RenderFormat.RAMPUP_LABEL))
                     .AddCode(new NyasmIncludata(rampUpPath))
                     .AddCode(NyasmLineSeparator.Instance);


                files.AddCode(new NyasmCommand("orgalign",
                                                            CodegenHelper.AsExpression("$"),
                                                            CodegenHelper.AsExpression(7)))
                     .AddCode(new NyasmLabel(RenderFormat.RAMPDOWN_LABEL))
                     .AddCode(new NyasmIncludata(rampDnPath))
                     .AddCode(NyasmLineSeparator.Instance);
            }
            else
            {
                files.AddCode(new NyasmLabel(RenderFormat.RAMPDOWN_LABEL))
                     .AddCode(new NyasmLabel(RenderFormat.RAMPUP_LABEL))
                     .AddCode(NyasmLineSeparator.Instance);
            }

            this.files.Add(files);
        }

        /// <summary>
        /// WAV and Nexw files with splitting enabled take a split path; any other file, including a
        /// split-enabled file of another type, is included whole. Each file adds exactly one block
        /// to the list.
        /// </summary>
        private void collectVoiceFiles(IEnumerable<IQCodeVoiceFile> files,
            ICompileConfig config,
            INyasmRomMarkService marks)
        {
            foreach (var voice in files)
            {
                if (voice.FileType == QCodeVoiceFileType.Wav && voice.EnableSplit)
                {
                    this.collectSplitWav(voice as QCodeWavFile, config, marks);
                }
                else if (voice.FileType == QCodeVoiceFileType.Nexw && voice.EnableSplit)
                {
                    this.collectSplitNyw(voice as QCodeNywFile, config, marks);
                }
                else
                {
                    this.collectSingle(voice, config, marks);
                }
            }
        }

        /// <summary>
        /// Adds an aligned, labelled include for each Normal part, with its path made relative to
        /// the build directory. Labels use the part's index in the full split list, so skipped
        /// parts leave gaps: for parts Normal, other, Normal the labels are formatted from Label_0
        /// and Label_2.
        /// </summary>
        private void collectSplitWav(QCodeWavFile file,
            ICompileConfig config,
            INyasmRomMarkService marks)
        {
            var beginLabel = file.Label.FormatVoiceLabel() + "_@@START";
            var endLabel = file.Label.FormatVoiceLabel() + "_@@END";

            var code = new NyasmCodeCollection()
                           .AddCode(new NyasmLabel(beginLabel));

            for (var i = 0; i < file.SplitList.Count; i++)
            {
                var splitFile = file.SplitList[i];
                if (splitFile.Type == VoiceSplitPartType.Normal)
                {
                    code.AddCode(new NyasmCommand("orgalign",
                                        CodegenHelper.AsExpression("$"),
                                        CodegenHelper.AsExpression(7)))
                          .AddCode(new NyasmLabel((file.Label + "_" + i).FormatVoiceLabel()))
                          .AddCode(new NyasmIncludata(splitFile.VoicePath.GetRelativePath(config.BuildingDirectory)));
                }
            }

            this.files.Add(code.AddCode(new NyasmLabel(endLabel))
                               .AddCode(NyasmLineSeparator.Instance));

            // All included parts are marked together as one voice item between the file's start
            // and end labels.
            marks.MarkItem(ResourceType.Voice, file.Label, beginLabel, endLabel);

        }

        /// <summary>
        /// Same steps as collectSplitWav for Nexw files: aligned labelled includes for Normal parts
        /// only, indexed by list position, one ROM mark for the whole file.
        /// </summary>
        private void collectSplitNyw(QCodeNywFile file,
            ICompileConfig config,
            INyasmRomMarkService marks)
        {
            var beginLabel = file.Label.FormatVoiceLabel() + "_@@START";
            var endLabel = file.Label.FormatVoiceLabel() + "_@@END";

            var code = new NyasmCodeCollection()
                           .AddCode(new NyasmLabel(beginLabel));

            for (var i = 0; i < file.SplitList.Count; i++)
            {
                var splitFile = file.SplitList[i];
                if (splitFile.Type == VoiceSplitPartType.Normal)
                {
                    code.AddCode(new NyasmCommand("orgalign",
                                        CodegenHelper.AsExpression("$"),
                                        CodegenHelper.AsExpression(7)))
                          .AddCode(new NyasmLabel((file.Label + "_" + i).FormatVoiceLabel()))
                          .AddCode(new NyasmIncludata(splitFile.VoicePath.GetRelativePath(config.BuildingDirectory)));
                }
            }

            this.files.Add(code.AddCode(new NyasmLabel(endLabel))
                               .AddCode(NyasmLineSeparator.Instance));

            marks.MarkItem(ResourceType.Voice, file.Label, beginLabel, endLabel);
        }

        /// <summary>
        /// Includes the whole internal file once, aligned and labelled with the formatted file
        /// label, between start and end labels used for the ROM mark.
        /// </summary>
        private void collectSingle(IQCodeVoiceFile file,
            ICompileConfig config,
            INyasmRomMarkService marks)
        {
            var label = file.Label.FormatVoiceLabel();

            var beginLabel = label + "_@@START";
            var endLabel = label + "_@@END";

            var code = new NyasmCodeCollection()
                           .AddCode(new NyasmLabel(beginLabel))
                           .AddCode(new NyasmCommand("orgalign",
                                                    CodegenHelper.AsExpression("$"),
                                                    CodegenHelper.AsExpression(7)))
                           .AddCode(new NyasmLabel(label))
                           .AddCode(new NyasmIncludata(file.InternalFileName.GetRelativePath(config.BuildingDirectory)));

            // Looks for a table beside the voice file named after it with a _qm.tbl suffix, for
            // example dir/song.wav gives dir/song_qm.tbl. It is included, under its own QIO label
            // and without alignment, only if it exists; a missing table is skipped without error.
            if (file.SupportQIO || file.SupportWavemark)
            {
                var qioTblPath = Path.Combine(Path.GetDirectoryName(file.InternalFileName), Path.GetFileNameWithoutExtension(file.InternalFileName) + "_qm.tbl");

                if (File.Exists(qioTblPath))
                {
                    var qioTblRelativePath = qioTblPath.GetRelativePath(config.BuildingDirectory);

                    code.AddCode(new NyasmLabel(file.Label.FormatVoiceQioLabel()))
                         .AddCode(new NyasmIncludata(qioTblRelativePath));
                }
            }

            this.files.Add(code.AddCode(new NyasmLabel(endLabel))
                                .AddCode(NyasmLineSeparator.Instance));

            // The marked range covers both the voice data and any table included after it.
            marks.MarkItem(ResourceType.Voice, file.Label, beginLabel, endLabel);
        }
    }
}
