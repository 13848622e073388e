namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY9T family: 10-bit instruction words.
    /// </summary>
    internal class Ny9TRomDataFormater : MicronRomDataFormater
    {
        public Ny9TRomDataFormater()
            : base(10)
        {
        }
    }
}
