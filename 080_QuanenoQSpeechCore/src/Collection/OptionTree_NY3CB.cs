/*
 * Fills an OptionTree with the NY3 CB group's value lists, the largest table in this set, each set
 * once per instance through the base indexer in the constructor. Beyond the entries it shares with
 * the other tables, it adds a one-wire pin type with its own switch and input entry. It also adds
 * a mute-section limit, LVR, POP interrupt, anti-noise, reset and sink-current settings, and
 * separate section and step play-speed entries. Those two speed entries are read back from the
 * PlaySpeed entry, so PlaySpeed must be assigned before them.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Bin.Core.Options;

    using Quaneno.Core;

    /// <summary>
    /// The option tree NY 3 CB.
    /// </summary>
    internal class OptionTree_NY3CB : OptionTree
    {
        /// <summary>
        /// Each construction builds new arrays for the lists written here. The two speed entries
        /// near the end take whatever the indexer returns for PlaySpeed rather than building arrays
        /// of their own.
        /// </summary>
        public OptionTree_NY3CB()
        {
            // 500 sections, a single boxed int that must be unboxed as int.
            this[ItemType.MAXSectionCount] = new object[] { 500 };

            // MAXMuteSectionCount is set only in this table, also as 500.
            this[ItemType.MAXMuteSectionCount] = new object[] { 500 };

            // Three pin types; OneWire appears in no other table.
            this[ItemType.Pins] = new object[] { PinType.StandardTacktOnRdge, PinType.StandardTackOnLevel, PinType.OneWire };

            // Only OKY1 is offered, unlike the two step tables of NY3 BB.
            this[ItemType.Sentence] = new object[] { StepTableType.OKY1 };

            // 892 steps and, on the next entry, 32 sentences: the highest limits in this set.
            this[ItemType.MAXStepCount] = new object[] { 892 };

            this[ItemType.MAXSentenceCount] = new object[] { 32 };

            // 23 bodies: twelve NY3P parts in C and J pairs, then eleven NY3C parts ending in C.
            this[ItemType.ICBody] = new object[]
                                      {
                                          ICBody.NY3P005J,
                                          ICBody.NY3P010J,
                                          ICBody.NY3P016C,
                                          ICBody.NY3P016J,
                                          ICBody.NY3P035C,
                                          ICBody.NY3P035J,
                                          ICBody.NY3P065C,
                                          ICBody.NY3P065J,
                                          ICBody.NY3P087C,
                                          ICBody.NY3P087J,
                                          ICBody.NY3P115C,
                                          ICBody.NY3P115J,
                                          ICBody.NY3C003C,
                                          ICBody.NY3C005C,
                                          ICBody.NY3C007C,
                                          ICBody.NY3C010C,
                                          ICBody.NY3C016C,
                                          ICBody.NY3C021C,
                                          ICBody.NY3C027C,
                                          ICBody.NY3C035C,
                                          ICBody.NY3C043C,
                                          ICBody.NY3C054C,
                                          ICBody.NY3C065C
                                      };

            // The one-wire switch lists ON before OFF.
            this[ItemType.OneWire] = new object[] { SwitchType.ON, SwitchType.OFF };

            // The one-wire input offers one PinType member, the same one listed first in Pins.
            this[ItemType.OneWireInput] = new object[] { PinType.StandardTacktOnRdge };

            // Two supply choices, as in every table here.
            this[ItemType.VDD] = new object[] { VoltageType.Volt5, VoltageType.Volt9 };

            // The same two PWM values as in NY3 AC.
            this[ItemType.PWM] = new object[] { PWMTypes.DuologManual, PWMTypes.DuologAuto };

            // The two power-on switches list ON first.
            this[ItemType.PowerOnPlay] = new object[] { SwitchType.ON, SwitchType.OFF };

            this[ItemType.PowerOnLoop] = new object[] { SwitchType.ON, SwitchType.OFF };

            // LVR is an on/off switch here, while LVRVoltage near the end holds the voltage
            // choices.
            this[ItemType.LVR] = new object[] { SwitchType.ON, SwitchType.OFF };

            // POPInterrupt is set only in this table.
            this[ItemType.POPInterrupt] = new object[] { SwitchType.ON, SwitchType.OFF };

            // This anti-noise switch is separate from PWMAntiNoise and from the AntiNoise output
            // type.
            this[ItemType.AntiNoise] = new object[] { SwitchType.ON, SwitchType.OFF };

            // Toggle also appears in NY3 BB.
            this[ItemType.Toggle] = new object[] { SwitchType.ON, SwitchType.OFF };
            // Four feedback types with None first; Single takes the place of NY3 BB's Retrigger.
            this[ItemType.InternlFeedback] = new object[]
                                                 {
                                                     InternalFeedbackType.None,
                                                     InternalFeedbackType.Whole,
                                                     InternalFeedbackType.Single,
                                                     InternalFeedbackType.Lock
                                                 };

            // Input is listed first, then input-output.
            this[ItemType.PinIOMode] = new object[] { PinIoModeType.Input, PinIoModeType.InputOutput };

            // EL, UH and RI each take two members of their own PinTriggerMode enum.
            this[ItemType.EL] = new object[] { PinTriggerMode1.Low, PinTriggerMode1.High };

            this[ItemType.UH] = new object[] { PinTriggerMode2.Low, PinTriggerMode2.High };

            this[ItemType.RI] = new object[] { PinTriggerMode3.Rising, PinTriggerMode3.Falling };

            // Off is listed before On, as in NY3 AB and NY3 AC.
            this[ItemType.PIN_Debounce] = new object[] { DebounceType.Off, DebounceType.On };

            // Tact comes before Level, the reverse of NY3 AB and NY3 AC.
            this[ItemType.TriggerFunction] = new object[] { PinTriggerFunciton.Tact, PinTriggerFunciton.Level };

            // Reset offers two switch values and appears only in this table.
            this[ItemType.Reset] = new object[] { OKYResetSwitch.MCU_Reset, OKYResetSwitch.OKY_Reset };

            // Three sink-current levels, a setting found only in this table.
            this[ItemType.SinkCurrent] = new object[] { SinkCurrentType.Normal, SinkCurrentType.Middle, SinkCurrentType.High };

            // The four input types share the order used in every other table.
            this[ItemType.PinInputType] = new object[]
                                              {
                                                  PinInputType.Floating,
                                                  PinInputType.PullUp,
                                                  PinInputType.DarlUp,
                                                  PinInputType.BarringUp
                                              };

            // Eight output types. Mration12 and Mration75 are used here, where NY3 BB has
            // Mration25 and Mration50.
            this[ItemType.PinOutputType] = new object[]
                                               {
                                                   PinOutputType.NormalNm,
                                                   PinOutputType.NormalPm,
                                                   PinOutputType.NormalSink,
                                                   PinOutputType.NormalSource,
                                                   PinOutputType.Mration12,
                                                   PinOutputType.OpenDrain,
                                                   PinOutputType.AntiNoise,
                                                   PinOutputType.Mration75
                                               };

            // 28 entries: the 27 of the other tables with F24000 added in front.
            this[ItemType.PlaySpeed] = new object[]
                                                  {
                                                      PlaySpeed.F24000,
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

            // This reads the PlaySpeed entry back through the indexer, so it must follow the
            // PlaySpeed assignment; placed earlier, it would read whatever that key held before
            // the assignment.
            this[ItemType.SectionPlaySpeed] = this[ItemType.PlaySpeed];

            // For the same reason, this also depends on the PlaySpeed assignment above it.
            this[ItemType.StepPlaySpeed] = this[ItemType.PlaySpeed];

            // The trailing comma adds no element; the only value is None.
            this[ItemType.StepOutputSignal] = new object[]
                                                             {
                                                                 StepOutputSignalType.None, 
                                                             };

            // Thirteen factors with Mppus first, matching NY3 AC and NY3 BB.
            this[ItemType.Factor] = new object[]
            {
                VoiceEncodingFactor.Mppus, VoiceEncodingFactor.Mppos, VoiceEncodingFactor.Mpneg, VoiceEncodingFactor.PdmposOn,
                VoiceEncodingFactor.PdmnegOn, VoiceEncodingFactor.PwmposOn, VoiceEncodingFactor.PwmnegOn,
                VoiceEncodingFactor.MlawOn, VoiceEncodingFactor.MlawOff, VoiceEncodingFactor.MdimOn,
                VoiceEncodingFactor.MdimOff, VoiceEncodingFactor.PdmposOff, VoiceEncodingFactor.PwmposOff
            };

            // Four LVR voltages, used together with the LVR switch above.
            this[ItemType.LVRVoltage] = new object[]
            {
                VoltageType.Volt12, VoltageType.Volt18, VoltageType.Volt24, VoltageType.Volt36
            };

            // Three decibel levels, the same as every table here.
            this[ItemType.PWMAntiNoise] = new object[] { Decibel.DB0, Decibel.DB30, Decibel.DB60 };

        }
    }
}
