/*
 * Builds the NYASM code that places a melody database and its melody entries into the build, and
 * exposes it as three separate lists: include headers, data files and lookup tables. Collect is
 * the entry point; it reads the database from the mdb service and returns early when none is
 * loaded, so every list stays empty. Otherwise it adds one include for the project header and one
 * data file that labels and includes the database and each entry, registering start and end label
 * pairs with the ROM mark service. Lookup tables are added only when matching configuration flags
 * are set, and the address table refers to the entry labels defined in the data file.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    class MelodyCollector : INyasmTableProvider, INyasmContentProvider, INyasmFileProvider, INyasmExtraHeaderProvider
    {
        /// <summary>
        /// Only Collect fills these lists, and each call appends again, so calling it twice
        /// duplicates the output.
        /// </summary>
        private List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();
        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
        private List<INyasmCodeCollection> includes = new List<INyasmCodeCollection>();

        #region INyasmTableProvider メンバ

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get
            {
                return tables;
            }
        }
        #endregion

        #region INyasmContentProvider メンバ

        #region INyasmFileProvider メンバ
        public IEnumerable<INyasmCodeCollection> Files
        {
            get 
	        {
                return files;
	        }
        }
        public IEnumerable<INyasmCodeCollection> IncludeFiles
        {
            get
            {
                return includes;
            }
        }
        #endregion
        /// <summary>
        /// コンテンツを収集する。
        /// </summary>
        /// <param name="provider">Service provider</param>
        public void Collect(IServiceProvider provider)
        {
            var mdbs = provider.GetService<IMdbService>();
            // Without a database no header, data file or table is produced.
            if (!mdbs.HasMdb)
            {
                return;
            }

            renderMelodyHeader(mdbs.Md3, provider);
            renderMelodyFiles(mdbs.Md3, provider);

            /*
            +---------
            | テーブルの作成
            +--------- */
            var config = provider.GetService<IProgramConfig>();
            // The address table is built when any one of these six flags is set.
            if (config.IsAnySet(new[] { ConfigId.FG_PLAYM_R,
                ConfigId.FG_PLAYMS_R,
                ConfigId.BG1_PLAYM_R,
                ConfigId.BG1_PLAYMS_R,
                ConfigId.BG2_PLAYM_R,
                ConfigId.BG2_PLAYMS_R}))
            {
                renderMelodyTables(mdbs.Md3);
            }

            if (config.IsAnySet(new[] { ConfigId.INSTRUMENT_BY_REGISTER }))
            {
                renderInstTables(mdbs.Md3);
            }

            if (config.IsAnySet(new[] { ConfigId.DRUM_BY_REGISTER }))
            {
                renderDrumTables(mdbs.Md3);
            }
        }

        #endregion

        /// <summary>
        /// Adds an include of MIDI_Project.h from the folder that holds the database file, with the
        /// path rewritten relative to the build directory.
        /// </summary>
        private void renderMelodyHeader(QCodeMd3File mdb, IServiceProvider provider)
        {
            var config = provider.GetService<ICompileConfig>();

            // プロジェクト用ヘッダー
            var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(mdb.InternalFileName), "MIDI_Project.h");
            path = Quaneno.QCode.Compiler.Util.Utility.GetRelativePath(path, config.BuildingDirectory);
            var headerImporter = new NyasmCodeCollection()
                .AddCode(new NyasmComment("Melody Definitions"))
                .AddCode(new NyasmInclude(path))
                .AddCode(NyasmLineSeparator.Instance);

            includes.Add(headerImporter);
        }

        /// <summary>
        /// メロディファイルを描画する。
        /// </summary>
        /// <param name="mdb">メロディデータベース</param>
        /// <param name="provider">サービスプロバイダ</param>
        private void renderMelodyFiles(QCodeMd3File mdb, IServiceProvider provider)
        {
            var romService = provider.GetService<INyasmRomMarkService>();
            var config = provider.GetService<ICompileConfig>();

            /*
            +---------
            | ラベルの作成
            +--------- */
            var labelMelodyStart = "@@DATAM_@@START";
            var labelMelodyEnd = "@@DATAM_@@END";
            var labelInstrumentStart = "@@DATAM_IDB_@@START";
            var labelInstrumentEnd = "@@DATAM_IDB_@@END";

            // Each MarkItem call pairs a resource with a start and an end label, and those labels
            // are emitted around the matching data below, so the region between them is the marked
            // item.
            romService.MarkItem(ResourceType.MelodyFile, RomUsage.DisplayNameMelody, labelMelodyStart, labelMelodyEnd);
            romService.MarkItem(ResourceType.InstrumentAll, RomUsage.DisplayNameInstrument, labelInstrumentStart, labelInstrumentEnd);

            /*
            +---------
            | NYASMの作成
            +--------- */
            var dataFile = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Melody Database"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(new NyasmLabel(labelMelodyStart))
                .AddCode(new NyasmLabel(labelInstrumentStart))
                .AddCode(new NyasmInclude(Utility.GetRelativePath(mdb.InternalFileName, config.BuildingDirectory)))
                .AddCode(new NyasmLabel(labelInstrumentEnd))
                .AddCode(NyasmLineSeparator.Instance);

            // The melody start label comes before the instrument range, so the melody range spans
            // the database include and every entry, and it is closed by the end label added after
            // this loop.
            foreach (var melody in mdb.Entries)
            {
                // Each entry gets three labels from its key: the plain label that the address
                // table refers to, and the _@@START and _@@END labels around it that bound its ROM
                // mark.
                var startLabel = RenderFormat.FormatMelodyLabel(melody.Key) + "_@@START";
                var labelName = RenderFormat.FormatMelodyLabel(melody.Key);
                var endLabel = RenderFormat.FormatMelodyLabel(melody.Key) + "_@@END";

                var entry = melody.Value as QCodeMd3FileEntry;

                // The entry file is brought in with NyasmIncludata, unlike the database file
                // above, which uses NyasmInclude.
                dataFile.AddCode(new NyasmLabel(startLabel))
                    .AddCode(new NyasmLabel(labelName))
                    .AddCode(new NyasmIncludata(Utility.GetRelativePath(entry.InternalFileName, config.BuildingDirectory)))
                    .AddCode(new NyasmLabel(endLabel))
                    .AddCode(NyasmLineSeparator.Instance);

                romService.MarkItem(ResourceType.MelodyFileEntry, melody.Key, startLabel, endLabel);
            }
            dataFile.AddCode(new NyasmLabel(labelMelodyEnd))
            .AddCode(NyasmLineSeparator.Instance);

            files.Add(dataFile);
        }

        /// <summary>
        /// Emits T_MID_AddrByIdx with one data row per entry, in the same order as the entries in
        /// the data file, so a melody's position in Entries is its index into this table.
        /// </summary>
        private void renderMelodyTables(QCodeMd3File mdb)
        {
            /*
            +---------
            | テーブル生成
            +--------- */
            NyasmCodeCollection table = new NyasmCodeCollection();
            table.AddCode(new NyasmLabel("T_MID_AddrByIdx"));

            foreach (var melody in mdb.Entries) // Mdb 基底は Entry の登録順を保持している。ソートの必要なし。
            {
                var entryId = RenderFormat.FormatMelodyLabel(melody.Key).AsExpression();
                // Each row splits the label value into two words: Mid0 shifted left by 8 and ORed
                // with Low, then High shifted left by 4 and ORed with Mid1.
                table.AddCode(new NyasmData()
                    .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmMid0Expression(entryId), 8.AsExpression()), new NyasmLowExpression(entryId)))
                    .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmHighExpression(entryId), 4.AsExpression()), new NyasmMid1Expression(entryId))));
            }
            tables.Add(table);
        }

        /// <summary>
        /// インストゥルメントのテーブルを作成する
        /// </summary>
        private void renderInstTables(QCodeMd3File mdb)
        {
            INyasmCodeCollection codes = new NyasmCodeCollection();
            // インストゥルメントを GM 番号ベースのテーブルに出力する
            codes.AddCode(new NyasmLabel("T_QC_InstTbrIdx"));
            // The table starts at the smallest GM number, not at zero, so a lookup must subtract
            // that minimum; every number up to the largest gets one row.
            var min = mdb.Instruments.Min(o => o.GmIndex);
            var max = mdb.Instruments.Max(o => o.GmIndex);

            // For example, GM numbers 3 and 5 with Order 1 and 2 give the rows 1, 0, 2. Gaps get
            // 0, and when two instruments share a GM number, the first one found wins.
            for (int i = min; i <= max; i++)
            {
                var item = mdb.Instruments.FirstOrDefault(o => o.GmIndex == i);
                if (item == null)
                {
                    codes.AddCode(new NyasmData().Add(0x00.AsExpression())); // 未使用
                }
                else
                {
                    codes.AddCode(new NyasmData().Add(item.Order.AsExpression())); // 通し番号を出力
                }
            }

            codes.AddCode(NyasmLineSeparator.Instance);
            tables.Add(codes);
        }

        /// <summary>
        /// ドラムセットのテーブルを作成する
        /// </summary>
        private void renderDrumTables(QCodeMd3File mdb)
        {
            var table = new NyasmCodeCollection();

            // ドラムセットを GM 番号ベースのテーブルに出力する
            table.AddCode(new NyasmLabel("T_QC_DrumTbrIdx"));

            // With no drums, both bounds stay 0, so the loop still runs once and the table holds a
            // single 0 row.
            var min = 0;
            var max = 0;

            if (mdb.Drums.Any())
            {
                min = mdb.Drums.Min();
                max = mdb.Drums.Max();
            }

            // idx counts the drums in ascending number order, so each present number gets the next
            // index from 0. For example, drums 35 and 38 give the rows 0, 0, 0, 1 for numbers 35
            // to 38, and a repeated number still gets only one row.
            int idx = 0;
            for (int i = min; i <= max; i++)
            {
                if (mdb.Drums.Any(o => o == i))
                {
                    table.AddCode(new NyasmData().Add((idx++).AsExpression()));
                }
                else
                {
                    table.AddCode(new NyasmData().Add(0x00.AsExpression())); // 未使用
                }
            }
            table.AddCode(NyasmLineSeparator.Instance);
            tables.Add(table);
        }
    }
}
