/*
 * Sets up the FM8PE53M option table by running the FM8PE53B base constructor and then assigning
 * five entries keyed by ConfigTypes. Each entry is an Option<T> or a MultiOption<T> whose
 * dictionary maps raw byte codes to enum values. The two MultiOption entries are built from the
 * same pair of tuples, and the Oscillator_Frequency table repeats both code tables built before
 * it.
 */
using Quaneno.BelnoRen.Core.Feeling;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection {
    class FM8PE53M_ConfigCollection :FM8PE53B_ConfigCollection {

        /// <summary>
        /// base() runs before this body, so each assignment below happens after anything the base
        /// constructor stored under the same key.
        /// </summary>
        internal FM8PE53M_ConfigCollection()
            : base() {
            // Codes 0x04 and 0x05 both map to IRC, so the enum value alone does not give back a
            // single code. There is no entry for 0x06. ERIC sits at 0x07 here but at 0x0F in
            // Oscillator_Frequency.
            this[ConfigTypes.Internal_Oscillator_Frequency] = new Option<OscillatorType>(0x00, 0x00, 0x03, null,
                new Dictionary<byte, OscillatorType>(){
                    {0x00,OscillatorType.ERC},
                    {0x01,OscillatorType.HF},
                    {0x02,OscillatorType.XT},
                    {0x03,OscillatorType.LF},
                    {0x04,OscillatorType.IRC},
                    {0x05,OscillatorType.IRC},
                    {0x07,OscillatorType.ERIC},
                }
            );
            // The keys mix decimal and hex literals: 12 and 13 are 0x0C and 0x0D.
            this[ConfigTypes.Internal_Hight_IRC_Frequency] = new MultiOption<OscillatorClockType>(null, new Dictionary<byte, OscillatorClockType>(){ 
                {04,OscillatorClockType.Hz_4M},
                {12,OscillatorClockType.Hz_8M},
                {13,OscillatorClockType.Hz_1M},
                {05,OscillatorClockType.Hz_445K},
            }, new Tuple<int, byte, byte>(0, 0x00, 0x03), new Tuple<int, byte, byte>(1, 0x08, 0x01)
            );

            // Joins codes 0x00–0x03 from Internal_Oscillator_Frequency with the four IRC codes of
            // Internal_Hight_IRC_Frequency and uses the same two tuples.
            this[ConfigTypes.Oscillator_Frequency] = new MultiOption<OscillatorFrequencyType>(null, new Dictionary<byte, OscillatorFrequencyType>(){ 
                {0x00,OscillatorFrequencyType.ERC},
                {0x01,OscillatorFrequencyType.HF},
                {0x02,OscillatorFrequencyType.XT},
                {0x03,OscillatorFrequencyType.LF},
                {04,OscillatorFrequencyType.IRC_Hz_4M},
                {12,OscillatorFrequencyType.IRC_Hz_8M},
                {13,OscillatorFrequencyType.IRC_Hz_1M},
                {05,OscillatorFrequencyType.IRC_Hz_455K},
                {0x0F,OscillatorFrequencyType.ERIC},
            }, new Tuple<int, byte, byte>(0, 0x00, 0x03), new Tuple<int, byte, byte>(1, 0x08, 0x01)
            );

            // This entry and OpenDrain take first argument 1 rather than 0. Their default is the
            // value mapped to code 0, where the oscillator entries pass null.
            this[ConfigTypes.Internal_InstructionClockOutput] = new Option<OscoutTypes>(1, 0x09, 0x01, OscoutTypes.OSCO, new Dictionary<byte, OscoutTypes>(){
                    {0,OscoutTypes.OSCO},
                    {1,OscoutTypes.IOB4}
            });

            this[ConfigTypes.OpenDrain] = new Option<OpenDrainTypes>(1, 0x07, 0x01, OpenDrainTypes.Enabled_IOB3, new Dictionary<byte, Quaneno.BelnoRen.Core.Feeling.OpenDrainTypes>(){
                    {0,OpenDrainTypes.Enabled_IOB3},
                    {1,OpenDrainTypes.Disabled_IOB3}
            });
        }
    }
}
