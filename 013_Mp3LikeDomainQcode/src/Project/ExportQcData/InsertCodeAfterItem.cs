/*
 * Queues code objects for insertion at the front of a statement's body. The objects are generated
 * to comma-joined text and placed right after the first colon on the target's start line. Offset,
 * taken from the target's end position, is only the batch's sort key.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using System;
using System.Text;
using StringComparison = System.StringComparison;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    internal class InsertCodeAfterItem : IComplexReplaceItem
    {
        private readonly CodeObject _targetObj;
        private readonly CodeObject[] _insertObjs;
        private readonly IDocument _document;

        public int Offset => _document.PositionToOffset(_targetObj.EndLocation.Line, _targetObj.EndLocation.Column);

        public InsertCodeAfterItem(IDocument document, CodeObject targetObj, params CodeObject[] insertObjs)
        {
            _document = document;
            _targetObj = targetObj;
            _insertObjs = insertObjs;
        }

        public void Excute(IDocument document)
        {
            InsertCodeAfter(document, _targetObj, _insertObjs);
        }

        public override string ToString()
        {
            return $"insert offset: {Offset}";
        }
        private void InsertCodeAfter(IDocument document, CodeObject targetObj, params CodeObject[] objs)
        {
            if (targetObj == null || objs == null) return;
            if (objs.Length == 0) return;

            var builder = new StringBuilder();

            // generate code text
            foreach (var i in objs)
            {
                // Commas go only between items, so A and B give "A,B". An item for which !=
                // against objs[0] is false gets no comma.
                if (objs[0] != i)
                {
                    builder.Append(",");
                }
                var generateRes = CodeGenerator.GenerateCode(i, out var text);
                builder.Append(text);
            }

            var targetLine = document.GetLine(targetObj.StartLocation.Line);
            // The index is found in the line text and added to the line offset, so it lands right
            // after the colon.
            var index = targetLine.Text.IndexOf(":", StringComparison.Ordinal);
            // If the start line has no colon, the document is left unchanged.
            if (index < 0) return;

            var insertOffset = targetLine.Offset + index + 1;

            // A path that already has statements gets a trailing comma. For example, inserting
            // "A,B" after "TR1:" in "TR1:X0++" gives "TR1:A,B,X0++".
            if (targetObj is CodePathStatement outputitem && outputitem.Statements.Count != 0) builder.Append(",");

            document.Insert(insertOffset, builder.ToString());
        }

    }
}
