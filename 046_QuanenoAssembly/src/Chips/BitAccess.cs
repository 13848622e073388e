/*
 * Turns an access-rule string into one AccRule per character, looked up by the character's
 * position.
 */
using System;

namespace Quaneno.Assembly.Chips
{
    class BitAccess
    {
        public class AccRule
        {
            public AccRule(char c)
            {
                // Bits are tested on the character code itself. '6' (code 54, binary 110110) sets
                // both flags, '4' (52, 110100) sets only ReadAble, '2' (50) only WriteAble and '0'
                // (48) neither.
                var v = Convert.ToInt32(c);
                if ((v & 4) > 0)
                {
                    ReadAble = true;
                }
                if ((v & 2) > 0)
                {
                    WriteAble = true;
                }
            }

            public bool ReadAble { get; internal set; }
            public bool WriteAble { get; internal set; }
        }

        private readonly AccRule[] _accRule;

        internal BitAccess(string accRuleStr)
        {
            _accRule = new AccRule[accRuleStr.Length];
            for (var i = 0; i < accRuleStr.Length; ++i)
            {
                _accRule[i] = new AccRule(accRuleStr[i]);
            }
        }

        public AccRule this[int idx]
        {
            get
            {
                return _accRule[idx];
            }
        }
    }
}
