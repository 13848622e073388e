/*
 * Result types for line-number data. LineNumTable2 holds a flat list of address-to-source-line
 * items and a list of assembler macro expansions. Each AsmMacro can nest other macros as children,
 * and each LineNumTableItem2 ties an address and size to a file, line and tag.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.ElfFormat.Core;

namespace Quaneno.ElfFormat
{
    public class LineNumTable2
    {
        #region Fields

        /// <summary>
        /// Both lists are readonly and handed out as they are, so callers fill or change the table
        /// by adding to LineList and MacroList directly.
        /// </summary>
        private readonly List<LineNumTableItem2> lineList = new List<LineNumTableItem2>();
        private readonly List<AsmMacro> macroList = new List<AsmMacro>();

        #endregion Fields

        #region Properties

        public List<LineNumTableItem2> LineList
        {
            get { return this.lineList; }
        }

        public List<AsmMacro> MacroList
        {
            get { return this.macroList; }
        }

        #endregion Properties
    }

    [System.Diagnostics.DebuggerDisplay("AsmMacro {MacroName}")]
    public class AsmMacro {
        /// <summary>
        /// Created only on the first AddChild, so a macro without children holds no list.
        /// </summary>
        private List<AsmMacro> children;
        public int AddressEnd { get; set; }
        public int AddressStart { get; set; }
        /// <summary>
        /// Never null: a macro with no children yields an empty sequence.
        /// </summary>
        public IEnumerable<AsmMacro> Children {
            get {
                if (this.children == null) {
                    return Enumerable.Empty<AsmMacro>();
                }
                return children;
            }
        }

        public string MacroName { get; set; }
        public AsmMacro Parent { get; set; }
        public string SourceFileName { get; set; }
        public int SourceLine { get; set; }

        /// <summary>
        /// Only appends to this macro's children. The added macro's Parent is not set here and must
        /// be assigned separately.
        /// </summary>
        public void AddChild(AsmMacro macro) {
            if (this.children == null) {
                this.children = new List<AsmMacro>();
            }

            this.children.Add(macro);
        }
    }

    [System.Diagnostics.DebuggerDisplay("LineNumTableItem Addr={Address} {FileName}:{Line}")]
    public class LineNumTableItem2 : ICloneable
    {
        #region Properties

        public int Address { get; set; }

        public string FileName { get; set; }

        public bool IsInstruction { get; set; }

        public int Line { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// The tag the assembler put on the line (the line-number program's tag stack).
        /// </summary>
        public NyasmLineNumberTag Tag { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Shallow copy: the copy's value properties are independent, and FileName and Tag are
        /// copied as they are.
        /// </summary>
        public object Clone() {
            return this.MemberwiseClone();
        }

        #endregion Methods
    }
}
