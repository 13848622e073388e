using System.Globalization;

namespace QUT.Gppg {
    /// <summary>
    /// Start and end line and column of a token or of a rule's right hand side.
    /// </summary>
    public class LexLocation : IMerge<LexLocation>
    {
        public int StartLine { get; private set; }
        public int StartColumn { get; private set; }
        public int EndLine { get; private set; }
        public int EndColumn { get; private set; }

        public LexLocation() { }

        public LexLocation(int sl, int sc, int el, int ec)
        {
            StartLine = sl; StartColumn = sc; EndLine = el; EndColumn = ec;
        }

        /// <summary>
        /// The span from the start of this location to the end of last.
        /// </summary>
        public LexLocation Merge(LexLocation last)
        {
            return new LexLocation(StartLine, StartColumn, last.EndLine, last.EndColumn);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1})", StartLine, StartColumn);
        }
    }
}
