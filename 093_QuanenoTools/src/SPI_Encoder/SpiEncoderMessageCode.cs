using System.ComponentModel;

namespace Quaneno.Tools.SPI_Encoder
{
    /// <summary>
    /// The control texts of "msg: " lines: the encoder writes "ready" when it waits for input, and
    /// the caller answers "transfer complete" when all of it is sent.
    /// </summary>
    public enum SpiEncoderMessageCode
    {
        [Description("unknown")] UNKNOWN,
        [Description("ready")] READY,
        [Description("transfer complete")] TRANSFER,
    }
}
