using System.Collections.Generic;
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

        public int RefCount { get; private set; }

        public void AddRefCount()
        {
            this.RefCount += 1;
        }
    }
}
