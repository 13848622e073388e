/*
 * Formats output exactly like the default bridge and also stores routine tables, returning them in
 * the order they were added.
 */
using System.Collections.Generic;
using System.Linq;

using System.IO;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen
{
	/// <summary>
	/// NY7向けのRenderBridge実装。
	/// </summary>
	internal class NY7RenderBridge : DefaultRenderBridge
	{
		List<string[]> tables = new List<string[]>();

		public NY7RenderBridge(BuildEnvironment context, TextWriter output)
			: base(context, output)
		{
		}

		public void AddRoutineTable(IEnumerable<string> lines)
		{
			// ToArray copies the sequence, so later changes to the caller's source leave the
			// stored table unchanged.
			this.tables.Add(lines.ToArray());
		}

		public IEnumerable<IEnumerable<string> > RoutineTables
		{
			get
			{
				foreach (var e in this.tables)
				{
					yield return e;
				}
			}
		}
	}
}
