/*
 * Converts the path statements of a subroutine section into a name-keyed collection of code paths.
 * The collection goes to the context initializer once all paths are built. For each path, the
 * subclass creates the path object and translates every step in order, and each step gets the path
 * as its parent. Only after that is the name checked against existing labels and earlier paths.
 */
using Quaneno.Core;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    /// <summary>
    /// サブルーチンセクションをコンパイルモデルに変換するビルダーです。
    /// </summary>
    abstract class SubroutineSectionBuilderBase : ISectionBuilder
    {
        /// <summary>
        /// StepをIQCodeStepに再帰的に変換するメソッド
        /// </summary>
        /// <param name="parent">このステップにアクセスするパス</param>
        /// <param name="step"></param>
        protected abstract IQCodeStep BuildStep(IStep step, IQCodePath parent);

        /// <summary>
        /// コードパスの生成を実際に行うメソッド。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        protected abstract IQCodePath CreatePath(IToken id, ITextLocation location);

        /// <summary>
        /// Statements other than PathStatement are ignored, and SetSubroutineSection is called once
        /// even when the collection is empty.
        /// </summary>
        public void Build(BuildContext context, Section section)
        {
            var model = new QCodeElementCollection<IQCodePath>();

            var stmts = section.Statements.OfType<PathStatement>();
            foreach (var statement in stmts)
            {
                BuildPathStatement(context, statement, model);
            }

            context.Initializer.SetSubroutineSection(model);
        }

        /// <summary>
        /// PathStatementをコードパスに変換する。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="stmt"></param>
        /// <param name="collection"></param>
        private void BuildPathStatement(BuildContext context, PathStatement stmt, IQCodeElementCollection<IQCodePath> collection)
        {
            var nameToken = stmt.NameToken;
            IQCodePath path = CreatePath(nameToken, nameToken.Location);

            foreach(IStep step in stmt.Steps)
            {
                // Steps are built, given the path as their parent and appended in source order.
                IQCodeStep e = BuildStep(step, path);
                e.ParentPath = path;
                path.Steps.Add(e);
            }

            //LabelSectionに登録されている
            //SubroutineSectionに登録されている
            if (context.Model.CheckLabelExists(nameToken.OriginalText) ||
                collection.ContainsKey(nameToken.OriginalText))
            {
                // A name already used as a label or by an earlier path is reported as
                // REDEFINED_LABEL and the new path is dropped, although its steps were already
                // built. The first definition stays.
                context.AddError(nameToken.Location, QCodeErrorId.REDEFINED_LABEL, nameToken);
                return;
            }
            collection.Add(nameToken.OriginalText, path);
        }
    }
}
