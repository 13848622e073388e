/*
 * Records a source span, from a start line and column to an end line and column, together with a
 * file number. The parser uses it through the IMerge interface from QUT.Gppg, which combines the
 * spans of grammar symbols. Merge returns a new object and leaves both inputs unchanged. Setters
 * are private, so a location never changes once it is built. Two locations are equal when all five
 * values match, and the hash uses only some of them.
 */
using QUT.Gppg;
using System;

namespace Quaneno.Assembly.Asm
{
    internal class ParsingLocation : IMerge<ParsingLocation>, ISrcLoc
    {

        /// <summary>
        ///  各フィールド未初期化時に作成されるのは無効なオブジェクト
        /// </summary>
        public ParsingLocation()
        {
            Line = 1;
            Column = 1;
            EndLine = 1;
            EndColumn = 1;
            File = 1;
        }

        /// <summary>
        ///     新規問題発生位置
        /// </summary>
        internal ParsingLocation(int file, int line, int column, int endLine, int endColumn)
        {
            Line = line;
            Column = column;
            File = file;
            EndLine = endLine;
            EndColumn = endColumn;
        }

        /// <summary>
        /// 問題引き分けの開始行
        /// </summary>
        public int Line
        {
            get;
            private set;
        }

        /// <summary>
        /// 問題引き分けの開始列
        /// </summary>
        public int Column
        {
            get;
            private set;
        }

        /// <summary>
        /// 問題引き分けの終了行
        /// </summary>
        public int EndLine
        {
            get;
            private set;
        }

        /// <summary>
        /// 問題引き分けの終了列
        /// </summary>
        public int EndColumn
        {
            get;
            private set;
        }

        /// <summary>
        /// 問題ファイルの番号
        /// </summary>
        public int File { get; private set; }

        /// <summary>
        /// 2 つの位置情報を統合
        /// </summary>
        public ParsingLocation Merge(ParsingLocation last)
        {
            int startLine, startColumn;

            if (Line < last.Line)
            {
                startLine = Line;
                startColumn = Column;
            }
            else if (Line > last.Line)
            {
                startLine = last.Line;
                startColumn = last.Column;
            }
            else
            {
                startLine = Line;
                startColumn = Column < last.Column ? Column : last.Column;
            }

            int endLine, endColumn;
            if (EndLine > last.EndLine)
            {
                endLine = EndLine;
                endColumn = EndColumn;
            }
            else if (EndLine < last.EndLine)
            {
                endLine = last.EndLine;
                endColumn = last.EndColumn;
            }
            else
            {
                endLine = EndLine;
                endColumn = EndColumn > last.EndColumn ? EndColumn : last.EndColumn;
            }

            // The file is the smaller of the two numbers. It is chosen on its own, not tied to the
            // location that supplied the start or end.
            return new ParsingLocation(
                File < last.File ? File : last.File,
                startLine, startColumn,
                endLine, endColumn);
        }

        #region Equality members

        protected bool Equals(ParsingLocation other)
        {
            return Line == other.Line && Column == other.Column && EndLine == other.EndLine && EndColumn == other.EndColumn && File == other.File;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Line;
                hashCode = (hashCode * 397) ^ File;
                hashCode = (hashCode * 397) ^ Column;
                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime types must match, so an instance of a derived type never equals a
            // base instance with the same values.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ParsingLocation)obj);
        }
        #endregion

        public override string ToString()
        {
            return String.Format("{0,2}-{1,5}", File, Line);
        }
    }
}
