  /// <summary>
  /// Build and revision values repeat those in QuanenoAssemblyInfo and must be changed together.
  /// </summary>
  internal class Quaneno_SVN_Revision
  {
    public const string QuanenoBuild = "250822";
    public const string QuanenoRevision = "00";
  }
