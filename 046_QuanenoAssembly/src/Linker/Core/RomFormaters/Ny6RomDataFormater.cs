namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY6 family: 10-bit instruction words.
    /// </summary>
    internal class Ny6RomDataFormater : MicronRomDataFormater
    {
        public Ny6RomDataFormater()
            : base(10)
        {
        }
    }
}
