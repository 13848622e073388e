/*
 * Collects functions from a debug-info tree. Each subprogram die with low_pc, high_pc and name
 * becomes a CDebugInfoSubprogram in SubProgList, and the names of its SUN_function_template
 * children go into that item's Attr list. Other tags are passed to DebugInfoWalker.
 */
using Quaneno.ElfFormat.Visitors;
using System.Collections.Generic;
using Quaneno.ElfFormat.DwarfFormat;



namespace Quaneno.ElfFormat.Helper
{
	public class DieSubprogramVisitor : DebugInfoWalker
	{
		public List<CDebugInfoSubprogram> SubProgList = new List<CDebugInfoSubprogram>();

		public override object VisitDie(Die die)
		{
			switch (die.Tag)
			{
				case DwarfTag.subprogram:
					return VisitDieSubprogram(die);
				case DwarfTag.SUN_function_template:
					return VisitAttr(die);
				default:
					return base.VisitDie(die);
			}
		}

		private string VisitAttr(Die die)
		{
			string name;
			if (TryGetStrDieAttr(die, DwarfAttrName.name, out name))
			{
				return name;
			}
			else 
				return null;
		}

		private object VisitDieSubprogram(Die die)
		{
			int low_pc;
			if (!TryGetIntDieAttr(die, DwarfAttrName.low_pc, out low_pc))
				return null;
			int high_pc;
			if (!TryGetIntDieAttr(die, DwarfAttrName.high_pc, out high_pc))
				return null;
			string name;
			if (!TryGetStrDieAttr(die, DwarfAttrName.name, out name))
				return null;
			CDebugInfoSubprogram item = new CDebugInfoSubprogram();
			item.Name = name;
			item.LowPC = (uint)low_pc;
			item.HighPC = (uint)high_pc;
			SubProgList.Add(item);
			foreach (var child in die.Child)
			{
				if (child.Tag == DwarfTag.SUN_function_template)
				{
					// VisitDie returns the template's name, or null when it has none; a null is
					// still added.
					string attr = VisitDie(child) as string;
					if (item.Attr == null)
						item.Attr = new List<string>();
					item.Attr.Add(attr);
				}
			}
			return item;
		}
	}
}
