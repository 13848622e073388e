/*
 * Converts a QMD (MIDI-based) source into assembly output inside a newly requested resource slot.
 * The steps are: write a MIDI config file, run the MIDI converter while recording every file it
 * writes, then rewrite include paths in the main assembly file so they are relative to the
 * building directory. Finally it builds a QmdConvertResult listing instruments, drums and one
 * entry per converted MIDI file. Progress runs 0–80 during conversion, is set to 90 after the
 * rewrite and to 100 at the end. A failed conversion or an exception returns a failed result
 * carrying messages.
 */
using Quaneno.Bin;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Tools;
using System.ComponentModel;

namespace Quaneno.QCode.Compiler.IxbeZo.Resources
{
    using Resource = Quaneno.Resources.Resource;

    class QmdConverter : AbstractResourceConverter
    {
        /// <summary>
        /// Forwards each Open call to the wrapped provider and records the requested name. The list
        /// later tells Execute which files the MIDI conversion wrote.
        /// </summary>
        class OutputProvider : Quaneno.Core.IOutputStreamProvider
        {
            private readonly Quaneno.Core.IOutputStreamProvider _target;
            public readonly List<string> RequestFiles = new List<string>();

            public OutputProvider(Quaneno.Core.IOutputStreamProvider target)
            {
                this._target = target;
            }
            public Stream Open(string fileName)
            {
                RequestFiles.Add(fileName);
                return _target.Open(fileName);
            }
        }

        protected override bool Support(Resource src, ResourceConvertConfig config)
        {
            return src is QmdSource && config is QmdConvertConfig;
        }

        protected override IResourceConvertResult Convert(Resource src, ResourceConvertConfig config, ConvertContext context)
        {
            return Execute(src as QmdSource, config as QmdConvertConfig, context);
        }

