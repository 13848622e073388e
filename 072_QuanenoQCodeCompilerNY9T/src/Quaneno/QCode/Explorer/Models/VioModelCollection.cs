/*
 * Wraps a private list of VioModel, offering append, insert, indexed access and enumeration
 * without exposing the list itself.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Explorer.Models
{
	public class VioModelCollection
	{
		private List<VioModel> items = new List<VioModel>();

		public VioModelCollection()
		{ }

		public void Add(VioModel item)
		{
			items.Add(item);
		}

		public void AddRange(IEnumerable<VioModel> itemCol)
		{
			items.AddRange(itemCol);
		}

		/// <summary>
		/// An index equal to the current count appends; a larger one makes the list throw.
		/// </summary>
		public void Insert(int index, VioModel item)
		{
			items.Insert(index, item);
		}

		public void InsertRange(int index, IEnumerable<VioModel> itemCol)
		{
			items.InsertRange(index, itemCol);
		}

		public VioModel this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public IEnumerable<VioModel> Items
		{
			// Yields lazily, so adding or inserting while a caller still enumerates makes the
			// list's enumerator throw.
			get
			{
				foreach (var item in items)
					yield return item;
			}
		}
	}
}
