namespace Quaneno.Resource.Convert
{
class AssemblyInfo {
	 
   public const string Major = "1";
   public const string Minor = "00";
   public const string Build = "0";
   public const string Revision = SVN_Revision.Revision;
	public const string MainVersion=Major+"."+Minor;
   public const string FullVersion = Major+"."+Minor+"."+Build+"."+Revision;
	public const string NugetVersion=Major+"."+Minor+"."+Revision;

   public const string Product = "Quaneno.Resource.Convert";
   public const string Description = "Quaneno Library";
	public const string Company = "Quaneno Technology Co., Ltd.";
}
}
