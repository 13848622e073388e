///////////////////////////////////////////////////////////////////////////// 
//!!!!ATTENSION!!!!!
// Verify the build and revision number
// YOU MUST KEEP THEM IN THE SAME VALUES!!!!
/////////////////////////////////////////////////////////////////////////////

using System;

internal class GlobalAssemblyInfo
{
	public const String Major = "4";
    public const String Minor = "00";
    public const String Build = "00";
    public const String Revision = "2814";
    
    public const String MainVersion = Major + "." + Minor;
    public const String FullVersion = Major + "." + Minor + "." + Build + "." + Revision;
    
    public const String Product = "Q-Speech";
    public const String Description = "Easy Speech Synthesizer Programmer";
    public const String Company = "Quaneno Technology Co., Ltd.";
}
class QuanenoAssemblyInfo
{
   public const String QuanenoBuild = "240229";
   public const String QuanenoRevision = "00";
   public const String QuanenoBuildVersion = "[Build: " + QuanenoBuild + "." + QuanenoRevision + "]";
   public const String QuanenoProductVersion = GlobalAssemblyInfo.MainVersion + " " + QuanenoBuildVersion;
   public const String QuanenoShortProductName = "Q-Speech " + GlobalAssemblyInfo.MainVersion;
   public const String QuanenoProductName = "Q-Speech " + GlobalAssemblyInfo.MainVersion;
   public const String QuanenoSpecialProductName = "Q-Speech {0} " + GlobalAssemblyInfo.MainVersion;
}
