/*
 * Builds assembler definitions and data tables that describe action marks. Collect records the
 * number of mark states, then uses PlayAStepWalker to find each channel's highest mark and turns
 * that into channel bitmasks. If an action file exists and there is at least one state, it scans
 * every state's paths for the mark numbers that lead somewhere. It then emits one address table
 * per used mark and an index table covering every number from the lowest used mark to the highest.
 * getPath turns each path name into a thread symbol and a label through IPathService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;


namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class ActionmarkCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmTableProvider
    {
        /// <summary>
        /// Definitions returns this list as it stands, so it stays empty until Collect has run;
        /// nothing clears it, so another Collect call appends a second set.
        /// </summary>
        private List<NyasmDefinition> defs = new List<NyasmDefinition>();
        /// <summary>
        /// Holds the per-mark tables and the T_QC_VioMarker index; Tables wraps it in a one-element
        /// array, so it is returned even when Collect wrote nothing into it.
        /// </summary>
        private NyasmCodeCollection table = new NyasmCodeCollection();

        public ActionmarkCollector()
        {
        }

        #region INyasmDefinitionProvider members

        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }

        #endregion

        #region INyasmContentProvider members

        public IEnumerable<INyasmCodeCollection> Tables
        {
            get
            {
                return new[] { table };
            }
        }

        public void Collect(IServiceProvider provider)
        {
            IActionFileService afs = provider.GetService<IActionFileService>();
            IActionMarkStateService ams = provider.GetService<Services.IActionMarkStateService>();

            // Added before the early returns, so D_QC_VioMarkState exists even without an action
            // file; no states gives 0.
            var count = ams.States.Count();
            defs.Add(new NyasmDefinition { Name = "D_QC_VioMarkState", Value = count.AsExpression() });

            // Also runs before the early returns, so D_VIO_Marker and D_VIO_MarkerNumCfg are
            // always added, while the min/max definitions and the tables need an action file and
            // at least one state.
            collectMarks(provider);

            if (!afs.HasActionFile)
            {
                return;
            }

            if (!ams.States.Any())
            {
                return;
            }

            // first scan output paths
            // to determine what marker should be exported to codes
            List<int> outMarkIds = new List<int>();

            // A mark id is a path's 1-based position in a state's Paths; each id is kept once, in
            // first-seen order, not sorted. For example, states with paths [none, A, none] and [B,
            // none, none] give outMarkIds [2, 1], so min is 1 and max is 2.
            foreach (var s in ams.States)
            {
                foreach (var p in s.Paths.Select((o, p) => new Tuple<QCodeStatePath, int>(o, p)))
                {
                    if (!p.Item1.IsNoPath)
                    {
                        if (!outMarkIds.Contains(p.Item2 + 1))
                        {
                            outMarkIds.Add(p.Item2 + 1);
                        }
                    }
                }
            }

            int min = 0;
            int max = 0;

            // With no used path the list stays empty and min and max stay 0; the index loop below
            // then still runs once, for m = 0, and writes one filler entry.
            if (outMarkIds.Any())
            {
                min = outMarkIds.Min();
                max = outMarkIds.Max();
            }

            defs.Add(new NyasmDefinition { Name = "D_QC_VioMinMark", Value = min.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "D_QC_VioMaxMark", Value = max.AsExpression() });

            // now export marker id
            foreach (var m in outMarkIds)
            {
                var label = string.Format("T_QC_M{0}_VioMarker", m);
                table.AddCode(new NyasmLabel(label));
                // Each per-mark table has one two-word entry per state, in ams.States order, so a
                // state is found by its position; Paths[m - 1] requires every state to have at
                // least m paths.
                foreach (var s in ams.States)
                {
                    var path = s.Paths[m - 1];
                    if (path.IsNoPath)
                    {
                        // A state with no path for this mark gets the fixed pair 0x0300, 0x0000,
                        // the same filler the index table uses for unused numbers.
                        table.AddCode(new NyasmCommand(AsmCommand.DW, 0x0300.AsExpression(), 0x0000.AsExpression()));
                    }
                    else
                    {
                        string pathLabel, th;
                        getPath(provider, path.Name, out th, out pathLabel);
                        // First word: the thread symbol from getPath shifted into bits 8 and up,
                        // with the label's Mid byte in bits 0-7.
                        table.AddCode(new NyasmCommand(AsmCommand.DW,
                                new NyasmBitOrExpression(
                                        new NyasmLeftShiftExpression(th.AsExpression(), 8.AsExpression()),
                                        new NyasmMidExpression(pathLabel.AsExpression())
                                )
                            ));

                            // Second word: bits 0-1 of the label's High0 byte in bits 8-9 and its
                            // Low byte in bits 0-7; this table stores no higher High0 bits.
                            table.AddCode(new NyasmCommand(AsmCommand.DW,
                                  new NyasmBitOrExpression(
                                          new NyasmLeftShiftExpression(
                                             new NyasmBitAndExpression(new NyasmHigh0Expression(pathLabel.AsExpression()), 0x03.AsExpression()), 
                                              8.AsExpression()),
                                         new NyasmLowExpression(pathLabel.AsExpression())
                                  )
                              ));
                    }
                }
            }

            table.AddCode(new NyasmLabel("T_QC_VioMarker"));
            // Writes max - min + 1 entries, one for every number in the range; a number with no
            // used path gets the filler pair.
            for (int m = min; m <= max; m++)
            {
                if (outMarkIds.Contains(m))
                {
                    var label = string.Format("T_QC_M{0}_VioMarker", m);

                    // Splits each per-mark table label over two words: High0 bits 2-3 go to bits
                    // 8-9 of the first word next to Mid, and High0 bits 0-1 go to bits 8-9 of the
                    // second next to Low. For High0 = 0x0D, 0x0D & 0x0c = 0x0C shifted left by 6
                    // gives 0x300, and 0x0D & 0x03 = 0x01 shifted left by 8 gives 0x100.
                    table.AddCode(new NyasmData()
                        .Add(new NyasmBitOrExpression(
                                    new NyasmLeftShiftExpression(
                                                new NyasmBitAndExpression(new NyasmHigh0Expression(label.AsExpression()), 0x0c.AsExpression()), 
                                                6.AsExpression()),
                                    new NyasmMidExpression(label.AsExpression())
                                )
                        )
                        .Add(new NyasmBitOrExpression(
                                    new NyasmLeftShiftExpression(
                                            new NyasmBitAndExpression(new NyasmHigh0Expression(label.AsExpression()), 0x03.AsExpression()), 
                                            8.AsExpression()),
                                    new NyasmLowExpression(label.AsExpression())
                                )
                        )
                  );
                }
                else
                {
                    // no output
                    table.AddCode(new NyasmCommand(AsmCommand.DW, 0x0300.AsExpression(), 0x0000.AsExpression()));
                }
            }
        }

        /// <summary>
        /// Matches the name case-insensitively against Paths, then Bg1Paths, then Bg2Paths; the
        /// first match sets the thread, so a name in several lists resolves as fg before bg1 before
        /// bg2. Both background threads use FormatBgPathLabel. A name found in none of them throws
        /// ArgumentException, which stops Collect partway through the tables.
        /// </summary>
        private void getPath(IServiceProvider provider, string name, out string thread, out string label)
        {
            var path = provider.GetService<IPathService>();

            if (path.Paths.Any(o => string.Compare(name, o.Name, true) == 0))
            {
                thread = "fg";
                label = RenderFormat.FormatPathLabel(name);
            }
            else if (path.Bg1Paths.Any(o => string.Compare(name, o.Name, true) == 0))
            {
                thread = "bg1";
                label = RenderFormat.FormatBgPathLabel(name);
            }
            else if (path.Bg2Paths.Any(o => string.Compare(name, o.Name, true) == 0))
            {
                thread = "bg2";
                label = RenderFormat.FormatBgPathLabel(name);
            }
            else
            {
                throw new ArgumentException("only fg/bg1/bg2 path can be used in actionmark");
            }
        }

        #endregion


        /// <summary>
        /// Walks the whole QCodeProgram once. Each supported channel whose highest mark is not -1
        /// sets bit (ch - 1) in D_VIO_Marker, which is a sum that equals the OR for distinct
        /// channels; for example, marked channels 1 and 3 give 1 + 4 = 5.
        /// </summary>
        private void collectMarks(IServiceProvider provider)
        {
            PlayAStepWalker walker = new PlayAStepWalker(provider);
            provider.GetService<QCodeProgram>().Accept(walker);

            // markerNumCfg gets bit (ch - 1) set for each channel whose highest mark is 16 or more; for
            // example, channel 3 with mark 20 sets bit 2, giving 4.
            int markerNumCfg = 0;
            List<int> markedChannels = new List<int>();
            foreach (var ch in Info.SupportedActionChannels)
            {
                var chNum = walker.GetChMaxMark(ch);
                // -1 means the channel was never played, or none of its plays found a mark; both
                // cases count as unmarked.
                if (chNum != -1)
                {
                    if (chNum >= 16)
                    {
                        markerNumCfg |= 1 << (ch - 1);
                    }

                    markedChannels.Add(ch);
                }
            }

            defs.Add(new NyasmDefinition
            {
                Name = "D_VIO_Marker",
                Value = markedChannels.Select(ch => 1 << (ch - 1)).Sum().AsExpression(),
            });

            defs.Add(new NyasmDefinition
            {
                Name = "D_VIO_MarkerNumCfg",
                Value = markerNumCfg.AsExpression(),
            });
        }

        #region PlayAStepWalker

        /// <summary>
        /// Visits the program's steps, and for each StepPlayA records, per channel, the highest
        /// mark number found in the action file that step plays.
        /// </summary>
        class PlayAStepWalker : QCodeModelWalker
        {
            IServiceProvider provider;
            /// <summary>
            /// Maps a channel number to the highest mark seen; the first visit stores its value
            /// even when that value is -1.
            /// </summary>
            Dictionary<int, int> chMarks = new Dictionary<int, int>();

            public PlayAStepWalker(IServiceProvider provider)
            {
                this.provider = provider;
            }

            public int GetChMaxMark(int ch)
            {
                if (chMarks.ContainsKey(ch))
                {
                    return chMarks[ch];
                }
                else
                {
                    return -1;
                }
            }

            /// <summary>
            /// Only StepPlayA steps count, and one whose action name does not resolve through
            /// IActionFileService is skipped without error.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                base.VisitStep(step);

                var stepPlayA = step as Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepPlayA;
                if (stepPlayA == null)
                {
                    return;
                }

                int ch = stepPlayA.Channel.NumberValue;

                var actionFileService = provider.GetService<IActionFileService>();
                var convertedResultService = provider.GetService<IConvertedResultService>();

                var actionName = stepPlayA.ActionName;
                // scan [channel, mark] pair
                // and find max mark number for each channel

                if (stepPlayA.vdxMode)
                {
                    // In vdxMode the whole action file counts, so the highest mark over all its
                    // channels is used.
                    string fileName;
                    QCodeActionFile file;
                    if (!actionFileService.TryGetActionFile(actionName, out fileName, out file))
                    {
                        return;
                    }

                    int mark = getMarkNumber(file);

                    // Keeps the larger of the stored mark and the new one, so across all plays of
                    // a channel the map ends with the maximum.
                    if (!chMarks.ContainsKey(ch))
                    {
                        chMarks[ch] = mark;
                    }
                    else if (mark > chMarks[ch])
                    {
                        chMarks[ch] = mark;
                    }
                }
                else
                {
                    string fileName;
                    QCodeActionFile file;
                    QCodeActionEntry entry;
                    if (!actionFileService.TryGetActionEntry(actionName, out fileName, out file, out entry))
                    {
                        return;
                    }

                    // Outside vdxMode only the file channel whose label matches the entry's label
                    // is examined.
                    int mark = getMarkNumber(file, entry);

                    if (!chMarks.ContainsKey(ch))
                    {
                        chMarks[ch] = mark;
                    }
                    else if (mark > chMarks[ch])
                    {
                        chMarks[ch] = mark;
                    }
                }
            }

            /// <summary>
            /// Loads the file that IFindUserFileService finds and returns the largest mark Number
            /// over all its channels, or -1 if no channel has a mark.
            /// </summary>
            private int getMarkNumber(QCodeActionFile file)
            {
                var af = new Quaneno.Action.VioFile(provider.GetService<Service.IFindUserFileService>().FindUserFile(file.FileName));

                int mark = -1;
                foreach (var ch in af.Channels)
                {
                    var thisNum = ch.Marks.Select(m => m.Number);

                    int maxOfThis = -1;
                    if (thisNum.Any())
                    {
                        maxOfThis = thisNum.Max();
                    }

                    if (maxOfThis > mark)
                    {
                        mark = maxOfThis;
                    }
                }

                return mark;
            }

            private int getMarkNumber(QCodeActionFile file, QCodeActionEntry signal)
            {
                var actionFile = new Quaneno.Action.VioFile(provider.GetService<Service.IFindUserFileService>().FindUserFile(file.FileName));

                // string.Compare without ignoreCase is case-sensitive here, unlike the name lookup
                // in getPath; if no label matches, the method returns -1.
                var channel = actionFile.Channels.FirstOrDefault(ch => string.Compare(ch.Label, signal.Label) == 0);

                if (channel == null)
                {
                    return -1;
                }

                if (channel.Marks.Any())
                {
                    return channel.Marks.Max(mark => mark.Number);
                }

                // no marks
                return -1;
            }
        }
        #endregion
    }
}
