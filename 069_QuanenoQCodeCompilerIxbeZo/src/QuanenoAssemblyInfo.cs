namespace Quaneno.QCode.Compiler.IxbeZo
{
    class QuanenoAssemblyInfo
    {
        public const string Title = "Quaneno.QCode.Compiler.IxbeZo";
        public const string Product = "Quaneno.QCode.Compiler.IxbeZo";
        public const string Description = "Quaneno Library";
        public const string Company = "Quaneno Technology Co., Ltd.";

        public const string AssemblyVersion = QuanenoVersion.FullVersion;

        public const string QuanenoProductName = "Quaneno.QCode.Compiler.IxbeZo " + QuanenoVersion.MainVersion;
        public const string QuanenoProductVersion = QuanenoVersion.FullVersion;
    }
}
