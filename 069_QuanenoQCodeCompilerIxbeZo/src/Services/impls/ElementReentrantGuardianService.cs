using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Records elements already visited so a walk over elements can stop instead of recursing
	/// forever.
	/// </summary>
	class ElementReentrantGuardianService : IElementReentrantGuardianService
	{
		HashSet<QCodeElement> checkedItems=
			new HashSet<QCodeElement>();

		public bool IsReentrant(QCodeElement element)
		{
			return checkedItems.Contains(element);
		}

		public void Add(QCodeElement element)
		{
			// Adding an element twice is harmless; the set keeps one entry.
			checkedItems.Add(element);
		}
	}
}
