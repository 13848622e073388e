/*
 * Version constants, joined into dotted strings at compile time.
 */
namespace Quaneno.QCode.Compiler.VALRATRA{
class QuanenoVersion
{
//version goes here
    
  public const string Major="1";
  public const string Minor="32";
  public const string Build="0";
  public const string Revision="32323";
  
//end version
//do not change below
  public const string MainVersion = Major + "." + Minor;
  public const string FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
  /// <summary>
  /// Leaves out Build, so the parts shown give "1.32.32323" here and "1.32.0.32323" for
  /// FullVersion.
  /// </summary>
  public const string NugetVersion = Major + "." + Minor + "." + Revision;
  public const string QuanenoMainVersion = MainVersion;
  public const string QuanenoFullVersion = FullVersion;
}
}
