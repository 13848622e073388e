/*
 * Builds Nyasm label tables that map an action-mark state id to that state's entry label, and a
 * path number within a state to the label of a foreground or background path. Collect does nothing
 * unless IActionMarkService reports states; otherwise it adds one definition, then the per-state
 * path tables from statesCodes, then the top-level @@ACTION_MARK table from dispatcherCodes, and
 * Routines and Definitions read these lists back. Both levels share one scheme: small numbers get
 * a single table keyed on the whole number, larger ones get a table keyed on the high nibble that
 * branches to sub-tables keyed on the low nibble. Every table ends with an xjmp2 to
 * @@action_mark_ret.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.States;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal class ActionmarkCodeCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider
    {
        /// <summary>
        /// After Collect, holds the state tables followed by the dispatcher tables; it stays empty
        /// if Collect found no states or was never called.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                return codes;
            }
        }

        public IEnumerable<INyasmDefinition> Definitions
		
        {
            get { return defs; }
        }

        public void Collect(System.IServiceProvider provider)
        {
            // With no states there is nothing to dispatch, so no definition and no routines are
            // produced.
            if (!provider.GetService<IActionMarkService>().States.Any())
            {
                return;
            }

            defs.Add(new NyasmDefinition()
            {
                Name = "Action_Mark_Function"
            });

            // State tables are generated before the dispatcher tables, so the state entry labels
            // the dispatcher names all exist in the output.
            this.codes.AddRange(statesCodes(provider));
            this.codes.AddRange(dispatcherCodes(provider));
        }

        private IEnumerable<INyasmCodeCollection> dispatcherCodes(IServiceProvider provider)
        {
            var svc = provider.GetService<IActionMarkService>();
            List<INyasmCodeCollection> rets = new List<INyasmCodeCollection>();
            
            INyasmCodeCollection code = new NyasmCodeCollection();

            // Sixteen or more states switch to the two-level form, while up to fifteen use one
            // table keyed on the full id.
            if (svc.States.Count() > 15) //big number table
            {
                Dictionary<int, INyasmCodeCollection> dic = new Dictionary<int, INyasmCodeCollection>();
                rets.AddRange(dic.Select(o => o.Value));

                // In the two-level form the root loads action_mark_state2, while each sub-table
                // loads action_mark_state1.
                code.AddCode(
                    new NyasmLabel("@@ACTION_MARK"),
                    new NyasmCommand("mpg", new NyasmIdentifierExpression("action_mark_state_page"))
                    , new NyasmCommand("mvma", new NyasmIdentifierExpression("action_mark_state2"))
                    );

                // Collects distinct high nibbles in first-seen order, so root entries follow state
                // order. For example, id 0x2B (43) has high nibble 2 and low nibble 11: the root
                // entry for 2 leads to @@actionmark2, whose entry 11 leads to
                // @@actionmark_state43.
                var highLowFlg = new List<int>();

                foreach (var state in svc.States)
                {
                    int high = ((state.Id >> 4) & 0x0f);
                    if (!highLowFlg.Contains(high)) 
                    {
                        highLowFlg.Add(high);
                    }
                }

                foreach (var high in highLowFlg)
                {
                    code.AddCode(new NyasmCommand("xcaje2",
                        new NyasmNumberExpression(high, 16, 4),
                        new NyasmIdentifierExpression(string.Format("@@actionmark{0}", high))));
                    dic[high] = new NyasmCodeCollection();
                    dic[high].AddCode(new NyasmLabel(string.Format("@@actionmark{0}", high))
                        , new NyasmCommand("mpg", new NyasmIdentifierExpression("action_mark_state_page"))
                        , new NyasmCommand("mvma", new NyasmIdentifierExpression("action_mark_state1"))
                        );
                    
                    foreach (var state in svc.States.Where(o => (0x0f & (o.Id >> 4)) == high))
                    {
                        dic[high].AddCode(new NyasmCommand("xcaje2", new NyasmNumberExpression(state.Id & 0x0f, 16, 4),
                            new NyasmIdentifierExpression(
                            string.Format("@@actionmark_state{0}", state.Id))));
                    }

                    // A value matching no entry reaches this jump and leaves through
                    // @@action_mark_ret.
                    dic[high].AddCode(new NyasmCommand("xjmp2", new NyasmIdentifierExpression("@@action_mark_ret")));
                    rets.Add(dic[high]);
                }

                code.AddCode(new NyasmCommand("xjmp2", new NyasmIdentifierExpression("@@action_mark_ret")));
            }
            else //small number table
            {
                code.AddCode(
                    new NyasmLabel("@@ACTION_MARK"),
                    new NyasmCommand("mpg", new NyasmIdentifierExpression("action_mark_state_page"))
                    , new NyasmCommand("mvma", new NyasmIdentifierExpression("action_mark_state1"))
                    );

                // The one-level form has one entry per state, keyed on the full id.
                foreach (var state in svc.States)
                {
                    code.AddCode(new NyasmCommand("xcaje2", new NyasmNumberExpression(state.Id, 16, 4),
                        new NyasmIdentifierExpression(
                        string.Format("@@actionmark_state{0}", state.Id))));
                }

                code.AddCode(new NyasmCommand("xjmp2", new NyasmIdentifierExpression("@@action_mark_ret")));
            }
            rets.Add(code);

            return rets;
        }

        /// <summary>
        /// Finds the largest path number in use so that every state uses the same table form.
        /// </summary>
        private IEnumerable<INyasmCodeCollection> statesCodes(IServiceProvider provider)
        {
            var svc = provider.GetService<IActionMarkService>();
            var vioSvc = provider.GetService<IVioMarkService>();
            var vioFileSvc = provider.GetService<IVioFileService>();
            List<INyasmCodeCollection> code = new List<INyasmCodeCollection>();

            //decide whether to do condensed entry point or not

            int maxPathNumber = -1;
            foreach (var state in svc.States)
            {
                // Path numbers are 1-based positions in state.Paths, and NoPath entries are
                // skipped. For example, [A, NoPath, B] gives keys 1 and 3, so the maximum is 3.
                var maxstate = state.Paths.Select((p, i) => new { Key = i + 1, Value = p }).Where(o => !o.Value.IsNoPath);
                if (maxstate.Any()) 
                {
                    var max = maxstate.Max(o => o.Key);
                    if (max > maxPathNumber)
                        maxPathNumber = max;
                }
            }

            // Each action file can raise the maximum through GetMaxMark, even when no state has
            // that many paths.
            foreach (var tvio in vioFileSvc.AllVioFiles)
            {
                QCodeActionFile vio = tvio.Item2;
                int per = vioSvc.GetMaxMark(vio);

                if (per > maxPathNumber)
                    maxPathNumber = per;
            }

            foreach (var state in svc.States)
            {
                // The same choice applies to all states. For example, one state with path 16 makes
                // every state use two levels.
                code.AddRange(singleStateCodes(state, provider, maxPathNumber > 15));
            }

            return code;
        }

        private IEnumerable<INyasmCodeCollection> singleStateCodes(QCodeActionMarkState state,
            IServiceProvider provider, bool entryOver16)
        {
            List<INyasmCodeCollection> code = new List<INyasmCodeCollection>();

            if (entryOver16)
            {
                List<int> highLowFlg = new List<int>();
                // Gathers the distinct high nibbles of the 1-based keys of the real paths, in path
                // order.
                foreach (var kvp in state.Paths.Select((o, i) => new Tuple<int, QCodeStatePath>(i + 1, o)).Where(kvp => !kvp.Item2.IsNoPath))//process entry point
                {
                    int high = ((kvp.Item1 >> 4) & 0x0f);
                    if (!highLowFlg.Contains(high)) 
                    {
                        highLowFlg.Add(high);
                    }
                }

                var dic = new Dictionary<int, INyasmCodeCollection>();
                var sumcode = new NyasmCodeCollection();
                // The two-level entry loads _temp2 and picks a sub-table, and each sub-table then
                // loads _temp1.
                sumcode.AddCode(new NyasmLabel(string.Format("@@actionmark_state{0}", state.Id))//make entry point
                , new NyasmCommand("mpg", new NyasmIdentifierExpression("_temp2_page")),
                new NyasmCommand("mvma", new NyasmIdentifierExpression("_temp2")));

                foreach (var high in highLowFlg)
                {
                    // For example, key 18 has high nibble 1 and low nibble 2, so it goes to
                    // @@actionmark_state{Id}_1, whose entry 2 names the path's label.
                    sumcode.AddCode(new NyasmCommand("xcaje2", new NyasmNumberExpression(high, 16, 4),
                        new NyasmIdentifierExpression(string.Format("@@actionmark_state{0}_{1}", state.Id, high))));

                    dic[high] = new NyasmCodeCollection();
                    dic[high].AddCode(new NyasmLabel(string.Format("@@actionmark_state{0}_{1}", state.Id, high))
                        , new NyasmCommand("mpg", new NyasmIdentifierExpression("_temp1_page"))
                        , new NyasmCommand("mvma", new NyasmIdentifierExpression("_temp1"))
                        );

                    foreach (var kvp in state.Paths.Select((o, i) => new Tuple<int, QCodeStatePath>(i + 1, o)).Where(kvp => ((kvp.Item1 >> 4) & 0x0f) == high && !kvp.Item2.IsNoPath))
                    {
                        dic[high].AddCode(new NyasmCommand("xcaje2", new NyasmNumberExpression(kvp.Item1 & 0x0f, 16, 4), 
                                new NyasmIdentifierExpression(findPathLabel(kvp.Item2.Name, provider))));
                    }

                    dic[high].AddCode(new NyasmCommand("xjmp2", new NyasmIdentifierExpression("@@action_mark_ret")));
                    code.Add(dic[high]);
                }

                sumcode.AddCode(new NyasmCommand("xjmp2", new NyasmIdentifierExpression("@@action_mark_ret")));
                // The entry table is added after its sub-tables.
                code.Add(sumcode);
            }
            else
            {
                var e = new NyasmCodeCollection();
                e.AddCode(new NyasmLabel(string.Format("@@actionmark_state{0}", state.Id))//make entry point
                , new NyasmCommand("mpg", new NyasmIdentifierExpression("_temp1_page")),
                new NyasmCommand("mvma", new NyasmIdentifierExpression("_temp1")));

                // The one-level form loads _temp1 and keys each entry on the full 1-based path
                // number.
                foreach (var kvp in state.Paths.Select((o, i) => new Tuple<int, QCodeStatePath>(i + 1, o)).Where(kvp => !kvp.Item2.IsNoPath))
                {
                    e.AddCode(new NyasmCommand("xcaje2", new NyasmNumberExpression(kvp.Item1, 16, 4),
                            new NyasmIdentifierExpression(findPathLabel(kvp.Item2.Name, provider))));
                }

                e.AddCode(new NyasmCommand("xjmp2", new NyasmIdentifierExpression("@@action_mark_ret")));
                code.Add(e);
            }

            return code;
        }

		/// <summary>
		/// Checks foreground paths before background paths, so a name found in both gets the
		/// foreground label. A name found in neither throws ArgumentException and stops generation.
		/// </summary>
		private string findPathLabel(string name, IServiceProvider provider)
		
        {
            var pathSvc = provider.GetService<IPathService>();
            if (pathSvc.ContainsFgPath(name))
            {
                return RenderFormat.FormatPathLabel(name);
            }
            else if (pathSvc.ContainsBgPath(name))
            {
                return RenderFormat.FormatBgPathLabel(name);
            }
            throw new ArgumentException("target path " + name + " not found");
        }


        /// <summary>
        /// Filled only by Collect and exposed through Routines.
        /// </summary>
        List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();
		List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
