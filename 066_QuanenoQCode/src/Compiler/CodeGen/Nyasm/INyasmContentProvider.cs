namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using System;

    /// <summary>
    /// Class interface that provides Nyasm contents
    /// </summary>
    internal interface INyasmContentProvider
    {
        /// <summary>
        /// Collect contents
        /// </summary>
        /// <param name="provider">Service provider</param>
        void Collect(IServiceProvider provider);
    }
}
