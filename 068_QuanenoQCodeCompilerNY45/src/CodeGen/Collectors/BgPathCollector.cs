/*
 * Generates the background path routines and the jump tables that reach them. Collect builds one
 * collection for the first background set and one for the second. Each holds every path's labelled
 * step code followed by a dispatcher, and a header comment goes ahead of them when either set
 * exists. A dispatcher splits each path Id into a high part (Id >> 4) and a low nibble (Id & 15),
 * emitting an XCAJE per low value within each high group; with more than one high value, an outer
 * table at the set's entry label selects by high value first. Every table ends with an XJMPMAIN to
 * the set's _RET label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class BgPathCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        /// <summary>
        /// Filled only by Collect; when present, the header sits at index 0 ahead of the set
        /// collections.
        /// </summary>
        List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                return routines;
            }
        }

        public void Collect(IServiceProvider provider)
        {
            var paths = provider.GetService<IPathService>();
            // An empty set adds nothing, so a program with only Bg2 paths gets just the header and
            // the Bg2 collection.
            if (paths.Bg1Paths.Any())
            {
                var result = new NyasmCodeCollection();
                foreach (var item in paths.Bg1Paths)
                {
                    result.AddCode(collectBg(item, provider));
                }
                if(result.CodeCount > 0) result.AddCode(collectBg1Dispatcher(provider));
                routines.Add(result);
            }
            if (paths.Bg2Paths.Any())
            {
                var result = new NyasmCodeCollection();
                foreach (var item in paths.Bg2Paths)
                {
                    result.AddCode(collectBg(item, provider));
                }
                if (result.CodeCount > 0) result.AddCode(collectBg2Dispatcher(provider));
                routines.Add(result);
            }
            // Inserted last so that it lands before whichever set collections were added.
            if (routines.Count > 0)
                routines.Insert(0, new NyasmCodeCollection().AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Background Paths")).AddCode(NyasmEndBlockComment.Instance));
        }

        INyasmCodeCollection collectBg(QCodeBgPath bg, IServiceProvider provider)
        {
            var result = new NyasmCodeCollection();
            result.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(bg.Name)));
            foreach (QCode.Compiler.NY45.Model.Step item in bg.StepsImpl)
            {
                result.AddCode(item.codegen(provider));
            }
            result.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@main")), NyasmLineSeparator.Instance);
            return result;
        }

        INyasmCodeCollection collectBg1Dispatcher(IServiceProvider provider)
        {
            var service = provider.GetService<IPathService>();

            var result = new NyasmCodeCollection();
            var highs = new List<int>();
            // The Where reads highs lazily while the loop adds to it, so each high value is kept
            // once, in first-seen order. Evaluating the filter up front, before any Add, would let
            // duplicates through.
            foreach (var item in service.Bg1Paths.Where(o=>!highs.Contains(o.Id >> 4)))
            {
                highs.Add(item.Id >> 4);
            }

            foreach (var high in highs)
            {
                // With Ids 18, 21 and 35, highs is [1, 2]. @@BGROUND1_1 holds XCAJE 2 and 5 for
                // Ids 18 and 21, and @@BGROUND1_2 holds XCAJE 3 for Id 35. When there is a single
                // high value, its block takes the entry label @@BGROUND1 itself.
                if (highs.Count > 1)
                {
                    result.AddCode(new NyasmLabel("@@BGROUND1" + "_" + high)); 
                }
                else
                {
                    result.AddCode(new NyasmLabel("@@BGROUND1"));
                }
                // Each inner table emits MPG and MVMA with the TEMP1 page and register, then the
                // XCAJE entries for its group's low nibbles, then an XJMPMAIN to @@BGROUND1_RET.
                result.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP1_PAGE)));
                result.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP1)));
                foreach (var item in service.Bg1Paths.Where(bg1=>(bg1.Id >>4) == high))
                {
                    result.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(item.Id & 15), CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(item.Name))));
                }
                result.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@BGROUND1_RET")), NyasmLineSeparator.Instance);
            }

            // The outer table at @@BGROUND1 uses the TEMP2 page and register and has one XCAJE per
            // high value. In the example above, 1 goes to @@BGROUND1_1 and 2 goes to @@BGROUND1_2.
            if (highs.Count > 1)
            {
                result.AddCode(new NyasmLabel("@@BGROUND1"));
                result.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP2_PAGE)));
                result.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP2)));
                foreach (var item in highs)
                {
                    result.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(item), CodegenHelper.AsExpression("@@BGROUND1" + "_" + item)));
                }
                result.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@BGROUND1_RET")), NyasmLineSeparator.Instance);
            }
            return result;
        }

        INyasmCodeCollection collectBg2Dispatcher(IServiceProvider provider)
        {
            var service = provider.GetService<IPathService>();
            var result = new NyasmCodeCollection();
            var highs = new List<int>();
            foreach (var item in service.Bg2Paths.Where(o => !highs.Contains(o.Id >> 4)))
            {
                highs.Add(item.Id >> 4);
            }

            foreach (var high in highs)
            {
                if (highs.Count > 1)
                {
                    result.AddCode(new NyasmLabel("@@BGROUND2" + "_" + high));
                }
                else
                {
                    result.AddCode(new NyasmLabel("@@BGROUND2"));
                }
                result.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP1_PAGE)));
                result.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP1)));
                foreach (var item in service.Bg2Paths.Where(bg2 => (bg2.Id >> 4) == high))
                {
                    result.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(item.Id & 15), CodegenHelper.AsExpression(RenderFormat.FormatBgPathLabel(item.Name))));
                }
                result.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@BGROUND2_RET")), NyasmLineSeparator.Instance);
            }

            if (highs.Count > 1)
            {
                result.AddCode(new NyasmLabel("@@BGROUND2"));
                result.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPageHelper.AsExpression(RegisterPage._TEMP2_PAGE)));
                result.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterNameHelper.AsExpression(RegisterName._TEMP2)));
                foreach (var item in highs)
                {
                    result.AddCode(new NyasmCommand(AsmCommandNY45.XCAJE, CodegenHelper.AsExpression(item), CodegenHelper.AsExpression("@@BGROUND2" + "_" + item)));
                }
                result.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@BGROUND2_RET")), NyasmLineSeparator.Instance);
            }
            return result;
        }
    }
}
