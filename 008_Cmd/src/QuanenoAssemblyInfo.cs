using System.Reflection;
using System.Runtime.CompilerServices;

//
// 制御値テーブルアセンブラ用バージョン情報
//

//
// アセンブリに関する一般情報は次の属性セットによって制御されます。
// これらの属性値を変更することにより、アセンブリに関連付けられている情報を修正できます。
//

[assembly: AssemblyTitle( QuanenoAssemblyInfo.QuanenoShortProductName)]
[assembly: AssemblyDescription("control-array-assembler")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("team@vendor.example")]
[assembly: AssemblyProduct( QuanenoAssemblyInfo.QuanenoShortProductName)]
[assembly: AssemblyCopyright("Copyright \x00a9 2012-17 support@vendor.example")]
[assembly: AssemblyTrademark("team@vendor.example")]
[assembly: AssemblyCulture("")]

//
// アセンブリのバージョン情報は、以下の 4 つの値で構成されています。
//
//      メジャー バージョン
//      マイナー バージョン 
//      ビルド番号
//      Revision
//

[assembly: AssemblyVersion("1.94.0.700")]

[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]

internal class QuanenoAssemblyInfo
{
    public const string QuanenoBuild = "112715";
    public const string QuanenoRevision = "00";
    public const string QuanenoProductVersion = "1.94 [Build: 112715.00]";
    public const string QuanenoShortProductName = "Nyasm 1.94";
    public const string QuanenoProductName = "Nyasm 1.94";
}
