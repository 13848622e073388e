using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// The settings of one I/O expander pin, in the order written.
    /// </summary>
    internal class IoExpPinSettingCollection : List<IoExpPinSettingItem>
    {
        public ITextLocation Location { get; set; }
    }
}
