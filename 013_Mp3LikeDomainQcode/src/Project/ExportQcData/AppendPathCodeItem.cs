/*
 * Queues text that extends a path statement. Each appended code object is generated to text,
 * prefixed by a comma and inserted at the target's end position. Offset, read from the
 * construction-time document, is the batch's sort key, and the text is only produced when Excute
 * runs.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using System.Text;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    internal class AppendPathCodeItem : IComplexReplaceItem
    {
        private readonly CodeObject _targetObj;
        private readonly CodeObject[] _appendObjs;
        private readonly IDocument _document;

        public int Offset => _document.PositionToOffset(_targetObj.EndLocation.Line, _targetObj.EndLocation.Column);

        public AppendPathCodeItem(IDocument document, CodeObject targetObj, CodeObject[] appendObjs)
        {
            _document = document;
            _targetObj = targetObj;
            _appendObjs = appendObjs;
        }

        public void Excute(IDocument document)
        {
            InsertCodeAfterPath(document, _targetObj, _appendObjs);
        }
        public override string ToString()
        {
            return $"append offset: {Offset}";
        }
        private static void InsertCodeAfterPath(IDocument document, CodeObject targetObj, params CodeObject[] objs)
        {
            // A null target, a null array or an empty array inserts nothing and leaves the
            // document as it was.
            if (targetObj == null || objs == null) return;
            if (objs.Length == 0) return;

            var builder = new StringBuilder();

            // generate code text
            foreach (var i in objs)
            {
                var generateRes = CodeGenerator.GenerateCode(i, out var text);
                // Every item gets a leading comma, so two objects A and B yield ",A,B", which
                // continues an existing comma-separated list from its end.
                builder.Append(",");
                builder.Append(text);
            }

            // insert to tail of target code object
            //定位在Path的尾端加上字串
            var insertOffset = document.GetLine(targetObj.EndLocation.Line).Offset + targetObj.EndLocation.Column;
            document.Insert(insertOffset, builder.ToString());
        }
    }
}
