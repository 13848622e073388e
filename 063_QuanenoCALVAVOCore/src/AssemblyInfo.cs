using System;
using System.Reflection;
using System.Runtime.InteropServices;

// 一般資訊是由下列這組控制。變更
// 這些屬性的值即可修改組件的相關
// 資訊。

// 組件的版本資訊是由下列這 4 個值所組成:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision



internal class AssemblyInfo {
  // Version information for an assembly consists of the following four values:
  //
  public const string Major = "1";
  public const string Minor = "00";
  public const string Build = "0";
  public const string Revision = "134";
  public const string MainVersion = "1.00";

  public const string FullVersion = "1.00.0.134";
  public const string Product = "Quaneno.CALVAVO.Core";
  public const string Description = "Quaneno CALVAVO Library";
  public const string Company = "Quaneno Technology Co., Ltd.";
}
