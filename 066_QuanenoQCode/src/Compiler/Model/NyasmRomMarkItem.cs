namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A resource block of the generated assembler source, between a start and an end label; its
    /// size is known once the label addresses are.
    /// </summary>
    internal class NyasmRomMarkItem
    {
        public NyasmRomMarkItem(ResourceType type, string displayName, string startLabel, string endLabel)
        {
            this.Type = type;
            this.DisplayName = displayName;
            this.StartLabel = startLabel;
            this.EndLabel = endLabel;
        }

        public ResourceType Type { get; private set; }

        public string DisplayName { get; private set; }

        public string StartLabel { get; private set; }

        public string EndLabel { get; private set; }

        public int StartAddress { get; set; }

        public int EndAddress { get; set; }

        public int SizeInWord
        {
            get { return this.EndAddress - this.StartAddress; }
        }
    }
}
