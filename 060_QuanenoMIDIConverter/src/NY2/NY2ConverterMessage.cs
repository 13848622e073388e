/*
 * Carries a message type that is fixed at construction, plus text and a track, measure, beat and
 * tick position. The position fields default to -1 until they are set.
 */
namespace Quaneno.MIDIConverter.NY2
{
    public class NY2ConverterMessage
    {
        public NY2MessageTypes MessageType { get; }
        public string Message { get; set; } = string.Empty;
        public int Track { get; set; } = -1;
        public int Meas { get; set; } = -1;
        public int Beat { get; set; } = -1;
        public int Tick { get; set; } = -1;

        public NY2ConverterMessage(NY2MessageTypes messageType)
        {
            MessageType = messageType;
        }
    }
}
