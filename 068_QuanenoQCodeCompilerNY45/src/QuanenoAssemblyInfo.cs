using System.Reflection;
using System.Runtime.CompilerServices;
using Quaneno.QCode.Compiler.NY45;

// 有關組件的一般資訊是以下列的屬性集
// 控制。變更這些屬性值以修改組件的相關
// 資訊。

namespace Quaneno.QCode.Compiler.NY45
{
    class QuanenoAssemblyInfo
    {
        public const string Title = "Quaneno.QCode.Compiler.NY45";
        public const string Product = "Quaneno.QCode.Compiler.NY45";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string AssemblyVersion = QuanenoVersion.FullVersion;
        public const string QuanenoProductName = Product + " " + QuanenoVersion.MainVersion;
        public const string QuanenoProductVersion = QuanenoVersion.FullVersion;
    }
}
