namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY4 family: 10-bit instruction words.
    /// </summary>
    internal class Ny4RomDataFormater : MicronRomDataFormater
    {
        public Ny4RomDataFormater()
            : base(10)
        {
        }
    }
}
