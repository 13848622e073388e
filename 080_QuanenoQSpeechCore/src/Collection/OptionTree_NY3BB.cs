/*
 * Fills an OptionTree with the NY3 BB group's value lists, each set once per instance through the
 * base indexer in the constructor. Unlike the NY3 A tables, it offers two pin types and two step
 * tables, OKY1 and OKY2, and gives its sentence and step limits as two-element arrays. It also
 * adds Toggle, SentenceSeq and InternlFeedback entries, sets no TriggerFunction or PWM, and offers
 * eight pin output types instead of four.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;

    using Quaneno.Core;

    /// <summary>
    /// The option tree NY 3 BB.
    /// </summary>
    internal class OptionTree_NY3BB : OptionTree
    {
        /// <summary>
        /// Each construction builds new arrays, so no list is shared between instances, and each
        /// key is set exactly once.
        /// </summary>
        public OptionTree_NY3BB()
        {
            // 16 sections, held as one boxed int that must be read back as int.
            this[ItemType.MAXSectionCount] = new object[] { 16 };

            // Two pin types, the edge form listed before the level form.
            this[ItemType.Pins] = new object[] { PinType.StandardTacktOnRdge, PinType.StandardTackOnLevel };

            // Two step tables. MAXSentenceCount and MAXStepCount below also hold two elements
            // each, the same count as this list.
            this[ItemType.Sentence] = new object[] { StepTableType.OKY1, StepTableType.OKY2 };

            // Both elements are 1, far below the 16 sentences of the NY3 A tables.
            this[ItemType.MAXSentenceCount] = new object[] { 1, 1 };

            // Both elements are 32 steps, against 256 in the NY3 A tables.
            this[ItemType.MAXStepCount] = new object[] { 32, 32 };

            // 15 bodies: six NY3P parts in C and J pairs, then nine NY3B parts with C or D
            // suffixes.
            this[ItemType.ICBody] = new object[]
                                      {
                                          ICBody.NY3P005J,
                                          ICBody.NY3P010J,
                                          ICBody.NY3P016C,
                                          ICBody.NY3P016J,
                                          ICBody.NY3P035C,
                                          ICBody.NY3P035J,
                                          ICBody.NY3B003C,
                                          ICBody.NY3B003D,
                                          ICBody.NY3B007D,
                                          ICBody.NY3B010C,
                                          ICBody.NY3B010D,
                                          ICBody.NY3B014C,
                                          ICBody.NY3B014D,
                                          ICBody.NY3B017C,
                                          ICBody.NY3B021C
                                      };
            // Two supply choices, the same pair as every table here.
            this[ItemType.VDD] = new object[] { VoltageType.Volt5, VoltageType.Volt9 };

            // The same 27 entries, in falling order, as the NY3 AB and NY3 AC lists.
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

            // The power-on switches list ON before OFF.
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF };

            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };

            // Toggle is set here and in NY3 CB.
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };

            // SentenceSeq appears only in this table.
            this[ItemType.SentenceSeq] = new object[] { SwitchType.ON, SwitchType.OFF };

            // Four feedback types with None last. NY3 CB puts None first and has Single where this
            // list has Retrigger.
            this[ItemType.InternlFeedback] = new object[]
                                                 {
                                                     InternalFeedbackType.Whole,
                                                     InternalFeedbackType.Retrigger,
                                                     InternalFeedbackType.Lock,
                                                     InternalFeedbackType.None
                                                 };

            // The trailing comma adds no element, so None is the only value.
            this[ItemType.StepOutputSignal] = new object[]
                                                             {
                                                                 StepOutputSignalType.None, 
                                                             };

            // Input is listed first, then input-output.
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.InputOutput };

            // EL, UH and RI each take two members of PinTriggerMode1, PinTriggerMode2 and
            // PinTriggerMode3.
            this[ItemType.EL] = new object[] { PinTriggerMode1.Low, PinTriggerMode1.High };

            this[ItemType.UH] = new object[] { PinTriggerMode2.Low, PinTriggerMode2.High };

            this[ItemType.RI] = new object[] { PinTriggerMode3.Rising, PinTriggerMode3.Falling };

            // On is listed before Off, the reverse of every other table in this set.
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.On, DebounceType.Off };

            // The four input types share the order used in every other table.
            this[ItemType.PinInputType] = new object[]
                                              {
                                                  PinInputType.Floating, 
                                                  PinInputType.PullUp,
                                                  PinInputType.DarlUp,
                                                  PinInputType.BarringUp
                                              };

            // Eight output types starting with NormalSink, where NY3 AB and NY3 AC start with
            // NormalSource. Mration50 appears only here.
            this[ItemType.PinOutputType] = new object[]
                                               {
                                                   PinOutputType.NormalSink,
                                                   PinOutputType.NormalSource,
                                                   PinOutputType.NormalPm,
                                                   PinOutputType.NormalNm,
                                                   PinOutputType.OpenDrain,
                                                   PinOutputType.AntiNoise,
                                                   PinOutputType.Mration25,
                                                   PinOutputType.Mration50
                                               };

            // Thirteen factors with Mppus first, matching NY3 AC and NY3 CB.
            this[ItemType.Factor] = new object[]
            {
                VoiceEncodingFactor.Mppus, VoiceEncodingFactor.Mppos, VoiceEncodingFactor.Mpneg, VoiceEncodingFactor.PdmposOn,
                VoiceEncodingFactor.PdmnegOn, VoiceEncodingFactor.PwmposOn, VoiceEncodingFactor.PwmnegOn,
                VoiceEncodingFactor.MlawOn, VoiceEncodingFactor.MlawOff, VoiceEncodingFactor.MdimOn,
                VoiceEncodingFactor.MdimOff, VoiceEncodingFactor.PdmposOff, VoiceEncodingFactor.PwmposOff
            };

            // Four LVR voltages, the same set as the other tables.
            this[ItemType.LVRVoltage] = new object[]
                                               {
                                                   VoltageType.Volt12, VoltageType.Volt18, VoltageType.Volt24,
                                                   VoltageType.Volt36
                                               };

            // Three decibel levels in rising order.
            this[ItemType.PWMAntiNoise] = new object[] { Decibel.DB0, Decibel.DB30, Decibel.DB60 };

        }
    }
}
