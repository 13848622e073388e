/*
 * Keeps one RISC instruction per lower-cased mnemonic, so lookups ignore case. Adding a mnemonic
 * that differs from an existing one only by case throws. Setting Ic forwards the profile to each
 * instruction stored at that moment; instructions added afterwards do not receive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class RiscInstructionSet : IInstructionSet
    {
        private readonly string name;

        internal RiscInstructionSet(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        private IcProfile _ic;
        public IcProfile Ic
        {
            get
            {
                return _ic;
            }
            set
            {
                _ic = value;
                var riscInstSet = from t in instructions
                                  select t;
                foreach (var riscInsts in riscInstSet)
                {
                    riscInsts.Value.Ic = value;
                }
            }
        }

        public IList<IInstruction> GetAll()
        {
            return this.instructions.Select(kvp => kvp.Value).Cast<IInstruction>().ToList();
        }

        private readonly Dictionary<string, IRiscInstImpl> instructions = new Dictionary<string, IRiscInstImpl>();

        /// <summary>
        /// The duplicate check and the stored key both use the lower-cased mnemonic. The cast on
        /// store requires the instruction to also implement IRiscInstImpl, or an
        /// InvalidCastException is thrown.
        /// </summary>
        internal void Add(IRiscInstruction instruction)
        {
            if (instructions.ContainsKey(instruction.Mnemonic.ToLower()))
            {
                throw new ArgumentException(string.Format("instruction {0} already exists", instruction.Mnemonic));
            }
            instructions[instruction.Mnemonic.ToLower()] = (IRiscInstImpl)instruction;
        }

        public bool TryGet(string mnemonic, out IRiscInstruction result)
        {
            IRiscInstImpl resultImpl;
            var exists = instructions.TryGetValue(mnemonic.ToLower(), out resultImpl);
            result = resultImpl;
            return exists;
        }

        /// <summary>
        /// An unknown mnemonic throws a plain Exception here, while TryGet reports it through its
        /// return value.
        /// </summary>
        public IRiscInstruction Get(string mnemonic)
        {
            if (instructions.ContainsKey(mnemonic.ToLower()))
            {
                return instructions[mnemonic.ToLower()];
            }
            throw new Exception(string.Format("unknown instruction {0}", mnemonic));
        }
    }
}
