/*
 * Emits one code collection that embeds each melody entry and then the md3 database, with
 * start/end labels around every piece. It records each labelled range with the ROM mark service.
 * Without a melody database Collect adds nothing, but Files still yields that one, empty,
 * collection.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class MelodyDatabaseCollector : INyasmFileProvider, INyasmContentProvider
    {
        /// <summary>
        /// The single collection all output is appended to. Files wraps it in a new one-element
        /// array on each read.
        /// </summary>
        NyasmCodeCollection files = new NyasmCodeCollection();

        public System.Collections.Generic.IEnumerable<INyasmCodeCollection> Files
        {
            get { return new INyasmCodeCollection[] { files }; }
        }

        public void Collect(IServiceProvider provider)
        {
            var mdbService = provider.GetService<IMdbService>();
            if (!mdbService.HasMdb)
            {
                return;
            }

            var config = provider.GetService<ICompileConfig>();
            var marks = provider.GetService<INyasmRomMarkService>();
            collectFiles(mdbService.Md3, config, marks);
        }

        private void collectFiles(IQCodeMdbFile mdb, ICompileConfig config, INyasmRomMarkService marks)
        {
            // These two labels enclose every melody entry and the md3 include. Their range is
            // marked as the whole database at the end.
            var globalStart = "@@DATAM_@@START";
            var globalEnd = "@@DATAM_@@END";

            files
                .AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Melody Database")).AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(globalStart));

            foreach (var item in mdb.Entries)
            {
                // For an entry labelled Song the range labels are @@DATAM_Song_@@START and
                // @@DATAM_Song_@@END. The RenderFormat melody label sits just after the start
                // label, so it shares its address.
                var startLabel = "@@DATAM_" + item.Value.Label + "_@@START";
                var endLabel = "@@DATAM_" + item.Value.Label + "_@@END";
                var melodyLabel = RenderFormat.FormatMelodyLabel(item.Value.Label);
                // Every entry must be a QCodeMd2FileEntry, otherwise this cast throws. The path is
                // made relative to the building directory.
                var md2Path = ((QCodeMd2FileEntry)item.Value).InternalFileName.GetRelativePath(config.BuildingDirectory);
                files
                    .AddCode(new NyasmLabel(startLabel))
                    .AddCode(new NyasmLabel(melodyLabel))
                    .AddCode(new NyasmIncludata(md2Path))
                    .AddCode(new NyasmLabel(endLabel))
                    .AddCode(NyasmLineSeparator.Instance);
                marks.MarkItem(ResourceType.Melody, item.Value.Label, startLabel, endLabel);
            }

            // The md3 file is added with NyasmInclude, not the NyasmIncludata used for md2
            // entries.
            var md3Path = mdb.InternalFileName.GetRelativePath(config.BuildingDirectory);
            var display3Start = "@@DATAM__IDB_@@START";
            var display3End = "@@DATAM__IDB_@@END";
            // globalEnd and display3End are placed back to back after the include, so the database
            // range and the instrument range end at the same place.
            files
                .AddCode(new NyasmLabel(display3Start))
                .AddCode(new NyasmInclude(md3Path))
                .AddCode(new NyasmLabel(globalEnd))
                .AddCode(new NyasmLabel(display3End))
                .AddCode(NyasmLineSeparator.Instance);
            // The md3 range is recorded as an instrument resource under the display name
            // RomUsage.DisplayNameInstrument.
            marks.MarkItem(ResourceType.Instrument, RomUsage.DisplayNameInstrument, display3Start, display3End);

            marks.MarkItem(ResourceType.MelodyDatabase, RomUsage.DisplayNameMelody, globalStart, globalEnd);
        }
    }
}
