/*
 * Takes the touch-key file path from the section's file-name expression statements. The first one
 * that resolves to an existing file sets ParseInfo.TouchKeyFile. Every file-name statement after
 * it is reported with error 400, and other statements are ignored without error.
 */
using System;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using System.IO;
using CodeFileNameExpression = Quaneno.CodeDom.QCode.CodeFileNameExpression;
using CodeExpressionStatement = Quaneno.CodeDom.QCode.CodeExpressionStatement;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;

using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors
{
    class TouchKeyFileSectionVisitor : CodeVariableSectionVisitor
    {
        public TouchKeyFileSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            Error(402, obj, arg);
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            // Set to true only after a file is accepted, so it marks that the touch-key file is
            // already chosen. With statements A (missing file), B (existing) and C, A gets error
            // 402, B sets the path and C gets error 400.
            bool hasError = false;
            foreach (CodeStatement item in section.Statements)
            {
                CodeExpressionStatement stmtExpression = item as CodeExpressionStatement;
                if (stmtExpression != null)
                {
                    CodeFileNameExpression expression = stmtExpression.Expression as CodeFileNameExpression;
                    if (expression != null)
                    {
                        if (hasError)
                        {
                            Error(400, expression.FileName);
                        }
                        else
                        {
                            string value = expression.FileName.ToString().Trim();
                            string fullPath;
                            // These failures leave hasError false, so a later statement in the
                            // section can still be accepted.
                            if (!GetFullFilePath(value, Visitor.WorkingDirectory, out fullPath))
                            {
                                ERROR_INVALID_EXPRESSION(expression.FileName);
                            }
                            else if (!File.Exists(fullPath))
                            {
                                ERROR_FILE_NOT_FOUND(expression.FileName, value);
                            }
                            else
                            {
                                // The stored value is the resolved full path, not the text as
                                // written.
                                ParseInfo.TouchKeyFile = fullPath;
                                hasError = true;
                            }
                        }
                    }
                }
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
