using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using ICSharpCode.AvalonEdit.Document;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    /// <summary>
    /// Holds the editor document and the parsed compilation unit for one script, so later edits and
    /// lookups work on the same content.
    /// </summary>
    public class QCodeInfo
    {
        public TextDocument TextEditorDocument
        {
            get;
            set;
        }

        public TextEditorDocument QCodeTextEditorDocument 
        { 
            get; 
            set; 
        }

        public QCodeCodeCompilationUnit QCodeCodeCompilationUnit
        {
            get;
            set;
        }
    }
}
