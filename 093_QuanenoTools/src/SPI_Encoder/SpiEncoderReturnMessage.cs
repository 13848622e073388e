/*
 * Holds the text that follows "msg:" in one SPI encoder console line and formats it back into that
 * form; for a Message of "ready", GetConsoleText and ToString both return "msg: ready".
 */
using System;

namespace Quaneno.Tools.SPI_Encoder
{
    /// <summary>
    /// SPIエンコーダからのメッセージ（msg:以下）
    /// </summary>
    public sealed class SpiEncoderReturnMessage : EventArgs, IConsoleMessage
    {
        internal string Message { get; set; }

        internal SpiEncoderReturnMessage( string message )
        {
            Message = message;
        }

        internal SpiEncoderReturnMessage( SpiEncoderReturnMessage message )
        {
            Message = message.Message;
        }

        public string GetConsoleText()
        {
            return string.Format( "msg: {0}", Message );
        }

        public override string ToString()
        {
            return GetConsoleText();
        }
    }
}
