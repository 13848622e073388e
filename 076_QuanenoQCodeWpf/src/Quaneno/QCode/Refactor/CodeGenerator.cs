using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;

namespace Quaneno.QCode.Refactor
{
    /// <summary>
    /// Builds Q-Code code objects and writes their text into a document, in place of the code they
    /// replace or beside the code they follow. The text comes from the Q-Code code provider.
    /// </summary>
    public static class CodeGenerator
    {
        static readonly QCodeCodeProvider Provider = new QCodeCodeProvider();

        #region Create

        public static CodeSection CreateSection(string name)
        {
            return new CodeSection(name);
        }

        /// <summary>
        /// An option line "name = value".
        /// </summary>
        public static CodeVariableAssignStatement CreateOption(string name, object value)
        {
            return new CodeVariableAssignStatement(name, CreateSnippetExpression(Convert.ToString(value)));
        }

        public static CodeVariableAssignStatement CreateVariableAssignStatement(string name, CodeExpression value)
        {
            return new CodeVariableAssignStatement(name, value);
        }

        public static CodeSnippetExpression CreateSnippetExpression(string value)
        {
            return new CodeSnippetExpression(value);
        }

        /// <summary>
        /// A path given as its whole text, kept as written.
        /// </summary>
        public static CodeStatement CreatePathStatement(string text)
        {
            var statement = new CodeRawTextStatement();
            statement.AddText(text);
            return statement;
        }

        public static CodePathStatement CreatePathStatement(string name, params CodeStatement[] statements)
        {
            return new CodePathStatement(name, statements);
        }

        /// <summary>
        /// "name = file, arg1, arg2 ...".
        /// </summary>
        public static CodeVariableAssignStatement CreateFileAssignStatement(string name, string fileName, params string[] args)
        {
            var file = new CodeFileNameExpression(CreateSnippetExpression(fileName));
            foreach (var arg in args ?? new string[0])
            {
                file.Argses.Add(CreateSnippetExpression(arg));
            }
            return new CodeVariableAssignStatement(name, file);
        }

        #endregion

        #region Generate

        /// <summary>
        /// The Q-Code text of a section, statement or expression; false when none comes out.
        /// </summary>
        public static bool GenerateCode(CodeObject codeObject, out string code)
        {
            code = string.Empty;
            if (codeObject == null)
                return false;
            Provider.GenerateCode(codeObject, out code, new Quaneno.CodeDom.Compiler.CodeGeneratorOptions());
            return !string.IsNullOrEmpty(code);
        }

        static string Generate(CodeObject codeObject)
        {
            GenerateCode(codeObject, out string code);
            return code.TrimEnd('\r', '\n');
        }

        #endregion

        #region Edit

        static int StartOffset(IDocument document, CodeObject obj) => document.PositionToOffset(obj.StartLocation.Line, obj.StartLocation.Column);

        static int EndOffset(IDocument document, CodeObject obj) => document.PositionToOffset(obj.EndLocation.Line, obj.EndLocation.Column);

        /// <summary>
        /// Puts the text of target where the code of source stands.
        /// </summary>
        public static void ReplaceCodeFrom(IDocument document, CodeObject source, CodeObject target)
        {
            int start = StartOffset(document, source);
            int end = EndOffset(document, source);
            document.Replace(start, end - start, Generate(target));
        }

        /// <summary>
        /// Puts the given code text where the code of source stands.
        /// </summary>
        public static void ReplaceCodeFrom(IDocument document, CodeObject source, string text)
        {
            int start = StartOffset(document, source);
            int end = EndOffset(document, source);
            document.Replace(start, end - start, text.TrimEnd('\r', '\n'));
        }

        public static void ReplaceCodeFrom(IDocument document, int offset, int length, string text)
        {
            document.Replace(offset, length, text);
        }

        public static void RemoveCodeFrom(IDocument document, CodeObject obj)
        {
            int start = StartOffset(document, obj);
            int end = EndOffset(document, obj);
            document.Remove(start, end - start);
        }

        /// <summary>
        /// Adds the code at the end of the document, on a line of its own.
        /// </summary>
        public static void InsertCodeEnd(IDocument document, CodeObject obj)
        {
            string text = document.Text;
            string prefix = text.Length == 0 || text.EndsWith("\n") ? string.Empty : Environment.NewLine;
            document.Insert(document.TextLength, prefix + Generate(obj) + Environment.NewLine);
        }

        /// <summary>
        /// A new section goes at the end of the document, after an empty line.
        /// </summary>
        public static void InsertCodeWithNewSection(IDocument document, CodeSection section)
        {
            string text = document.Text;
            string prefix = text.Length == 0 ? string.Empty : (text.EndsWith("\n") ? Environment.NewLine : Environment.NewLine + Environment.NewLine);
            document.Insert(document.TextLength, prefix + Generate(section) + Environment.NewLine);
        }

        /// <summary>
        /// A new section given as its whole text (header included) goes at the end of the
        /// document, after an empty line.
        /// </summary>
        public static void InsertCodeWithNewSection(IDocument document, string sectionText)
        {
            string text = document.Text;
            string prefix = text.Length == 0 ? string.Empty : (text.EndsWith("\n") ? Environment.NewLine : Environment.NewLine + Environment.NewLine);
            document.Insert(document.TextLength, prefix + sectionText.TrimEnd('\r', '\n') + Environment.NewLine);
        }

        /// <summary>
        /// Puts the code of the objects after the code of target, each on a new line.
        /// </summary>
        public static void InsertCodeAfter(IDocument document, CodeObject target, params CodeObject[] objects)
        {
            int offset = EndOffset(document, target);
            string text = string.Concat(objects.Select(o => Environment.NewLine + Generate(o)));
            document.Insert(offset, text);
        }

        public static void InsertCodeWithNewLineAfter(IDocument document, CodeObject target, CodeObject obj)
        {
            InsertCodeAfter(document, target, obj);
        }

        #endregion
    }
}
