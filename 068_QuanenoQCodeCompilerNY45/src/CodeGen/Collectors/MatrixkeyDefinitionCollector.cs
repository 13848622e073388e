/*
 * Turns the input-state table into NY45 assembly routines for matrix keys. Collect pairs each
 * state path with the matrix pin at the same index. A non-empty, non-"x" up path goes into
 * fallingEntries and a down path into risingEntries. From those two maps it emits, in order: an
 * exit stub, default press/release commands for pin/port pairs no key uses, per-port commands that
 * point each of four feet at its key routine or at @@main, and per-key routines that branch on the
 * current state id to a path label. Routines only has content after Collect has run.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors {
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY45.IOPinMappings;
    using Quaneno.QCode.Compiler.NY45.Services;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    /// <summary>
    /// Help collecting matrixkey data for outputting
    /// </summary>
    internal class MatrixkeyDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider, INyasmRoutineProvider {
        /// <summary>
        /// Press data, keyed by matrix pin pair, filled from each state's UpPath; each entry
        /// gathers the (state id, path name) pairs used for that key.
        /// </summary>
        private Dictionary<Tuple<PinName, PinName>, ScankeyEntry> fallingEntries = new Dictionary<Tuple<PinName, PinName>, ScankeyEntry>();
        /// <summary>
        /// Release data, keyed like fallingEntries but filled from each state's DownPath.
        /// </summary>
        private Dictionary<Tuple<PinName, PinName>, ScankeyEntry> risingEntries = new Dictionary<Tuple<PinName, PinName>, ScankeyEntry>();

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        public IEnumerable<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmDefinition> Definitions {
            get { return defs; }
        }

        /// <summary>
        /// Holds the collections in the order Collect appends them: exit stub, unused-port
        /// defaults, per-port dispatch, press routines, release routines. Empty collections are
        /// never appended.
        /// </summary>
        public IEnumerable<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCodeCollection> Routines {
            get { return codes; }
        }

        /// <summary>
        /// Needs IInputStateService and INY45IoInfo from the provider; getTargetPath also asks it
        /// for IPathService. The entry maps must be complete before any code is built, because
        /// every later block reads them.
        /// </summary>
        public void Collect(IServiceProvider provider) {
            var sts = provider.GetService<IInputStateService>();
            var io = provider.GetService<INY45IoInfo>();

            // The highest state id decides whether key routines branch on one nibble of the state
            // id or on two.
            int maxStateId = 0;
            foreach (var st in sts.Items) {
                if (st.Id > maxStateId) {
                    maxStateId = st.Id;
                }

                // A path's position in st.Paths is its matrix key: path 0 maps to MatrixPins[0],
                // path 1 to MatrixPins[1], and so on.
                foreach (var p in st.Paths.Select((o, index) => Tuple.Create(o, index))) {
                    var index = p.Item2;
                    var path = p.Item1;

                    // ElementAtOrDefault gives null when there are more paths than matrix pins, so
                    // the extra paths are skipped.
                    var mkey = io.MatrixPins.ElementAtOrDefault(index);
                    if (mkey == null || path.IsNoPath) {
                        continue;
                    }
                    var up = path.UpPath;
                    var down = path.DownPath;

                    // An empty up path, or "x" in either case, means the key press has no action
                    // in this state.
                    if (!string.IsNullOrEmpty(up) && string.Compare("x", up, true) != 0) {
                        // falling
                        if (!fallingEntries.Keys.Any(o => o.Item1 == mkey.Item1 && o.Item2 == mkey.Item2)) {
                            fallingEntries[mkey] = new ScankeyEntry();
                        }

                        // The entry is created once per key, the first time any state uses it.
                        // Each later state adds its own id and path to that same entry.
                        fallingEntries[mkey].AddStatePath(st.Id, up);
                    }
                    if (!string.IsNullOrEmpty(down) && string.Compare("x", down, true) != 0) {
                        // rising               
                        if (!risingEntries.Keys.Any(o => o.Item1 == mkey.Item1 && o.Item2 == mkey.Item2)) {
                            risingEntries[mkey] = new ScankeyEntry();
                        }
                        risingEntries[mkey].AddStatePath(st.Id, down);
                    }
                }
            }

            // entry
            var enCollection = new NyasmCodeCollection();
            // Shared exit label. Every key routine jumps here when no state matches, and it jumps
            // on to @@main.
            enCollection.AddCode(
                new NyasmLabel("l_mk_exit"),
                new NyasmCommand(AsmCommandNY45.XJMP, new NyasmIdentifierExpression("@@main")),
                NyasmLineSeparator.Instance);
            codes.Add(enCollection);

            // default routines for unused ports
            var targetCollection = new NyasmCodeCollection();
            // Each distinct (first pin, port of second pin) pair that no falling or rising entry
            // uses still gets a press and a release command. All four operands of both are @@main,
            // so every pair in MatrixPins is defined.
            foreach (var pin2Port in io.MatrixPins.Select(o => Tuple.Create(o.Item1, o.Item2.Port)).Distinct()) {
                if (fallingEntries.Any(o => o.Key.Item1 == pin2Port.Item1 && o.Key.Item2.Port == pin2Port.Item2)
                    || risingEntries.Any(o => o.Key.Item1 == pin2Port.Item1 && o.Key.Item2.Port == pin2Port.Item2)) {
                    continue;
                }

                // The GND pin is written as "Gnd"; any other pin is written as its Port followed
                // by its Feet.
                var pinPrefix = pin2Port.Item1 == PinName.GND ? "Gnd" : $"{pin2Port.Item1.Port}{pin2Port.Item1.Feet}";
                // Substring(1) drops the first character of the port's string form. This name must
                // match the one built for used pairs in the per-port dispatch below.
                targetCollection.AddCode(new NyasmCommand($"m_mkey_{pinPrefix}{pin2Port.Item2.ToString().Substring(1)}_press",
                            new NyasmIdentifierExpression("@@main"), 
                            new NyasmIdentifierExpression("@@main"),
                            new NyasmIdentifierExpression("@@main"), 
                            new NyasmIdentifierExpression("@@main")));
                targetCollection.AddCode(new NyasmCommand($"m_mkey_{pinPrefix}{pin2Port.Item2.ToString().Substring(1)}_release",
                            new NyasmIdentifierExpression("@@main"), 
                            new NyasmIdentifierExpression("@@main"),
                            new NyasmIdentifierExpression("@@main"), 
                            new NyasmIdentifierExpression("@@main")));
            }
                       

            // The separator is added and the collection kept only if at least one pair was unused.
            if (targetCollection.CodeCount > 0) {
                targetCollection.AddCode(NyasmLineSeparator.Instance);
                codes.Add(targetCollection);
            }

            var pressCollection = new NyasmCodeCollection();
            // A pin/port pair appears here once, even when it has several feet or has both press
            // and release entries.
            foreach (var pinToPort in fallingEntries.Keys.Concat(risingEntries.Keys)
                .Select(o => Tuple.Create(o.Item1, o.Item2.Port))
                .Distinct()) {

                // Indexed by Feet, so this code expects Feet to be 0 to 3; any other value throws
                // IndexOutOfRangeException.
                var hasFalling = new bool[4];
                var hasRising = new bool[4];

                foreach (var fp in fallingEntries.Where(o => o.Key.Item1 == pinToPort.Item1 && o.Key.Item2.Port == pinToPort.Item2)) {
                    hasFalling[fp.Key.Item2.Feet] = true;
                }
                foreach (var rp in risingEntries.Where(o => o.Key.Item1 == pinToPort.Item1 && o.Key.Item2.Port == pinToPort.Item2)) {
                    hasRising[rp.Key.Item2.Feet] = true;
                }

                var pinPrefix = pinToPort.Item1 == PinName.GND ? "Gnd" : $"{pinToPort.Item1.Port}{pinToPort.Item1.Feet}";

                // Operand n names the press routine of foot n on this port, or @@main if that foot
                // has no press entry. For example, if only feet 1 and 3 are used, operands 0 and 2
                // are @@main.
                pressCollection.AddCode(new NyasmCommand($"m_mkey_{pinPrefix}{pinToPort.Item2.ToString().Substring(1)}_press",
                             new NyasmIdentifierExpression(hasFalling[0] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}0_press" : "@@main"),
                             new NyasmIdentifierExpression(hasFalling[1] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}1_press" : "@@main"),
                             new NyasmIdentifierExpression(hasFalling[2] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}2_press" : "@@main"),
                             new NyasmIdentifierExpression(hasFalling[3] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}3_press" : "@@main")));
                pressCollection.AddCode(new NyasmCommand($"m_mkey_{pinPrefix}{pinToPort.Item2.ToString().Substring(1)}_release",
                            new NyasmIdentifierExpression(hasRising[0] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}0_release" : "@@main"),
                            new NyasmIdentifierExpression(hasRising[1] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}1_release" : "@@main"),
                            new NyasmIdentifierExpression(hasRising[2] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}2_release" : "@@main"),
                            new NyasmIdentifierExpression(hasRising[3] ? $"m_mkey_{pinPrefix}_{pinToPort.Item2}3_release" : "@@main")));
            }

            if (pressCollection.CodeCount > 0) {
                pressCollection.AddCode(NyasmLineSeparator.Instance);
                codes.Add(pressCollection);
            }

            // key press routines
            var keyCollection = new NyasmCodeCollection();
            // Emits one labelled routine per pressed key. The routine picks the path label for the
            // current state id.
            foreach (var press in fallingEntries) {
                var pin2Key = press.Key;
                var entry = press.Value;

                var pinPrefix = pin2Key.Item1 == PinName.GND ? "Gnd" : $"{pin2Key.Item1.Port}{pin2Key.Item1.Feet}";

                keyCollection.AddCode(new NyasmLabel($"m_mkey_{pinPrefix}_{pin2Key.Item2.Port}{pin2Key.Item2.Feet}_press"));
                // dispatch the state id

                var highs = new List<int>();
                // Ids above 15 need more than one nibble. The routine first branches on the high
                // nibble read from INPUT_STATE2, then on the low nibble read from INPUT_STATE1
                // inside a sub-block for each high value.
                if (maxStateId > 15) {
                    // high 4 bits
                    foreach (var p in entry.StatePaths) {
                        // Shift binds tighter than &, so this is (id >> 4) & 0x0F. For example, id
                        // 37 gives 2. Each high value appears once, in the order states were
                        // added.
                        int index = p.Item1 >> 4 & 0x0F;
                        if (!highs.Contains(index)) {
                            highs.Add(index);
                        }
                    }


                    keyCollection.AddCode(
                        new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)),
                        new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));

                    foreach (var high in highs) {
                        keyCollection.AddCode(new NyasmCommand(AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(high),
                            CodegenHelper.AsExpression($"m_mkey_{pinPrefix}_{pin2Key.Item2.Port}{pin2Key.Item2.Feet}_press_{high}")));
                    }

                    keyCollection.AddCode(
                        new NyasmCommand(AsmCommandNY45.JMP, new NyasmIdentifierExpression("l_mk_exit")),
                        NyasmLineSeparator.Instance);
                } else {
                    // With at most 16 states there is a single group 0. Its "_press_0" label comes
                    // right after the key label, so execution falls straight into it.
                    highs.Add(0);
                }

                // low 4 bits
                foreach (var high in highs) {
                    keyCollection.AddCode(new NyasmLabel($"m_mkey_{pinPrefix}_{pin2Key.Item2.Port}{pin2Key.Item2.Feet}_press_{high}"),
                     new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)),
                     new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));

                    // Only states whose high nibble equals this group's value are compared here,
                    // using their low nibble. For example, id 37 lands in group 2 and compares
                    // against 37 & 0x0F = 5.
                    foreach (var sp in entry.StatePaths.Where(o => ((o.Item1 >> 4) & 0x0F) == high)) {
                        keyCollection.AddCode(new NyasmCommand(AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(sp.Item1 & 0x0F),
                            getTargetPath(provider, sp.Item2)));
                    }

                    // Reached when no low nibble matched; control leaves through the shared exit.
                    keyCollection.AddCode(
                        new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_mk_exit")),
                        NyasmLineSeparator.Instance);
                }
            }

            if (keyCollection.CodeCount > 0) {
                codes.Add(keyCollection);
            }

            // key release routines
            var relCollection = new NyasmCodeCollection();
            // Built the same way as the press routines, from risingEntries and with "_release"
            // labels.
            foreach (var release in risingEntries) {
                var pin2Key = release.Key;
                var entry = release.Value;

                var asm = pin2Key.Item1 == PinName.GND ? "Gnd" : $"{pin2Key.Item1.Port}{pin2Key.Item1.Feet}";

                relCollection.AddCode(new NyasmLabel($"m_mkey_{asm}_{pin2Key.Item2.Port}{pin2Key.Item2.Feet}_release"));

                var highs = new List<int>();
                if (maxStateId > 15) { // more than 4 bits
                    foreach (var p in entry.StatePaths) {
                        // Same high-nibble grouping as for presses. For example, id 20 gives group
                        // 1 with low nibble 4.
                        int index = p.Item1 >> 4 & 0x0F;
                        if (!highs.Contains(index)) {
                            highs.Add(index);
                        }
                    }

                    relCollection.AddCode(
                        // high 4 bits
                        new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)),
                        new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));
                    foreach (int high in highs) {
                        relCollection.AddCode(new NyasmCommand(AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(high),
                            CodegenHelper.AsExpression($"m_mkey_{asm}_{pin2Key.Item2.Port}{pin2Key.Item2.Feet}_release_{high}")));
                    }

                    relCollection.AddCode(
                        new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_mk_exit")),
                        NyasmLineSeparator.Instance);
                } else {
                    // A single group 0 when all ids fit in four bits.
                    highs.Add(0);
                }

                foreach (var high in highs) {
                    // low 4 bits
                    relCollection.AddCode(new NyasmLabel($"m_mkey_{asm}_{pin2Key.Item2.Port}{pin2Key.Item2.Feet}_release_{high}"),
                        new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)),
                        new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));

                    // Each state in this group gets one comparison, from its low nibble to the
                    // label of its down path.
                    foreach (var sp in entry.StatePaths.Where(o => ((o.Item1 >> 4) & 0x0F) == high)) {
                        relCollection.AddCode(new NyasmCommand(AsmCommandNY45.CAJE,
                            CodegenHelper.AsExpression(sp.Item1 & 0x0F),
                            getTargetPath(provider, sp.Item2)));
                    }

                    relCollection.AddCode(
                        new NyasmCommand(AsmCommandNY45.JMP, CodegenHelper.AsExpression("l_mk_exit")),
                        NyasmLineSeparator.Instance);
                }
            }

            if (relCollection.CodeCount > 0) {
                codes.Add(relCollection);
            }
        }

        /// <summary>
        /// A name that IPathService knows as a foreground path is formatted with FormatPathLabel.
        /// Any other name is treated as a background path and formatted with FormatBgPathLabel.
        /// </summary>
        private INyasmExpression getTargetPath(IServiceProvider provider, string name) {
            if (provider.GetService<IPathService>().ContainsFgPath(name)) {
                return CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(name));
            } else {
                return CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
            }
        }
    }
}
