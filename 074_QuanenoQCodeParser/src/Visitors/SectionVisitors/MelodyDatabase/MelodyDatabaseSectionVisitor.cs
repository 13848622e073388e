/*
 * Reads a melody database section and takes the first file-name statement whose path resolves
 * against the visitor's working directory to an existing file, storing that path in
 * ParseInfo.MelodyDatabase. Any file name after the accepted one raises error 400. A name that
 * cannot be resolved, or that points at no existing file, raises its own error. Other statements
 * are skipped. The result carries the error list from Errhdr.
 */
using System;
using System.IO;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;


namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.MelodyDatabase
{
    internal class MelodyDatabaseSectionVisitor : CodeVariableSectionVisitor
    {
        #region Constructors
        public MelodyDatabaseSectionVisitor(QCodeCodeVisitor visitor) : base(visitor){}
        #endregion

        #region Public Methods
        public override ParseVisitResult Visit(CodeSection section)
        {
            // Becomes true only once a file has been accepted, so a failed name lets the next one
            // be tried: a missing file followed by an existing one records the existing one.
            bool found = false;

            foreach (CodeStatement stmt in section.Statements)
            {
                CodeExpressionStatement exprstmt = stmt as CodeExpressionStatement;

                if (exprstmt != null)
                {
                    CodeFileNameExpression expr = exprstmt.Expression as CodeFileNameExpression;

                    if (expr != null)
                    {
                        if (found)
                        {
                            // Raised for each file name after the accepted one;
                            // ParseInfo.MelodyDatabase keeps the first path.
                            Error(400, expr.FileName);
                        }
                        else
                        {
                            string path;

                            // The name is trimmed before resolution; a false result means no path
                            // could be built, which is reported as an invalid expression rather
                            // than a missing file.
                            if (GetFullFilePath(expr.FileName.ToString().Trim(), Visitor.WorkingDirectory, out path))
                            {
                                if (File.Exists(path))
                                {
                                    ParseInfo.MelodyDatabase = path;
                                    found = true;
                                }
                                else
                                {
                                    ERROR_DATABASE_NOT_FOUND(expr.FileName);
                                }
                            }

                            else
                            {
                                ERROR_INVALID_EXPRESSION(expr.FileName);
                            }
                        }
                    }
                }
            }

            // Returns every error held by Errhdr, not only the ones raised in this loop.
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Reports error code 411 against the given object, so the message points at the file name
        /// that was not found.
        /// </summary>
        protected void ERROR_DATABASE_NOT_FOUND(CodeObject obj)
        {
            base.Error(411, obj);
        }
        #endregion
    }
}
