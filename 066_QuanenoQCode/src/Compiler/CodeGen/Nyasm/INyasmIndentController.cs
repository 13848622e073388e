namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Class interface that controls the indent level
    /// </summary>
    internal interface INyasmIndentController
    {
        /// <summary>
        /// Increase indent level
        /// </summary>
        void IncreaseLevel();
        /// <summary>
        /// Decrease indent level
        /// </summary>
        void DecreaseLevel();
        /// <summary>
        /// Reset indent level
        /// </summary>
        void Clear();
    }
}
