/*
 * Lets the user edit the project's tables in a dialog, then rebuilds the "Table" section from the
 * result. Each table with at least one row and one data column becomes a table statement. Its
 * initializer is a nested array with one inner array per row, holding every cell after the first
 * column as a hex literal. Tables that fail the size test are left out of the section.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Table;
using Quaneno.QCode.Wpf.View;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using System.Data;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1TableCommand : SectionCommand
    {
        private static string SectionName => "Table";

        public override void Run()
        {
            var vm = TableViewModel.Create(CurrentProject!.Table.Tables);
            if (!ShowDialog<TableWindow>(vm, true))
            {
                return;
            }
            var newstate = new CodeStatementCollection();
            foreach (var t in vm.Items)
            {
                // Column 0 is not part of the data, so a table needs at least two columns and one
                // row; for example, 3 rows by 1 column gives 3 * 0 = 0 and is skipped.
                if (t.Table.Rows.Count * (t.Table.Columns.Count - 1) > 0)
                {
                    var s = new CodeTableStatement(t.Name);
                    newstate.Add(s);

                    var roots = new CodeArrayInitializerExpression();


                    foreach (DataRow r in t.Table.Rows)
                    {
                        var hex = new CodeArrayInitializerExpression();
                        for (int i = 1; i < t.Table.Columns.Count; i++)
                        {
                            var str = r[i].ToString()!;
                            // A blank cell becomes 0x0, so every row keeps the same number of
                            // entries.
                            if (string.IsNullOrWhiteSpace(str))
                            {
                                str = "0";
                            }
                            hex.Initializers.Add(new CodeSnippetExpression("0x" + str));
                        }
                        if (hex.Initializers.Count > 0)
                        {
                            roots.Initializers.Add(hex);
                        }
                    }
                    if (roots.Initializers.Count > 0)
                    {
                        s.Initializer = roots;
                    }
                }
            }
            var section = Refactor.CodeGenerator.CreateSection(SectionName);
            section.Statements.AddRange(newstate);


            LayoutManager.ReplaceSection(SectionName, section);


        }


    }
}
