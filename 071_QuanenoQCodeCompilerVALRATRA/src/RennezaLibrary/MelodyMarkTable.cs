/*
 * Plain record that links to a parent table and holds a use flag and a list of operand strings.
 */
using System;
using System.Collections.Generic;

using Operand = System.String;

namespace Quaneno.QCode.Compiler.VALRATRA.RennezaLibrary {
	class MelodyMarkTable {
		public MelodyMarkTable Parent = null;
		public bool isUse = false;
		public List<Operand> StateItems = new List<Operand>();
	}
}
