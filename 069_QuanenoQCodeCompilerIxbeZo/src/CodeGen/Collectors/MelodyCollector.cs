/*
 * Builds the melody part of the generated assembler output. It makes feature switches from the
 * program config and options, lookup tables for melody mark states and note-on states from the
 * path service, and, when a melody database is included, the database data block, an index address
 * table and a header include. Collect is the only entry point: it takes services from the provider
 * and fills four lists, which the provider properties hand out as they are. The lists are never
 * cleared, so each call to Collect appends another full set of definitions and code.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// Acts as definition, content, file, table and extra-header provider in one object, with every
    /// output coming from a single Collect call. The properties return the live backing lists, so
    /// anything read before Collect runs is empty.
    /// </summary>
    class MelodyCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmFileProvider, INyasmTableProvider, INyasmExtraHeaderProvider
    {
        /// <summary>
        /// Definitions in emission order: the fixed feature switches first, then the mark-state
        /// counts, then the note-on-state counts.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        private List<INyasmCodeCollection> files = new List<INyasmCodeCollection>();
        /// <summary>
        /// Receives the mark-state block, then the note-on header and per-channel tables, then the
        /// play-by-index table, in the order Collect runs the collectors.
        /// </summary>
        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
        private List<INyasmCodeCollection> includes = new List<INyasmCodeCollection>();
        public IEnumerable<INyasmDefinition> Definitions { get { return this.defs; } }
        public IEnumerable<INyasmCodeCollection> Files { get { return this.files; } }
        public IEnumerable<INyasmCodeCollection> IncludeFiles { get { return this.includes; } }
        public IEnumerable<INyasmCodeCollection> Tables { get { return this.tables; } }
        /// <summary>
        /// Definitions are gathered before any file or table code, and the mark and note-on tables
        /// are appended to tables before collectTables adds the index table. Reordering these calls
        /// changes the order of the output.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            var options = provider.GetService<IOptionService>();
            this.collectDefines(options, config);
            var paths = provider.GetService<IPathService>();
            var markStates = provider.GetService<IMelodyMarkStateService>();
            this.collectMarkStates(markStates, paths);
            var noteOnStates = provider.GetService<INoteOnStateService>();
            this.collectNoteOnStates(noteOnStates, paths);

            var cconfig = provider.GetService<ICompileConfig>();
            // Debug mode means the built-in kernel is not used. It decides only how each melody
            // file is pulled into the output in collectFiles.
            var debugMode = !cconfig.UseBuiltinKernel;
            var mdb = provider.GetService<IMelodyDatabaseService>();
            var results = provider.GetService<IConvertedResultService>();
            var marks = provider.GetService<INyasmRomMarkService>();
            this.files.AddRange(this.collectFiles(mdb, results, marks, config, cconfig, debugMode));
            this.tables.AddRange(this.collectTables(mdb, results, config));
            this.includes.AddRange(this.collectIncludes(mdb, results, cconfig));
        }
        /// <summary>
        /// Adds one switch or value per firmware feature, in a fixed order. Most switches are
        /// Enable when at least one of their config ids is set and Disable otherwise. A few come
        /// from option values or are constants.
        /// </summary>
        private void collectDefines(IOptionService options, IProgramConfigService config)
        {
            // definitions
            defs.Add(new NyasmDefinition()
            {
                Name = "MIDI",
                Value = config.IsAnySet(CompositeConfigId.PLAYM) || config.IsAnySet(ConfigId.SPI_MIDI) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "FG_PlayMid",
                Value = config.IsAnySet(ConfigId.FG_PLAYM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "BG1_PlayMid",
                Value = config.IsAnySet(ConfigId.BG1_PLAYM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "BG2_PlayMid",
                Value = config.IsAnySet(ConfigId.BG2_PLAYM) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_AutoTail",
                Value = FirmwareApi.Enable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_PlayByIdx",
                Value = config.IsAnySet(ConfigId.PLAYM_BY_IDX) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_ChMute",
                Value = config.IsAnySet(ConfigId.MIDI_MUTE) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_ChVolCtrl",
                Value = config.IsAnySet(ConfigId.MIDI_VOL) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_TempoCtrl",
                Value = config.IsAnySet(ConfigId.MIDI_TEMPO) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_Repeat",
                Value = config.IsAnySet(ConfigId.MIDI_REPEAT) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "QC_WaitMNUsed",
                Value = config.IsAnySet(ConfigId.WAITMN) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            // IsAnySet takes two ids here, so either plain key-on or sustained key-on turns this
            // on, while MID_KeyNoteSustain below needs the sustain id.
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_KeyNote",
                Value = config.IsAnySet(ConfigId.OKON, ConfigId.OKON_SUSTAIN) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            // Only a value equal to OptionSwitch.On enables this; any other option value,
            // including an unset one, yields Disable.
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_KeyNoteBg",
                Value = OptionSwitch.On.Equals(options.GetValue(OptionId.PlaymidBgOkMp5)) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "D_MID_KeyNoteCh",
                Value = 1.AsExpression(),
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_KeyNoteSustain",
                Value = config.IsAnySet(ConfigId.OKON_SUSTAIN) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_TimbreChg",
                Value = config.IsAnySet(ConfigId.INSTRUMENT) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_SgleNoteApi",
                Value = config.IsAnySet(CompositeConfigId.NOTEON) || config.IsAnySet(ConfigId.MAX_SINGLE_NOTE) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            // The concurrent-note option is cast to int and written as a plain number rather than
            // a switch. The two rapid-off values further down are handled the same way.
            defs.Add(new NyasmDefinition()
            {
                Name = "D_MID_MaxSgleNote",
                Value = ((int)options.GetValue(OptionId.MidiConcurrentNotetype8)).AsExpression(),                
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_SgleOverlap",
                Value = 1.AsExpression(),
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "MID_RapidOff",
                Value = OptionSwitch.On.Equals(options.GetValue(OptionId.MidiForcedKeyoffcutout9)) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "D_MID_RapidTime",
                Value = ((int)options.GetValue(OptionId.MidiForcedKeyoffcutoutTime10)).AsExpression(),
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "D_MID_RapidLev",
                Value = ((int)options.GetValue(OptionId.MidiForcedKeyoffcutoutVol11)).AsExpression(),
            });

            defs.Add(new NyasmDefinition()
            {
                Name = "MID_PitchChange",
                Value = config.IsAnySet(ConfigId.MELODY_PITCH) ? FirmwareApi.Enable : FirmwareApi.Disable,
            });
        }
        /// <summary>
        /// Finds the lowest and highest 1-based slot that holds a real path in any mark state, then
        /// builds one sub-table per slot in that range and a master table that points to the
        /// sub-tables. Example: states with paths [nopath, A, B] and [C] give slots 2, 3 and 1, so
        /// min is 1 and max is 3.
        /// </summary>
        private void collectMarkStates(IMelodyMarkStateService service, IPathService pathService)
        {
            // Int32.MaxValue marks that no slot has been found yet. If no state has a real path,
            // min keeps it and max stays 0.
            var min = Int32.MaxValue;
            var max = 0;
            foreach (var melodyMarkState in service.States)
            {
                if (melodyMarkState.Paths.Any(o => !o.IsNoPath))
                {
                    // Pairs each path with its 1-based slot number before dropping no-path slots,
                    // so min and max are slot numbers. A state whose paths are all no-paths is
                    // skipped above, so this sequence is never empty here.
                    var xs = melodyMarkState.Paths.Select((o, i) => new Tuple<Int32, QCodeStatePath>(i + 1, o)).Where(o => !o.Item2.IsNoPath);
                    var xsMax = xs.Max(o => o.Item1);
                    var xsMin = xs.Min(o => o.Item1);
                    if (xsMax > max)
                    {
                        max = xsMax;
                    }
                    if (xsMin < min)
                    {
                        min = xsMin;
                    }
                }
            }

            // definitions
            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_MidMarkState",
                Value = service.States.Count().AsExpression(),
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_MidMaxMark",
                Value = max.AsExpression(),
            });
            // With no real path anywhere, min is still the sentinel and is written as 0, so both
            // mark bounds come out as 0.
            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_MidMinMark",
                Value = min == Int32.MaxValue ? 0.AsExpression() : min.AsExpression(),
            });

            // The three counts are defined even when there are no states. Only the tables depend
            // on at least one state existing.
            if (!service.States.Any())
            {
                return;
            }
            var ret = new NyasmCodeCollection();
            ret.AddCode(NyasmBeginBlockComment.Instance);
            ret.AddCode(new NyasmComment("Melody Mark States"));
            ret.AddCode(NyasmEndBlockComment.Instance);

            var stateTable = new NyasmCodeCollection();
            stateTable.AddCode(new NyasmLabel("T_QC_MidMarker"));
            // When states exist but none has a real path, min is greater than max and this loop
            // does not run, leaving just the banner and an empty T_QC_MidMarker label.
            for (Int32 i = min; i <= max; i++)
            {
                var name = String.Format("T_QC_M{0}_Marker", i);
                // Each slot's sub-table gets one two-word row per state, in the order
                // service.States yields them, so every sub-table has States.Count rows.
                var stateTableXX = new NyasmCodeCollection();
                stateTableXX.AddCode(new NyasmLabel(name));
                var f = false;
                foreach (var melodyMarkState in service.States)
                {
                    // A state with fewer paths than slot i, or with a no-path in that slot, gets
                    // the nopath pair, so the rows stay aligned with the state order.
                    if (melodyMarkState.Paths.Count > (i - 1) && !melodyMarkState.Paths[i - 1].IsNoPath)
                    {
                        INyasmExpression pb, pl;
                        this.lookupPath(pathService, melodyMarkState.Paths[i - 1].Name, out pb, out pl);
                        // The first word puts the thread selector from lookupPath in the upper
                        // byte and ORs in the mid part of the path label. The second word takes
                        // the High0 part of the label masked with 3, shifted into the upper byte,
                        // and ORs in its low part.
                        stateTableXX.AddCode(new NyasmData()
                            .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(pb, 8.AsExpression()), new NyasmMidExpression(pl)))
                            .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(pl), 3.AsExpression()), 8.AsExpression()), new NyasmLowExpression(pl))));  // path bg     
                        // f records whether any state uses this slot. The sub-table is emitted
                        // either way, but the master entry points at it only when f is set.
                        f = true;
                    }
                    else
                    {
                        stateTableXX.AddCode(new NyasmData()
                            .Add(768.AsExpression()) // nopath
                            .Add(0.AsExpression())); // nopath
                    }
                }
                stateTableXX.AddCode(NyasmLineSeparator.Instance);

                ret.AddCode(stateTableXX);

                if (f)
                {
                    // The master entry packs the sub-table's own label address: High0 masked with
                    // 12 and shifted by 6 with the mid part in the first word, and High0 masked
                    // with 3 and shifted by 8 with the low part in the second.
                    stateTable.AddCode(new NyasmData()
                        .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(name.AsExpression()), 12.AsExpression()), 6.AsExpression()), new NyasmMidExpression(name.AsExpression())))
                        .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(name.AsExpression()), 3.AsExpression()), 8.AsExpression()), new NyasmLowExpression(name.AsExpression()))));
                }
                else
                {
                    stateTable.AddCode(new NyasmData()
                        .Add(768.AsExpression()) // nopath
                        .Add(0.AsExpression())); // nopath
                }
            }
            // The master table goes in after all per-slot sub-tables, so in the output it comes
            // last in the block.
            ret.AddCode(stateTable);

            tables.Add(ret);
        }
        /// <summary>
        /// Maps path positions to MIDI channel numbers: position 4 becomes channel 9 and the others
        /// keep their index. Every channel used by any state sets a bit in e. Example: paths [A,
        /// nopath, nopath, nopath, B] use channels 0 and 9, so e is 1 + 512 = 513.
        /// </summary>
        private void collectNoteOnStates(INoteOnStateService service, IPathService pathService)
        {
            var e = 0;
            foreach (var melodyMarkState in service.States)
            {
                var channels = melodyMarkState.Paths
                    .Select((o, i) => new Tuple<Int32, QCodeStatePath>(i == 4 ? 9 : (i), o))
                    .Where(o => !o.Item2.IsNoPath)
                    .Select(o => o.Item1);
                // Within one state the positions are distinct, so the sum works as a bitwise OR of
                // that state's channels. The OR across states builds the union over all states.
                e |= channels.Sum(o => 1 << o);
            }
            //definition
            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_MidNoteState",
                Value = service.States.Count().AsExpression(),
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "D_QC_MidNoteStateCh",
                Value = e.AsExpression(),
            });
            // As with mark states, both definitions are written before this check, so they exist
            // even when there are no note-on states.
            if (!service.States.Any())
            {
                return;
            }
            tables.Add(new NyasmCodeCollection().AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Note On States")).AddCode(NyasmEndBlockComment.Instance));
            // Only path positions 0 to 4 get tables, matching the position-to-channel mapping
            // above. A channel with no real path in any state has no table at all.
            for (Int32 ch = 0; ch < 5; ch++)
            {
                var index = ch == 4 ? 9 : (ch);
                if ((e & (1 << index)) != 0)
                {
                   // The label uses the channel number rather than the position, so position 4
                   // yields T_QC_Ch9_NoteState.
                   var stateTable = new NyasmCodeCollection().AddCode(new NyasmLabel(String.Format("T_QC_Ch{0}_NoteState", index)));
                    foreach (var melodyMarkState in service.States)
                    {
                        // Each channel table has one row per state, in state order. States lacking
                        // a real path at this position get the nopath pair, using the same
                        // encoding as the mark-state rows.
                        if (melodyMarkState.Paths.Count > ch && !melodyMarkState.Paths[ch].IsNoPath)
                        {
                            INyasmExpression pb, pl;
                            this.lookupPath(pathService, melodyMarkState.Paths[ch].Name, out pb, out pl);
                            stateTable.AddCode(new NyasmData()
                                .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(pb, 8.AsExpression()), new NyasmMidExpression(pl)))
                                .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(pl), 3.AsExpression()), 8.AsExpression()), new NyasmLowExpression(pl))));  // path bg     
                        }
                        else
                        {
                            stateTable.AddCode(new NyasmData()
                                .Add(768.AsExpression()) // nopath
                                .Add(0.AsExpression())); // nopath
                        }
                    }
                    stateTable.AddCode(NyasmLineSeparator.Instance);
                    tables.Add(stateTable);
                }
            }
        }
        /// <summary>
        /// Returns nothing when no melody database is included. Otherwise it builds one block:
        /// outer start and end labels around everything, an inner pair around the database file
        /// include, then one labelled section per melody entry. ROM usage marks are recorded
        /// alongside.
        /// </summary>
        private IEnumerable<NyasmCodeCollection> collectFiles(IMelodyDatabaseService mdb, IConvertedResultService results, INyasmRomMarkService marks, IProgramConfigService config, ICompileConfig cconfig, Boolean debugMode)
        {
            if (!mdb.Included())
            {
                return new NyasmCodeCollection[0];
            }

            var defIdbStart = "@@DATAM_@@START";
            var defIdbEnd = "@@DATAM_@@END";
            var idbStart = "@@DATAM_IDB_@@START";
            var idbEnd = "@@DATAM_IDB_@@END";
            var melodyDatabaseInfo = results.GetMdbInfo();
            var retIdbCodes = new NyasmCodeCollection();
            retIdbCodes.AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Melody Database"));
            retIdbCodes.AddCode(NyasmEndBlockComment.Instance).AddCode(new NyasmLabel(defIdbStart));
            retIdbCodes.AddCode(new NyasmLabel(idbStart));
            // Melody files are looked for in a Midi_Lib folder next to the database file. Each
            // entry's internal name has its extension replaced with .m5px, so a name like tune.xyz
            // resolves to Midi_Lib/tune.m5px.
            var dir = System.IO.Path.GetDirectoryName(melodyDatabaseInfo.InternalFileName);
            retIdbCodes.AddCode(new NyasmInclude(Utility.GetRelativePath(melodyDatabaseInfo.InternalFileName, cconfig.BuildingDirectory)))
                .AddCode(new NyasmLabel(idbEnd))
                .AddCode(NyasmLineSeparator.Instance);

            // This IDB mark spans only the included database file. The IDB2 mark recorded at the
            // end spans the whole block, melodies included.
            marks.MarkItem(ResourceType.IDB, RomUsage.DisplayNameInstrument, idbStart, idbEnd);

            foreach (var o in melodyDatabaseInfo.Entries)
            {
                // The as cast gives null for an entry of any other type, and the next line then
                // throws a NullReferenceException.
                var md3 = o.Value as QCodeMd3FileEntry;
                var path = System.IO.Path.Combine(dir, "Midi_Lib", System.IO.Path.ChangeExtension(md3.InternalFileName, ".m5px"));
                var label = RenderFormat.FormatMelodyLabel(o.Key);

                var defStart = label + "_@@START";
                var defEnd = label + "_@@END";

                // melody
                retIdbCodes.AddCode(new NyasmLabel(defStart)).AddCode(new NyasmLabel(label));
                // Debug mode emits NyasmInclude and normal builds emit NyasmIncludata, both for
                // the same relative path.
                if (debugMode)
                {
                    retIdbCodes.AddCode(new NyasmInclude(Utility.GetRelativePath(path, cconfig.BuildingDirectory)));
                }
                else
                {
                    retIdbCodes.AddCode(new NyasmIncludata(Utility.GetRelativePath(path, cconfig.BuildingDirectory)));
                }

                // 循環演奏回数をメロディデータに付加する場合
                if (config.IsAnySet(ConfigId.MIDI_REPEAT))
                {
                    // Appends the low, mid and high parts of the melody's own label address right
                    // after its data, inside its start and end labels, so the ROM mark covers
                    // these bytes too.
                    retIdbCodes.AddCode(new NyasmData()
                        .Add(new NyasmLowExpression(label.AsExpression()))
                        .Add(new NyasmMidExpression(label.AsExpression()))                        
                        .Add(new NyasmHighExpression(label.AsExpression())));
                }

                retIdbCodes.AddCode(new NyasmLabel(defEnd))
                    .AddCode(NyasmLineSeparator.Instance);
                // Each melody is marked under its entry key, spanning its label, its data and any
                // appended address.
                marks.MarkItem(ResourceType.MELODY, o.Key, defStart, defEnd);
            }
            retIdbCodes.AddCode(new NyasmLabel(defIdbEnd)).AddCode(NyasmLineSeparator.Instance);

            marks.MarkItem(ResourceType.IDB2, RomUsage.DisplayNameMelody, defIdbStart, defIdbEnd);

            return new NyasmCodeCollection[] { retIdbCodes };

        }
        /// <summary>
        /// Builds the play-by-index address table only when a melody database is included and
        /// PLAYM_BY_IDX is set. These are the same conditions under which the MID_PlayByIdx switch
        /// is Enable and the database is present.
        /// </summary>
        private IEnumerable<NyasmCodeCollection> collectTables(IMelodyDatabaseService mdb, IConvertedResultService results, IProgramConfigService config)
        {
            if (!mdb.Included())
            {
                return new NyasmCodeCollection[0];
            }

            if (!config.IsAnySet(ConfigId.PLAYM_BY_IDX))
            {
                return new NyasmCodeCollection[0];
            }

            var melodyDatabaseInfo = results.GetMdbInfo();
            var ret = new NyasmCodeCollection();
            ret.AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("PlayM by register table"));
            ret.AddCode(NyasmEndBlockComment.Instance).AddCode(new NyasmLabel("T_MID_AddrByIdx"));
            // The rows follow the order in which Entries is enumerated, so index n addresses the
            // nth melody. That order has to match the one collectFiles uses when it lays out the
            // labels.
            foreach (var o in melodyDatabaseInfo.Entries)
            {
                // The same label formatting is used as in collectFiles, so each address resolves
                // to the label defined in front of that melody's data.
                var label = RenderFormat.FormatMelodyLabel(o.Key);

                ret.AddCode(new NyasmData()
                    .Add(new NyasmLowExpression(label.AsExpression()))
                    .Add(new NyasmMidExpression(label.AsExpression()))
                    .Add(new NyasmHighExpression(label.AsExpression())));
            }

            ret.AddCode(NyasmLineSeparator.Instance);
            return new NyasmCodeCollection[] { ret };
        }
        /// <summary>
        /// Adds an include of MIDI_Project.h from the database file's directory, written relative
        /// to the build directory, and only when a melody database is included.
        /// </summary>
        private IEnumerable<INyasmCodeCollection> collectIncludes(IMelodyDatabaseService mdb, IConvertedResultService results, ICompileConfig config)
        {
            if (!mdb.Included())
            {
                return new NyasmCodeCollection[0];
            }

            var melodyDatabaseInfo = results.GetMdbInfo();
            var ret = new NyasmCodeCollection();
            var path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(melodyDatabaseInfo.InternalFileName), "MIDI_Project.h");
            ret.AddCode(new NyasmInclude(Utility.GetRelativePath(path, config.BuildingDirectory)))
                .AddCode(NyasmLineSeparator.Instance);
            return new NyasmCodeCollection[] { ret };
        }
        /// <summary>
        /// Turns a path name into a thread selector and a label expression. FG paths use the
        /// foreground label format, and BG1 and BG2 both use the background label format with their
        /// own selectors.
        /// </summary>
        private void lookupPath(IPathService paths, String pathName, out INyasmExpression fbg, out INyasmExpression label)
        {
            ThreadType type;
            // The boolean result of TryGetThreadType is not checked. Whatever type comes back is
            // handled only if it is FG, BG1 or BG2.
            paths.TryGetThreadType(pathName, out type);
            switch (type)
            {
                case ThreadType.FG:
                    fbg = FirmwareApi.FG;
                    label = RenderFormat.FormatPathLabel(pathName).AsExpression();
                    return;
                case ThreadType.BG1:
                    fbg = FirmwareApi.BG1;
                    label = RenderFormat.FormatBgPathLabel(pathName).AsExpression();
                    return;
                case ThreadType.BG2:
                    fbg = FirmwareApi.BG2;
                    label = RenderFormat.FormatBgPathLabel(pathName).AsExpression();
                    return;
            }
            // Any other thread type ends here, and the ArgumentException stops generation of the
            // table being built.
            throw new ArgumentException("path not found");
        }
    }
}
