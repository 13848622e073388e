/*
 * Placeholder source location for code that has no real position. File, line, column and both end
 * fields are fixed at 1 and have private setters, so it cannot be changed. It matches a default
 * ParsingLocation field for field.
 */
namespace Quaneno.Assembly.Asm.Addresses
{
    internal class NullSrcLoc : ISrcLoc
    {
        public NullSrcLoc()
        {
            this.File = 1;
            this.Line = 1;
            this.Column = 1;
            this.EndLine = 1;
            this.EndColumn = 1;
        }

        public int File { get; private set; }

        public int Line { get; private set; }

        public int Column { get; private set; }

        public int EndLine { get; private set; }

        public int EndColumn { get; private set; }
    }
}
