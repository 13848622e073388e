/*
 * Builds the named mark states of a section from its syntax tree. Build walks the section's
 * expression-assignment statements in order, and buildStatement turns each one into a state whose
 * paths come from the child expressions of its first expression. SetSection then hands the
 * finished collection to the context's initializer. Errors are added to the context, and the
 * faulty statement or path is skipped without stopping the build. Subclasses can override
 * CreateState and SetSection to produce another state type and store it elsewhere.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.Builders.StepCreators;
using Quaneno.QCode.Syntax;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// 動作状態セクションのビルダです。
    /// </summary>
    class WavemarkStateSectionBuilder : ISectionBuilder
    {
        #region ISectionBuilder のメンバ

        /// <summary>
        /// 構文木のセクションから中間表現を作成します。
        /// </summary>
        /// <param name="context">ビルド コンテキスト。</param>
        /// <param name="section">ビルド対象のセクションの構文木。</param>
        public void Build(BuildContext context, Section section)
        {
            var collection = new QCodeElementCollection<IQCodeMarkState>();
            // Statements of any other kind are ignored without an error.
            var stmts = section.Statements.OfType<ExpressionAssignStatement>();

            foreach (var item in stmts)
                buildStatement(context, item, collection);

            // This is called even when the collection is empty or errors were added.
            this.SetSection(context, collection);
        }

        /// <summary>
        /// Hands the states to the initializer; a builder of another mark state section sets its
        /// own.
        /// </summary>
        protected virtual void SetSection(BuildContext context, QCodeElementCollection<IQCodeMarkState> collection)
        {
            context.Initializer.SetWavemarkStateSection(collection);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 中間表現の動作状態を作成します。
        /// </summary>
        /// <param name="location">位置情報。</param>
        protected virtual IQCodeMarkState CreateState(ITextLocation location)
        {
            return new QCodeMarkState() { Location = location };
        }

        private void buildStatement(BuildContext context, ExpressionAssignStatement stmt, IQCodeElementCollection<IQCodeMarkState> collection)
        {
            // The label is the first keyword token of the statement. Without one, no state is
            // built.
            var label = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
            if (label == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }

            // A reserved label only adds an error. Building continues, so the state can still be
            // stored under that name.
            if (label.IsReserved)
                context.AddError(label.Location, QCodeErrorId.INVALID_KEYWORD_RESERVED, label.OriginalText);

            // First() throws if the statement has no expression child. Each child expression of
            // that expression becomes one path.
            var paths = stmt.Children.OfType<IExpression>().First().Children.OfType<IExpression>();

            // 状態を作る
            var state = CreateState(label.Location);
            state.Name = label.OriginalText;

            // パスを順に足して行く
            foreach (var item in paths)
            {
                // A path that cannot be built adds an error at its own location. The remaining
                // paths are still added.
                var p = CreateStatePath(item);
                if (p == null)
                {
                    context.AddError(item.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }

                state.Paths.Add(p);
            }

            // ラベルの重複を調べる
            if (context.Model.CheckLabelExists(label.Name) || collection.ContainsKey(label.Name))
            {
                context.AddError(label.Location, QCodeErrorId.REDEFINED_LABEL, label);
                return;
            }

            // The key is label.Name, while state.Name holds the label's OriginalText.
            collection.Add(label.Name, state);
        }

        private QCodeStatePath CreateStatePath(IExpression expr)
        {
            // Only primitive expressions can become a path. Anything else gets null, which the
            // caller reports as a parse error.
            if (!(expr is PrimitiveExpression))
                return null;

            // A reserved word is tested before an identifier, so an expression holding both yields
            // the reserved word's name.
            if (expr.Children.OfType<ReservedWordToken>().Any())
            {
                var rw = expr.Children.OfType<ReservedWordToken>().First();
                return new QCodeStatePath()
                {
                    Name = rw.Name,
                    Location = rw.Location
                };
            }
            else if (expr.Children.OfType<IdentifierToken>().Any())
            {
                var id = expr.Children.OfType<IdentifierToken>().First();
                return new QCodeStatePath()
                {
                    Name = id.Name,
                    Location = id.Location
                };
            }
            else
                return null;
        }

        #endregion
    }
}
