namespace Quaneno.Assembly.Linker.Core.RomFormaters
{
    /// <summary>
    /// TELTENIX family: a byte ROM; the checksum sums byte pairs.
    /// </summary>
    internal class TelteNixRomDataFormater : MicronRomDataFormater
    {
        public TelteNixRomDataFormater()
            : base(16)
        {
        }
    }
}
