using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A table of the table section: its rows of values in order.
    /// </summary>
    internal class QCodeTable : IReferenceable
    {
        public string Name { get; set; }

        public ITextLocation Location { get; set; }

        public List<Operand[]> Data { get; } = new List<Operand[]>();

        public void addRow(Operand[] row)
        {
            this.Data.Add(row);
        }

        /// <summary>
        /// Number of rows.
        /// </summary>
        public int Row
        {
            get { return this.Data.Count; }
        }

        /// <summary>
        /// Number of values in a row; with rows of unequal length, the longest.
        /// </summary>
        public int Col
        {
            get { return this.Data.Count == 0 ? 0 : this.Data.Max(o => o.Length); }
        }

        public int RefCount { get; private set; }

        public void AddRefCount()
        {
            this.RefCount += 1;
        }
    }
}
