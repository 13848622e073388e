using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Keeps the resource blocks marked in the generated assembler source; their sizes come from
    /// the label addresses the assembler reports.
    /// </summary>
    internal class NyasmRomMarkService : INyasmRomMarkService
    {
        private readonly List<NyasmRomMarkItem> items = new List<NyasmRomMarkItem>();

        public IEnumerable<NyasmRomMarkItem> AllItems
        {
            get { return this.items; }
        }

        public void MarkItem(ResourceType type, string displayName, string startLabel, string endLabel)
        {
            this.items.Add(new NyasmRomMarkItem(type, displayName, startLabel, endLabel));
        }

        /// <summary>
        /// The address becomes the start of the blocks that begin at the label and the end of those
        /// that end there; labels compare without regard to case, as the assembler's do.
        /// </summary>
        public void SetLabelAddress(string nyasm_label, int address)
        {
            foreach (var item in this.items)
            {
                if (string.Equals(item.StartLabel, nyasm_label, System.StringComparison.OrdinalIgnoreCase))
                {
                    item.StartAddress = address;
                }
                if (string.Equals(item.EndLabel, nyasm_label, System.StringComparison.OrdinalIgnoreCase))
                {
                    item.EndAddress = address;
                }
            }
        }

        public void Reset()
        {
            this.items.Clear();
        }
    }
}
