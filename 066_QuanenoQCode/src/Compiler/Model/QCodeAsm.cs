namespace Quaneno.QCode.Compiler.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Speicfy the qcode assembly lines.
    /// </summary>
    internal class QCodeAsmLine
    {
        /// <summary>
        /// Text
        /// </summary>
        public string OriginalText { get; set; }

        /// <summary>
        /// Location.
        /// </summary>
        public Quaneno.Core.ITextLocation Location { get; set; }
    }

    /// <summary>
    /// Specify the qcode assembly external/macro.
    /// </summary>
    internal class QCodeAsm : IReferenceable
    {
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public Quaneno.Core.ITextLocation Location { get; set; }

        /// <summary>
        /// Gets the asm lines.
        /// </summary>
        public List<QCodeAsmLine> Lines { get; } = new List<QCodeAsmLine>();
        
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// Gets or sets reference count.
        /// </summary>
        public int RefCount { get; set; }

        /// <summary>
        /// Add the reference count.
        /// </summary>
        public void AddRefCount()
        {
            // Counts each reference so unused macros can be told apart from used ones by a zero
            // count.
            this.RefCount += 1;
        }

        /// <summary>
        /// Always the macro kind; it has no setter.
        /// </summary>
        internal ExpansionType ExpansionType { get; } = ExpansionType.MACRO_TYPE;
    }
}
