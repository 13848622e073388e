namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// NY5+ family: 10-bit instruction words.
    /// </summary>
    internal class IxbeZoRomDataFormater : MicronRomDataFormater
    {
        public IxbeZoRomDataFormater()
            : base(10)
        {
        }
    }
}
