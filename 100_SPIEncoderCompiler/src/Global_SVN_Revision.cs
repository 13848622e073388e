/// <summary>
/// Holds version parts whose Major, Minor, Build and Revision match GlobalAssemblyInfo.
/// </summary>
internal class Global_SVN_Revision
{
   // 決定修訂版(revision)編號的基底
   public const string Revision = "2013";
   public const string Major = "2";
   public const string Minor = "14";
   public const string Build = "00";
}
