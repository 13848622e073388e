/*
 * Reformats state and mark sections so that their statements line up in columns. Each section's
 * Enter handler calls Reset, and each statement handler adds a row through SaveStateName and then
 * SaveColumn, so rows gather between a section's Enter and Exit. Meanwhile columnWidthArray keeps
 * the widest text seen in each column. The section's Exit handler then replaces the section's
 * whole token range with the text from PrintCurrentSection, padding every cell to its column's
 * width. Column 0 holds the statement name plus its colon, and column n holds the n-th value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime.Tree;

namespace Quaneno.QCode.Syntax.Transform.details
{
    internal class PrettyFormatStateStatementAlignment : SyntaxTransformRule
    {
        /// <summary>
        /// One section being collected: its header text and its statements in source order.
        /// </summary>
        [DebuggerDisplay("StateSection Name={Name}")]
        private struct StateSection
        {
            public string Name;
            public List<StateStatement> Statements;
        }

        /// <summary>
        /// One row: the statement's name and the texts of its values in order. Values is a
        /// reference, so copies of the struct share the same list.
        /// </summary>
        [DebuggerDisplay("StateStatement Name={Name}")]
        private struct StateStatement
        {
            public string Name;
            public List<string> Values;
        }


        /// <summary>
        /// Widest text per column for the current section. Index 0 is the name plus its colon, and
        /// index n is the n-th value. It is cleared by Reset and only grows while the section is
        /// read.
        /// </summary>
        private List<int> columnWidthArray = new List<int>();

        /// <summary>
        /// Filled between a section's Enter and Exit, then read once by PrintCurrentSection.
        /// </summary>
        private StateSection currentSection;

        public override void EnterAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context)
        {
            Reset(context.ACTIONMARK_SECTION().GetText());

        }


        public override void EnterInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context)
        {
            Reset(context.INPUT_STATE_SECTION().GetText());
        }

        public override void EnterInput_state_stmt([NotNull] QCodeParser.Input_state_stmtContext context)
        {
            SaveStateName(context.ID().GetText());

            foreach (var ctx in context.input_state_path())
            {
                SaveColumn(ctx.GetText());
            }

        }


        public override void EnterMark_stmt([NotNull] QCodeParser.Mark_stmtContext context)
        {
            SaveStateName(context.ID().GetText());

            foreach (var ctx in context.target_path())
            {
                SaveColumn(ctx.GetText());
            }
        }

        public override void EnterMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context)
        {
            Reset(context.MELODYMARK_STATE_SECTION().GetText());
        }


        public override void EnterOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context)
        {
            Reset(context.OUTPUT_STATE_SECTION().GetText());
        }

        public override void EnterOutput_state_stmt([NotNull] QCodeParser.Output_state_stmtContext context)
        {
            SaveStateName(context.ID().GetText());

            foreach (var ctx in context.output_state_value())
            {
                SaveColumn(ctx.GetText());
            }
        }

        public override void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            Reset(context.WAVE_MARK_SECTION().GetText());
        }

        public override void ExitAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context)
        {
            // Replaces everything from the section's first token to its last, header included. The
            // printed text starts with the header again, so the header is kept.
            Rewriter.Replace(context.Start, context.Stop, PrintCurrentSection());
        }

        public override void ExitInput_state_section([NotNull] QCodeParser.Input_state_sectionContext context)
        {
            Rewriter.Replace(context.Start, context.Stop, PrintCurrentSection());
        }

        public override void ExitMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context)
        {
            Rewriter.Replace(context.Start, context.Stop, PrintCurrentSection());
        }

        public override void ExitOutput_state_section([NotNull] QCodeParser.Output_state_sectionContext context)
        {
            Rewriter.Replace(context.Start, context.Stop, PrintCurrentSection());
        }


        public override void ExitWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            Rewriter.Replace(context.Start, context.Stop, PrintCurrentSection());
        }

        private string PaddingText(int column, string text)
        {
            // The extra 1 leaves one space after the widest cell. For example, with width 7, "A:"
            // becomes "A:" followed by 6 spaces.
            return text.PadRight(columnWidthArray[column] + 1);
        }

        private string PrintCurrentSection()
        {
            var sb = new StringBuilder();
            // The header goes out first, because the rewrite replaces it along with the rows.
            sb.AppendLine(currentSection.Name);

            foreach (var statement in currentSection.Statements)
            {

                //print statement name                
                string name = string.Format("{0}:", statement.Name);
                // The name with its colon fits column 0, because SaveStateName counted the colon
                // in that width.
                sb.Append(PaddingText(0, name));

                //print statement column
                int columnIndex = 1;
                foreach (var tokenText in statement.Values)
                {
                    // Row values start at column 1, matching the index SaveColumn used when it
                    // recorded their widths.
                    sb.Append(PaddingText(columnIndex, tokenText));
                    columnIndex++;
                }


                //trim last whitespace
                while (sb[sb.Length - 1] == ' ')
                {
                    // Removes the padding after the last cell, so no row ends in spaces.
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.AppendLine();
            }

            // TrimEnd drops the final line break, so text after the section's last token follows
            // on directly.
            return sb.ToString().TrimEnd();
        }

        private void Reset(string sectionName)
        {
            columnWidthArray.Clear();
            currentSection.Statements = new List<StateStatement>();
            currentSection.Name = sectionName;
        }

        private void SaveColumn(string text)
        {
            // Values always go to the row most recently added by SaveStateName. A statement
            // handler must therefore call SaveStateName before SaveColumn.
            int lastestStatementIndex = currentSection.Statements.Count - 1;
            // The struct in the list is a copy, but its Values list is shared, so this Add reaches
            // the stored row.
            currentSection.Statements[lastestStatementIndex].Values.Add(text);

            // The count after the add is this value's column index. For example, the second value
            // of a row gets column 2.
            int valueColumn = currentSection.Statements[lastestStatementIndex].Values.Count;

            if (columnWidthArray.Count >= valueColumn + 1)
            {
                // The column already exists from an earlier row, so it keeps the larger width.
                columnWidthArray[valueColumn] = Math.Max(columnWidthArray[valueColumn], text.Length);
            }
            else
            {
                // A first row that reaches this column. Values are added one at a time from column
                // 1 upward, so the new entry lands at index valueColumn.
                columnWidthArray.Add(text.Length);
            }

        }

        private void SaveStateName(string text)
        {
            StateStatement statement;
            statement.Name = text;
            statement.Values = new List<string>();
            currentSection.Statements.Add(statement);
            int nameColumnWidth = text.Length + 1; // '+ 1' for append last colon  ':'  e.g  RipCnt:  30 + 1 = 31
            if (columnWidthArray.Count >= 1)
            {
                columnWidthArray[0] = Math.Max(columnWidthArray[0], nameColumnWidth);
            }
            else
            {
                columnWidthArray.Add(nameColumnWidth);
            }
        }
    }
}
