/*
 * Adds three fixed definitions, FG = 0, BG1 = 1 and BG2 = 2, each time Collect runs; it ignores
 * the provider and produces no table content.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    class CodegenDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Definitions returns this list as it is, so it stays empty until Collect runs.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();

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

        public void Collect(IServiceProvider provider)
        {
            defs.Add(new NyasmDefinition { Name = "FG", Value = 0.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "BG1", Value = 1.AsExpression() });
            defs.Add(new NyasmDefinition { Name = "BG2", Value = 2.AsExpression() });
        }
        #endregion
    }
}
