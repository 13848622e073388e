/*
 * Describes entries of a memory group. RamBlock is a named address range, and Sfr is a named
 * register address whose access-rule string is also parsed into per-character BitAccess rules.
 */
namespace Quaneno.Assembly.Chips
{
    class RamBlock
    {
        public RamBlock()
        {
        }

        public string Name;
        public int StartAddr;
        public int EndAddr;

        public bool Contains(int address)
        {
            // Both bounds are inclusive, so a block from 0x20 to 0x2F contains 0x20 and 0x2F but
            // not 0x30.
            if (address < StartAddr)
            {
                return false;
            }
            if (address > EndAddr)
            {
                return false;
            }
            return true;
        }
    }

    class Sfr
    {
        public string Name { get; set; }
        public int Addr { get; set; }
        // 4:內容可讀, 2:內容可寫
#nullable enable
        private string? _accessRulesField;
        public string? AccessRules
        {
            get => _accessRulesField;
            set
            {
                _accessRulesField = value;
                // Each assignment rebuilds the parsed rules, so the string and its BitAccess
                // always match.
                _bitAccess = new BitAccess(value);
            }
        }

        private BitAccess? _bitAccess;

        /// <summary>
        /// Equal when address, name and access-rule string all match. The hash uses only the
        /// address, which equal objects share.
        /// </summary>
        public override bool Equals(object? obj)
        {
            Sfr sfr;
            if (obj is Sfr)
            {
                sfr = obj as Sfr;
            }
            else
            {
                return false;
            }
            if (Addr != sfr.Addr)
            {
                return false;
            }
            if (Name != sfr.Name)
            {
                return false;
            }
            if (AccessRules != sfr.AccessRules)
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return Addr.GetHashCode();
        }
    }
}
