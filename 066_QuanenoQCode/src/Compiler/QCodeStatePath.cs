using Quaneno.Core;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// One path name of a state statement; an empty name (the X mask) means no path.
    /// </summary>
    internal class QCodeStatePath
    {
        public string Name { get; set; }

        public ITextLocation Location { get; set; }

        public bool IsNoPath
        {
            get { return string.IsNullOrEmpty(this.Name); }
        }
    }
}
