/*
 * Queues an insertion of generated code objects after a target code object, as one item in a batch
 * that is ordered by Offset; Excute hands the work to CodeGenerator.InsertCodeAfter.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    internal class AppendCodeItem : IComplexReplaceItem
    {
        private readonly CodeObject _targetObj;
        private readonly CodeObject[] _appendObjs;
        private readonly IDocument _document;

        /// <summary>
        /// Recomputed on every read from the target's current end position, using the document
        /// given to the constructor rather than the one passed to Excute.
        /// </summary>
        public int Offset => _document.PositionToOffset(_targetObj.EndLocation.Line, _targetObj.EndLocation.Column);

        public AppendCodeItem(IDocument document, CodeObject targetObj, params CodeObject[] appendObjs)
        {
            _document = document;
            _targetObj = targetObj;
            _appendObjs = appendObjs;
        }

        public void Excute(IDocument document)
        {
            CodeGenerator.InsertCodeAfter(document, _targetObj, _appendObjs);
        }
        public override string ToString()
        {
            return $"append offset: {Offset}";
        }        
    }
}
