/*
 * Holds instructions in two tables. One is keyed by addressing mode and then lower-cased mnemonic,
 * and TryGet and Get use it. The other is a flat set of lower-cased names, so IsInstruction can
 * recognise a mnemonic before its addressing mode is known. Adding the same mnemonic and mode
 * again silently replaces the earlier entry. Ic is only stored here and is not passed on to the
 * instructions.
 */
using System;
using System.Collections.Generic;
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixInstructionSet : IInstructionSet
    {
        readonly private string _name;
        readonly private Dictionary<TelteNixAddressingMode, Dictionary<string, ITelteNixInstruction>> _instMap =
            new Dictionary<TelteNixAddressingMode, Dictionary<string, ITelteNixInstruction>>();
        readonly private Dictionary<string, bool> _instNameFlagMap = new Dictionary<string, bool>();

        internal TelteNixInstructionSet(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public IcProfile Ic { get; set; }

        public IList<IInstruction> GetAll()
        {
            var results = new List<IInstruction>();
            foreach (var entry in _instMap)
            {
                foreach (var instEntry in entry.Value)
                {
                    results.Add(instEntry.Value);
                }
            }
            return results;
        }

        internal void Add(ITelteNixInstruction inst)
        {
            if (!_instMap.ContainsKey(inst.AddressingMode))
            {
                _instMap[inst.AddressingMode] = new Dictionary<string, ITelteNixInstruction>();
            }
            _instMap[inst.AddressingMode][inst.Mnemonic.ToLower()] = inst;
            _instNameFlagMap[inst.Mnemonic.ToLower()] = true;
        }

        public bool IsInstruction(string name)
        {
            name = name.ToLower();
            return _instNameFlagMap.ContainsKey(name);
        }

        public bool TryGet(string mnemonic, TelteNixAddressingMode addressing, out ITelteNixInstruction result)
        {
            mnemonic = mnemonic.ToLower();
            // An addressing mode for which nothing was added throws KeyNotFoundException here
            // instead of returning false; only a missing mnemonic within a known mode gives false.
            if (_instMap[addressing].ContainsKey(mnemonic))
            {
                result = _instMap[addressing][mnemonic];
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }

        public ITelteNixInstruction Get(string mnemonic, TelteNixAddressingMode addressing) 
        {
            mnemonic = mnemonic.ToLower();
            // An unknown addressing mode or mnemonic throws KeyNotFoundException.
            return _instMap[addressing][mnemonic];
        }
    }
}
