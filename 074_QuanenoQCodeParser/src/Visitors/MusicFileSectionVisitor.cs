/*
 * Collects the music file section. Each statement goes through the shared VisitStatement check,
 * and its label must then read M followed by an index from 0 to 15. For chips of the MDS128 series
 * a file entry is built and added to ParseInfo.MusicFiles; for other series the statements are
 * checked but nothing is added.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System.Globalization;
using Quaneno.QCode.Parser.Service;
using System.Text.RegularExpressions;
using System.IO;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class MusicFileSectionVisitor
        : IncludedFileSectionVisitor
    {
        public MusicFileSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (var stmt in section.Statements)
            {
                string label, fileName, fullPath;
                CodeExpressionCollection args;
                // Statements that fail VisitStatement have already reported their error and are
                // skipped.
                if (VisitStatement(stmt, out label, out fileName, out fullPath, out args))
                {
                    try
                    {
                        if (!(stmt is CodeVariableAssignStatement))
                        {
                            ERROR_INVALID_EXPRESSION(stmt);
                            continue;
                        }

                        // 音乐编号
                        var isError = false;
                        // The pattern is case-insensitive and forbids leading zeros: "M7" and
                        // "m15" pass, "M16" passes the pattern but fails the range, and "M07"
                        // fails the pattern. TryParse fails on digits too large for an int, which
                        // is also treated as an invalid index.
                        if (Regex.IsMatch(label, "^(M(0|[1-9][0-9]*))$", RegexOptions.IgnoreCase))
                        {
                            int index;
                            if (int.TryParse(label.Substring(1, label.Length - 1), NumberStyles.Number, null, out index))
                            {
                                if (index < 0 || index > 15)
                                {
                                    isError = true;
                                }
                            }
                            else
                            {
                                isError = true;
                            }
                        }
                        else
                        {
                            isError = true;
                        }

                        // A bad index is reported but does not skip the statement, so on MDS128
                        // the file is still added.
                        if (isError)
                        {
                            Error(MessageId.InvalidMusicIndex, stmt);
                        }

                        if (ParseInfo.CurrentChip.Series == Quaneno.Core.ChipSeries.MDS128)
                        {
                            // This series takes no file arguments, so each argument given is
                            // reported separately.
                            foreach (CodeExpression expr in args)
                            {
                                ERROR_INVALID_FILE_ARGUMENT(expr);
                            }

                            var file = Core.QCodeFileFactory.Create(label, fileName, fullPath, null);
                            ParseInfo.MusicFiles.Add(file);
                        }
                    }
                    catch
                    {
                        // Any exception while checking or building the entry is reported as an
                        // invalid expression on that statement, and the loop goes on.
                        ERROR_INVALID_EXPRESSION(stmt);
                    }
                }
            }

            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }
    }
}
