/*
 * Builds a Nyasm data table that records, for every input pin, the path that each input state uses
 * on the up and down edges. Collect gets the IO layout, the input states and the path resolver
 * from the service provider and passes them to renderInputStateTable. That method emits one
 * labelled block per matrix pin pair, then one per direct input pin. Each path name becomes two
 * data words through getPathCode, resolve and getPathParameters. The finished table is appended to
 * tables, which Tables exposes after Collect.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class InputStateCollector : INyasmTableProvider, INyasmContentProvider
    {
        /// <summary>
        /// Holds one collection per Collect call and is empty until Collect has run.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Tables
        {
            get { return tables; }
        }

        public void Collect(IServiceProvider provider)
        {
            var ioinfo = provider.GetService<INY6IoInfo>();
            var states = provider.GetService<IInputStateService>();
            var resolver = provider.GetService<IPathService>();

            renderInputStateTable(ioinfo,
                states.States, resolver);
        }

        private void renderInputStateTable(INY6IoInfo ioinfo, 
            IEnumerable<IQCodeInputState> states,
            IPathService resolver)
        {
            var tbl = new NyasmCodeCollection();

            // Matrix pins are pairs, and a pair's position in MatrixPins is also its index into
            // every state's Paths list.
            foreach (var item in ioinfo.MatrixPins.Select((item,index)=>Tuple.Create(item,index)))
            {
                var i = item.Item2;
                var pin = item.Item1;

                // The label joins both pin names in pair order, so swapping the pair changes the
                // generated symbol.
                tbl.AddCode(new NyasmLabel("T_QC_" + getPinName(pin.Item1) + getPinName(pin.Item2) + "_InState"));
                // Every state adds exactly two data lines, up path then down path. Each block
                // therefore holds twice as many entries as there are states, and the entries line
                // up by state order across blocks.
                foreach(var st in states)
                {
                    // A state whose Paths list does not reach this index, or that marks no path
                    // here, still fills its two slots with empty parameters so the layout stays
                    // fixed.
                    if(i >= st.Paths.Count || (i < st.Paths.Count && st.Paths[i].IsNoPath))
                    {
                        tbl.AddCode(new NyasmData().Add(getEmptyPathParameters()));
                        tbl.AddCode(new NyasmData().Add(getEmptyPathParameters()));
                    }
                    else
                    {
                        var upPath = st.Paths[i].UpPath;
                        var downPath = st.Paths[i].DownPath;


                        tbl.AddCode(getPathCode(upPath, resolver));
                        tbl.AddCode(getPathCode(downPath, resolver));
                    }
                }

                tbl.AddCode(NyasmLineSeparator.Instance);
            }

            for (var i = 0; i < ioinfo.DirectInputPins.Count(); i++)
            {
                // Direct pins come after the matrix pins in the Paths lists; for example, with 4
                // matrix pins, direct pin 0 reads Paths[4].
                var idx = i + ioinfo.MatrixPins.Count();

                var pin = ioinfo.DirectInputPins.ElementAt(i);
                tbl.AddCode(new NyasmLabel(string.Format("T_QC_{0}_InState", getPinName2(pin))));

                foreach(var st in states)
                {
                    if(st.Paths.Count <= idx  || (st.Paths[idx].IsNoPath))
                    {
                        tbl.AddCode(new NyasmData().Add(getEmptyPathParameters()));
                        tbl.AddCode(new NyasmData().Add(getEmptyPathParameters()));
                    }
                    else
                    {
                        var upPath = st.Paths[idx].UpPath;
                        var downPath = st.Paths[idx].DownPath;

                        // For high-trigger pins the stored down path is emitted in the up slot and
                        // the stored up path in the down slot.
                        if (pin.HighTrigger)
                        {
                            upPath = st.Paths[idx].DownPath;
                            downPath = st.Paths[idx].UpPath;
                        }

                        tbl.AddCode(getPathCode(upPath,resolver));
                        tbl.AddCode(getPathCode(downPath,resolver));
                    }
                }
                tbl.AddCode(NyasmLineSeparator.Instance);
            }

            // The heading is inserted only when something was emitted, but an empty table is still
            // added to tables below.
            if(tbl.CodeCount > 0)
            {
                tbl.InsertCode(0, new NyasmCodeCollection()
                    .AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Input States"))
                    .AddCode(NyasmEndBlockComment.Instance));
            }

            tables.Add(tbl);
        }

        private IEnumerable<INyasmCode> getPathCode(string pathName, IPathService resolver)
        {
            var lst = new List<INyasmCode>();
            // A null or empty name, or "x" in either letter case, means no path and yields the
            // same empty pair as a missing entry.
            if(string.IsNullOrEmpty(pathName) || string.Compare("x",pathName,true) == 0)
            {
                lst.Add(new NyasmData().Add(getEmptyPathParameters()));
                return lst;
            }

            INyasmExpression thr;
            INyasmExpression pathLbl;

            // resolve throws ArgumentException when the name's thread type is not FG, BG1 or BG2.
            resolve(pathName, resolver, out thr, out pathLbl);

            lst.Add(new NyasmData().Add(getPathParameters(thr, pathLbl    )));

            return lst;
        }

        

        /// <summary>
        /// The empty entry is the fixed pair 0x300 and 0, so it takes the same two words as a pair
        /// from getPathParameters.
        /// </summary>
        private IEnumerable<INyasmExpression> getEmptyPathParameters()
        {
            return new INyasmExpression[]{
                CodegenHelper.AsExpression(0x300), CodegenHelper.AsExpression(0)
            };
        }

        /// <summary>
        /// The first word is thread shifted left by 8, ORed with the Mid part of the label. The
        /// second is the High0 part of the label masked to its low two bits, shifted left by 8 and
        /// ORed with the Low part.
        /// </summary>
        private IEnumerable<INyasmExpression> getPathParameters(INyasmExpression thread, INyasmExpression pathLabel)
        {
            var exprs = new List<INyasmExpression>();
            exprs.Add(new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(thread, CodegenHelper.AsExpression(8)),
                    new NyasmMidExpression(pathLabel))
                );

            exprs.Add(new NyasmBitOrExpression(
                new NyasmLeftShiftExpression(new NyasmBitAndExpression(
                        new NyasmHigh0Expression(pathLabel), CodegenHelper.AsExpression(0x3)
                    ),CodegenHelper.AsExpression(8)),
                new NyasmLowExpression(pathLabel)                
                ));
            return exprs;
        }

        /// <param name="thread">pointer of hld api</param>
        /// <param name="label">label name</param>
        private void resolve(string name, IPathService resolver, 
            out INyasmExpression thread, out INyasmExpression label)
        {
            ThreadType type;
            // The boolean result is ignored, and the switch below decides from type alone.
            resolver.TryGetThreadType(name, out type);

            
            switch(type)
            {
                // FG uses the plain path label format; BG1 and BG2 share the background label
                // format and differ only in the thread expression.
                case ThreadType.FG:
                    thread = FirmwareApi.FG;
                    label = CodegenHelper.AsExpression(RenderFormat.FormatPathLabel(name));
                    break;
                case ThreadType.BG1:
                    thread = FirmwareApi.BG1;
                    label = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
                    break;
                case ThreadType.BG2:
                    thread = FirmwareApi.BG2;
                    label = CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(name));
                    break;
                default:
                    throw new ArgumentException("path not found");
            }
        }

        private string getPinName(Quaneno.QCode.PinName o)
        {
            // The GND pin is named Gnd; any other pin is named by its port followed by Feet.
            if (o == Quaneno.QCode.PinName.GND)
            {
                return "Gnd";
            }
            return string.Format("{0}{1}", o.Port.ToString(), o.Feet);
        }

        private string getPinName2(Pin o)
        {
            // A null direct pin is named Gnd, matching the GND case of getPinName.
            if (o == null)
            {
                return "Gnd";
            }
            return string.Format("{0}{1}", o.Port, o.Feet);
        }

        private List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();
    }
}
