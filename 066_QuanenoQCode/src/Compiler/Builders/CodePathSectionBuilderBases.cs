using Quaneno.Core;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;

    /// <summary>
    /// Builds the paths of a section of paths (sentences, macros, backgrounds) as the subroutine
    /// section does; the subclass makes each path and its steps.
    /// </summary>
    abstract class CodePathSectionBuilderBase : ISectionBuilder
    {
        protected abstract IQCodeStep BuildStep(IStep step, IQCodePath parent);

        protected abstract IQCodePath CreatePath(IToken id, ITextLocation location);

        /// <summary>
        /// Hands the paths to the initializer for the section.
        /// </summary>
        protected abstract void SetSection(BuildContext context, QCodeElementCollection<IQCodePath> paths);

        /// <summary>
        /// Only PathStatement entries become paths; a path whose label is already taken is reported
        /// and left out.
        /// </summary>
        public void Build(BuildContext context, Section section)
        {
            var model = new QCodeElementCollection<IQCodePath>();
            foreach (var stmt in section.Statements.OfType<PathStatement>())
            {
                var nameToken = stmt.NameToken;
                var path = this.CreatePath(nameToken, nameToken.Location);
                foreach (var step in stmt.Steps)
                {
                    var e = this.BuildStep(step, path);
                    e.ParentPath = path;
                    path.Steps.Add(e);
                }
                if (context.Model.CheckLabelExists(nameToken.OriginalText) || model.ContainsKey(nameToken.OriginalText))
                {
                    context.AddError(nameToken.Location, QCodeErrorId.REDEFINED_LABEL, nameToken);
                    continue;
                }
                model.Add(nameToken.OriginalText, path);
            }
            this.SetSection(context, model);
        }
    }

    abstract class SentenceSectionBuilderBase : CodePathSectionBuilderBase
    {
        protected override void SetSection(BuildContext context, QCodeElementCollection<IQCodePath> paths)
        {
            context.Initializer.SetSentenceSection(paths);
        }
    }

    abstract class MacroSectionBuilderBase : CodePathSectionBuilderBase
    {
        protected override void SetSection(BuildContext context, QCodeElementCollection<IQCodePath> paths)
        {
            context.Initializer.SetMacroSection(paths);
        }
    }

    abstract class BackgroundSectionBuilderBase : CodePathSectionBuilderBase
    {
        protected override void SetSection(BuildContext context, QCodeElementCollection<IQCodePath> paths)
        {
            context.Initializer.SetBackgroundSection(paths);
        }
    }
}
