/*
 * Fills an OptionTree with the NY3 AC group's value lists, each an object[] of boxed enum members
 * or ints set through the base indexer in the constructor. Compared with the NY3 AB table it
 * offers a single pin type, PIN0, 16 sections instead of 32, five IC bodies, a PWM entry and Mppus
 * as an extra factor. OptionTree_NY3AD derives from this class and assigns ICBody again after this
 * constructor has run, so every other entry here is shared with it.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;

    using Quaneno.Core;

    /// <summary>
    /// The option tree NY3AC.
    /// </summary>
    internal class OptionTree_NY3AC : OptionTree
    {
        /// <summary>
        /// Each construction builds fresh arrays, so instances never share a list, and each key is
        /// set exactly once in this body.
        /// </summary>
        public OptionTree_NY3AC()
        {
            // 16 sections, half the NY3 AB figure, while the sentence and step limits stay at 16
            // and 256. Each is a single boxed int that must be unboxed as int.
            this[ItemType.MAXSectionCount] = new object[] { 16 };
            // PIN0 is the only pin type, where NY3 AB offers StandardTacktOnRdge instead.
            this[ItemType.Pins] = new object[] { PinType.PIN0 };
            // Only the OKY1 step table is offered, as in NY3 AB.
            this[ItemType.Sentence] = new object[] { StepTableType.OKY1 };
            this[ItemType.MAXSentenceCount] = new object[] { 16 };
            this[ItemType.MAXStepCount] = new object[] { 256 };

            // Five bodies: the three NY3P parts that every table in this set lists, then NY3A003C
            // and NY3A006C. NY3P016J, present in NY3 AB, is not included.
            this[ItemType.ICBody] = new object[]
                                      {
                                          ICBody.NY3P005J,
                                          ICBody.NY3P010J,
                                          ICBody.NY3P016C,
                                          ICBody.NY3A003C,
                                          ICBody.NY3A006C
                                      };

            // Two supply choices, as in every table here.
            this[ItemType.VDD] = new object[] { VoltageType.Volt5, VoltageType.Volt9 };

            // The same 27 entries, in the same falling order, as the NY3 AB list.
            this[ItemType.PlaySpeed] = new object[]
                                                  {
                                                      PlaySpeed.F20000,
                                                      PlaySpeed.F17100,
                                                      PlaySpeed.F15000,
                                                      PlaySpeed.F13300,
                                                      PlaySpeed.F12000,
                                                      PlaySpeed.F10900,
                                                      PlaySpeed.F10000,
                                                      PlaySpeed.F9200,
                                                      PlaySpeed.F8600,
                                                      PlaySpeed.F8000,
                                                      PlaySpeed.F7500,
                                                      PlaySpeed.F7100,
                                                      PlaySpeed.F6700,
                                                      PlaySpeed.F6300,
                                                      PlaySpeed.F6000,
                                                      PlaySpeed.F5700,
                                                      PlaySpeed.F5500,
                                                      PlaySpeed.F5200,
                                                      PlaySpeed.F5000,
                                                      PlaySpeed.F4800,
                                                      PlaySpeed.F4600,
                                                      PlaySpeed.F4400,
                                                      PlaySpeed.F4300,
                                                      PlaySpeed.F4100,
                                                      PlaySpeed.F4000,
                                                      PlaySpeed.F3900,
                                                      PlaySpeed.F3800
                                                  };

            // PWM is set here and in NY3 CB, but not in NY3 AB or NY3 BB.
            this[ItemType.PWM] = new object[] { PWMTypes.DuologManual, PWMTypes.DuologAuto };

            // The two power-on switches each list ON first.
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF };

            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };

            // The trailing comma adds no element, so the array still holds just None.
            this[ItemType.StepOutputSignal] = new object[]
                                                             {
                                                                 StepOutputSignalType.None, 
                                                             };

            // Level is listed before Tact, matching NY3 AB.
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Level, PinTriggerFunciton.Tact };


            // Input is listed first, then input-output.
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.InputOutput };

            // EL, UH and RI each get two members of their own PinTriggerMode enum.
            this[ItemType.EL] = new object[] { PinTriggerMode1.Low, PinTriggerMode1.High };

            this[ItemType.UH] = new object[] { PinTriggerMode2.Low, PinTriggerMode2.High };

            this[ItemType.RI] = new object[] { PinTriggerMode3.Rising, PinTriggerMode3.Falling };

            // Off is listed before On here; NY3 BB reverses the order.
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Off, DebounceType.On };

            // The four input types are the same set and order in all the tables.
            this[ItemType.PinInputType] = new object[]
                                              {
                                                  PinInputType.Floating, 
                                                  PinInputType.PullUp,
                                                  PinInputType.DarlUp,
                                                  PinInputType.BarringUp
                                              };

            // The four output types match NY3 AB, with Mration25 last.
            this[ItemType.PinOutputType] = new object[]
                                               {
                                                   PinOutputType.NormalSource,
                                                   PinOutputType.NormalSink,
                                                   PinOutputType.AntiNoise,
                                                   PinOutputType.Mration25
                                               };

            // Thirteen factors: the NY3 AB twelve with Mppus placed first.
            this[ItemType.Factor] = new object[]
                                               {
                                                   VoiceEncodingFactor.Mppus, VoiceEncodingFactor.Mppos, VoiceEncodingFactor.Mpneg, VoiceEncodingFactor.PdmposOn,
                                                   VoiceEncodingFactor.PdmnegOn, VoiceEncodingFactor.PwmposOn, VoiceEncodingFactor.PwmnegOn,
                                                   VoiceEncodingFactor.MlawOn, VoiceEncodingFactor.MlawOff, VoiceEncodingFactor.MdimOn,
                                                   VoiceEncodingFactor.MdimOff, VoiceEncodingFactor.PdmposOff, VoiceEncodingFactor.PwmposOff
                                               };

            // Four LVR voltages, the same as the other tables.
            this[ItemType.LVRVoltage] = new object[] { VoltageType.Volt12, VoltageType.Volt18, VoltageType.Volt24, VoltageType.Volt36 };

            // Three decibel levels, the same as the other tables.
            this[ItemType.PWMAntiNoise] = new object[] { Decibel.DB0, Decibel.DB30, Decibel.DB60 };
        }
    }
}
