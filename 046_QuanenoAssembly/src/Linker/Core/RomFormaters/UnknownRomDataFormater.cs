namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// A chip the linker has no layout for: 16-bit words.
    /// </summary>
    internal class UnknownRomDataFormater : MicronRomDataFormater
    {
        public UnknownRomDataFormater()
            : base(16)
        {
        }
    }
}
