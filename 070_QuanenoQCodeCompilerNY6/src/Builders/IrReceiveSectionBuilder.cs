/*
 * Builds the IR receive sections. CreatePath makes a QCodeIrReceivePath named after the section
 * token, and BuildStep builds each step of the section through the shared PathStepBuilder and
 * attaches it to that path.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    internal class IrReceiveSectionBuilder : IrReceiveSectionBuilderBase
    {
        private readonly PathStepBuilder stepBuilder;

        public IrReceiveSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// The path must be the QCodeIrReceivePath made by CreatePath, which is a QCodePath.
        /// </summary>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var s = stepBuilder.BuildStep(step);
            // The cast throws InvalidCastException for any path that is not a QCodePath. FgPath
            // and ParentPath both refer to the same section path.
            s.FgPath = (QCodePath)path;
            s.ParentPath = path;
            return s;
        }

        protected override IQCodeIrReceivePath CreatePath(IrPathNameToken id)
        {
            return new QCodeIrReceivePath { Name = id.OriginalText, Location = id.Location };
        }
    }
}
