namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides create routine information to call the class interface
    /// </summary>
    internal interface INyasmRoutineProvider : INyasmContentProvider
    {
        /// <summary>
        /// List of subroutine's
        /// </summary>
        IEnumerable<INyasmCodeCollection> Routines { get; }
    }
}
