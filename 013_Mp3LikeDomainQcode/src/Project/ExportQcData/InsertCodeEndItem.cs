/*
 * Queues appending the generated code of one code object at the end of a document, done by
 * CodeGenerator.InsertCodeEnd.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    class InsertCodeEndItem : IComplexReplaceItem
    {
        private readonly CodeObject _obj;
        private readonly IDocument _document;
        /// <summary>
        /// The stored document's current length, read on each access, so it always points past the
        /// last character.
        /// </summary>
        public int Offset { get { return _document.TextLength; } }
    
        public InsertCodeEndItem(IDocument document, CodeObject obj)
        {
            _document = document;
            _obj = obj;
        }
            
        public void Excute(IDocument document)
        {
            // Works on the document passed in, which need not be the one used for Offset.
            CodeGenerator.InsertCodeEnd(document, _obj);
        }

        public override string ToString()
        {
            return string.Format("insert offset: {0}", Offset);
        }
    }
}
