/*
 * Queues replacing the code of a source object with that of a destination object through
 * CodeGenerator.ReplaceCodeFrom. Offset locates the source object's start.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData {
    class ReplaceCodeItem : IComplexReplaceItem
    {
        private readonly CodeObject _sourceObj;
        private readonly CodeObject _destObj;
        private readonly IDocument _document;
        /// <summary>
        /// Computed from the stored document at each read, so it reflects that document's current
        /// text.
        /// </summary>
        public int Offset { get { return _document.PositionToOffset(_sourceObj.StartLocation.Line, _sourceObj.StartLocation.Column); } }
    
        public ReplaceCodeItem(IDocument document, CodeObject sourceObj, CodeObject destObj)
        {
            _document = document;
            _sourceObj = sourceObj;
            _destObj = destObj;
        }
            
        public void Excute(IDocument document)
        {
            // Uses the document passed in; the stored one serves only Offset.
            CodeGenerator.ReplaceCodeFrom(document, _sourceObj, _destObj);
        }

        public override string ToString()
        {
            return string.Format("replace offset: {0}", Offset);
        }
    }
}
