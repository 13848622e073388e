/*
 * Shared base for sections whose statements bind a label to an included file. VisitStatement
 * checks one statement: it must be a variable assignment whose name is not yet in the visitor's
 * symbol table and whose value is a file-name expression. That expression must resolve, against
 * the working directory, to an existing file. On success it hands back the label, trimmed file
 * name, full path and argument list; on failure it reports one error and returns false, and
 * derived visitors decide what to store.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System;
using Quaneno.QCode.Parser.Service;
using System.IO;

namespace Quaneno.QCode.Parser.Visitors
{
    internal abstract class IncludedFileSectionVisitor
        : CodeVariableSectionVisitor
    {
        protected void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            Error(MessageId.FileNotFound, obj, arg);
        }

        protected void ERROR_INVALID_FILE_ARGUMENT(CodeObject obj)
        {
            Error(MessageId.InvalidFileArgument, obj);
        }

        protected IncludedFileSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        protected bool VisitStatement(CodeStatement statement, out string label, out string fileName, out string fullPath, out CodeExpressionCollection args)
        {
            // Outputs are set first so every early return leaves them defined, as empty strings
            // and null args.
            args = null;
            label = string.Empty;
            fileName = string.Empty;
            fullPath = string.Empty;

            var stmt = statement as CodeVariableAssignStatement;
            if (stmt == null)
            {
                Error(MessageId.InvalidAnnouncements, statement);
                return false;
            }

            label = stmt.Name;
            // The error span runs from the label's start to its start column plus the label
            // length; for example, a four-character label at column 3 spans columns 3 to 7.
            if (Visitor.SymbolTable.ContainsKey(label))
            {
                // 不能定义同名常数
                // 这里不能用ERROR，所以要手动添加Error
                Error(
                    MessageId.SameSectionLabel,
                    stmt.StartLocation,
                    new CodeLocation(stmt.StartLocation.Line, stmt.StartLocation.Column + label.Length),
                    label);
                return false;
            }

            // The label is registered before its value is checked, so a label whose file is
            // invalid still claims the name and a later duplicate is reported.
            Visitor.SymbolTable[label] = new Symbol(label, SymbolType.VoiceFile);

            var nameExpr = stmt.InitExpression as CodeFileNameExpression;
            if (nameExpr == null)
            {
                ERROR_INVALID_EXPRESSION(stmt.InitExpression);
                return false;
            }

            args = nameExpr.Argses;

            fileName = nameExpr.FileName.ToString().Trim();
            if (!GetFullFilePath(fileName, Visitor.WorkingDirectory, out fullPath))
            {
                ERROR_INVALID_EXPRESSION(nameExpr.FileName);
                return false;
            }

            // Existence is checked only after the path resolves; a resolvable path to a missing
            // file reports FileNotFound with the file name as written.
            if (!File.Exists(fullPath))
            {
                ERROR_FILE_NOT_FOUND(nameExpr, fileName);
                return false;
            }

            return true;
        }
    }
}
