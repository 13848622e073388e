/*
 * Builds the table section. Each statement whose first keyword token names a table becomes a
 * QCodeTable. Each array expression among that statement's children becomes one row of operands. A
 * table is registered by name unless the name is already a label or an earlier table, and the
 * collection is handed to the context initializer at the end.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    /// <summary>
    /// テーブルセクション解析ユニット
    /// </summary>
    class TableSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var model = new QCodeElementCollection<QCodeTable>(); 

            foreach (var statement in section.Statements)
            {
                BuildStatement(context, statement, model);
            }

            context.Initializer.SetTableSection(model);
        }

        /// <summary>
        /// テーブルセクション上の文をコンパイルモデルに変換します。
        /// </summary>
        /// <param name="stmt"></param>
        /// <param name="collection">コンパイルモデルを格納する集合。</param>
        private void BuildStatement(BuildContext context, Statement stmt, IQCodeElementCollection<QCodeTable> collection)
        {
            var token = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
            if (token == null)
            {
                // A statement without a keyword token is skipped silently, with no error.
                return;
            }

            QCodeTable table = new QCodeTable()
            {
                Location = token.Location,
                Name = token.Name
            };

            //テーブルの要素となる配列項目をOperand列に変換してテーブルに追加する。
            //文法の許すところではテーブル要素に配列を入れる場合はない。
            foreach(var element in stmt.Children.OfType<ArrayExpression>())
            {
                // Rows are appended in the order the arrays appear.
                table.addRow(GetTableRow(element));
            }

            //LabelSectionに登録されているか？
            //TableSectionに登録されているか？
            if (context.Model.CheckLabelExists(token.Name) ||
                collection.ContainsKey(token.Name))
            {
                // The rows are built before this check, so a duplicate table is discarded together
                // with its rows. The first definition stays.
                context.AddError(token.Location, QCodeErrorId.REDEFINED_LABEL, token);
                return;
            }

            collection.Add(token.Name, table);
        }

        /// <summary>
        /// Converts one array into operands. A primitive element goes through CreateOperand and a
        /// unary-operator element through CreateNegativeOperand. Any other element kind is dropped,
        /// so the row can be shorter than the array. For example, three elements of which one is a
        /// binary expression give two operands.
        /// </summary>
        private Operand[] GetTableRow(ArrayExpression row)
        {
            var elements = row.Expressions;
            var ret = new System.Collections.Generic.List<Operand>();

            foreach (var element in elements)
            {
                PrimitiveExpression expr = element as PrimitiveExpression;
                if (expr != null)
                {
                    Operand operand = StepCreatorUtil.CreateOperand(expr);
                    ret.Add(operand);
                }
                else if (element is UnaryOperatorExpression)
                {
                    UnaryOperatorExpression unaryExpr = (UnaryOperatorExpression)element;
                    Operand operand = StepCreatorUtil.CreateNegativeOperand(unaryExpr);
                    ret.Add(operand);
                }
            }

            return ret.ToArray();
        }
    }
}
