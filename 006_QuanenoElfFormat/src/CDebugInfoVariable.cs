/*
 * Plain record of one variable taken from debug info: its name, addresses, element size, array,
 * external and no-location flags, live address ranges and encoding. Only this assembly sets the
 * properties.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaneno.ElfFormat
{
    [System.Diagnostics.DebuggerDisplay("CDebugInfoVariable {Name}")]
    public class CDebugInfoVariable
    {
        #region Fields

        public CVariableEncoding Encoding;

        #endregion Fields

        #region Properties

        public List<uint> AddressList { get; internal set; }

        public int ElementSize { get; internal set; }

        public bool External { get; internal set; }

        public bool IsArray { get; internal set; }

        public CDebugInfoPcRange[] LiveRanges { get; internal set; }

        public string Name { get; internal set; }

        public bool NoLocation { get; internal set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// MemberwiseClone copies references, so the copy shares the same AddressList and
        /// LiveRanges instances with the original. Changing their contents shows through both
        /// objects.
        /// </summary>
        public CDebugInfoVariable ShallowCopy() {
            return (CDebugInfoVariable)this.MemberwiseClone();
        }

        #endregion Methods
    }
}
