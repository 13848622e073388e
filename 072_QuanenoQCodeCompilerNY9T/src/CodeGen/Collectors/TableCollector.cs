/*
 * Turns the service's tables into one assembly code collection: a "Tables" banner, then for each
 * table a label, and for each row a "Row n" comment and data lines, ending with a separator.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
	internal class TableCollector : INyasmTableProvider, INyasmContentProvider
	{
		/// <summary>
		/// Most values written on one data line; a 20-value row becomes lines of 8, 8 and 4.
		/// </summary>
		private const int OUTPUT_DATA_IN_LINE = 8;
		/// <summary>
		/// Each Collect call that finds tables appends one collection here.
		/// </summary>
		List<INyasmCodeCollection> tables = new List<INyasmCodeCollection>();

		#region INyasmTableProvider Members
		/// <summary>
		/// Get all define table by iterating tables
		/// </summary>
		public IEnumerable<INyasmCodeCollection> Tables { get { return tables; } }
		#endregion

		#region INyasmContentProvider Members

		public void Collect(System.IServiceProvider provider)
		{
			ITableService ts = provider.GetService<ITableService>();
			// With no tables nothing is added, so Tables stays empty rather than holding a bare
			// banner.
			if (!ts.Tables.Any()) { return; }

			renderTables(ts.Tables);
		}

		/// <summary>
		/// Render to assembly lines
		/// </summary>
		private void renderTables(IEnumerable<NY9TQCodeTable> tables)
		{
			var tableCollection = new NyasmCodeCollection().
				AddCode(NyasmBeginBlockComment.Instance).
				AddCode(new NyasmComment("Tables")).
				AddCode(NyasmEndBlockComment.Instance)
				;
			foreach (NY9TQCodeTable table in tables)
			{
				tableCollection.AddCode(new NyasmLabel(RenderFormat.TABLE_PREFIX + table.Name));

				var tableData = table.Data;
				for (int i = 0; i < tableData.Count; i++)
				{
					tableCollection.AddCode(new NyasmComment(string.Format("Row {0}", i)));

                    var data = table.Data[i].Select(d => d.NumberValue.AsExpression());

					// The do-while emits at least one data line, so an empty row still yields a
					// data directive with no values.
					do
					{
						var toRender = data.Take(OUTPUT_DATA_IN_LINE);
						tableCollection.AddCode(new NyasmData().Add(toRender));
						data = data.Skip(OUTPUT_DATA_IN_LINE);
					} while (data.Any());
				}

				tableCollection.AddCode(NyasmLineSeparator.Instance);
			}

			this.tables.Add(tableCollection);
		}
		#endregion
	}
}
