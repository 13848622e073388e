namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// One labelled channel of an action file.
    /// </summary>
    internal class QCodeActionEntry
    {
        public QCodeActionEntry(string label, string name)
        {
            this.Label = label;
            this.Name = name;
        }

        public string Label { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Set when a step plays this entry.
        /// </summary>
        public bool IsUse { get; set; }

        /// <summary>
        /// Set when a step plays this entry in a loop.
        /// </summary>
        public bool IsUseActionLoop { get; set; }
    }
}
