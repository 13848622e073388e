/*
 * Entry point that wraps a loaded ElfFile in a CDebugInfo and hands it back as ICDebugInfo.
 */
using Quaneno.ElfFormat.Helper;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.ElfFormat {
    public static class DebugInfoHelper {
        #region Public Methods

        public static ICDebugInfo GetCDebugInfo(ElfFile elf) {
            return new CDebugInfo(elf);
        }
        #endregion
    }
}
