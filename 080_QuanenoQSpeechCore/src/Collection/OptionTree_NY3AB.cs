/*
 * Fills an OptionTree, keyed by ItemType, with the value lists for the NY3 AB group. Each entry is
 * an object[] of boxed enum members or ints, and the constructor sets it through the base class
 * indexer, so a new instance holds every entry once construction ends. No other state is kept here
 * and nothing runs after the constructor. OptionTree_NY3AE derives from this class, so every entry
 * set here also reaches it; that subclass's constructor runs after this one and assigns ICBody
 * again.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;

    using Quaneno.Core;

    /// <summary>
    /// The option tree NY3 AB.
    /// </summary>
    internal class OptionTree_NY3AB : OptionTree
    {
        /// <summary>
        /// Every list is built with new object[] on each construction, so two instances never share
        /// these arrays, and each key is assigned exactly once in this body.
        /// </summary>
        public OptionTree_NY3AB()
        {
            // The three count entries each hold one boxed int: 32 sections, 16 sentences and 256
            // steps. Code reading one back must unbox to int exactly, since unboxing to long, for
            // example, throws InvalidCastException.
            this[ItemType.MAXSectionCount] = new object[] { 32 };
            this[ItemType.Pins] = new object[] { PinType.StandardTacktOnRdge };
            // Only OKY1 is offered, and the sentence and step limits that follow are likewise
            // one-element arrays.
            this[ItemType.Sentence] = new object[] { StepTableType.OKY1 };
            this[ItemType.MAXSentenceCount] = new object[] { 16 };
            this[ItemType.MAXStepCount] = new object[] { 256 };

            // Eight bodies: four NY3P parts, then four NY3A parts ending in B. OptionTree_NY3AE
            // assigns this key again after this constructor returns.
            this[ItemType.ICBody] = new object[]
                                      {
                                          ICBody.NY3P005J,
                                          ICBody.NY3P010J,
                                          ICBody.NY3P016C,
                                          ICBody.NY3P016J,
                                          ICBody.NY3A003B,
                                          ICBody.NY3A006B,
                                          ICBody.NY3A009B,
                                          ICBody.NY3A012B
                                      };

            // There are two supply choices here, while LVRVoltage near the end takes a separate
            // set of four VoltageType members.
            this[ItemType.VDD] = new object[] { VoltageType.Volt5, VoltageType.Volt9 };

            // Both power-on switches list ON before OFF.
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF };

            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };

            // 27 members in strictly falling order of the number in their names, from F20000 to
            // F3800. The NY3 AC and NY3 BB lists match it, and NY3 CB adds F24000 in front.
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

            // The only value is None, so this entry leaves no choice.
            this[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };

            // Level comes before Tact; NY3 CB lists the same two in the reverse order.
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Level, PinTriggerFunciton.Tact };


            // Both pin I/O modes include input; the second also allows output.
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.InputOutput };

            // EL, UH and RI take PinTriggerMode1, PinTriggerMode2 and PinTriggerMode3 in turn,
            // each with two members.
            this[ItemType.EL] = new object[] { PinTriggerMode1.Low, PinTriggerMode1.High };

            this[ItemType.UH] = new object[] { PinTriggerMode2.Low, PinTriggerMode2.High };

            this[ItemType.RI] = new object[] { PinTriggerMode3.Rising, PinTriggerMode3.Falling };

            // Off is listed before On, as in NY3 AC and NY3 CB.
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Off, DebounceType.On };

            this[ItemType.PinInputType] = new object[]
                                              {
                                                  PinInputType.Floating, 
                                                  PinInputType.PullUp,
                                                  PinInputType.DarlUp,
                                                  PinInputType.BarringUp
                                              };

            // Four output types; NY3 BB and NY3 CB offer eight each.
            this[ItemType.PinOutputType] = new object[]
                                               {
                                                   PinOutputType.NormalSource,
                                                   PinOutputType.NormalSink,
                                                   PinOutputType.AntiNoise,
                                                   PinOutputType.Mration25
                                               };

            // Twelve factors. Unlike the NY3 AC, NY3 BB and NY3 CB lists, this one has no Mppus.
            this[ItemType.Factor] = new object[]
                                               {
                                                   VoiceEncodingFactor.Mppos, VoiceEncodingFactor.Mpneg, VoiceEncodingFactor.PdmposOn,
                                                   VoiceEncodingFactor.PdmnegOn, VoiceEncodingFactor.PwmposOn, VoiceEncodingFactor.PwmnegOn,
                                                   VoiceEncodingFactor.MlawOn, VoiceEncodingFactor.MlawOff, VoiceEncodingFactor.MdimOn,
                                                   VoiceEncodingFactor.MdimOff, VoiceEncodingFactor.PdmposOff, VoiceEncodingFactor.PwmposOff
                                               };

            // Four LVR voltages, the same set used by every table here.
            this[ItemType.LVRVoltage] = new object[] { VoltageType.Volt12, VoltageType.Volt18, VoltageType.Volt24, VoltageType.Volt36 };

            // Three decibel levels in rising order.
            this[ItemType.PWMAntiNoise] = new object[] { Decibel.DB0, Decibel.DB30, Decibel.DB60 };
        }
    }
}
