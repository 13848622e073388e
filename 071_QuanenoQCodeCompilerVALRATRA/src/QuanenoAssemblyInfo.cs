using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    class QuanenoAssemblyInfo
    {
        public const string Title = "Quaneno.QCode.Compiler.VALRATRA";
        public const string Product = "Quaneno.QCode.Compiler.VALRATRA";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string AssemblyVersion = "1.32.0.32323";
        public const string QuanenoProductName = "Quaneno.QCode.Compiler.VALRATRA 1.32";
        public const string QuanenoProductVersion = "1.32.0.32323";
    }
}
