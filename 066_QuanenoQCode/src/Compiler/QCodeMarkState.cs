using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// A statement of a mark section: its name and the paths of its marks in order.
    /// </summary>
    internal class QCodeMarkState : IQCodeMarkState
    {
        public int Id { get; set; }

        public ITextLocation Location { get; set; }

        public string Name { get; set; }

        public List<QCodeStatePath> Paths { get; } = new List<QCodeStatePath>();
    }
}
