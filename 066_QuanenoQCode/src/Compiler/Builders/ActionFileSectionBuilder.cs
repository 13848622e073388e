using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the action files of the action file section: "label = file". How a file is played
    /// is learned later from the steps that play it.
    /// </summary>
    internal class ActionFileSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            var collection = new QCodeElementCollection<QCodeActionFile>();
            foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
            {
                buildStatement(context, stmt, collection);
            }
            context.Initializer.SetActionFileSection(collection);
        }

        private void buildStatement(BuildContext context, DeclarationStatement stmt, QCodeElementCollection<QCodeActionFile> collection)
        {
            var name = stmt.Identifier;
            var fileName = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
            if (name == null || fileName == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            // The first definition of a label wins.
            if (context.Model.CheckLabelExists(name.OriginalText) || collection.ContainsKey(name.OriginalText))
            {
                context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.OriginalText);
                return;
            }
            collection.Add(name.OriginalText, new QCodeActionFile(fileName.FileName)
            {
                Label = name.OriginalText,
                Location = stmt.Location
            });
        }
    }
}
