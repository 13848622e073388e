/*
 * Queues replacing a span of text between two code locations with a given string. Offset is the
 * span's start in the stored document.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData {
    class ReplaceTextItem : IComplexReplaceItem
    {
        private readonly CodeLocation _sourceStartLoc;
        private readonly CodeLocation _sourceEndLoc;
        private readonly IDocument _document;
        public int Offset { get { return _document.PositionToOffset(_sourceStartLoc.Line, _sourceStartLoc.Column); } }

        /// <summary>
        /// The constructor always overwrites this default with the given text.
        /// </summary>
        private readonly string _text = string.Empty;

        public ReplaceTextItem(IDocument document, CodeLocation sourceStartLoc, CodeLocation sourceEndLoc, string text)
        {
            _document = document;
            _sourceStartLoc = sourceStartLoc;
            _sourceEndLoc = sourceEndLoc;
            _text = text;
        }

        public void Excute(IDocument document)
        {
            // Both offsets are taken from the passed document when the edit runs, not when it was
            // queued. The call gets startOffset + 1 and the difference as length. A span from
            // offset 10 to 15 becomes ReplaceCodeFrom(document, 11, 5, text).
            var startOffset = document.PositionToOffset(_sourceStartLoc.Line, _sourceStartLoc.Column);
            var endOffset = document.PositionToOffset(_sourceEndLoc.Line, _sourceEndLoc.Column);
            CodeGenerator.ReplaceCodeFrom(document, startOffset + 1, endOffset - startOffset, _text);
        }

        public override string ToString()
        {
            return string.Format("replace offset: {0}", Offset);
        }
    }
}
