using System;

class GlobalAssemblyInfo
{
    public const String Major = "3";
    public const String Minor = "01";
    public const String Build = "0";

    public const String Revision = "728";

    public const String MainVersion = GlobalAssemblyInfo.Major + "." + GlobalAssemblyInfo.Minor;
    public const String FullVersion = GlobalAssemblyInfo.MainVersion + "." + GlobalAssemblyInfo.Build + "." + GlobalAssemblyInfo.Revision;

    public const String Product     = "Quick-IO";
    public const String Description = "Easy I/O Output Signal Programmer.";
    public const String Company     = "Quaneno Technology Co., Ltd.";
}
