  /// <summary>
  /// Groups the major, minor, build and revision numbers as string constants.
  /// </summary>
  internal class Global_SVN_Revision
  {
    public const string Revision = "785";
    public const string Major = "2";
    public const string Minor = "39";
    public const string Build = "00";
  }
