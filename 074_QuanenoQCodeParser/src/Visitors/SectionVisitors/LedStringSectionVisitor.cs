/*
 * Reads an LED strip section in which each assignment gives a label to a file name. VisitStatement
 * validates and resolves one statement, and Visit adds an entry to ParseInfo.LEDStrip.Files for
 * each statement that it accepts.
 */
using System;
using System.IO;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using QCodeFileFactory = Quaneno.QCode.Core.QCodeFileFactory;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors
{
    class LedStringSectionVisitor : CodeVariableSectionVisitor
    {
        public LedStringSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            Error(402, obj, arg);
        }

        /// <summary>
        /// Returns true with the label, the trimmed file name and the full path when the statement
        /// can be used. It returns false when the statement is not an assignment (error 0), when
        /// the label is a duplicate (error 401), when the value is not a file name, or when the
        /// path cannot be resolved. A missing file still returns true after error 402.
        /// </summary>
        bool VisitStatement(CodeStatement statement, out string label, out string fileName, out string fullPath)
        {
            label = string.Empty;
            fileName = string.Empty;
            fullPath = string.Empty;

            CodeVariableAssignStatement stmt = statement as CodeVariableAssignStatement;
            if (stmt == null)
            {
                Error(0, statement);
                return false;
            }
            label = stmt.Name;

            if (Visitor.SymbolTable.ContainsKey(label))
            {
                // The error covers only the label's characters, from its start column to start
                // column plus label length.
                Error(401, stmt.StartLocation, new CodeLocation(stmt.StartLocation.Line, stmt.StartLocation.Column + label.Length), label);
                return false;
            }

            // The label is registered as a VoiceFile symbol before the value is checked, so it
            // stays taken even if the value is rejected.
            Visitor.SymbolTable[label] = new Symbol(label, SymbolType.VoiceFile);

            CodeFileNameExpression fileNameExpression = stmt.InitExpression as CodeFileNameExpression;
            if (fileNameExpression == null)
            {
                ERROR_INVALID_EXPRESSION(stmt.InitExpression);
                return false;
            }

            fileName = fileNameExpression.FileName.ToString().Trim();
            

            if (!GetFullFilePath(fileName, Visitor.WorkingDirectory, out fullPath))
            {
                ERROR_INVALID_EXPRESSION(fileNameExpression.FileName);
                return false;
            }
            if (!File.Exists(fullPath))
            {
                ERROR_FILE_NOT_FOUND(fileNameExpression, fileName);
            }
            return true;
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (CodeStatement item in section.Statements)
            {
                string label, fileName, fullPath;
                if (VisitStatement(item, out label, out fileName, out fullPath))
                {
                    // Only statements that VisitStatement accepts reach the factory, and they are
                    // added in source order.
                    ParseInfo.LEDStrip.Files.Add(QCodeFileFactory.Create(label, fileName, fullPath));
                }
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
