using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Hands each option line of the Option section to the program's options, the plain ones
    /// first and those inside option sub-sections after them.
    /// </summary>
    internal class OptionSectionBuilder : IxbeZoBuilderBase
    {
        private readonly SectionId sectionId;

        public OptionSectionBuilder(IServiceProvider provider, SectionId sectionId = SectionId.OPTION)
            : base(provider)
        {
            this.sectionId = sectionId;
        }

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            foreach (var stmt in OptionStatementHelper.Declarations(section))
            {
                ITextLocation loc;
                string value;
                if (!OptionStatementHelper.TryGetValue(stmt, out loc, out value))
                {
                    context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                    continue;
                }
                prog.Option.SetValue(loc, stmt.Location, stmt.Identifier.OriginalText, value, Provider, sectionId);
            }
        }
    }
}
