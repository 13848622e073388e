/*
 * Stores labels in the program's Labels map under lower-cased keys.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Looks up and registers labels by case-insensitive name.
	/// </summary>
	class LabelService : ILabelService
	{
		public LabelService(QCodeProgram prog)
		{
			this.prog = prog;
		}

		private QCodeProgram prog;

		public bool Exists(string name)
		{
			// The name is lower-cased and trimmed, so "Start " and "start" match.
			return prog.Labels.ContainsKey(name.ToLower().Trim());
		}

		public QCodeLabel Get(string name)
		{
			if (Exists(name))
				return prog.Labels[name.ToLower().Trim()];
			return null;
		}

		public void Add(QCodeLabel label)
		{
			// An existing label is kept, and a second label with the same name is ignored.
			if (!Exists(label.Name))
				prog.Labels[label.Name.ToLower()] = label;
		}
	}
}
