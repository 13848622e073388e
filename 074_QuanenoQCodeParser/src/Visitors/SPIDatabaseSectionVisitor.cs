/*
 * Reads the SPI database section, where a statement is either a named setting or a bare file name.
 * Visit tries each variable assignment against the name patterns from Collection and runs the
 * matching handler. Anything else must be an expression statement, and a file-name expression
 * there is resolved and stored as the SPI flash 0 file. The SPI0 and SPI1 file handlers reuse the
 * base VisitStatement check, so their labels enter the symbol table, and each refuses to store a
 * path when the matching SPI0 or SPI1 slot already holds one.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Parser.Service;
using System.Text.RegularExpressions;
using System.IO;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class SPIDatabaseSectionVisitor
        : IncludedFileSectionVisitor
    {
        public SPIDatabaseSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (var stmt in section.Statements)
            {
                var varStmt = stmt as CodeVariableAssignStatement;
                // Assignments whose name matches no pattern fall into the bare-file branch below
                // as well.
                if (varStmt == null || !SetVariable(varStmt))
                {
                    // 这是文件
                    var exprStmt = stmt as CodeExpressionStatement;
                    if (exprStmt == null)
                    {
                        ERROR_INVALID_EXPRESSION(stmt);
                        continue;
                    }

                    var file = exprStmt.Expression as CodeFileNameExpression;
                    if (file == null)
                    {
                        // Expression statements that are not file names are passed over without an
                        // error.
                        continue;
                    }

                    // The bare file is refused when SPI0.FilePath already has a path; otherwise it
                    // is resolved and stored in SPI_Flash_0.
                    if (!string.IsNullOrWhiteSpace(ParseInfo.Memory.SPI0.FilePath))
                    {
                        Error(MessageId.FilesOverMax, file.FileName);
                        continue;
                    }

                    var fileName = file.FileName.ToString().Trim();
                    var fullPath = (string)null;

                    if (!GetFullFilePath(fileName, Visitor.WorkingDirectory, out fullPath))
                    {
                        ERROR_INVALID_EXPRESSION(file.FileName);
                        continue;
                    }

                    // Any exception from the existence check is reported as file not found; this
                    // branch reports the full path rather than the file name used by the base
                    // check.
                    try
                    {
                        if (File.Exists(fullPath))
                        {
                            ParseInfo.Memory.SPI_Flash_0.FilePath = fullPath;
                        }
                        else
                        {
                            ERROR_FILE_NOT_FOUND(file.FileName, fullPath);
                            continue;
                        }
                    }
                    catch
                    {
                        ERROR_FILE_NOT_FOUND(file.FileName, fullPath);
                    }

                }
            }

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }

        private bool SetVariable(CodeVariableAssignStatement stmt)
        {
            // Patterns are anchored and tested case-insensitively, so "spi0_file" matches
            // "^SPI0_File$". The keys exclude each other, so the first match is the only one and
            // its handler runs.
            foreach (var kv in Collection())
            {
                if (Regex.IsMatch(stmt.Name, kv.Key, RegexOptions.IgnoreCase))
                {
                    kv.Value.DynamicInvoke(stmt);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new dictionary on each call, pairing name patterns with their handlers.
        /// </summary>
        protected IDictionary<string, Action<CodeVariableAssignStatement>> Collection()
        {
            // 文件关键字
            return new Dictionary<string, Action<CodeVariableAssignStatement>>()
            {
                { "^Alignment_Check$", VisitAlignmentCheck },
                { "^SPI0_File$", VisitSPI0File },
                { "^SPI1_File$", VisitSPI1File }
            };
        }

        private void VisitAlignmentCheck(CodeVariableAssignStatement stmt)
        {
            // Stores the expression text unchecked.
            ParseInfo.Memory.AlignmentCheck = stmt.InitExpression.ToString();
        }


        private void VisitSPI0File(CodeVariableAssignStatement stmt)
        {
            string label, fileName, fullPath;
            CodeExpressionCollection args;
            if (!VisitStatement(stmt, out label, out fileName, out fullPath, out args))
            {
                return;
            }

            // When SPI0.FilePath is already set, the statement is reported as over the maximum and
            // nothing is stored; the label has still been registered by VisitStatement.
            if (!string.IsNullOrWhiteSpace(ParseInfo.Memory.SPI0.FilePath))
            {
                Error(MessageId.FilesOverMax, stmt);
                return;
            }

            ParseInfo.Memory.SPI_Flash_0.FilePath = fullPath;
        }

        private void VisitSPI1File(CodeVariableAssignStatement stmt)
        {
            string label, fileName, fullPath;
            CodeExpressionCollection args;
            if (!VisitStatement(stmt, out label, out fileName, out fullPath, out args))
            {
                return;
            }

            // Same rule for SPI1: a set SPI1.FilePath blocks storing the path in SPI_Flash_1.
            if (!string.IsNullOrWhiteSpace(ParseInfo.Memory.SPI1.FilePath))
            {
                Error(MessageId.FilesOverMax, stmt);
                return;
            }

            ParseInfo.Memory.SPI_Flash_1.FilePath = fullPath;
        }

    }
}
