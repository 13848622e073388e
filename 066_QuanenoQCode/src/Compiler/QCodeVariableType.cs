namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Variable type
    /// </summary>
    internal enum QCodeVariableType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// No variable type set: the same value as Unknown.
        /// </summary>
        vt_nil = Unknown,
        /// <summary>
        /// VAR4
        /// </summary>
        [QcText("VAR4")] Var4,
        /// <summary>
        /// VAR8
        /// </summary>
        [QcText("VAR8")] Var8,
        /// <summary>
        /// VAR16
        /// </summary>
        [QcText("VAR16")] Var16,
        /// <summary>
        /// VAR32
        /// </summary>
        [QcText("VAR32")] Var32
    }
}
