using System.Reflection;
using System.Runtime.CompilerServices;

namespace Quaneno.QCode.Compiler.NY6
{
class QuanenoAssemblyInfo
{
   public const string Title = "Quaneno.QCode.Compiler.NY6";
   public const string Product = "Quaneno.QCode.Compiler.NY6";
   public const string Description = "Quaneno Library";
   public const string Company = "Quaneno Technology Co., Ltd.";
   public const string AssemblyVersion = "1.32.0.32323";
   public const string QuanenoProductName = "Quaneno.QCode.Compiler.NY6 1.32";
   public const string QuanenoProductVersion = "1.32.0.32323";
}

}
