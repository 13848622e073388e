/*
 * Keeps a pitch-to-frequency map for pitch numbers 24 through 119, in which 57 maps to 440.0 and
 * every 12 steps about doubles the frequency, and trims it per instance for one oscillator and
 * tone path point. The constructor finds a start and end pitch for that combination in a nested
 * limit table and deletes that range from the instance's own map, leaving the map whole for
 * combinations the limit table lacks. GetFreqencyByPitch and ContainsPitch then answer only for
 * the pitches left, the first throwing on a miss and the second returning false.
 */
using Quaneno.MIDIConverter.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Utils
{
    /// <summary>
    /// NY8 Linear Pitch Frequency Table
    /// </summary>
    internal class TelteNixPitchFreqencyTable
    {
        // NY8 Linear Pitch Table
        // first = Pitch
        // second = Freqency
        private readonly Dictionary<int, double> _pitchFrequencyDic = new Dictionary<int, double>
        {
            { 24, 65.4} ,
            { 25, 69.3} ,
            { 26, 73.4} ,
            { 27, 77.8} ,
            { 28, 82.4} ,
            { 29, 87.3} ,
            { 30, 92.5} ,
            { 31, 98.0} ,
            { 32, 103.8}  ,
            { 33, 110.0}  ,
            { 34, 116.5}  ,
            { 35, 123.5}  ,
            { 36, 130.8}  ,
            { 37, 138.6}  ,
            { 38, 146.8}  ,
            { 39, 155.6}  ,
            { 40, 164.8}  ,
            { 41, 174.6}  ,
            { 42, 185.0}  ,
            { 43, 196.0}  ,
            { 44, 207.7}  ,
            { 45, 220.0}  ,
            { 46, 233.1}  ,
            { 47, 246.9}  ,
            { 48, 261.6}  ,
            { 49, 277.2}  ,
            { 50, 293.7}  ,
            { 51, 311.1}  ,
            { 52, 329.6}  ,
            { 53, 349.2}  ,
            { 54, 370.0}  ,
            { 55, 392.0}  ,
            { 56, 415.3}  ,
            { 57, 440.0}  ,
            { 58, 466.2}  ,
            { 59, 493.9}  ,
            { 60, 523.3}  ,
            { 61, 554.4}  ,
            { 62, 587.3}  ,
            { 63, 622.3}  ,
            { 64, 659.3}  ,
            { 65, 698.5}  ,
            { 66, 740.0}  ,
            { 67, 784.0}  ,
            { 68, 830.6}  ,
            { 69, 880.0}  ,
            { 70, 932.3}  ,
            { 71, 987.8}  ,
            { 72, 1046.5} ,
            { 73, 1108.7} ,
            { 74, 1174.7} ,
            { 75, 1244.5} ,
            { 76, 1318.5} ,
            { 77, 1396.9} ,
            { 78, 1480.0} ,
            { 79, 1568.0} ,
            { 80, 1661.2} ,
            { 81, 1760.0} ,
            { 82, 1864.7} ,
            { 83, 1975.5} ,
            { 84, 2093.0} ,
            { 85, 2217.5} ,
            { 86, 2349.3} ,
            { 87, 2489.0} ,
            { 88, 2637.0} ,
            { 89, 2793.8} ,
            { 90, 2960.0} ,
            { 91, 3136.0} ,
            { 92, 3322.4} ,
            { 93, 3520.0} ,
            { 94, 3729.3} ,
            { 95, 3951.1} ,
            { 96, 4186.0} ,
            { 97, 4434.9} ,
            { 98, 4698.6} ,
            { 99, 4978.0} ,
            { 100, 5274.0}  ,
            { 101, 5587.7}  ,
            { 102, 5919.9}  ,
            { 103, 6271.9}  ,
            { 104, 6644.9}  ,
            { 105, 7040.0}  ,
            { 106, 7458.6}  ,
            { 107, 7902.1}  ,
            { 108, 8372.0}  ,
            { 109, 8869.8}  ,
            { 110, 9397.3}  ,
            { 111, 9956.1}  ,
            { 112, 10548.1} ,
            { 113, 11175.3} ,
            { 114, 11839.8} ,
            { 115, 12543.9} ,
            { 116, 13289.8} ,
            { 117, 14080.0} ,
            { 118, 14917.2} ,
            { 119, 15804.3}
        };
        /// <summary>
        /// For each tone path point and oscillator the pair gives the first (Key) and last (Value)
        /// pitch the constructor deletes; every shown end is 119, and the start drops by 12 when
        /// the oscillator halves or the path point doubles, e.g. Osc_250000 gives 60, 48 and 36 at
        /// Point_4, Point_8 and Point_16. Point_4 has no Osc_8000000 row, and Point_16 none for
        /// Osc_62500 or Osc_125000.
        /// </summary>
        private readonly Dictionary<TelteNixTonePathPoint, Dictionary<TelteNixOscillator, KeyValuePair<int, int>>> _pitchFrequencylimit = new Dictionary<TelteNixTonePathPoint, Dictionary<TelteNixOscillator, KeyValuePair<int, int>>>()
        {
            {
                TelteNixTonePathPoint.Point_4 , new Dictionary<TelteNixOscillator, KeyValuePair<int, int>>()
                {
                    {TelteNixOscillator.Osc_62500 , new KeyValuePair<int,int>( 36 , 119) },
                    {TelteNixOscillator.Osc_125000 , new KeyValuePair<int,int>( 48 , 119) },
                    {TelteNixOscillator.Osc_250000 , new KeyValuePair<int,int>( 60 , 119) },
                    {TelteNixOscillator.Osc_500000 , new KeyValuePair<int,int>( 72 , 119) },
                    {TelteNixOscillator.Osc_1000000 , new KeyValuePair<int,int>( 84 , 119) },
                    {TelteNixOscillator.Osc_2000000 , new KeyValuePair<int,int>( 96 , 119) },
                    {TelteNixOscillator.Osc_4000000 , new KeyValuePair<int,int>( 108, 119) }
                }
            },
            {
                TelteNixTonePathPoint.Point_8,       new Dictionary<TelteNixOscillator, KeyValuePair<int,int>>()
                {
                    {TelteNixOscillator.Osc_125000 , new KeyValuePair<int,int>(36  ,119) },
                    {TelteNixOscillator.Osc_250000 , new KeyValuePair<int,int>(48  ,119) },
                    {TelteNixOscillator.Osc_500000 , new KeyValuePair<int,int>(60  ,119) },
                    {TelteNixOscillator.Osc_1000000,new KeyValuePair<int,int>(72  ,119) },
                    {TelteNixOscillator.Osc_2000000,new KeyValuePair<int,int>(84  ,119) },
                    {TelteNixOscillator.Osc_4000000,new KeyValuePair<int,int>(96  ,119) },
                    {TelteNixOscillator.Osc_8000000,new KeyValuePair<int,int>(108 ,119) }
                }
            },
            {
                TelteNixTonePathPoint.Point_16,     new Dictionary<TelteNixOscillator, KeyValuePair<int,int>>()
                {
                    {TelteNixOscillator.Osc_250000, new KeyValuePair<int,int>(36 ,119) },
                    {TelteNixOscillator.Osc_500000, new KeyValuePair<int,int>(48 ,119) },
                    {TelteNixOscillator.Osc_1000000,new KeyValuePair<int,int>(60 ,119) },
                    {TelteNixOscillator.Osc_2000000,new KeyValuePair<int,int>(72 ,119) },
                    {TelteNixOscillator.Osc_4000000,new KeyValuePair<int,int>(84 ,119) },
                    {TelteNixOscillator.Osc_8000000,new KeyValuePair<int,int>(96 ,119) }
                }
            }
        };

        internal TelteNixPitchFreqencyTable(TelteNixOscillator oscillator, TelteNixTonePathPoint tonePathPoint)
        {
            // An unlisted combination returns at once and leaves all 96 entries, pitches 24 to
            // 119, in place.
            if(!_pitchFrequencylimit.ContainsKey(tonePathPoint) || !_pitchFrequencylimit[tonePathPoint].ContainsKey(oscillator))
            {
                return; //not support
            }
            // Removal runs from Key to Value inclusive, e.g. Point_8 with Osc_1000000 deletes 72
            // through 119, 48 entries, leaving 24 to 71.
            var minPitch = _pitchFrequencylimit[tonePathPoint][oscillator].Key;
            while(minPitch <= _pitchFrequencylimit[tonePathPoint][oscillator].Value)
            {
                // Remove ignores a pitch already absent, and the map is an instance field built
                // per object, so removals never reach other TelteNixPitchFreqencyTable instances.
                _pitchFrequencyDic.Remove(minPitch);
                minPitch++;
            }
        }

        /// <summary>
        /// Returns the stored value for a remaining pitch and otherwise throws a plain Exception
        /// naming the pitch; with the Point_8 and Osc_1000000 table, 71 gives 987.8 and 72 throws.
        /// </summary>
        internal double GetFreqencyByPitch(int pitch)
        {
            if(_pitchFrequencyDic != null && _pitchFrequencyDic.ContainsKey(pitch))
            {
                return _pitchFrequencyDic[pitch];
            }
            throw new Exception(string.Format("Pitch = {0} not support.",pitch));
        }

        internal bool ContainsPitch(int pitch)
        {
            // Same condition as GetFreqencyByPitch, so true here means that call returns a value
            // instead of throwing.
            if (_pitchFrequencyDic != null && _pitchFrequencyDic.ContainsKey(pitch))
            {
                return true ;
            }
            return false;
        }
    }
}
