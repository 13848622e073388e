using System;

class GlobalAssemblyInfo {
	
   public const string Major = "8";
   public const string Minor = "10";
	
   public const string QuanenoBuild = "250612";
	
   public const string QuanenoRevision = "00";
	
   public const string PeriodOfUse = "Unlimit";
   
   // WARNING!!! DO NOT MODIFY BELOW LINES UNLESS YOU KNOW WHAT YOU ARE DOING.
	public const string MainVersion=Major+"."+Minor;
   public const string FullVersion = Major+"."+Minor+"."+QuanenoRevision+".8353";
   public const string Product = "Q-Code";
   public const string Description = "Quaneno Integrated Development Environment.";
   public const string Company = "Quaneno Technology Co., Ltd.";
   public const string QuanenoProductName = Product+" "+MainVersion+" Beta";
}
