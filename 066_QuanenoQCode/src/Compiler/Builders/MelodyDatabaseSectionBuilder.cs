using System;
using System.IO;
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;

    /// <summary>
    /// Records the melody database file of the section: an .md2 file, or otherwise an md3 (qmd)
    /// file. A section naming no file gives the null database, so its location can be reported.
    /// </summary>
    internal class MelodyDatabaseSectionBuilder : ISectionBuilder
    {
        public void Build(BuildContext context, Section section)
        {
            IQCodeMdbFile file = null;
            // With several statements the last file wins.
            foreach (var stmt in section.Statements)
            {
                var token = stmt.Children.OfType<FileNameToken>().FirstOrDefault();
                if (token == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                var name = token.FileName;
                file = string.Equals(Path.GetExtension(name), ".md2", StringComparison.OrdinalIgnoreCase)
                    ? (IQCodeMdbFile)new QCodeMd2File(name)
                    : new QCodeMd3File(name);
                file.Location = stmt.Location;
            }
            context.Initializer.SetMelodyDatabaseSection(file ?? new NullMdbFile { Location = section.Location });
        }
    }
}
