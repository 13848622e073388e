/*
 * Describes one set of register names that must be placed together on a single page, along with
 * the logical page they belong to and the context index the allocator assigns. AssignedPage stays
 * -1 until placement succeeds. Priority keeps its NONE value because it has no setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.Registers
{
	/// <summary>
	/// レジスタ確保のための情報
	/// </summary>
	internal class RegisterGroupIxbeZo
	{
		private RegisterPage page;
		
		private List<RegisterName> registers = new List<RegisterName>();
		
		private RegisterGroupPriority priority = RegisterGroupPriority.NONE;
		
		private int assignedPage = -1;

		public RegisterGroupIxbeZo(RegisterPage page, params RegisterName[] names)
		{
			this.page = page;
			this.registers.AddRange(names);
		}
		
		public RegisterGroupPriority Priority
		{
			get { return this.priority; }
		}
		
		public RegisterPage Page
		{
			get { return this.page; }
		}
		
		public int AssignedPage
		{
			get { return this.assignedPage; }
			set { this.assignedPage = value; }
		}
		
		/// <summary>
		/// The live list is returned, so changes made through it alter the group.
		/// </summary>
		public List<RegisterName> Registers
		{
			get { return this.registers; }
		}
		
		public int RegisterCount
		{
			get
			{
				return this.registers.Count;
			}
		}
		
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (this.registers.Count > 0)
			{
				this.registers.ForEach(n => sb.Append(", " + n.ToString()));
			}
			// Each name is appended with a leading comma and the first comma is then stripped, so
			// [X, Y] becomes ", X, Y" and then "(X, Y)"; an empty group gives "()".
			return string.Format("({0})", sb.ToString().StartsWith(", ") ? sb.ToString().Substring(2) : sb.ToString());
		}
	}
}
