/*
 * Collects the SFRs and unimplemented RAM blocks of one memory group and compares groups by their
 * SFR lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Chips
{
    class MemGroup
    {
        public MemGroup()
        {
            Sfr = new List<Sfr>();
        }

        public string Name { get; set; }

        public void Add(Sfr sfr)
        {
            Sfr.Add(sfr);
        }

        public List<RamBlock> NotImplMem = new List<RamBlock>();

        public List<Sfr> Sfr { get; set; }

        /// <summary>
        /// Two groups are equal when their SFR lists match element by element in the same order.
        /// Name and NotImplMem are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            MemGroup memGroup;
            if (obj is MemGroup)
            {
                memGroup = obj as MemGroup;
            }
            else
            {
                return false;
            }

            if (this.Sfr.Count != memGroup.Sfr.Count)
            {
                return false;
            }
            for (int i = 0; i < this.Sfr.Count; i++)
            {
                if (!this.Sfr[i].Equals(memGroup.Sfr[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Uses only the SFR count, which stays consistent with Equals because equal groups
            // have equal counts.
            return Sfr.Count;
        }
    }
}
