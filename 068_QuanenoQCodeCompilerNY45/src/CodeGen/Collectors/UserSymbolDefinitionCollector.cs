/*
 * Collects the user's symbols from the symbol service and turns each number, register or I/O-port
 * symbol into a named definition for the assembler output. Collect must run before Definitions is
 * read, since the list starts empty and is filled only there; each call appends to the same list.
 * Names made of r followed by a value from 0 to 31 are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class UserSymbolDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        #region INyasmDefinitionProvider 成员

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get 
            {
                return defs;
            }
        }

        #endregion

        #region INyasmContentProvider Members

        public void Collect(IServiceProvider provider)
        {
            
            var symbol = provider.GetService<Services.ISymbolService>();
            // An empty symbol table returns early and leaves Definitions unchanged.
            if (!symbol.Items.Any())
                return;

            var symbols = symbol.Items;
            foreach (var def in symbols)
            {
                var symbolName = def.Name;
                var item = def;

                if (symbolName.StartsWith("r"))
                {
                    //增加对寄存器符号以及数值符号的定义支持
                    try
                    {
                        // Every r character is removed, not just the leading one, before parsing;
                        // for example r5 parses to 5 and is skipped, while r32 gives 32 and is
                        // kept. A name whose remainder does not parse lands in the empty catch and
                        // is defined as usual.
                        var r = Quaneno.Core.StringUtils.ParseInteger(symbolName.Replace("r", ""), 1024);
                        if (r >= 0 && r <= 31)
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                

                // Symbol types other than Number, Register and IOPort produce no definition.
                switch (item.Type)
                {
                    case SymbolType.Number:
                        {
                            defs.Add(new NyasmDefinition()
                            {
                                Name = symbolName,
                                Value = CodegenHelper.AsExpression(item.NumberValue)
                            });

                            break;
                        }
                    case SymbolType.Register:
                        {
                            defs.Add(new NyasmDefinition()
                            {
                                Name = symbolName,
                                Value = CodegenHelper.AsExpression(item.RegisterValue)
                            });
                            break;
                        }
                    case SymbolType.IOPort:
                        {
                            defs.Add(new NyasmDefinition()
                            {
                                Name = symbolName,
                                Value = CodegenHelper.AsExpression(item.PortValue)
                            });
                            break;
                        }
                }
            }
        }
        #endregion
    }
}
