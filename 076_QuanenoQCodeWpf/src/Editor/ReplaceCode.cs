/*
 * Each class is one edit for LayoutManager.ComplexReplace. Offset gives its sort key from the open
 * editor's document, and Execute applies the edit through CodeGenerator to the document passed in.
 * ToString reports the kind of edit and its offset.
 */
using Quaneno.CodeDom;
using Quaneno.QCode.Refactor;

namespace Quaneno.QCode.Wpf.Editor
{
    class AppendCodeItem : IComplexReplaceItem
    {
        public AppendCodeItem(CodeObject targetObj, CodeObject[] appendObjs)
        {
            TargetObj = targetObj;
            AppendObjs = appendObjs;
        }

        CodeObject[] AppendObjs { get; }
        CodeObject TargetObj { get; }
        /// <summary>
        /// Keyed on the target's end location, since the new code goes after the target.
        /// </summary>
        public int Offset => LayoutManager.Content.Document.GetOffset(TargetObj.EndLocation.Line, TargetObj.EndLocation.Column);

        public void Execute(IDocument document)
        {
            CodeGenerator.InsertCodeAfter(document, TargetObj, AppendObjs);
        }

        public override string ToString()
        {
            return string.Format("append offset: {0}", Offset);
        }
    }

    class InsertCodeEndItem : IComplexReplaceItem
    {
        public InsertCodeEndItem(CodeObject obj)
        {
            Obj = obj;
        }

        CodeObject Obj { get; }
        /// <summary>
        /// Keyed on the document length, so end-of-document insertions sort ahead of items at lower
        /// offsets.
        /// </summary>
        public int Offset => LayoutManager.Content.Document.TextLength;

        public void Execute(IDocument document)
        {
            CodeGenerator.InsertCodeEnd(document, Obj);
        }
        public override string ToString()
        {
            return string.Format("insert offset: {0}", Offset);
        }
    }

    class RemoveCodeEndItem : IComplexReplaceItem
    {
        public RemoveCodeEndItem(CodeObject obj)
        {
            Obj = obj;
        }

        CodeObject Obj { get; }
        /// <summary>
        /// Keyed on the start of the object being removed.
        /// </summary>
        public int Offset => LayoutManager.Content.Document.GetOffset(Obj.StartLocation.Line, Obj.StartLocation.Column);

        public void Execute(IDocument document)
        {
            CodeGenerator.RemoveCodeFrom(document, Obj);
        }
        public override string ToString()
        {
            return string.Format("remove offset: {0}", Offset);
        }
    }

    class ReplaceCodeItem : IComplexReplaceItem
    {
        public ReplaceCodeItem(CodeObject sourceObj, CodeObject destObj)
        {
            Source = sourceObj;
            Target = destObj;
        }

        CodeObject Source { get; }
        CodeObject Target { get; }
        public int Offset => LayoutManager.Content.Document.GetOffset(Source.StartLocation.Line, Source.StartLocation.Column);

        public void Execute(IDocument document)
        {
            CodeGenerator.ReplaceCodeFrom(document, Source, Target);
        }

        public override string ToString()
        {
            return string.Format("replace offset: {0}", Offset);
        }
    }

    class ReplaceTextItem : IComplexReplaceItem
    {
        /// <summary>
        /// The end location is inclusive: Execute replaces end - start + 1 characters.
        /// </summary>
        public ReplaceTextItem(CodeLocation sourceStartLoc, CodeLocation sourceEndLoc, string text)
        {
            StartLocation = sourceStartLoc;
            EndLocation = sourceEndLoc;
            Text = text;
        }

        string Text { get; }
        CodeLocation StartLocation { get; }
        CodeLocation EndLocation { get; }

        /// <summary>
        /// Read from the editor's document, while Execute converts positions with the document it
        /// is given.
        /// </summary>
        public int Offset => LayoutManager.Content.Document.GetOffset(StartLocation.Line, StartLocation.Column);

        public void Execute(IDocument document)
        {
            int start = document.PositionToOffset(StartLocation.Line, StartLocation.Column);
            int end = document.PositionToOffset(EndLocation.Line, EndLocation.Column);
            // With start offset 10 and end offset 14, the five characters at offsets 10 through 14
            // are replaced by Text.
            CodeGenerator.ReplaceCodeFrom(document, start, end - start + 1, Text);
        }

        public override string ToString()
        {
            return string.Format("replace offset: {0}", Offset);
        }
    }
}
