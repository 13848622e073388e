/*
 * Holds the offset and length of one match and turns its start and end offsets into line/column
 * locations within a document passed in by the caller.
 */
namespace Quaneno.QCode.Wpf.Editor.SearchAndReplace
{
    using System;
    using ICSharpCode.AvalonEdit.Document;

    public class SearchResult
    {
        public SearchResult(int offset, int length)
        {
            if (Length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            if (Offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            this.Offset = offset;
            this.Length = length;
        }
        public int Offset { get; }
        public int Length { get; }
        public virtual TextLocation GetStartPosition(IDocument document)
        {
            return document.GetLocation(Offset);
        }
        public virtual TextLocation GetEndPosition(IDocument document)
        {
            // The end location is the first position after the match, because it is taken at
            // Offset + Length.
            return document.GetLocation(Offset + Length);
        }
        public override string ToString()
        {
            return string.Format("[SearchResult:  Offset={0}, Length={1}]",
                                 Offset,
                                 Length);
        }
    }
}
