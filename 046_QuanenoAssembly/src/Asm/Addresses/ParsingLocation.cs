using System;
using QUT.Gppg;

namespace Quaneno.Assembly.Asm.Addresses
{
    internal class ParsingLocation : IMerge<ParsingLocation>, ISrcLoc
    {
        /// <summary>
        /// All five fields start at 1, the same values NullSrcLoc uses.
        /// </summary>
        public ParsingLocation()
        {
            this.Line = 1;
            this.Column = 1;
            this.EndLine = 1;
            this.EndColumn = 1;
            this.File = 1;
        }

        internal ParsingLocation(int file, int line, int column, int endLine, int endColumn)
        {
            this.Line = line;
            this.Column = column;
            this.File = file;
            this.EndLine = endLine;
            this.EndColumn = endColumn;
        }

        public int Line { get; private set; }

        public int Column { get; private set; }

        public int EndLine { get; private set; }

        public int EndColumn { get; private set; }

        public int File { get; private set; }

        public ParsingLocation Merge(ParsingLocation last)
        {
            int line;
            int column;

            // The lower of the two file indexes is kept, whichever span it came from.
            var file = this.File < last.File ? this.File : last.File;

            if (this.Line < last.Line)
            {
                line = this.Line;
                column = this.Column;
            }
            else if (this.Line > last.Line)
            {
                line = last.Line;
                column = last.Column;
            }
            else
            {
                // Same start line, so the smaller column is the earlier start.
                line = this.Line;
                column = this.Column < last.Column ? this.Column : last.Column;
            }

            int endLine;
            int endColumn;

            if (this.EndLine > last.EndLine)
            {
                endLine = this.EndLine;
                endColumn = this.EndColumn;
            }
            else if (this.EndLine < last.EndLine)
            {
                endLine = last.EndLine;
                endColumn = last.EndColumn;
            }
            else
            {
                // Same end line, so the larger column is the later end.
                endLine = this.EndLine;
                endColumn = this.EndColumn > last.EndColumn ? this.EndColumn : last.EndColumn;
            }

            return new ParsingLocation(file, line, column, endLine, endColumn);
        }

        protected bool Equals(ParsingLocation other)
        {
            // All five fields must match, including File.
            return this.Line == other.Line && this.Column == other.Column
                && this.EndLine == other.EndLine && this.EndColumn == other.EndColumn && this.File == other.File;
        }

        public override int GetHashCode()
        {
            // Only Line, File and Column feed the hash. Equal locations always agree on these, so
            // the hash stays consistent with Equals.
            return (((((this.Line * 397) ^ this.File) * 397) ^ this.Column));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is needed, so an instance of a derived class never equals a
            // plain ParsingLocation with the same fields.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((ParsingLocation)obj);
        }

        public override string ToString()
        {
            return string.Format("{0}-{1,5}", this.File, this.Line);
        }
    }
}
