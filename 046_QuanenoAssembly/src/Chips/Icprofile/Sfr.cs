/*
 * One special function register: its name, address and an access-rule string whose characters are
 * decoded into per-bit read/write flags.
 */
namespace Quaneno.Assembly.Chips.Icprofile
{
  internal class Sfr
  {
    private string _accessRulesField;
    private BitAccess _bitAccess;

    public string Name { get; set; }

    public int Addr { get; set; }

    public string AccessRules
    {
      get
      {
        return _accessRulesField;
      }
      // Each assignment rebuilds the BitAccess decoding; a null value throws, because BitAccess
      // reads its Length.
      set
      {
        _accessRulesField = value;
        _bitAccess= new BitAccess(value);
      }
    }

    /// <summary>
    /// Name may be null on either side; string != treats two nulls as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      Sfr that;
      if (obj is Sfr)
      {
        that = obj as Sfr;
      }
      else
        return false;
      if (Addr != that.Addr)
        return false;
      if (Name != that.Name)
        return false;
      if (AccessRules != that.AccessRules)
        return false;

      return true;
    }
  }
}
