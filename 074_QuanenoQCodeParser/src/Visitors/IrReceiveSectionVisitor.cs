/*
 * Turns the IR receive section into IRReceivePath entries in ParseInfo.IRReceives. When the IR RX
 * option is off, the section is reported once and no statement is read. Otherwise each statement
 * must be a path statement named Code[n]: its number is checked against the largest value the IR
 * bit width allows, and its child statements become the path's items. Afterwards the smallest and
 * largest stored numbers are written to the collection, and the errors collected so far are
 * returned.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using Quaneno.QCode.Core;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors
{
    class IrReceiveSectionVisitor : SectionVisitor
    {
        private int _MaxNubmer = 0;
        private int MaxNubmer
        {
            get
            {
                // Zero marks the value as not yet computed, so it is worked out once and then
                // cached. A Bit of 0 falls back to 8 bits, giving 2^8-1 = 255. A Bit of 4 gives
                // 15.
                if (_MaxNubmer == 0)
                {
                    var max_bit = ParseInfo.Options.IR.Bit == 0 ? 8 : ParseInfo.Options.IR.Bit;
                    _MaxNubmer = (int)Math.Pow(2, max_bit) - 1;
                }
                return _MaxNubmer;
            }
        }

        #region エラー群
        private void ERROR_NO_IRRX(Quaneno.CodeDom.CodeObject obj)
        {
            this.Error(601, obj);
        }
        private void ERROR_OVER_MAX(Quaneno.CodeDom.CodeObject obj)
        {
            this.Error(607, obj);
        }
        #endregion エラー群

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="visitor">QCodeのビジター</param>
        public IrReceiveSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        /// <summary>
        /// IrReceiveセクションを解析します
        /// </summary>
        /// <param name="section">解析するセクション</param>
        /// <returns>解析結果</returns>
        public override ParseVisitResult Visit(Quaneno.CodeDom.QCode.CodeSection section)
        {
            if (section.Statements.Count > 0)
            {
                if (ParseInfo.Options.IR.RX)
                {
                    foreach (var stmt in section.Statements)
                    {
                        var path_stmt = stmt as CodePathStatement;
                        // A statement that is not a path statement, or whose name fails the
                        // Code[...] check, gets the invalid-value error. A number that is too
                        // large is reported inside CodePath instead, so it gets only that one
                        // error.
                        if (path_stmt == null || CodePath(path_stmt) == false)
                        {
                            ERROR_INVALID_VALUE(stmt);
                        }
                    }
                }
                else
                {
                    ERROR_NO_IRRX(section);
                }
                // Min and Max cover every entry in the collection, including any added before this
                // call. The empty case is skipped because Enumerable.Min and Max throw on an empty
                // sequence.
                if (ParseInfo.IRReceives.Count > 0)
                {
                    ParseInfo.IRReceives.Min = Enumerable.Min(ParseInfo.IRReceives, o => o.Number);
                    ParseInfo.IRReceives.Max = Enumerable.Max(ParseInfo.IRReceives, o => o.Number);
                }
            }
            return new ParseVisitResult() 
            { 
                Errors = this.Errhdr.Errors 
            };
        }

        #region codegen
        private bool CodePath(CodePathStatement stmt)
        {
            // The name must be exactly Code[...] with alphanumeric text inside the brackets,
            // matched case-insensitively. That text goes to NumberConverter.ConvertToINT, and a
            // failed conversion counts as no match.
            var match = Regex.Match(stmt.Name, @"^Code\[([A-Za-z0-9]+)\]$", RegexOptions.IgnoreCase);
            int result;
            if (match.Success && NumberConverter.ConvertToINT(match.Groups[1].Value, out result))
            {
                if (result <= this.MaxNubmer)
                {
                    var path = new IRReceivePath()
                    {
                        Number = result
                    };
                    // Only children that are CodeStatement become path items; any other child is
                    // dropped without an error.
                    foreach (var code in stmt.Statements)
                    {
                        var iStatement = code as CodeStatement;
                        if (iStatement != null)
                        {
                            path.AddItem(new PathCodeItem(iStatement));
                        }
                    }
                    ParseInfo.IRReceives.Add(path);
                    return true;
                }
                else
                {
                    ERROR_OVER_MAX(stmt);
                    // Returning true stops Visit from adding a second, invalid-value error; the
                    // path is not added.
                    return true;
                }
            }
            return false;
        }
        #endregion codegen
    }
}
