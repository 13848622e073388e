/*
 * Turns an access-rule string into one read/write flag pair per character, so a register's access
 * rights can be looked up by bit position through the indexer.
 */
using System.Diagnostics.CodeAnalysis;

namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class BitAccess
  {
    private readonly AccRule[] _accRule;

    internal BitAccess(string accRuleStr)
    {
      _accRule = new AccRule[accRuleStr.Length];
      for (int i = 0; i < accRuleStr.Length; i++)
      {
        _accRule[i]= new AccRule(accRuleStr[i]);
      }
    }

    public AccRule this[int idx]
    {
      get { return _accRule[idx]; }
    }
    public class AccRule
    {
      public AccRule(char c)
      {
        // The test uses the character code, not a digit value. For digits the two agree, since '0'
        // is 0x30: '6' (0x36) sets both flags, '4' sets only ReadAble, and '0' sets neither.
        int accRuleBit = System.Convert.ToInt32(c); //< ReadOnly = 4; WriteOnly=2

        if ((accRuleBit & 4) > 0)
        {
          ReadAble = true;
        }

        if ((accRuleBit & 2) > 0)
        {
          WriteAble = true;
        }
        
      }

      public bool ReadAble { get; internal set; }

      public bool WriteAble { get; internal set; }
    }
  }
}
