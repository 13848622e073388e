/*
 * Turns the symbols held by the symbol service into named defines. Only number, port, register and
 * virtual_register symbols are kept. Each becomes one definition whose value comes from the field
 * matching its type, and the results collect in a list exposed through Definitions in the order
 * the service yields them.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// 収集したシンボルからdefineのリストを生成する
    /// </summary>
    internal class SymbolCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Filled only by Collect and never cleared, so a second Collect call appends a second copy
        /// of every define.
        /// </summary>
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return this.defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            ISymbolService syms = provider.GetService<ISymbolService>();
            SymbolType[] supportedTypes = new[]
            {
                SymbolType.number,
                SymbolType.port,
                SymbolType.register,
                SymbolType.virtual_register
            };
            // Symbols of any other type are dropped here, before the switch is reached.
            foreach (QCodeSymbol sym in syms.Items.Where(sym => supportedTypes.Contains(sym.Type)))
            {
                INyasmDefinition d = null;
                switch (sym.Type)
                {
                    case SymbolType.number:
                        d = new NyasmDefinition() { Name = sym.Name, Value = CodegenHelper.AsExpression(sym.NumberValue) };
                        break;
                    case SymbolType.port:
                        d = new NyasmDefinition() { Name = sym.Name, Value = CodegenHelper.AsExpression(sym.PortValue) };
                        break;
                    case SymbolType.register:
                    // Both register kinds read RegisterValue, so they produce definitions built
                    // the same way.
                    case SymbolType.virtual_register:
                        d = new NyasmDefinition() { Name = sym.Name, Value = CodegenHelper.AsExpression(sym.RegisterValue) };
                        break;
                }
                if (d != null)
                {
                    this.defs.Add(d);
                }
            }
        }
    }
}
