using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// The key matrix of one I/O expander: the pins of its rows and of its columns.
    /// </summary>
    internal class IoExpMatrixOptionValue
    {
        public ITextLocation NameLocation { get; set; }

        public List<PinName> Rows { get; } = new List<PinName>();

        public List<PinName> Columns { get; } = new List<PinName>();
    }
}
