/*
 * Reads an action-file section. Each assignment's name is registered as an ActionFile symbol, its
 * file name is resolved to a full path, and a file entry built by QCodeFileFactory is added to
 * ParseInfo.ActionFiles. Any other statement kind is reported as an invalid expression.
 */
using System;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using System.IO;
using Quaneno.QCode.Parser.Service;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;
using CodeFileNameExpression = Quaneno.CodeDom.QCode.CodeFileNameExpression;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors
{
    class ActionFileSectionVisitor : CodeVariableSectionVisitor
    {
        public ActionFileSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        protected void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            Error(402, obj, arg);
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (CodeStatement item in section.Statements)
            {
                CodeVariableStatement statement = item as CodeVariableStatement;
                if (statement != null)
                {
                    string name = statement.Name;
                    if (Visitor.SymbolTable.ContainsKey(name))
                    {
                        // The error spans only the name. Its end column is the start column plus
                        // the name length, so "Walk" at column 5 ends at column 9. A duplicate
                        // adds no entry.
                        Error(401, statement.StartLocation,
                            new CodeLocation(statement.StartLocation.Line, statement.StartLocation.Column + name.Length) , name);
                    }
                    else
                    {
                        // The symbol is registered before the value is checked, so the name stays
                        // taken even when its value is rejected.
                        Visitor.SymbolTable[name] = new Symbol(name, SymbolType.ActionFile);
                        CodeFileNameExpression expression = statement.InitExpression as CodeFileNameExpression;
                        if (expression == null)
                        {
                            ERROR_INVALID_EXPRESSION(statement.InitExpression);
                        }
                        else
                        {
                            string value = expression.FileName.ToString().Trim();

                            string fullPath;
                            if (!GetFullFilePath(value, Visitor.WorkingDirectory, out fullPath))
                            {
                                ERROR_INVALID_EXPRESSION(expression.FileName);
                                // A path that cannot be resolved adds no entry and moves on to the
                                // next statement.
                                continue;
                            }
                            if (!File.Exists(fullPath))
                            {
                                // A missing file is only reported; the entry below is still added
                                // with the resolved path.
                                ERROR_FILE_NOT_FOUND(expression, value);
                            }

                            ParseInfo.ActionFiles.Add(QCodeFileFactory.Create(name, value, fullPath));
                        }
                    }
                }
                else
                {
                    // Any statement that is not an assignment is reported here instead of being
                    // ignored.
                    ERROR_INVALID_EXPRESSION(item);
                }
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
