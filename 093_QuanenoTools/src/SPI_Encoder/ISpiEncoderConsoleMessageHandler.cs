namespace Quaneno.Tools.SPI_Encoder
{
    /// <summary>
    /// Receives each kind of line the SPI encoder writes to its console.
    /// </summary>
    public interface ISpiEncoderConsoleMessageHandler
    {
        void Message(SpiEncoderMessage msg);

        void ReturnFile(SpiEncoderConsoleReturnFile file);

        void Section(SpiEncoderConsoleSection msg);

        void SetChipFamily(SpiEncoderConsoleChipFamily msg);

        void SetFile(SpiEncoderConsoleSetFile file);

        void Step(SpiEncoderConsoleStep msg);
    }
}
