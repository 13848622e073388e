namespace Quaneno.QCode.Compiler.Interfaces
{
    static class QuanenoAssemblyInfo
    {
        public const string Product = "Quaneno.QCode.Compiler.Interfaces";
        public const string Company = "Quaneno Technology Co., Ltd.";
        public const string Description = "Interface definition of Q-Code compiler";
        public const string Title = "Quaneno.QCode.Compiler.Interfaces";
        public const string Major = "1";
        public const string Minor = "32";
        public const string Build = "0";
        public const string MainVersion = Major + "." + Minor;
        public const string QuanenoProductName = Product + " 1.32";
        public const string FullVersion = "1.32" + "." + Build + "." + Quaneno.QCode.Compiler.Interfaces.Properties.SVN_Revision.Revision;
        public const string NugetVersion = "1.32" + "." + Quaneno.QCode.Compiler.Interfaces.Properties.SVN_Revision.Revision;
    }
}
