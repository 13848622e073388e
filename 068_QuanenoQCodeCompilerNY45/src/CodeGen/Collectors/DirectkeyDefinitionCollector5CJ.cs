/*
 * Turns per-state direct-input key paths into NY45 assembly. Collect first groups each direct
 * pin's falling-edge and rising-edge path names across all input states. It then emits a falling
 * and a rising macro command per port, each naming a handler label or @@main for four feet. Next
 * come handler routines that branch on the current input state id to the matching path label. A
 * state id is split into a high nibble, checked against INPUT_STATE2 only when some id exceeds 15,
 * and a low nibble, checked against INPUT_STATE1. Each handler block ends with a jump to the
 * shared l_dk_exit block, which is placed first in Routines.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Routines and Macros stay empty until Collect has filled them.
    /// </summary>
    class DirectkeyDefinitionCollector5CJ : INyasmContentProvider, INyasmRoutineProvider, INyasmMacroProvider
    {
        /// <summary>
        /// Falling-edge handlers keyed by pin; each ScankeyEntry gathers (state id, path name)
        /// pairs taken from a path's UpPath, or from its DownPath when the pin is HighTrigger.
        /// </summary>
        private Dictionary<PinName, ScankeyEntry> fallingEntries = new Dictionary<PinName,ScankeyEntry>();
        /// <summary>
        /// Rising-edge counterpart of fallingEntries, fed from DownPath, or from UpPath for
        /// HighTrigger pins.
        /// </summary>
        private Dictionary<PinName, ScankeyEntry> risingEntries = new Dictionary<PinName,ScankeyEntry>();
        /// <summary>
        /// After Collect, the l_dk_exit block sits at index 0, followed by the falling and then the
        /// rising collection, each only when non-empty.
        /// </summary>
        private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();
        /// <summary>
        /// Receives the single per-port macro collection when Collect produced any macro command.
        /// </summary>
        private List<INyasmCodeCollection> macros = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return this.codes; }
        }

        public IEnumerable<INyasmCodeCollection> Macros
        {
            get { return this.macros; }
        }

        public void Collect(System.IServiceProvider provider)
        {
            INY45IoInfo pinInfo = provider.GetService<INY45IoInfo>();
            IInputStateService states = provider.GetService<IInputStateService>();

            // Highest state id seen; the routine passes below use it to decide whether an extra
            // dispatch on the high nibble via INPUT_STATE2 is needed.
            int maxId = 0;
            // A state's Paths are indexed with matrix pins first, so subtracting the matrix pin
            // count gives the direct pin index; with 8 matrix pins, path 10 maps to direct pin 2
            // and paths 0 to 7 are skipped.
            int pinIndexOffset = pinInfo.MatrixPins.Count();

            foreach (IQCodeInputState state in states.Items)
            {
                if (state.Id > maxId) maxId = state.Id;

                // Pairs each path with its position, which is what links it to a pin.
                var orderedPaths = state.Paths.Select((o, index) => new Tuple<IQCodeInputStatePath, int>(o, index));
                foreach (Tuple<IQCodeInputStatePath, int> cfg in orderedPaths)
                {
                    IQCodeInputStatePath path = cfg.Item1;
                    int pinIndex = cfg.Item2 - pinIndexOffset;
                    if (pinIndex <0)continue;

                    // Positions past the last direct pin yield null and are skipped.
                    Pin pin = pinInfo.DirectInputPins.ElementAtOrDefault(pinIndex);
                    if (pin == null)continue;
                    if (path.IsNoPath)continue;

                    string up = path.UpPath;
                    string down = path.DownPath;

                    // For HighTrigger pins the two paths swap roles, so DownPath feeds the falling
                    // table and UpPath the rising one.
                    if (pin.HighTrigger)
                    {
                        up = path.DownPath;
                        down = path.UpPath;
                    }
                    // An empty name or "x" in either letter case means no action, so it adds no
                    // entry.
                    if (!string.IsNullOrEmpty(up) && string.Compare("x", up, true) != 0)
                    {
                        // Entries are created on first use, so a pin appears in a table only if it
                        // has at least one path for that edge.
                        if (!fallingEntries.ContainsKey(pin.Name)) fallingEntries[pin.Name] = new ScankeyEntry();
                        fallingEntries[pin.Name].AddStatePath(state.Id, up);
                    }
                    if (!string.IsNullOrEmpty(down) && string.Compare("x", down, true) != 0)
                    {
                        if (!risingEntries.ContainsKey(pin.Name)) risingEntries[pin.Name] = new ScankeyEntry();
                        risingEntries[pin.Name].AddStatePath(state.Id, down);
                    }
                }
            }

            var stuffing = new NyasmCodeCollection();
            // Each port with any direct pin gets both macros, even when none of its pins has
            // entries; then all four arguments are @@main.
            foreach (var port in pinInfo.DirectInputPins.Select(o => o.Port).Distinct())
            {
                // One slot per Feet value 0 to 3, set when that foot has a handler routine below.
                var fallingFeet = new bool[] { false, false, false, false };
                var risingFeet = new bool[] { false, false, false, false };

                foreach (var item in fallingEntries.Where(o => o.Key.Port == port))
                {
                    fallingFeet[item.Key.Feet] = true;
                }
                foreach (var item in risingEntries.Where(o => o.Key.Port == port))
                {
                    risingFeet[item.Key.Feet] = true;
                }

                // If only foot 1 of port P has falling entries, this yields m_dkey_P_falling with
                // @@main, m_dkey_P1_falling, @@main, @@main as arguments.
                stuffing.AddCode(
                    new NyasmCommand(
                        string.Format("m_dkey_{0}_falling", port),
                        new NyasmIdentifierExpression(fallingFeet[0] ? string.Format("m_dkey_{0}0_falling", port) : "@@main"),
                        new NyasmIdentifierExpression(fallingFeet[1] ? string.Format("m_dkey_{0}1_falling", port) : "@@main"),
                        new NyasmIdentifierExpression(fallingFeet[2] ? string.Format("m_dkey_{0}2_falling", port) : "@@main"),
                        new NyasmIdentifierExpression(fallingFeet[3] ? string.Format("m_dkey_{0}3_falling", port) : "@@main")
                        )
                    );

                stuffing.AddCode(
                    new NyasmCommand(
                        string.Format("m_dkey_{0}_rising", port),
                        new NyasmIdentifierExpression(risingFeet[0] ? string.Format("m_dkey_{0}0_rising", port) : "@@main"),
                        new NyasmIdentifierExpression(risingFeet[1] ? string.Format("m_dkey_{0}1_rising", port) : "@@main"),
                        new NyasmIdentifierExpression(risingFeet[2] ? string.Format("m_dkey_{0}2_rising", port) : "@@main"),
                        new NyasmIdentifierExpression(risingFeet[3] ? string.Format("m_dkey_{0}3_rising", port) : "@@main")
                        )
                    );
                    
            }


            // The separator and the macro collection are added only when at least one port
            // produced commands.
            if (stuffing.CodeCount > 0)
            {
                stuffing.AddCode(NyasmLineSeparator.Instance);

                macros.Add(stuffing);
            }


            var falling = new NyasmCodeCollection();
            foreach (KeyValuePair<PinName, ScankeyEntry> item in fallingEntries)
            {
                PinName pinName = item.Key;
                ScankeyEntry scankeyEntry = item.Value;

                // Entry label that the per-port macro arguments refer to; one per pin with falling
                // entries.
                falling.AddCode(new NyasmLabel(string.Format("m_dkey_{0}{1}_falling", pinName.Port, pinName.Feet)));

                var highs = new List<int>();

                // Ids above 15 don't fit one nibble, so a first dispatch compares the high nibble
                // (id >> 4 & 0xf) with INPUT_STATE2 and jumps to a per-nibble block; ids 3 and 35
                // give highs 0 and 2.
                if (maxId > 15)
                {
                    foreach (var tpl in scankeyEntry.StatePaths)
                    {
                        var high = (tpl.Item1 >> 4) & 0xf;
                        if (!highs.Contains(high)) highs.Add(high);
                    }

                    falling.AddCode(
                            new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)))
                        .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));

                    foreach (var high in highs)
                    {
                        falling.AddCode(
                                new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(high), CodegenHelper.AsExpression(string.Format("m_dkey_{0}{1}_falling_{2}", pinName.Port, pinName.Feet, high)))
                        );
                    }

                    // When no high nibble matches, the handler leaves through l_dk_exit.
                    falling.AddCode(
                            new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_dk_exit")))
                        .AddCode(NyasmLineSeparator.Instance);
                }
                else
                {
                    // With every id at most 15, a single block with suffix _0 is emitted, and the
                    // filter below picks the pairs whose high nibble is 0.
                    highs.Add(0);
                }

                foreach (int high in highs)
                {
                    falling.AddCode(new NyasmLabel(string.Format("m_dkey_{0}{1}_falling_{2}", pinName.Port, pinName.Feet, high)))
                        .AddCode(
                                new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)))
                            .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));


                    // Within a block the low nibble is compared with INPUT_STATE1; id 35 becomes
                    // CAJE 3 in block _2, jumping to that path's label.
                    foreach (var tpl in scankeyEntry.StatePaths.Where(o => (o.Item1 >> 4 & 0xf) == high))
                    {
                        falling.AddCode(
                            new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(tpl.Item1 & 0xf), getTargetPath(provider, tpl.Item2))
                        );
                    }

                    // An unmatched low nibble also exits through l_dk_exit.
                    falling.AddCode(
                            new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_dk_exit")))
                        .AddCode(NyasmLineSeparator.Instance);
                }
            }

            // The collection is added only if some pin had falling entries, so Routines never
            // holds an empty falling collection.
            if (falling.CodeCount > 0)
            {
                this.codes.Add(falling);
            }

            // Same construction as the falling pass, applied to risingEntries with _rising labels.
            var rising = new NyasmCodeCollection();
            foreach (KeyValuePair<PinName, ScankeyEntry> item in risingEntries)
            {
                PinName pinName = item.Key;
                ScankeyEntry scankeyEntry = item.Value;

                rising.AddCode(new NyasmLabel(string.Format("m_dkey_{0}{1}_rising", pinName.Port, pinName.Feet)));

                List<int> highs = new List<int>();

                if (maxId > 15)
                {
                    foreach (var tpl in scankeyEntry.StatePaths)
                    {
                        var high = (tpl.Item1 >> 4) & 0xf;
                        if (!highs.Contains(high)) highs.Add(high);
                    }

                    rising.AddCode(
                            new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE2_PAGE)))
                        .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE2)));

                    foreach (var high in highs)
                    {
                        rising.AddCode(
                                new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(high), CodegenHelper.AsExpression(string.Format("m_dkey_{0}{1}_rising_{2}", pinName.Port, pinName.Feet, high)))
                        );
                    }

                    rising.AddCode(
                            new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_dk_exit")))
                        .AddCode(NyasmLineSeparator.Instance);
                }
                else
                {
                    highs.Add(0);
                }

                foreach (int high in highs)
                {
                    rising.AddCode(new NyasmLabel(string.Format("m_dkey_{0}{1}_rising_{2}", pinName.Port, pinName.Feet, high)))
                        .AddCode(
                                new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage.INPUT_STATE1_PAGE)))
                            .AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName.INPUT_STATE1)));

                    foreach (Tuple<int, string> tpl in scankeyEntry.StatePaths.Where(o => (o.Item1 >> 4 & 0xf) == high))
                    {
                        rising.AddCode(
                            new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(tpl.Item1 & 0xf), getTargetPath(provider,tpl.Item2))
                        );
                    }

                    rising.AddCode(
                            new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("l_dk_exit")))
                        .AddCode(NyasmLineSeparator.Instance);
                }
            }

            if (rising.CodeCount > 0)
            {
                this.codes.Add(rising);
            }

            // Shared target of every XJMP l_dk_exit above, returning to @@main. It is added only
            // when some handler collection exists, and inserted at index 0 so it comes before
            // them.
            if (this.codes.Count > 0)
            {
                var label = new NyasmCodeCollection();
                label.AddCode(new NyasmLabel("l_dk_exit"))
                        .AddCode(
                            new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@main")))
                            .AddCode(NyasmLineSeparator.Instance)
                        .AddCode(NyasmLineSeparator.Instance)
                        ;

                this.codes.Insert(0, label);
            }


        }

        /// <summary>
        /// Names known to IPathService as foreground paths get FormatPathLabel, any other name
        /// FormatBgPathLabel; the service is fetched from the provider on each call.
        /// </summary>
        private INyasmExpression getTargetPath(IServiceProvider provider, string name)
        {
            var fms = provider.GetService<IPathService>();

            if (fms.ContainsFgPath(name)) return CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(name));

            return CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
        }

    }
}
