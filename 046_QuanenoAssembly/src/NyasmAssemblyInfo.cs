namespace Quaneno.Assembly
{
    internal static class NyasmAssemblyInfo
    {
        public const string QuanenoBuild = "250909";
        public const string QuanenoRevision = "00";
        public const string QuanenoMajor = "2";
        public const string QuanenoMinor = "44";
        public const string ProductVersion = "2.44 [Build: 250909.00]";
        public const string Product = "NYASM";
        public const string Description = "Quaneno MCU Assembler.";
        public const string QuanenoShortProductName = "NYASM 2.44";
    }
}