        private IResourceConvertResult Execute(QmdSource src, QmdConvertConfig config, ConvertContext context)
        {
            var services = context.Provider;
            var slotProvider = services.GetService<IResourceSlotProvider>();
            var compileConfig = services.GetService<ICompileConfig>();
            var programConfig = services.GetService<IProgramConfigService>();
            var slot = slotProvider.Request();
            IMidiConvertFullResult midiResult = null;
            List<string> con编译结果文件 = new List<string>();
            try
            {
                var midiCfgStream = new Quaneno.MIDIConverter.FileOutputStreamProvider(slot.Path);
                // The IxbeZo kernel plays the V2 song format; the data is read through the
                // interrupt-driven DMA access of the chip's SPI.
                MidiConfigService.GenerateMidiConfigData(midiCfgStream,
                    MaskRomManager.GetBody(MaskRomId.IxbeZoN518),
                    0,
                    false,
                    true,
                    config.NY5Compatible,
                    SpiAccessMode.中断式DMA,
                    MidiFormatVersion.V2);
                // Conversion output goes through its own recording provider. The config file
                // written through midiCfgStream is therefore not recorded in RequestFiles.
                var maker = new OutputProvider(new Quaneno.MIDIConverter.FileOutputStreamProvider(slot.Path));
                var qCfg = new QCodeMidiConfig(midiCfgStream.FilePath, //构造一个midi配置数据
                    src.SourceFileName,
                    maker,
                    false,//是否开启 遮蔽 不兼容功能
                    config.Encrypt,//是否加密
                    false,//不是 SPI 闪存
                    new System.Threading.CancellationToken()//取消一个正在转换的任务
                    );
                IProgressHandler convProg = new NullProgressHandler();
                if (context.Progress != null)
                {
                    // Without a caller progress sink, the conversion still reports into a handler
                    // that drops the values. With one, the conversion's progress is tied to the
                    // range 0 to 80, leaving 90 and 100 for the later steps.
                    convProg = new RangeProgressHandler(context.Progress, 0, 80);
                }
                qCfg.ProgressChange += (sender, p) =>
                {
                    convProg.ProgressChange(p.ProgressPercentage);
                };
                midiResult = MIDIConverterManager.Convert(qCfg);
                // The recorded names are relative to the slot, so they are joined with the slot
                // path before being matched later.
                foreach (var f in maker.RequestFiles)
                {
                    con编译结果文件.Add(Path.Combine(slot.Path, f));
                }
                if (!midiResult.IsConvertOK) //此次midi转换不成功
                {
                    // The failed result carries the description of each converter message. The
                    // recorded file list is not used on this path.
                    var cvtResult = new QmdConvertResult(slot, midiResult.Message.Select(o => o.Description));
                    context.Progress?.ProgressChange(100);
                    return cvtResult;
                }
            }
            catch (Exception err)
            {
                // Exceptions from config generation or conversion become a failed result with the
                // exception text, and progress is set to 100.
                context.Progress?.ProgressChange(100);
                return new QmdConvertResult(slot, new string[] { err.Message });
            }

            string target = string.Empty;
            // The target is the last recorded path that ends with the first exported asm name. If
            // nothing is exported or nothing matches, InternalFileName stays empty.
            if (midiResult.Exported.AsmFileNames.Count > 0)
            {
                foreach (var f in con编译结果文件)
                {
                    if (f.EndsWith(midiResult.Exported.AsmFileNames[0])) target = f;
                }
            }

            // The Option is cast to IxbeZoQmdConfig with as, so a different option type gives
            // null and this line throws.
            var convertReslt = new QmdConvertResult(slot) { IsReducedMdb = !midiResult.Option.IsFullMidi, InternalFileName = target, ConvertResult = midiResult, PitchShiftRange = (midiResult.Option as IxbeZoQmdConfig).PitchShiftRange };

            //fix file
            var regex = new System.Text.RegularExpressions.Regex(@"^[ \t]*(?<CMD>(#include)|(#includata))[ \t]*\""(?<FILE>[^\""]*)\""[ \t]*(;.*)?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Lines that match #include or #includata followed by a quoted file (case-insensitive,
            // optional trailing ; comment) are rebuilt: the file is resolved inside the slot and
            // made relative to the building directory. The directive is written in lower case, and
            // indentation and trailing comment are dropped. For example, "  #INCLUDE "a.inc" ; x"
            // becomes #include with the path from the building directory to a.inc in the slot. All
            // other lines are copied unchanged.
            var lines = new List<string>();
            foreach (var line in File.ReadLines(convertReslt.InternalFileName))
            {
                var m = regex.Match(line);
                if (m.Success)
                {
                    var fname =  Path.Combine(slot.Path, m.Groups["FILE"].Value);
                    fname = Utility.GetRelativePath(fname, compileConfig.BuildingDirectory);

                    var cmd = m.Groups["CMD"].Value;
                    if (string.Compare("#include",cmd ,true ) == 0)
                    {
                        lines.Add("#include \"" + fname + "\"");
                    }
                    else if (string.Compare("#includata", cmd, true) == 0)
                    {
                        lines.Add("#includata \"" + fname + "\"");
                    }
                }
                else
                {
                    lines.Add(line);
                }
            }
            // The rewritten lines replace the original file in place, written with
            // Encoding.Default.
            File.WriteAllLines(convertReslt.InternalFileName, lines, System.Text.Encoding.Default);
            context.Progress?.ProgressChange(90);
            
            foreach (var kvp in midiResult.ConvertedMidiInfo.InstrumentDict)
            {
                // Order is the number of instruments added so far, so instruments are numbered 0,
                // 1, 2… in dictionary enumeration order.
                var info = new PatchInfo() { Order = convertReslt.Instruments.Count(), GmIndex = kvp.Key };
                info.SetMaxPitch(kvp.Value.MaxPitchString);
                info.SetMinPitch(kvp.Value.MinPitchString);
                convertReslt.AddInstrument(info);
            }
            convertReslt.AddDrums(midiResult.ConvertedMidiInfo.DrumNumberList);
            foreach (var f in midiResult.MxFileFacts.Select((Value, Index) => new { Value, Index }))
            {
                var fact = f.Value;
                var crcFileName = fact.Name;
                var internalFileName = fact.Name;
                // A name without .mid gets .mid for the CRC name and .m5px for the internal file.
                // For example, "song" gives the CRC name "song.mid" and the internal name
                // "song.m5px". A name already ending in .mid is used for both.
                if (!fact.Name.EndsWith(".mid", StringComparison.OrdinalIgnoreCase))
                {
                    crcFileName += ".mid";
                    internalFileName += ".m5px";
                }
                if (crcFileName.StartsWith("_"))
                {
                    // Only the CRC name loses a leading underscore. "_intro" gives the CRC name
                    // "intro.mid" but keeps the internal name "_intro.m5px".
                    crcFileName = crcFileName.Substring(1);
                }
                var entry = new QCodeMd3FileEntry(string.Format("m{0}", f.Index), crcFileName);
                // Recorded files are matched by file name only, ignoring case. The last match
                // wins, and without a match the entry's InternalFileName is left unset.
                foreach (var h in con编译结果文件)
                {
                    if (string.Compare(Path.GetFileName(h), internalFileName, true) == 0)
                    {
                        entry.InternalFileName = h;
                    }
                }
                convertReslt.AddEntry(entry);
            }
            context.Progress?.ProgressChange(100);
            return convertReslt;
        }
    }
}
