/*
 * Queues inserting the generated code of one or more code objects in front of a target code
 * object. Offset gives the target's start in the document held at construction. Excute generates
 * source text for each object and inserts it into the document it is given. The separator after
 * each object depends on the target's kind. Statements inserted into a CodeSection go to the start
 * of the line after the section.
 */
using System;
using System.Text;
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;
using Quaneno.CodeDom.QCode;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    class InsertCodeBeforeItem : IComplexReplaceItem
    {
        private readonly CodeObject _targetObj;
        private readonly CodeObject[] _insertObjs;
        private readonly IDocument _document;
        /// <summary>
        /// Recomputed on every read from the stored document, so it follows edits already made to
        /// that document.
        /// </summary>
        public int Offset { get { return _document.PositionToOffset(_targetObj.StartLocation.Line, _targetObj.StartLocation.Column); } }

        public InsertCodeBeforeItem(IDocument document, CodeObject targetObj, params CodeObject[] insertObjs)
        {
            _document = document;
            _targetObj = targetObj;
            _insertObjs = insertObjs;
        }

        public void Excute(IDocument document)
        {
            InsertCodeBefore(document, _targetObj, _insertObjs);
        }

        public override string ToString()
        {
            return String.Format("insert offset: {0}", Offset);
        }

        private static void InsertCodeBefore(IDocument document, CodeObject targetObj, params CodeObject[] objs)
        {
            // A null target, a null array or an empty array leaves the document untouched.
            if (targetObj == null || objs == null)
            {
                return;
            }

            if (objs.Length == 0)
            {
                return;
            }

            var newSourceCode = new StringBuilder();
            // s counts the objects seen so far, so a line break is put before every statement
            // except the first.
            var s = 0;

            foreach (var codeObj in objs)
            {
                if (s++ > 0 && codeObj is CodeStatement)
                {
                    newSourceCode.Append("\r\n");
                }

                string code;
                CodeGenerator.GenerateCode(codeObj, out code);
                newSourceCode.Append(code);

                // Each object is followed by a line break for a CodePathStatement target, or
                // otherwise by a comma. Two objects before any other target give "a,b,".
                if (targetObj is CodePathStatement)
                {
                    newSourceCode.Append("\r\n");
                }
                else
                {
                    newSourceCode.Append(",");
                }
            }

            // Start of the target's line plus its column gives the insertion point directly before
            // the target.
            var offset = document.GetLine(targetObj.StartLocation.Line).Offset + targetObj.StartLocation.Column;
            // Statements placed into a section go to the start of the line after the section's
            // last line. If that line has any non-whitespace character, a line break is appended
            // so the inserted code does not run into it. Without a next line, the offset stays at
            // the section start.
            if (targetObj is CodeSection && objs[0] is CodeStatement)
            {
                var nextLine = document.GetLine(targetObj.EndLocation.Line + 1);
                if (nextLine != null)
                {
                    offset = nextLine.Offset;
                    var i = 0;
                    var existWord = false;
                    while (i < nextLine.Text.Length)
                    {
                        if (!Char.IsWhiteSpace(nextLine.Text[i++]))
                        {
                            existWord = true;
                            break;
                        }
                    }

                    if (existWord)
                    {
                        newSourceCode.Append("\r\n");
                    }
                }
            }

            document.Insert(offset, newSourceCode.ToString());
        }
    }


}
