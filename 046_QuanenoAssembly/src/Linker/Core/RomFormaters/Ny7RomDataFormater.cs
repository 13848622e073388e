namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// VALRATRA (NY7) family: 12-bit instruction words.
    /// </summary>
    internal class Ny7RomDataFormater : MicronRomDataFormater
    {
        public Ny7RomDataFormater()
            : base(12)
        {
        }
    }
}
