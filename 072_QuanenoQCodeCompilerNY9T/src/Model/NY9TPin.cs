/*
 * Extends the base pin with settable output and connection types, which start at UNKNOWN and a
 * cast -1 until assigned.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
    /// <summary>
    /// 角色引脚
    /// </summary>
    internal class NY9TPin : IOPinMappings.Pin
    {
        public PinOutputType OutputType { get; set; } = PinOutputType.UNKNOWN;
        public PinConnectType ConnectType { get; set; } = (PinConnectType)(-1);
        public NY9TPin(MicronPort p, int feet)
          : base(p, feet)
        {
        }
    }
}
