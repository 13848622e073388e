/*
 * Holds a chip's instructions in a dictionary keyed by lowercased mnemonic, so lookups and
 * duplicate checks ignore case. Setting Ic passes the profile to every instruction held at that
 * moment.
 */
using Quaneno.Assembly.Chips;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Chips
{
	internal class RiscInstructionSet : IInstructionSet
	{
		private readonly Dictionary<string, IRiscInstImpl> instructions = new Dictionary<string, IRiscInstImpl>();
		private readonly string name;
		private IcProfile _ic;

		internal RiscInstructionSet(string name)
		{
			this.name = name;
		}

		public IcProfile Ic
		{
			get { return _ic; }
			set
			{
				_ic = value;
				foreach (var kvp in instructions)
				{
					kvp.Value.Ic = value;
				}
			}
		}

		#region IInstructionSet 成员

		public string Name
		{
			get { return name; }
		}

		#endregion

		public IRiscInstruction Get(string mnemonic)
		{
			if (instructions.ContainsKey(mnemonic.ToLower()))
			{
				return instructions[mnemonic.ToLower()];
			}
			// An unknown mnemonic throws; TryGet tests for one without an exception.
			throw new Exception(string.Format("unknown instruction {0}", mnemonic));
		}

		public System.Collections.Generic.IList<IInstruction> GetAll()
		{
			// Builds a new list on each call.
			return instructions.Select(kvp => kvp.Value).Cast<IInstruction>().ToList();
		}

		public IRiscInstruction GetRiscInst(string mnemonic)
		{
			return Get(mnemonic);
		}

		public bool TryGet(string mnemonic, out IRiscInstruction result)
		{
			IRiscInstImpl instruction;
			var ok = instructions.TryGetValue(mnemonic.ToLower(), out instruction);
			result = instruction;
			return ok;
		}

		/// <summary>
		/// Rejects a mnemonic already present in any case, and the cast needs an IRiscInstImpl.
		/// Instructions added after Ic is set do not receive it.
		/// </summary>
		internal void Add(IRiscInstruction instruction)
		{
			if (instructions.ContainsKey(instruction.Mnemonic.ToLower()))
			{
				throw new ArgumentException(string.Format("instruction {0} already exists", instruction.Mnemonic));
			}

			instructions[instruction.Mnemonic.ToLower()] = (IRiscInstImpl)instruction;
		}
	}
}
