namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the Nyasm code
    /// </summary>
    internal interface INyasmCode : INyasmElement
    {
        /// <summary>
        /// Count of code count
        /// </summary>
        int CodeCount { get; }
    }

    /// <summary>
    /// It represents an array of Nyasm code
    /// </summary>
    internal interface INyasmCodeCollection : INyasmCode, INyasmElement
    {
        /// <summary>
        /// Register an array of Nyasm code
        /// </summary>
        /// <param name="codes">Target array of Nyasm code to register</param>
        /// <returns>Nyasm code collection object after column registration</returns>
        INyasmCodeCollection AddCode(params INyasmCode[] codes);
        /// <summary>
        /// Register stepwise code
        /// </summary>
        /// <param name="codes">Target step code to register</param>
        /// <returns>Nyasm code collection object after listing registration</returns>
        INyasmCodeCollection AddCode(IEnumerable<INyasmCode> codes);
        /// <summary>
        /// Insert step code
        /// </summary>
        /// <param name="index">Key to insert</param>
        /// <param name="codes">Column of step code to register</param>
        /// <returns>Nyasm code collection object after column registration</returns>
        INyasmCodeCollection InsertCode(int index, params INyasmCode[] codes);
        /// <summary>
        /// Insert step code
        /// </summary>
        /// <param name="index">Key to insert</param>
        /// <param name="codes">Target step code to register</param>
        /// <returns>Nyasm code collection object after listing registration</returns>
        INyasmCodeCollection InsertCode(int index, IEnumerable<INyasmCode> codes);

        /// <summary>
        /// Step code column
        /// </summary>
        IEnumerable<INyasmCode> Codes { get; }
    }
}
