/*
 * Output mode for the voice; Auto_Detect is 0, followed by DAC, push-pull and PWM.
 */
namespace Quaneno.MIDIConverter.Core
{
    public enum VoiceOutput
    {
        Auto_Detect = 0,

        DAC = 1,

        Push_Pull = 2,

        PWM = 3,
    }
}
