/*
 * Reads the touch-key file section. For each statement, the file name token becomes a
 * QCodeTouchkeyFile that is passed to the context initializer. A statement without a file name
 * token is reported as PARSE_ERROR.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using System.Linq;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    class TouchKeyFileSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            // Sections with any other id are ignored.
            if (section.Id != SectionId.TOUCHKEY_FILE)
                return;

            foreach (var statement in section.Statements)
            {
                this.buildStatement(context, context.Model, statement);
            }
        }
        
        /// <summary>
        /// Overridable factory; the base version only copies the element's location, which here is
        /// the file name token's location.
        /// </summary>
        protected virtual QCodeTouchkeyFile CreateFile(IElement element)
        {
            var file = new QCodeTouchkeyFile();
            file.Location = element.Location;
            return file;
        }

        private void buildStatement(BuildContext context, IQCodeProgram prog, Statement stmt)
        {
            var token = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
            if (token == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            var file = CreateFile(token);
            // The initializer is set once per statement, so a section with several file names
            // calls it several times.
            context.Initializer.SetTouchkeyFileSection(file);
        }
    }
}
