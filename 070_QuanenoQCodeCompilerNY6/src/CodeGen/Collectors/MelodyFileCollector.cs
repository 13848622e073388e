/*
 * Emits the melody database into the generated assembly, and only when the melody database service
 * reports that one exists. Collect first adds an include of the header that sits beside the
 * converted database file to the include collection. It then builds one data file holding the
 * database include and, unless QmdOnSpi is set, each melody's data and an optional address table.
 * The start and end labels around each region are registered with the ROM mark service. Each call
 * appends another file to Files and more lines to the shared include collection.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.QCode.Compiler.Util;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class MelodyFileCollector : INyasmExtraHeaderProvider, 
                                         INyasmFileProvider, INyasmContentProvider
    {
        public void Collect(IServiceProvider provider)
        {
            var mdbService = provider.GetService<IMelodyDatabaseService>();
            var resultService = provider.GetService<IConvertedResultService>();
            var config = provider.GetService<IProgramConfigService>();
            var cconfig = provider.GetService<ICompileConfig>();
            var marks = provider.GetService<INyasmRomMarkService>();

            this.collectHeader(mdbService, resultService, cconfig);
            this.collectMelodyFiles(mdbService, resultService, config, marks, cconfig);
        }

        private void collectHeader(IMelodyDatabaseService mdb, IConvertedResultService results, ICompileConfig config)
        {
            if (!mdb.Exists()) ///melody database was not defined
                return;

            // The header is found in the directory of the converted database file, which is looked
            // up by its Md3 key. It is included by a path relative to the building directory.
            var header = Path.Combine(Path.GetDirectoryName(results[mdb.AsMd3()].InternalFileName), "MIDI_Project.h");
            _includes.AddCode(new NyasmComment("Melody Database Defines"))
                     .AddCode(new NyasmInclude(Utility.GetRelativePath(header, config.BuildingDirectory)))
                     .AddCode(NyasmLineSeparator.Instance);
        }

        private void collectMelodyFiles(IMelodyDatabaseService mdbService, IConvertedResultService resultService, IProgramConfigService config, INyasmRomMarkService marks, ICompileConfig cconfig)
        {
            if (!mdbService.Exists()) ///melody database was not defined
                return;

            var mdbInfo = resultService[mdbService.AsMd3()];

            // The full region's labels enclose the IDB region and, when melodies are embedded,
            // every melody and the address table.
            const string markFull = "@@DATAM_@@START";
            const string markFullEnd = "@@DATAM_@@END";
            const string markIdb = "@@DATAM_IDB_@@START";
            const string markIdbEnd = "@@DATAM_IDB_@@END";

            var codes = new NyasmCodeCollection();
            codes.AddCode(NyasmBeginBlockComment.Instance)
                 .AddCode(new NyasmComment("Melody database"))
                 .AddCode(NyasmEndBlockComment.Instance)
                 .AddCode(new NyasmLabel(markFull))
                 .AddCode(new NyasmLabel(markIdb));

            var m_src = Utility.GetRelativePath(mdbInfo.InternalFileName, cconfig.BuildingDirectory);
            codes.AddCode(new NyasmInclude(m_src))
                 .AddCode(new NyasmLabel(markIdbEnd));

            // The IDB region holds only the included database file and is marked under the
            // instrument display name.
            marks.MarkItem(ResourceType.IDB, RomUsage.DisplayNameInstrument, markIdb, markIdbEnd);

            // When QmdOnSpi is true, no melody data or address table is written, and the full
            // region contains just the database include.
            if (!mdbService.QmdOnSpi)
            {
                foreach (var kvp in mdbInfo.Entries)
                {
                    var melodyLabel = RenderFormat.FormatMelodyLabel(kvp.Key);
                    var melodyStart = melodyLabel + "_@@START";
                    var melodyEnd = melodyLabel + "_@@END";

                    // The entry key gives the melody label, and the entry's own file is included
                    // as raw data between that melody's labels.
                    var md3 = kvp.Value as QCodeMd3FileEntry;

                    var qmdSource = Utility.GetRelativePath(md3.InternalFileName, cconfig.BuildingDirectory);
                    codes.AddCode(new NyasmLabel(melodyStart))
                         .AddCode(new NyasmLabel(melodyLabel))
                         .AddCode(new NyasmIncludata(qmdSource));
                    // With PLAYM_REPEAT set, each melody's data is followed by three data items:
                    // the low, mid and high parts of its own label address.
                    if (config.IsAnySet(ConfigId.PLAYM_REPEAT))
                    {
                        var startAddress = CodegenHelper.AsExpression(melodyLabel);
                        codes.AddCode(new NyasmData().Add(new NyasmLowExpression(startAddress))
                                                     .Add(new NyasmMidExpression(startAddress))
                                                     .Add(new NyasmHighExpression(startAddress)));
                    }

                    codes.AddCode(new NyasmLabel(melodyEnd))
                         .AddCode(NyasmLineSeparator.Instance);

                    // Each melody is marked as a MIDI resource under its key, from its start label
                    // to its end label.
                    marks.MarkItem(ResourceType.MIDI, kvp.Key, melodyStart, melodyEnd);
                }


                // The address table is generated only when any of the six FG, BG1 or BG2 PLAYM_R
                // or PLAYMS_R options is set.
                if (config.IsAnySet(ConfigId.FG_PLAYM_R,
                                    ConfigId.FG_PLAYMS_R,
                                    ConfigId.BG1_PLAYM_R,
                                    ConfigId.BG1_PLAYMS_R,
                                    ConfigId.BG2_PLAYM_R,
                                    ConfigId.BG2_PLAYMS_R))
                {
                    //generate melody address table
                    codes.AddCode(new NyasmLabel("T_MID_AddrByIdx"));

                    // One three-part address is listed per entry, in Entries order, so a melody's
                    // table position matches its order there. The anonymous projection leaves the
                    // listed entries unchanged.
                    foreach (var kvp in mdbInfo.Entries
                                               .Select(kvp => new { kvp, md3 = kvp.Value as QCodeMd3FileEntry })
                                               .Select(p => p.kvp))
                    {
                        var melodyLabel = RenderFormat.FormatMelodyLabel(kvp.Key);
                        var startAddress = CodegenHelper.AsExpression(melodyLabel);
                        codes.AddCode(new NyasmData().Add(new NyasmLowExpression(startAddress))
                                                     .Add(new NyasmMidExpression(startAddress))
                                                     .Add(new NyasmHighExpression(startAddress)))
                             .AddCode(NyasmLineSeparator.Instance);
                    }
                }
            }

            // The full end label follows all melody content, so the MDB mark spans the whole
            // database.
            codes.AddCode(new NyasmLabel(markFullEnd))
                 .AddCode(NyasmLineSeparator.Instance);

            marks.MarkItem(ResourceType.MDB, RomUsage.DisplayNameMelody, markFull, markFullEnd);
            _files.Add(codes);
        }

        public IEnumerable<INyasmCodeCollection> Files { get { return _files; } }
        public IEnumerable<INyasmCodeCollection> IncludeFiles { get { return new[] { _includes }; } }

        private List<INyasmCodeCollection> _files = new List<INyasmCodeCollection>();
        private NyasmCodeCollection _includes = new NyasmCodeCollection();
    }
}
