using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Base of the IR receive section builders: each statement "IR code: steps" becomes an IR
    /// receive path; the compiler makes the path and its steps.
    /// </summary>
    internal abstract class IrReceiveSectionBuilderBase : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var collection = new QCodeElementCollection<IQCodeIrReceivePath>();
            foreach (var stmt in section.Statements)
            {
                var name = stmt.Children.OfType<IrPathNameToken>().FirstOrDefault();
                if (name == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                // The path is made before its steps, so each step can point back to it.
                var path = this.CreatePath(name);
                if (path.Location == null)
                {
                    path.Location = name.Location;
                }
                foreach (var step in stmt.Children.OfType<IStep>())
                {
                    var built = this.BuildStep(step, path);
                    built.ParentPath = path;
                    path.Steps.Add(built);
                }

                // The first definition of a code wins.
                if (collection.ContainsKey(name.OriginalText))
                {
                    context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.OriginalText);
                    continue;
                }
                collection.Add(name.OriginalText, path);
            }
            context.Initializer.SetIrReceiveSection(collection);
        }

        /// <summary>
        /// Builds one step of the path; the result must not be null.
        /// </summary>
        protected abstract IQCodeStep BuildStep(IStep step, IQCodePath path);

        /// <summary>
        /// Creates the empty path of the IR code before any steps are added.
        /// </summary>
        protected abstract IQCodeIrReceivePath CreatePath(IrPathNameToken id);
    }
}
