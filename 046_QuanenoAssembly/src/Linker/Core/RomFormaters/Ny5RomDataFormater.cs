namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY5 family: 10-bit instruction words.
    /// </summary>
    internal class Ny5RomDataFormater : MicronRomDataFormater
    {
        public Ny5RomDataFormater()
            : base(10)
        {
        }
    }
}
