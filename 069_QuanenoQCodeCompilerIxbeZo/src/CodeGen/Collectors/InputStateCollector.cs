/*
 * Builds per-pin input state tables for generated Nyasm assembly output. Collect reads the IO
 * layout, the path lookup and the input states from the service provider. It records one
 * definition holding the number of states, then emits one labeled block per matrix pin pair
 * followed by one per direct input pin. For every state in order, each block holds an up entry and
 * a down entry that encode a thread port and a path label, or fixed filler values when no path
 * applies. The finished collection and the definition sit in two lists that the Tables and
 * Definitions properties expose, so they hold data only after Collect has run.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    using Compiler.CodeGen.Nyasm;
    using System.Collections.Generic;
    using System;
    using IOPinMappings;
    using Services;
    using System.Linq;
    using Quaneno.Tools;

    /// <summary>
    /// Each call to Collect appends one more definition and one more table collection, and nothing
    /// clears the lists between calls.
    /// </summary>
    internal class InputStateCollector : INyasmTableProvider, INyasmContentProvider, INyasmDefinitionProvider
    {
        /// <summary>
        /// After one Collect this yields a single collection holding every pin block, and before
        /// Collect it is empty.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get
            {
                return codes;
            }
        }

        /// <summary>
        /// After one Collect this holds only the D_QC_InputState definition.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return defs;
            }
        }

        /// <summary>
        /// Each state's Paths list is read by position: entries 0 to M-1 belong to the M matrix pin
        /// pairs and the entries after them to the direct input pins. The two loops below must
        /// therefore walk io.MatrixPins and io.DirectInputPins in the same order the states use.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            // Some basic services:

            var io = provider.GetService<IIxbeZoIoInfo>();

            // Resolves a path name to its thread type, which decides both the port number and the
            // label form used below.
            var paths = provider.GetService<IPathService>();

            // Its States sequence is enumerated once per pin, so every block lists the states in
            // the same order.
            var states = provider.GetService<IInputStateService>();

            // Define: 
            // D_QC_InputState => Total Input State Length

            defs.Add(new NyasmDefinition
            {
                Name = "D_QC_InputState",
                Value = CodegenHelper.AsExpression(states.States.Count()),
            });
            
            // Then write all input states.

            Func<string, int> portFormat = o =>
            {
                // Maps the thread of a path to a port number: FG gives 0, BG1 gives 1 and BG2
                // gives 2. A path with no known thread type also falls back to 0.
                ThreadType ty;
                if (paths.TryGetThreadType(o, out ty))
                {
                    switch (ty)
                    {
                        case ThreadType.FG:
                            return 0;
                        case ThreadType.BG1:
                            return 1;
                        case ThreadType.BG2:
                            return 2;
                    }
                }
                return 0;
            };

            // Picks the label format by thread: FG paths use the foreground form, while BG1 and
            // BG2 share the background form. A path with no known thread yields an empty label.
            Func<string, string> labelFormat = o =>
            {
                ThreadType ty;
                if (paths.TryGetThreadType(o, out ty))
                {
                    switch (ty)
                    {
                        case ThreadType.FG:
                            return RenderFormat.FormatPathLabel(o);
                        case ThreadType.BG1:
                        case ThreadType.BG2:
                            return RenderFormat.FormatBgPathLabel(o);
                    }
                }
                return string.Empty;
            };


            // Builds one pin's part of a matrix label from its port and feet, with GND written as
            // Gnd.
            Func<PinName, string> pinFormat = o =>
            {
                if (o == PinName.GND)
                {
                    return "Gnd";
                }
                return string.Format("{0}{1}", o.Port.ToString(), o.Feet);
            };

            // Works like pinFormat but for direct pins, where a null pin is written as Gnd.
            Func<Pin, string> pin2Format = o =>
            {
                if (o == null)
                {
                    return "Gnd";
                }
                return string.Format("{0}{1}", o.Port, o.Feet);
            };

            // All pin blocks go into this one collection, matrix pins first and then direct pins.
            NyasmCodeCollection col = new NyasmCodeCollection();

            // Pairs each matrix pin tuple with its position, which is also its index into every
            // state's Paths list.
            foreach (var tupByIndex in io.MatrixPins.Select((item, index) => Tuple.Create(item, index)))
            {
                var index = tupByIndex.Item2;

                var tup = tupByIndex.Item1;

                var block = new NyasmCodeCollection();
                // The label joins the text of both pins of the pair, so a pair whose second pin is
                // GND gives a label ending in Gnd_InState.
                block.AddCode(new NyasmLabel(("T_QC_" + pinFormat(tup.Item1) + pinFormat(tup.Item2)) + "_InState"));
                
                foreach (var state in states.States)
                {
                    // A state whose Paths list does not reach this index, or whose path here is
                    // marked no-path, gets four filler values. Every state thus still takes the
                    // same four values in the block as a real up and down pair.
                    if (index >= state.Paths.Count || (index < state.Paths.Count && state.Paths[index].IsNoPath))
                    {
                        // Nop currently
                        block.AddCode(
                            new NyasmData()
                            .Add(CodegenHelper.AsExpression(768))
                            .Add(CodegenHelper.AsExpression(0))
                            .Add(CodegenHelper.AsExpression(768))
                            .Add(CodegenHelper.AsExpression(0)));
                        continue;
                    }
                    var cgpUp = state.Paths[index].UpPath;
                    var cgpDown = state.Paths[index].DownPath;
                    {
                        // An empty or null path name, or x in either case, means this direction
                        // has no target and gets the two filler values instead.
                        if (string.IsNullOrEmpty(cgpUp) || string.Compare("x", cgpUp, true) == 0)
                        {
                            block.AddCode(
                                new NyasmData()
                                .Add(CodegenHelper.AsExpression(768))
                                .Add(CodegenHelper.AsExpression(0)));
                        }
                        else
                        {
                            var label = labelFormat(cgpUp);
                            var port = portFormat(cgpUp);
                            // The label is split across two values. The first puts the port above
                            // bit 8 and ORs in the label's middle part, so a BG1 path gives 256
                            // plus that part. The second takes the label's High0 part masked to
                            // its two lowest bits, shifts it above bit 8 and ORs in the label's
                            // low part.
                            block.AddCode(
                                      new NyasmData()
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(8)), new NyasmMidExpression(CodegenHelper.AsExpression(label))))
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(0x03)), CodegenHelper.AsExpression(8)), new NyasmLowExpression(CodegenHelper.AsExpression(label))))
                                          );
                        }
                    }
                    {
                        // The down path is encoded the same way and written directly after the up
                        // entry.
                        if (string.IsNullOrEmpty(cgpDown) || string.Compare("x", cgpDown, true) == 0)
                        {
                            block.AddCode(
                                new NyasmData()
                                .Add(CodegenHelper.AsExpression(768))
                                .Add(CodegenHelper.AsExpression(0)));
                        }
                        else
                        {
                            var label = labelFormat(cgpDown);
                            var port = portFormat(cgpDown);
                            block.AddCode(
                                      new NyasmData()
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(8)), new NyasmMidExpression(CodegenHelper.AsExpression(label))))
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(0x03)), CodegenHelper.AsExpression(8)), new NyasmLowExpression(CodegenHelper.AsExpression(label))))
                                          );
                        }
                    }
                }
                // The separator closes each pin's block after all states have been written.
                block.AddCode(NyasmLineSeparator.Instance);
                col.AddCode(block);
            }

            // THEN write all IO.
            for (int _chIndex = 0; _chIndex < io.DirectInputPins.Count(); _chIndex++)
            {
                // Direct pins follow the matrix pins in each state's Paths list, so with 4 matrix
                // pairs the first direct pin reads Paths[4].
                var index = _chIndex + io.MatrixPins.Count();
                var ch = io.DirectInputPins.ElementAt(_chIndex);
                var block = new NyasmCodeCollection();
                // Direct pin labels carry a single pin, unlike the two-pin matrix labels above.
                block.AddCode(new NyasmLabel(("T_QC_" + pin2Format(ch)) + "_InState"));
                foreach (var state in states.States)
                {
                    // This uses the same filler rule as for matrix pins: a short Paths list or a
                    // no-path entry gives four filler values.
                    if (state.Paths.Count <= index || state.Paths[index].IsNoPath)
                    {
                        // Nop currently
                        block.AddCode(
                            new NyasmData()
                            .Add(CodegenHelper.AsExpression(768))
                            .Add(CodegenHelper.AsExpression(0))
                            .Add(CodegenHelper.AsExpression(768))
                            .Add(CodegenHelper.AsExpression(0)));
                        continue;
                    }
                    var cgpUp = state.Paths[index].UpPath;
                    var cgpDown = state.Paths[index].DownPath;
                    // For a pin with HighTrigger set, the state's DownPath is written in the up
                    // slot and its UpPath in the down slot. The encoding below is otherwise
                    // identical.
                    if (ch.HighTrigger)
                    {
                        cgpUp = state.Paths[index].DownPath;
                        cgpDown = state.Paths[index].UpPath;
                    }
                    {
                        if (string.IsNullOrEmpty(cgpUp) || string.Compare("x", cgpUp, true) == 0)
                        {
                            block.AddCode(
                                new NyasmData()
                                .Add(CodegenHelper.AsExpression(768))
                                .Add(CodegenHelper.AsExpression(0)));
                        }
                        else
                        {
                            var label = labelFormat(cgpUp);
                            var port = portFormat(cgpUp);
                            block.AddCode(
                                      new NyasmData()
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(8)), new NyasmMidExpression(CodegenHelper.AsExpression(label))))
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(0x03)), CodegenHelper.AsExpression(8)), new NyasmLowExpression(CodegenHelper.AsExpression(label))))
                                          );
                        }
                    }
                    {
                        if (string.IsNullOrEmpty(cgpDown) || string.Compare("x", cgpDown, true) == 0)
                        {
                            block.AddCode(
                                new NyasmData()
                                .Add(CodegenHelper.AsExpression(768))
                                .Add(CodegenHelper.AsExpression(0)));
                        }
                        else
                        {
                            var label = labelFormat(cgpDown);
                            var port = portFormat(cgpDown);
                            block.AddCode(
                                      new NyasmData()
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(CodegenHelper.AsExpression(port), CodegenHelper.AsExpression(8)), new NyasmMidExpression(CodegenHelper.AsExpression(label))))
                                          .Add(new NyasmBitOrExpression(new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(0x03)), CodegenHelper.AsExpression(8)), new NyasmLowExpression(CodegenHelper.AsExpression(label))))
                                          );
                        }
                    }

                }
                block.AddCode(NyasmLineSeparator.Instance);
                col.AddCode(block);
            }

            // The collection is added only after both loops finish, so Tables stays empty if
            // anything before this point throws.
            codes.Add(col);
        }

        private List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
