/*
 * Plain record of a subprogram's name and LowPC/HighPC pair.
 */
using System.Collections.Generic;

namespace Quaneno.ElfFormat
{
    [System.Diagnostics.DebuggerDisplay("CDebugInfoSubprogram {Name}")]
    public class CDebugInfoSubprogram
    {
        #region Properties

        public uint HighPC { get; internal set; }

        public uint LowPC { get; internal set; }

        public string Name { get; internal set; }

        /// <summary>
        /// Unlike the other properties, Attr has a public setter and stays null until someone
        /// assigns it.
        /// </summary>
        public List<string> Attr { get; set; }

        #endregion Properties
    }
}
