/*
 * Reads the memory section: an Alignment_Check setting and at most one file each for the SPI0,
 * SPI1 and UDR slots, all stored in ParseInfo.Memory. Visit first walks every statement. It stores
 * Alignment_Check directly, accepts other assignments the service matches, and reports the rest.
 * The three slot handlers then fetch their statement by token, resolve the file through VisitFile
 * and fill the slot only if it is still blank.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using System.IO;
using Quaneno.QCode.Parser.Service;
using Quaneno.CodeDom.QCode;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class MemoryVisitor
        : CodeVariableSectionVisitor
    {
        public MemoryVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // The service recognises the three file tokens; Alignment_Check is not in this table
            // and is matched separately by name in Visit.
            Service = new CodeVariableAssignStmtService()
            {
                TokenTable = new List<string>()
				{
                    Core.Token.Tokens_Memory.SPI0_File,
                    Core.Token.Tokens_Memory.SPI1_File,
                    Core.Token.Tokens_Memory.UDR_File
				}
            };
        }

        private void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            Error(MessageId.FileNotFound, obj, arg);
        }

        private void ERROR_FILES_OVER_MAX(CodeObject obj)
        {
            Error(MessageId.FilesOverMax, obj);
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (var stmt in section.Statements)
            {
                var varStmt = stmt as CodeVariableAssignStatement;
                if (varStmt != null)
                {
                    // Alignment_Check is tested before the general match, so it is handled here
                    // rather than by a slot handler.
                    if (Service.IsMatch(varStmt, "Alignment_Check"))
                    {
                        VisitAlignmentCheck(varStmt);
                        continue;
                    }
                    else if (Service.IsMatch(varStmt))
                    {
                        // Matched file statements are only accepted here; their files are resolved
                        // after the loop.
                        continue;
                    }
                }

                ERROR_INVALID_EXPRESSION(stmt);
            }

            Visit_SPI0();
            Visit_SPI1();
            Visit_UDR();

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        private void VisitAlignmentCheck(CodeVariableAssignStatement stmt)
        {
            // The expression's text is stored as is, with no parsing or validation.
            ParseInfo.Memory.AlignmentCheck = stmt.InitExpression.ToString();
        }

        /// <summary>
        /// Returns the full path of an existing file. If the value is not a file name, the path
        /// cannot be resolved, or the file is missing, it reports one error and returns an empty
        /// string.
        /// </summary>
        private string VisitFile(CodeVariableAssignStatement stmt)
        {
            var fileNameExpr = stmt.InitExpression as CodeFileNameExpression;
            if (fileNameExpr == null)
            {
                ERROR_INVALID_EXPRESSION(stmt.InitExpression);
                return string.Empty;
            }

            var file = fileNameExpr.FileName.ToString().Trim();
            string fullPath;
            if (!GetFullFilePath(file, Visitor.WorkingDirectory, out fullPath))
            {
                ERROR_INVALID_EXPRESSION(fileNameExpr.FileName);
                return string.Empty;
            }

            if (!File.Exists(fullPath))
            {
                ERROR_FILE_NOT_FOUND(fileNameExpr, file);
                return string.Empty;
            }

            return fullPath;
        }

        private void Visit_SPI0()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Core.Token.Tokens_Memory.SPI0_File, out stmt))
            {
                // VisitFile runs before the slot check, so file errors are reported even when the
                // slot is already taken.
                string fullPath = VisitFile(stmt);

                // A slot that already holds a path keeps it, and the new statement is reported as
                // over the maximum; an empty result from VisitFile leaves a blank slot blank.
                if (!string.IsNullOrWhiteSpace(ParseInfo.Memory.SPI0.FilePath))
                {
                    ERROR_FILES_OVER_MAX(stmt);
                    return;
                }

                ParseInfo.Memory.SPI0.FilePath = fullPath;
            }
        }

        private void Visit_SPI1()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Core.Token.Tokens_Memory.SPI1_File, out stmt))
            {
                string fullPath = VisitFile(stmt);

                if (!string.IsNullOrWhiteSpace(ParseInfo.Memory.SPI1.FilePath))
                {
                    ERROR_FILES_OVER_MAX(stmt);
                    return;
                }

                ParseInfo.Memory.SPI1.FilePath = fullPath;
            }
        }

        private void Visit_UDR()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Core.Token.Tokens_Memory.UDR_File, out stmt))
            {
                string fullPath = VisitFile(stmt);

                // Same rule as the SPI slots: an existing UDR path is kept and a second file is
                // reported as over the maximum.
                if (!string.IsNullOrWhiteSpace(ParseInfo.Memory.UDR.FilePath))
                {
                    ERROR_FILES_OVER_MAX(stmt);
                    return;
                }

                ParseInfo.Memory.UDR.FilePath = fullPath;
            }
        }
    }
}
