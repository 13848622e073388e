using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Quaneno.Signal;

[assembly: Guid("3550B6DE-464E-4E4D-BA49-F95B405BEDDE")]
[assembly: AssemblyVersion(AssemblyInfo.Major + "." + AssemblyInfo.Minor + "."           //主、次更改版本
                         + AssemblyInfo.Build + "." + AssemblyInfo.Revision)]           //编次、修订版本
[assembly: AssemblyFileVersion(AssemblyInfo.Major + "." + AssemblyInfo.Minor + "."       //主、次更改版本
                         + AssemblyInfo.Build + "." + AssemblyInfo.Revision)]           //编次、修订版本


namespace Quaneno.Signal
{
    /// <summary>
    /// 自動按照版本號來填寫信息
    /// </summary>
    class AssemblyInfo
    {
        public const string Major = "1";                            //主要
        public const string Minor = "33";                           //次要
        public const string Build = "0";                            //編次
        public const string Revision = "32686";                        //修訂

        public const string MainVersion = Major + "." + Minor;      //主要次要版本號 格式:Major.Minor
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;   //完整版本號 格式:Major.Minor.Build.Revision
        public const string NugetVersion = Major + "." + Minor + "." + Revision;        //Nuget 版本號 格式:Major.Minor.Revision

        public const string Product = "Quaneno.Signal";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
    }
}
