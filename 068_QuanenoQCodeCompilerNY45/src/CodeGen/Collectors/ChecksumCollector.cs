/*
 * Supplies one NY45 assembler definition, @@CHECKSUM, whose value is the expression
 * __CHECKSUM_ADDR__. Collect does nothing because the definition needs no services.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors;

using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;


using System;
using System.Collections.Generic;


/// <summary>
/// NY45用のチェックサム定義を提供する。
/// </summary>
internal class ChecksumCollector : INyasmDefinitionProvider, INyasmContentProvider
{
    /// <inheritdoc/>
    public IEnumerable<INyasmDefinition> Definitions => new NyasmDefinition[] { new NyasmDefinition()
    {
        // Definitions builds a new array each time it is read.
        Name = "@@CHECKSUM",
        Value = CodegenHelper.AsExpression("__CHECKSUM_ADDR__")
    }};

    /// <inheritdoc/>
    public void Collect(IServiceProvider provider) { }
}
