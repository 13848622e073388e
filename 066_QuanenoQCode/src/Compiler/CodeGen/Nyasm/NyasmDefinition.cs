namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    /// <summary>
    /// Nyasm definition.
    /// </summary>
    class NyasmDefinition : INyasmDefinition
    {
        /// <summary>
        /// Get or set the name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Get or set the value.
        /// </summary>
        public INyasmExpression Value { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Defaults to empty, so the definition formatter adds no " ; " suffix unless a comment is
        /// set.
        /// </summary>
        public string Comment
        {
            get;
            set;
        } = string.Empty;
    }
}
