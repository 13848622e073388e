/*
 * Queues removal of one code object's code from a document through CodeGenerator.RemoveCodeFrom.
 * Offset is that object's start position.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    class RemoveCodeEndItem : IComplexReplaceItem
    {
        private readonly CodeObject _obj;
        private readonly IDocument _document;
        /// <summary>
        /// Recomputed on each read from the stored document's line and column mapping.
        /// </summary>
        public int Offset { get { return _document.PositionToOffset(_obj.StartLocation.Line, _obj.StartLocation.Column); } }
    
        public RemoveCodeEndItem(IDocument document, CodeObject obj)
        {
            _document = document;
            _obj = obj;
        }
            
        public void Excute(IDocument document)
        {
            // Acts on the document passed in, not necessarily the stored one.
            CodeGenerator.RemoveCodeFrom(document, _obj);
        }

        public override string ToString()
        {
            return string.Format("remove offset: {0}", Offset);
        }
    }
}
