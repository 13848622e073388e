/*
 * Estimates the peak CPU loading that a MIDI song places on an NX1-family chip, and can also
 * produce a loading curve and a per-section text report. GetCpuLoading first extends each note
 * past its note-off by a release time, which GetReleaseTime derives from the instrument database
 * envelope. It then cuts the song at every distinct start and end time into sections and collects
 * the notes sounding in each one. Each note's loading comes from NoteLoadingCurve2, a fifth-degree
 * polynomial in the pitch shift whose coefficients are interpolated between reference timbre
 * rates. Per section, the largest loadings up to the MIDI channel count are summed. The busiest
 * section plus a system base load is scaled by a clock ratio, a 12K divisor, a chip factor and a
 * fixed offset, using static lookup tables that are built once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Audio.Midi;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Utils
{
    /// <summary>
    /// Static helper that holds the lookup tables and the steps of the estimate. GetCpuLoading is
    /// the entry point; it calls the chip, ratio, factor, release-time and list-file helpers in
    /// turn and builds a NoteLoadingCurve2 for the per-note values.
    /// </summary>
    static class NX1CpuLoading
    {


        /// <summary>
        /// Multiplier applied to the summed loading for the OTP series, keyed by system clock in
        /// hertz. 32 MHz is the unit entry and each value is about 32 MHz divided by the clock (16
        /// MHz gives 2). When the configured clock is not a key, GetLoadingRatio takes the nearest
        /// one.
        /// </summary>
        internal static Dictionary<int, double> OTPLoadingRatio = new Dictionary<int, double>() { { 12000000, 2.667 }, { 16000000, 2 }, { 24000000, 1.33 }, { 32000000, 1 } };
        /// <summary>
        /// Clock multiplier table for the NX12F series. Here 48 MHz is the unit entry and each
        /// value equals 48 MHz divided by the clock, e.g. 24 MHz gives 2 and 40 MHz gives 1.2.
        /// </summary>
        internal static Dictionary<int, double> NX12FLoadingRatio = new Dictionary<int, double>
            {
                { 12000000, 4.000 },
                { 16000000, 3.000 },
                { 24000000, 2.000 },
                { 32000000, 1.500 },
                { 40000000, 1.200 },
                { 48000000, 1.000 }
            };
        /// <summary>
        /// Clock multiplier table for the NX11F series. 40 MHz is the unit entry and the values are
        /// about 40 MHz divided by the clock, e.g. 16 MHz gives 2.5. Clocks above 40 MHz fall back
        /// to the nearest key.
        /// </summary>
        internal static Dictionary<int, double> NX11FLoadingRatio = new Dictionary<int, double>
            {
                { 12000000, 3.330 },
                { 16000000, 2.500 },
                { 24000000, 1.667 },
                { 32000000, 1.250 },
                { 40000000, 1.000 }
            };

        /// <summary>
        /// Fixed percentage added last, after every ratio and factor. It applies to the reported
        /// maximum and to each non-silent point of the loading curve, and it is printed in the list
        /// file header.
        /// </summary>
        private const double LoadingOffset = 5;
        /// <summary>
        /// Output sample rates in hertz. Polynomial tables exist only for 16K, 24K and 32K. 12K
        /// output is evaluated with the 24K tables, and GetCpuLoading later divides the 12K total
        /// by 1.2.
        /// </summary>
        private const double OutputSampleRate12K = 12000;
        private const double OutputSampleRate16K = 16000;
        private const double OutputSampleRate24K = 24000;
        private const double OutputSampleRate32K = 32000;

        /// <summary>
        /// Timbre (source sample) rates in hertz that key the polynomial tables. A timbre rate
        /// between two of them gets coefficients blended linearly from its neighbours, and rates
        /// outside 16000 to 44100 are clamped first.
        /// </summary>
        private const double TimbreSampleRate16K = 16000;
        private const double TimbreSampleRate22K = 22050;
        private const double TimbreSampleRate32K = 32000;
        private const double TimbreSampleRate44K = 44100;



        /// <summary>
        /// Output rates GetLoading accepts; any other configured rate gives a per-note loading of
        /// 0. 12K is listed, but GetLoading has already replaced it with 24K before it checks this
        /// list.
        /// </summary>
        private static readonly List<double> SupportOutputSampleRate = new List<double>() { OutputSampleRate12K, OutputSampleRate16K, OutputSampleRate24K, OutputSampleRate32K };







        /// <summary>
        /// Orders notes by start tick, then by computed release time. Each channel's list is sorted
        /// with it so the section scan in GetCpuLoading can stop at the first note starting after a
        /// section and resume from a stored index.
        /// </summary>
        class NoteEventTimeComparer : IComparer<NoteOnEventInfo>
        {
            /// <summary>
            /// Release time per note from GetReleaseTime. When this is null, or when either note is
            /// missing from it, notes with equal start ticks compare as equal.
            /// </summary>
            public Dictionary<NoteOnEventInfo, double> ReleaseTimeDictionary { get; set; }

            public int Compare(NoteOnEventInfo ev1, NoteOnEventInfo ev2)
            {
                int ret = 0;

                // A null on either side compares as equal instead of throwing.
                if ((ev1 == null) || (ev2 == null))
                {
                    return ret;
                }


                // Example: start ticks 480 and 960 give -1; two notes both at 480 fall through to
                // the release-time comparison.
                if (ev1.AbsoluteTime != ev2.AbsoluteTime)
                {
                    if (ev1.AbsoluteTime < ev2.AbsoluteTime)
                    {
                        ret = -1;
                    }
                    else
                    {
                        ret = 1;
                    }
                }
                else
                {
                    // With equal starts, the note with the shorter release sorts first. Equal
                    // release times leave ret at 0, and because List.Sort is not stable, such
                    // notes can end up in either order.
                    if (this.ReleaseTimeDictionary != null)
                    {
                        if (this.ReleaseTimeDictionary.ContainsKey(ev1) && this.ReleaseTimeDictionary.ContainsKey(ev2))
                        {
                            var ev1ReleaseTime = this.ReleaseTimeDictionary[ev1];
                            var ev2ReleaseTime = this.ReleaseTimeDictionary[ev2];

                            if (ev1ReleaseTime != ev2ReleaseTime)
                            {
                                if (ev1ReleaseTime < ev2ReleaseTime) ret = -1;
                                else ret = 1;
                            }
                        }
                    }
                }

                return ret;
            }
        }
        /// <summary>
        /// Computes the per-note loading percentage from fitted coefficient tables. The tables are
        /// nested by encoding name, SPI access mode, output sample rate and reference timbre rate,
        /// and each ends in six coefficients ordered from the fifth-power term down to the
        /// constant.
        /// </summary>
        internal class NoteLoadingCurve2
        {
            /// <summary>
            /// Output sample rate value
            /// </summary>
            double _outputSampleRate = 0;

            /// <summary>
            /// Timbre sample rate value
            /// </summary>
            double _timbreSampleRate = 0;

            /// <summary>
            /// Base pitch value
            /// </summary>
            int _basePitch = 0;


            /// <summary>
            /// The four reference timbre rates in ascending order. GetLoading indexes this list
            /// with a position counted from the lower three rates, so it must stay ascending and
            /// hold exactly the keys used in the tables.
            /// </summary>
            readonly List<double> ReferenceTimebreSampleRates = new List<double>() { TimbreSampleRate16K, TimbreSampleRate22K, TimbreSampleRate32K, TimbreSampleRate44K };

            static Dictionary<double, double[]> OtpPcm16K_Spi_111;
            static Dictionary<double, double[]> OtpPcm24K_Spi_111;
            internal static Dictionary<double, double[]> OtpPcm32K_Spi_111;
            internal static Dictionary<double, double[]> OtpUlaw16K_Spi_111;
            internal static Dictionary<double, double[]> OtpUlaw24K_Spi_111;
            internal static Dictionary<double, double[]> OtpUlaw32K_Spi_111;
            internal static Dictionary<double, double[]> OtpPcm16K_Spi_144;
            internal static Dictionary<double, double[]> OtpPcm24K_Spi_144;
            internal static Dictionary<double, double[]> OtpPcm32K_Spi_144;
            internal static Dictionary<double, double[]> OtpUlaw16K_Spi_144;
            internal static Dictionary<double, double[]> OtpUlaw24K_Spi_144;
            internal static Dictionary<double, double[]> OtpUlaw32K_Spi_144;
            static Dictionary<double, Dictionary<double, double[]>> OtpPcm_Spi_111;
            internal static Dictionary<double, Dictionary<double, double[]>> OtpUlaw_Spi_111;
            internal static Dictionary<double, Dictionary<double, double[]>> OtpPcm_Spi_144;
            internal static Dictionary<double, Dictionary<double, double[]>> OtpUlaw_Spi_144;


            /// <summary>
            /// Per-encoding tables keyed by SPI mode. Each value maps an output rate to a map from
            /// timbre rate to coefficients.
            /// </summary>
            internal static Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>> Otp_Pcm;
            internal static Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>> Otp_Ulaw;
            internal static Dictionary<double, double[]> EFPcm16K_Spi_111;
            internal static Dictionary<double, double[]> EFPcm24K_Spi_111;
            internal static Dictionary<double, double[]> EFPcm32K_Spi_111;
            internal static Dictionary<double, double[]> EFUlaw16K_Spi_111;
            internal static Dictionary<double, double[]> EFUlaw24K_Spi_111;
            internal static Dictionary<double, double[]> EFUlaw32K_Spi_111;
            internal static Dictionary<double, double[]> EFPcm16K_Spi_144;
            internal static Dictionary<double, double[]> EFPcm24K_Spi_144;
            internal static Dictionary<double, double[]> EFPcm32K_Spi_144;
            internal static Dictionary<double, double[]> EFUlaw16K_Spi_144;
            internal static Dictionary<double, double[]> EFUlaw24K_Spi_144;
            internal static Dictionary<double, double[]> EFUlaw32K_Spi_144;
            internal static Dictionary<double, Dictionary<double, double[]>> EFPcm_Spi_111;
            internal static Dictionary<double, Dictionary<double, double[]>> EFUlaw_Spi_111;
            internal static Dictionary<double, Dictionary<double, double[]>> EFPcm_Spi_144;
            internal static Dictionary<double, Dictionary<double, double[]>> EFUlaw_Spi_144;
            internal static Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>> EF_Pcm;
            internal static Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>> EF_Ulaw;

            /// <summary>
            /// Top-level tables chosen by chip: EF_Factor for NX1EF and OTP_Factor for every other
            /// series. Both are keyed by the "PCM" and "uLaw" strings that GetLoading builds, so
            /// the spelling must match exactly.
            /// </summary>
            internal static Dictionary<string, Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>> OTP_Factor;
            internal static Dictionary<string, Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>> EF_Factor;

            /// <summary>
            /// Runs once, before the type is first used, and fills every table. GetLoading indexes
            /// without checking, so each mix of two encodings, two SPI modes, three output rates
            /// and four timbre rates must be present, or the lookup throws KeyNotFoundException.
            /// </summary>
            static NoteLoadingCurve2()
            {

                #region OTP Defaule 11MHz
                // Tables for the 11 MHz SPI mode, one per output rate, each keyed by the four
                // reference timbre rates. GetLoading reads the two entries that bracket the timbre
                // rate and blends them coefficient by coefficient.
                OtpPcm16K_Spi_111 = new Dictionary<double, double[]>();
                OtpPcm16K_Spi_111.Add(TimbreSampleRate16K, new double[] { 0.0000000012, 0.0000000311, -0.0000004464, -0.0000068476, 0.0005386651, 0.0521361965 });
                OtpPcm16K_Spi_111.Add(TimbreSampleRate22K, new double[] { -0.0000000005, 0.0000000453, 0.0000013445, -0.0000027557, 0.0003658072, 0.0550674839 });
                OtpPcm16K_Spi_111.Add(TimbreSampleRate32K, new double[] { -0.0000000002, 0.0000000247, 0.000001766, 0.0000294667, 0.0006219257, 0.0578395396 });
                OtpPcm16K_Spi_111.Add(TimbreSampleRate44K, new double[] { -0.0000000001, -0.0000000228, 0.0000014225, 0.0000708246, 0.0012281871, 0.0625327431 });

                OtpPcm24K_Spi_111 = new Dictionary<double, double[]>();
                OtpPcm24K_Spi_111.Add(TimbreSampleRate16K, new double[] { 0.0000000018, 0.0000000097, -0.000001332, 0.0000023713, 0.0008510212, 0.0595628305 });
                OtpPcm24K_Spi_111.Add(TimbreSampleRate22K, new double[] { 0.0000000008, 0.0000000424, -0.0000002581, -0.0000111121, 0.0007382349, 0.0643629946 });
                OtpPcm24K_Spi_111.Add(TimbreSampleRate32K, new double[] { -0.0000000003, 0.0000000556, 0.0000015882, -0.0000004728, 0.0005985839, 0.0684478892 });
                OtpPcm24K_Spi_111.Add(TimbreSampleRate44K, new double[] { -0.0000000012, 0.0000000175, 0.0000028441, 0.0000429383, 0.0007706509, 0.0720747741 });

                OtpPcm32K_Spi_111 = new Dictionary<double, double[]>();
                OtpPcm32K_Spi_111.Add(TimbreSampleRate16K, new double[] { 0.0000000011, -0.0000000047, -0.0000008065, 0.0000161969, 0.0008936806, 0.0610025421 });
                OtpPcm32K_Spi_111.Add(TimbreSampleRate22K, new double[] { 0.0000000018, 0.0000000277, -0.0000012893, -0.0000028375, 0.0010589104, 0.0669387089 });
                OtpPcm32K_Spi_111.Add(TimbreSampleRate32K, new double[] { 0.000000002, 0.000000068, -0.0000005476, -0.0000161155, 0.0010053763, 0.0733025079 });
                OtpPcm32K_Spi_111.Add(TimbreSampleRate44K, new double[] { 0.0000000002, 0.0000000665, 0.0000017787, 0.0000047372, 0.0008412286, 0.0781796192 });

                OtpUlaw16K_Spi_111 = new Dictionary<double, double[]>();
                OtpUlaw16K_Spi_111.Add(TimbreSampleRate16K, new double[] { 0.0000000003, 0.0000000186, 0.000000016, 0.0000048982, 0.0008251882, 0.057400278 });
                OtpUlaw16K_Spi_111.Add(TimbreSampleRate22K, new double[] { -0.0000000007, 0.0000000198, 0.0000010347, 0.0000111767, 0.0008427278, 0.0621661731 });
                OtpUlaw16K_Spi_111.Add(TimbreSampleRate32K, new double[] { 0.0000000001, 0.0000000168, 0.000000953, 0.0000276598, 0.0011544047, 0.0685731034 });
                OtpUlaw16K_Spi_111.Add(TimbreSampleRate44K, new double[] { 0.0000000007, 0.0000000042, 0.0000006572, 0.0000488234, 0.0016431577, 0.0760344619 });

                OtpUlaw24K_Spi_111 = new Dictionary<double, double[]>();
                OtpUlaw24K_Spi_111.Add(TimbreSampleRate16K, new double[] { 0.0000000011, 0.0000000070, -0.0000007831, 0.0000134158, 0.0011272657, 0.0651170545 });
                OtpUlaw24K_Spi_111.Add(TimbreSampleRate22K, new double[] { 0.0000000003, 0.0000000232, 0.0000000471, 0.0000086146, 0.0011846810, 0.0716486043 });
                OtpUlaw24K_Spi_111.Add(TimbreSampleRate32K, new double[] { -0.0000000005, 0.0000000272, 0.0000012055, 0.0000174344, 0.0012907772, 0.0795850483 });
                OtpUlaw24K_Spi_111.Add(TimbreSampleRate44K, new double[] { -0.0000000004, 0.0000000153, 0.0000015345, 0.0000394486, 0.0016125566, 0.0877738522 });

                OtpUlaw32K_Spi_111 = new Dictionary<double, double[]>();
                OtpUlaw32K_Spi_111.Add(TimbreSampleRate16K, new double[] { 0.0000000003, -0.0000000122, -0.0000003286, 0.0000276216, 0.0011864849, 0.0668639512 });
                OtpUlaw32K_Spi_111.Add(TimbreSampleRate22K, new double[] { 0.0000000016, 0.0000000148, -0.0000010292, 0.0000160652, 0.0014953053, 0.0743763747 });
                OtpUlaw32K_Spi_111.Add(TimbreSampleRate32K, new double[] { 0.0000000011, 0.0000000444, -0.0000000996, 0.0000081053, 0.0016419360, 0.0844409461 });
                OtpUlaw32K_Spi_111.Add(TimbreSampleRate44K, new double[] { 0.0000000002, 0.0000000441, 0.0000011376, 0.0000217354, 0.0017823385, 0.0937636056 });
                #endregion

                #region OTP Defaule 14.7MHz
                // Same layout for the 14.7 MHz SPI mode. GetLoading also uses these tables when
                // the configuration selects the 14.7 MHz DCS mode.
                OtpPcm16K_Spi_144 = new Dictionary<double, double[]>();
                OtpPcm16K_Spi_144.Add(TimbreSampleRate16K, new double[] { 0.0000000003, 0.0000000152, -0.0000001542, -0.0000038206, 0.0005065755, 0.0466759342 });
                OtpPcm16K_Spi_144.Add(TimbreSampleRate22K, new double[] { -0.0000000008, 0.0000000133, 0.0000008169, -0.0000000812, 0.0004098098, 0.0493499746 });
                OtpPcm16K_Spi_144.Add(TimbreSampleRate32K, new double[] { -0.0000000003, 0.0000000055, 0.0000007769, 0.0000115011, 0.0005081853, 0.0523320408 });
                OtpPcm16K_Spi_144.Add(TimbreSampleRate44K, new double[] { 0.0000000008, 0.0000000010, 0.0000001384, 0.0000227619, 0.0007794023, 0.0558031052 });

                OtpPcm24K_Spi_144 = new Dictionary<double, double[]>();
                OtpPcm24K_Spi_144.Add(TimbreSampleRate16K, new double[] { 0.0000000011, 0.0000000034, -0.0000009849, 0.0000044318, 0.0008194993, 0.0541212787 });
                OtpPcm24K_Spi_144.Add(TimbreSampleRate22K, new double[] { 0.0000000004, 0.0000000216, -0.0000002785, -0.0000054035, 0.0007612570, 0.0586544707 });
                OtpPcm24K_Spi_144.Add(TimbreSampleRate32K, new double[] { -0.0000000007, 0.0000000213, 0.0000009353, -0.0000012202, 0.0006438325, 0.0631232584 });
                OtpPcm24K_Spi_144.Add(TimbreSampleRate44K, new double[] { -0.0000000005, 0.0000000061, 0.0000010778, 0.0000147545, 0.0007256308, 0.0669841636 });

                OtpPcm32K_Spi_144 = new Dictionary<double, double[]>();
                OtpPcm32K_Spi_144.Add(TimbreSampleRate16K, new double[] { 0.0000000004, -0.0000000142, -0.0000005554, 0.0000180807, 0.0008828368, 0.0557026832 });
                OtpPcm32K_Spi_144.Add(TimbreSampleRate22K, new double[] { 0.0000000013, 0.0000000113, -0.0000011217, 0.0000027925, 0.0010476666, 0.0612376141 });
                OtpPcm32K_Spi_144.Add(TimbreSampleRate32K, new double[] { 0.0000000006, 0.0000000339, -0.0000002338, -0.0000083800, 0.0009842937, 0.0677306292 });
                OtpPcm32K_Spi_144.Add(TimbreSampleRate44K, new double[] { -0.0000000005, 0.0000000261, 0.0000009629, 0.0000004266, 0.0008878571, 0.0728821930 });

                OtpUlaw16K_Spi_144 = new Dictionary<double, double[]>();
                OtpUlaw16K_Spi_144.Add(TimbreSampleRate16K, new double[] { 0.0000000003, 0.0000000181, 0.0000000149, 0.0000052746, 0.0008247534, 0.0525390485 });
                OtpUlaw16K_Spi_144.Add(TimbreSampleRate22K, new double[] { -0.0000000003, 0.0000000234, 0.0000008542, 0.0000099185, 0.0008614446, 0.0574083225 });
                OtpUlaw16K_Spi_144.Add(TimbreSampleRate32K, new double[] { 0.0000000005, 0.0000000224, 0.0000007636, 0.0000252072, 0.0011718392, 0.0638706080 });
                OtpUlaw16K_Spi_144.Add(TimbreSampleRate44K, new double[] { 0.0000000007, 0.0000000050, 0.0000006711, 0.0000490229, 0.0016467563, 0.0712444638 });

                OtpUlaw24K_Spi_144 = new Dictionary<double, double[]>();
                OtpUlaw24K_Spi_144.Add(TimbreSampleRate16K, new double[] { 0.0000000011, 0.0000000064, -0.0000007319, 0.0000136757, 0.0011204999, 0.0602559032 });
                OtpUlaw24K_Spi_144.Add(TimbreSampleRate22K, new double[] { 0.0000000003, 0.0000000230, 0.0000000874, 0.0000086176, 0.0011809244, 0.0668550136 });
                OtpUlaw24K_Spi_144.Add(TimbreSampleRate32K, new double[] { -0.0000000001, 0.0000000334, 0.0000010016, 0.0000148418, 0.0013101279, 0.0748856646 });
                OtpUlaw24K_Spi_144.Add(TimbreSampleRate44K, new double[] { 0.0000000001, 0.0000000208, 0.0000012715, 0.0000373683, 0.0016378278, 0.0830231137 });

                OtpUlaw32K_Spi_144 = new Dictionary<double, double[]>();
                OtpUlaw32K_Spi_144.Add(TimbreSampleRate16K, new double[] { 0.0000000007, -0.0000000066, -0.0000004734, 0.0000255276, 0.0012039045, 0.0621655000 });
                OtpUlaw32K_Spi_144.Add(TimbreSampleRate22K, new double[] { 0.0000000017, 0.0000000202, -0.0000010501, 0.0000134886, 0.0015005020, 0.0698600141 });
                OtpUlaw32K_Spi_144.Add(TimbreSampleRate32K, new double[] { 0.0000000013, 0.0000000492, -0.0000001183, 0.0000069952, 0.0016393049, 0.0797279615 });
                OtpUlaw32K_Spi_144.Add(TimbreSampleRate44K, new double[] { 0.0000000003, 0.0000000494, 0.0000011909, 0.0000210458, 0.0017767990, 0.0891290227 });
                #endregion

                // Groups the per-output-rate tables. There is no 12K key, so GetLoading
                // substitutes 24K before looking anything up.
                OtpPcm_Spi_111 = new Dictionary<double, Dictionary<double, double[]>>();
                OtpPcm_Spi_111.Add(OutputSampleRate16K, OtpPcm16K_Spi_111);
                OtpPcm_Spi_111.Add(OutputSampleRate24K, OtpPcm24K_Spi_111);
                OtpPcm_Spi_111.Add(OutputSampleRate32K, OtpPcm32K_Spi_111);

                OtpUlaw_Spi_111 = new Dictionary<double, Dictionary<double, double[]>>();
                OtpUlaw_Spi_111.Add(OutputSampleRate16K, OtpUlaw16K_Spi_111);
                OtpUlaw_Spi_111.Add(OutputSampleRate24K, OtpUlaw24K_Spi_111);
                OtpUlaw_Spi_111.Add(OutputSampleRate32K, OtpUlaw32K_Spi_111);

                OtpPcm_Spi_144 = new Dictionary<double, Dictionary<double, double[]>>();
                OtpPcm_Spi_144.Add(OutputSampleRate16K, OtpPcm16K_Spi_144);
                OtpPcm_Spi_144.Add(OutputSampleRate24K, OtpPcm24K_Spi_144);
                OtpPcm_Spi_144.Add(OutputSampleRate32K, OtpPcm32K_Spi_144);


                OtpUlaw_Spi_144 = new Dictionary<double, Dictionary<double, double[]>>();
                OtpUlaw_Spi_144.Add(OutputSampleRate16K, OtpUlaw16K_Spi_144);
                OtpUlaw_Spi_144.Add(OutputSampleRate24K, OtpUlaw24K_Spi_144);
                OtpUlaw_Spi_144.Add(OutputSampleRate32K, OtpUlaw32K_Spi_144);




                // Only the _11MHz and _14_7MHz keys exist; GetLoading maps every other access mode
                // onto one of these two before indexing.
                Otp_Pcm = new Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>();
                Otp_Pcm.Add(SpiAccessMode._11MHz, OtpPcm_Spi_111);
                Otp_Pcm.Add(SpiAccessMode._14_7MHz, OtpPcm_Spi_144);

                Otp_Ulaw = new Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>();
                Otp_Ulaw.Add(SpiAccessMode._11MHz, OtpUlaw_Spi_111);
                Otp_Ulaw.Add(SpiAccessMode._14_7MHz, OtpUlaw_Spi_144);


                #region EF Defaule 11MHz
                // The EF tables write the timbre keys as literals. These must equal the constants
                // in ReferenceTimebreSampleRates exactly (22050, for example), or the double-keyed
                // lookup in GetLoading fails.
                EFPcm16K_Spi_111 = new Dictionary<double, double[]>();
                EFPcm16K_Spi_111.Add(16000, new double[] { 0.0000000001, 0.0000000336, 0.0000007599, 0.0000038329, 0.0004469482, 0.0519506837 });
                EFPcm16K_Spi_111.Add(22050, new double[] { -0.0000000010, 0.0000000267, 0.0000018836, 0.0000213894, 0.0005463258, 0.0551275716 });
                EFPcm16K_Spi_111.Add(32000, new double[] { 0.0000000004, 0.0000000086, 0.0000011418, 0.0000517121, 0.0011641323, 0.0593969114 });
                EFPcm16K_Spi_111.Add(44100, new double[] { 0.0000000028, 0.0000000112, -0.0000003350, 0.0000731672, 0.0020463398, 0.0678503893 });

                EFPcm24K_Spi_111 = new Dictionary<double, double[]>();
                EFPcm24K_Spi_111.Add(16000, new double[] { 0.0000000026, 0.0000000295, -0.0000013962, -0.0000017596, 0.0007935257, 0.0587739826 });
                EFPcm24K_Spi_111.Add(22050, new double[] { 0.0000000001, 0.0000000474, 0.0000009048, 0.0000012721, 0.0006053891, 0.0628003593 });
                EFPcm24K_Spi_111.Add(32000, new double[] { -0.0000000017, 0.0000000299, 0.0000028558, 0.0000332419, 0.0007362607, 0.0668393281 });
                EFPcm24K_Spi_111.Add(44100, new double[] { -0.0000000001, -0.0000000109, 0.0000019401, 0.0000785064, 0.0014727536, 0.0728629274 });

                EFPcm32K_Spi_111 = new Dictionary<double, double[]>();
                EFPcm32K_Spi_111.Add(16000, new double[] { 0.0000000007, 0.0000000016, -0.0000003104, 0.0000156990, 0.0007605022, 0.0577062333 });
                EFPcm32K_Spi_111.Add(22050, new double[] { 0.0000000028, 0.0000000543, -0.0000011770, -0.0000055783, 0.0009014039, 0.0631480768 });
                EFPcm32K_Spi_111.Add(32000, new double[] { -0.0000000005, 0.0000000570, 0.0000019238, 0.0000120154, 0.0007920251, 0.0679339387 });
                EFPcm32K_Spi_111.Add(44100, new double[] { -0.0000000007, 0.0000000208, 0.0000025157, 0.0000537119, 0.0011898155, 0.0733262997 });

                EFUlaw16K_Spi_111 = new Dictionary<double, double[]>();
                EFUlaw16K_Spi_111.Add(16000, new double[] { 0.0000000004, 0.0000000185, -0.0000000403, 0.0000050745, 0.0008385434, 0.0577805431 });
                EFUlaw16K_Spi_111.Add(22050, new double[] { -0.0000000005, 0.0000000211, 0.0000009208, 0.0000105588, 0.0008452113, 0.0615455613 });
                EFUlaw16K_Spi_111.Add(32000, new double[] { 0.0000000002, 0.0000000184, 0.0000009124, 0.0000266220, 0.0011401112, 0.0678464865 });
                EFUlaw16K_Spi_111.Add(44100, new double[] { 0.0000000008, 0.0000000067, 0.0000006073, 0.0000483085, 0.0016348906, 0.0751993012 });

                EFUlaw24K_Spi_111 = new Dictionary<double, double[]>();
                EFUlaw24K_Spi_111.Add(16000, new double[] { 0.0000000010, 0.0000000052, -0.0000006805, 0.0000141803, 0.0010937783, 0.0635137714 });
                EFUlaw24K_Spi_111.Add(22050, new double[] { 0.0000000004, 0.0000000232, 0.0000000133, 0.0000085735, 0.0011623129, 0.0699427744 });
                EFUlaw24K_Spi_111.Add(32000, new double[] { -0.0000000002, 0.0000000319, 0.0000010007, 0.0000154850, 0.0012938146, 0.0779616914 });
                EFUlaw24K_Spi_111.Add(44100, new double[] { -0.0000000001, 0.0000000193, 0.0000013657, 0.0000377756, 0.0016070864, 0.0858847293 });

                EFUlaw32K_Spi_111 = new Dictionary<double, double[]>();
                EFUlaw32K_Spi_111.Add(16000, new double[] { 0.0000000006, -0.0000000047, -0.0000004085, 0.0000242021, 0.0011235767, 0.0641950599 });
                EFUlaw32K_Spi_111.Add(22050, new double[] { 0.0000000017, 0.0000000203, -0.0000009425, 0.0000138087, 0.0014127045, 0.0714379448 });
                EFUlaw32K_Spi_111.Add(32000, new double[] { 0.0000000013, 0.0000000464, -0.0000001262, 0.0000087305, 0.0015763412, 0.0808814007 });
                EFUlaw32K_Spi_111.Add(44100, new double[] { 0.0000000004, 0.0000000454, 0.0000010486, 0.0000228821, 0.0017459887, 0.0898824177 });
                #endregion

                #region EF Defaule 14.7MHz
                EFPcm16K_Spi_144 = new Dictionary<double, double[]>();
                EFPcm16K_Spi_144.Add(16000, new double[] { 0.0000000003, 0.0000000144, -0.0000001935, -0.0000041810, 0.0004740060, 0.0441953815 });
                EFPcm16K_Spi_144.Add(22050, new double[] { -0.0000000008, 0.0000000158, 0.0000008337, -0.0000022787, 0.0003322387, 0.0464553220 });
                EFPcm16K_Spi_144.Add(32000, new double[] { -0.0000000001, 0.0000000082, 0.0000006264, 0.0000083726, 0.0004572573, 0.0494125046 });
                EFPcm16K_Spi_144.Add(44100, new double[] { 0.0000000007, -0.0000000031, 0.0000000706, 0.0000211346, 0.0006963996, 0.0523265083 });

                EFPcm24K_Spi_144 = new Dictionary<double, double[]>();
                EFPcm24K_Spi_144.Add(16000, new double[] { 0.0000000011, 0.0000000030, -0.0000009875, 0.0000035670, 0.0007705024, 0.0510826438 });
                EFPcm24K_Spi_144.Add(22050, new double[] { 0.0000000004, 0.0000000206, -0.0000002996, -0.0000063746, 0.0006971486, 0.0547752777 });
                EFPcm24K_Spi_144.Add(32000, new double[] { -0.0000000007, 0.0000000214, 0.0000008496, -0.0000032394, 0.0005739902, 0.0593906780 });
                EFPcm24K_Spi_144.Add(44100, new double[] { -0.0000000005, 0.0000000058, 0.0000010157, 0.0000118764, 0.0006259022, 0.0627059938 });

                EFPcm32K_Spi_144 = new Dictionary<double, double[]>();
                EFPcm32K_Spi_144.Add(16000, new double[] { 0.0000000006, -0.0000000068, -0.0000005620, 0.0000145329, 0.0007808314, 0.0505244957 });
                EFPcm32K_Spi_144.Add(22050, new double[] { 0.0000000016, 0.0000000169, -0.0000011649, -0.0000000852, 0.0009381842, 0.0556178419 });
                EFPcm32K_Spi_144.Add(32000, new double[] { 0.0000000009, 0.0000000369, -0.0000003352, -0.0000097157, 0.0008799138, 0.0612210798 });
                EFPcm32K_Spi_144.Add(44100, new double[] { 0.0000000000, 0.0000000292, 0.0000006625, -0.0000019245, 0.0007940710, 0.0657784281 });

                EFUlaw16K_Spi_144 = new Dictionary<double, double[]>();
                EFUlaw16K_Spi_144.Add(16000, new double[] { 0.0000000003, 0.0000000178, 0.0000000000, 0.0000055559, 0.0008190084, 0.0500354415 });
                EFUlaw16K_Spi_144.Add(22050, new double[] { -0.0000000001, 0.0000000244, 0.0000007252, 0.0000092903, 0.0008571608, 0.0543526999 });
                EFUlaw16K_Spi_144.Add(32000, new double[] { 0.0000000006, 0.0000000242, 0.0000006694, 0.0000239647, 0.0011602122, 0.0607283317 });
                EFUlaw16K_Spi_144.Add(44100, new double[] { 0.0000000007, 0.0000000071, 0.0000006918, 0.0000480315, 0.0016280548, 0.0686339433 });

                EFUlaw24K_Spi_144 = new Dictionary<double, double[]>();
                EFUlaw24K_Spi_144.Add(16000, new double[] { 0.0000000012, 0.0000000072, -0.0000008248, 0.0000129679, 0.0011146249, 0.0568558554 });
                EFUlaw24K_Spi_144.Add(22050, new double[] { 0.0000000006, 0.0000000276, -0.0000000834, 0.0000066343, 0.0011752945, 0.0633121524 });
                EFUlaw24K_Spi_144.Add(32000, new double[] { 0.0000000001, 0.0000000370, 0.0000008918, 0.0000135516, 0.0012966613, 0.0712056445 });
                EFUlaw24K_Spi_144.Add(44100, new double[] { 0.0000000001, 0.0000000233, 0.0000013600, 0.0000376422, 0.0016175884, 0.0797862067 });

                EFUlaw32K_Spi_144 = new Dictionary<double, double[]>();
                EFUlaw32K_Spi_144.Add(16000, new double[] { 0.0000000007, 0.0000000010, -0.0000002922, 0.0000233346, 0.0011048753, 0.0576059182 });
                EFUlaw32K_Spi_144.Add(22050, new double[] { 0.0000000018, 0.0000000266, -0.0000009386, 0.0000118906, 0.0014015299, 0.0648519796 });
                EFUlaw32K_Spi_144.Add(32000, new double[] { 0.0000000009, 0.0000000477, 0.0000002345, 0.0000104631, 0.0015472110, 0.0747546289 });
                EFUlaw32K_Spi_144.Add(44100, new double[] { 0.0000000004, 0.0000000465, 0.0000011701, 0.0000248887, 0.0017588360, 0.0829225835 });
                #endregion


                // EF groups mirror the OTP ones: output rate to timbre table, then SPI mode, then
                // encoding string.
                EFPcm_Spi_111 = new Dictionary<double, Dictionary<double, double[]>>();
                EFPcm_Spi_111.Add(OutputSampleRate16K, EFPcm16K_Spi_111);
                EFPcm_Spi_111.Add(OutputSampleRate24K, EFPcm24K_Spi_111);
                EFPcm_Spi_111.Add(OutputSampleRate32K, EFPcm32K_Spi_111);

                EFUlaw_Spi_111 = new Dictionary<double, Dictionary<double, double[]>>();
                EFUlaw_Spi_111.Add(OutputSampleRate16K, EFUlaw16K_Spi_111);
                EFUlaw_Spi_111.Add(OutputSampleRate24K, EFUlaw24K_Spi_111);
                EFUlaw_Spi_111.Add(OutputSampleRate32K, EFUlaw32K_Spi_111);

                EFPcm_Spi_144 = new Dictionary<double, Dictionary<double, double[]>>();
                EFPcm_Spi_144.Add(OutputSampleRate16K, EFPcm16K_Spi_144);
                EFPcm_Spi_144.Add(OutputSampleRate24K, EFPcm24K_Spi_144);
                EFPcm_Spi_144.Add(OutputSampleRate32K, EFPcm32K_Spi_144);


                EFUlaw_Spi_144 = new Dictionary<double, Dictionary<double, double[]>>();
                EFUlaw_Spi_144.Add(OutputSampleRate16K, EFUlaw16K_Spi_144);
                EFUlaw_Spi_144.Add(OutputSampleRate24K, EFUlaw24K_Spi_144);
                EFUlaw_Spi_144.Add(OutputSampleRate32K, EFUlaw32K_Spi_144);

                EF_Pcm = new Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>();
                EF_Pcm.Add(SpiAccessMode._11MHz, EFPcm_Spi_111);
                EF_Pcm.Add(SpiAccessMode._14_7MHz, EFPcm_Spi_144);

                EF_Ulaw = new Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>();
                EF_Ulaw.Add(SpiAccessMode._11MHz, EFUlaw_Spi_111);
                EF_Ulaw.Add(SpiAccessMode._14_7MHz, EFUlaw_Spi_144);



                OTP_Factor = new Dictionary<string, Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>>();
                OTP_Factor.Add("PCM", Otp_Pcm);
                OTP_Factor.Add("uLaw", Otp_Ulaw);

                EF_Factor = new Dictionary<string, Dictionary<SpiAccessMode, Dictionary<double, Dictionary<double, double[]>>>>();
                EF_Factor.Add("PCM", EF_Pcm);
                EF_Factor.Add("uLaw", EF_Ulaw);
            }

            /// <summary>
            /// Straight-line interpolation between two points. Example: factors 0.06 at 22050 and
            /// 0.07 at 32000, evaluated at 27025 (halfway), give 0.065. At sampleRate1 the result
            /// is exactly factor1, and at sampleRate2 it is factor2.
            /// </summary>
            private static double LinearInterpolation(double sampleRate1, double factor1, double sampleRate2, double factor2, double sampleRate)
            {
                return (factor2 - factor1) / (sampleRate2 - sampleRate1) * (sampleRate - sampleRate1) + factor1;
            }

            /// <summary>
            /// Gets the note loading (Unit: %).
            /// Parameter targetPitch must in the range of basePitch ±24.
            /// </summary>
            /// <param name="basepitch">The base pitch of timbre.</param>
            /// <param name="targetPitch">The target pitch of instrument.</param>
            /// <param name="isulaw">if set to <c>true</c> [isulaw].</param>
            /// <param name="timbreSampleRate">The timbre sample rate.</param>
            /// <returns></returns>
            public double GetLoading(int basepitch, int targetPitch, bool isulaw, double timbreSampleRate, NX1QMidiConfig config)
            {
                // Encoding key for the factor tables; it must match the strings added in the
                // static constructor.
                var encoding = isulaw ? "uLaw" : "PCM";
                var chipSeries = config.ChipSeries;
                // No 12K tables exist, so 12K output uses the 24K curve. GetCpuLoading divides the
                // final totals by 1.2 when the configured rate is 12K.
                var outputSampleRate = config.OutputSampleRate == OutputSampleRate12K ? OutputSampleRate24K : config.OutputSampleRate;

                SpiAccessMode spiAccessMode = SpiAccessMode._11MHz;
                // The DCS variant of 14.7 MHz shares the 14.7 MHz curves. Every other mode,
                // including any value not named here, uses the 11 MHz curves.
                switch (config.SPIAccessMode)
                {
                    case SpiAccessMode._14_7MHz:
                    case SpiAccessMode._14_7MHz_DCS:
                        spiAccessMode = SpiAccessMode._14_7MHz;
                        break;
                    default:
                        spiAccessMode = SpiAccessMode._11MHz;
                        break;
                }

                // Any rate outside the list yields 0 instead of a failed lookup, and the caller
                // then counts the note as zero loading.
                if (!SupportOutputSampleRate.Contains(outputSampleRate)) return 0;

                double maxRate = this.ReferenceTimebreSampleRates.Max();
                double minRate = this.ReferenceTimebreSampleRates.Min();
                // Clamps to the 16000–44100 range so the bracketing search below always finds a
                // pair. For example, an 8000 Hz timbre is treated as 16000 and a 48000 Hz one as
                // 44100.
                if (timbreSampleRate < minRate) timbreSampleRate = minRate;
                if (timbreSampleRate > maxRate) timbreSampleRate = maxRate;


                // get delta between base pitch and target pitch
                int deltaPitch = targetPitch - basepitch;


                // tmpIndex counts how many of the lower three reference rates are at or below the
                // timbre rate, minus one, which gives the lower bracket. Examples: 16000 gives 0
                // (16000/22050), 30000 gives 1 (22050/32000), and 32000 or 44100 give 2
                // (32000/44100). After clamping it is always 0, 1 or 2, so tmpIndex + 1 stays
                // inside the four-entry list.
                int tmpIndex = -1;
                var TimbreSampleRates = new List<double>();
                TimbreSampleRates.Add(TimbreSampleRate16K);
                TimbreSampleRates.Add(TimbreSampleRate22K);
                TimbreSampleRates.Add(TimbreSampleRate32K);
                foreach (var item in TimbreSampleRates)
                {
                    if (timbreSampleRate >= item) tmpIndex++;
                }
                // Lower and upper reference rates bracketing the timbre rate. At 44100 the rate
                // equals the upper bracket, so the interpolation returns that table's coefficients
                // unchanged.
                double referenceSampleRate1 = this.ReferenceTimebreSampleRates[tmpIndex];
                double referenceSampleRate2 = this.ReferenceTimebreSampleRates[tmpIndex + 1];

                double[] factors1 = null;
                double[] factors2 = null;
                // Only NX1EF reads the EF tables; NX1 and any other series value use the OTP
                // tables.
                if (chipSeries == MidiChipSeries.NX1EF)
                {
                    factors1 = EF_Factor[encoding][spiAccessMode][outputSampleRate][referenceSampleRate1];
                    factors2 = EF_Factor[encoding][spiAccessMode][outputSampleRate][referenceSampleRate2];
                }
                else
                {
                    factors1 = OTP_Factor[encoding][spiAccessMode][outputSampleRate][referenceSampleRate1];
                    factors2 = OTP_Factor[encoding][spiAccessMode][outputSampleRate][referenceSampleRate2];
                }
                var tmpFactors = new double[6];

                // Each of the six coefficients is interpolated on its own between the two
                // bracketing tables, at the clamped timbre rate.
                for (int i = 0; i < 6; i++)
                {
                    tmpFactors[i] = LinearInterpolation(referenceSampleRate1, factors1[i], referenceSampleRate2, factors2[i], timbreSampleRate);
                }
                // y = a + bx + cx^2 + dx^3 + ex^4 + fx^5
                // a = tmpFactors[5] constant
                // b = tmpFactors[4]
                // c = tmpFactors[3]
                // d = tmpFactors[2]
                // e = tmpFactors[1]
                // f = tmpFactors[0]

                double x0 = tmpFactors[5];
                // With deltaPitch 0, every term except x0 vanishes and the loading is just the
                // constant times 100. A negative shift flips the sign of the odd terms; for
                // example, deltaPitch -2 gives x1 = -2b and x5 = -32f.
                double x1 = tmpFactors[4] * deltaPitch;
                double x2 = tmpFactors[3] * Math.Pow(deltaPitch, 2);
                double x3 = tmpFactors[2] * Math.Pow(deltaPitch, 3);
                double x4 = tmpFactors[1] * Math.Pow(deltaPitch, 4);
                double x5 = tmpFactors[0] * Math.Pow(deltaPitch, 5);


                // Converts the fitted fraction to a percentage, e.g. a sum of 0.065 returns 6.5.
                // Neither deltaPitch nor the result is clamped here.
                var rate = (x5 + x4 + x3 + x2 + x1 + x0) * 100.0;

                return rate;
            }

            /// <summary>
            /// Gets or sets the output sample rate.
            /// </summary>
            /// <value>
            /// The output sample rate.
            /// </value>
            public double OutputSampleRate
            {
                // GetLoading takes the rates and the pitch from its arguments, not from these
                // properties, so setting them does not change its result.
                get { return _outputSampleRate; }
                set { _outputSampleRate = value; }
            }

            /// <summary>
            /// Gets or sets the timbre sample rate.
            /// </summary>
            /// <value>
            /// The timbre sample rate.
            /// </value>
            public double TimbreSampleRate
            {
                get { return _timbreSampleRate; }
                set { _timbreSampleRate = value; }
            }

            /// <summary>
            /// Gets or sets the base pitch.
            /// </summary>
            /// <value>
            /// The value of the base pitch.
            /// </value>
            public int BasePitch
            {
                get { return _basePitch; }
                set { _basePitch = value; }
            }
        }


        /// <summary>
        /// Internal grouping used only for the clock ratio and the special factor. It is separate
        /// from MidiChipSeries, which picks the EF or OTP tables and the system base load.
        /// </summary>
        enum ChipSeries { OTP = 0, NX11F = 1, NX12F = 2 };

        /// <summary>
        /// One time slice between two consecutive boundary times (note starts or release-extended
        /// ends). It is filled first with the notes sounding in it and then with their loadings.
        /// </summary>
        class NoteSection
        {
            public double Start { get; set; }
            public double End { get; set; }
            /// <summary>
            /// End minus Start, in the time scale of CalculateTickToTime. Sections are built from
            /// distinct sorted times, so this value is positive.
            /// </summary>
            public double Duration { get { return this.End - this.Start; } }
            /// <summary>
            /// Sum of the largest per-note loadings in the section, capped at the MIDI channel
            /// count. Base load, ratio, factors and offset are not yet applied; it starts at 0 and
            /// is added up once in GetCpuLoading.
            /// </summary>
            public double CpuLoading { get; set; }
            /// <summary>
            /// Per-note loading keyed by a descriptive label. Identical labels collapse to one
            /// entry, so the same note of the same sample on the same channel counts once per
            /// section.
            /// </summary>
            public Dictionary<string, double> CpuLoadings { get; set; } = new Dictionary<string, double>();
            /// <summary>
            /// Sounding melody notes grouped by patch id, so that loadings can be looked up one
            /// patch at a time.
            /// </summary>
            public Dictionary<int, List<NoteOnEventInfo>> GmNotePitches { get; set; } = new Dictionary<int, List<NoteOnEventInfo>>();
            /// <summary>
            /// Note numbers of sounding channel-10 notes. Duplicates are kept here and collapse
            /// later through the label check.
            /// </summary>
            public List<int> PercussionNotePitches { get; set; } = new List<int>();
            public List<NoteOnEventInfo> MidNotes { get; set; } = new List<NoteOnEventInfo>();
        }


        #region Other Method

        /// <summary>
        /// Maps the configured chip to the internal series. NX1 is OTP; any other series becomes
        /// NX11F when either the DAC or the SPI FIFO count is 1, and NX12F otherwise.
        /// </summary>
        private static ChipSeries GetChipSeries(NX1QMidiConfig config)
        {
            if (config.ChipSeries == MidiChipSeries.NX1)
            {
                return ChipSeries.OTP;
            }
            else
            {
                // Example: a non-NX1 chip with DacFIFOCount 2 and SpiFIFOCount 1 is NX11F; with
                // both counts at 2 it is NX12F.
                bool useNX11F = (config.DacFIFOCount == 1 || config.SpiFIFOCount == 1);
                if (useNX11F) return ChipSeries.NX11F;
                else return ChipSeries.NX12F;
            }
        }

        /// <summary>
        /// Returns how much time to add after note-off while the note is still audible, based on
        /// the matching sub-patch's amplitude envelope. It adds a stepped ramp estimate from the
        /// level reached at note-off to the release start level, then the length of the release
        /// segment. Envelopes without a release give the fixed value 50; notes with no matching
        /// patch or sub-patch give 0.
        /// </summary>
        private static double GetReleaseTime(NoteOnEventInfo ev, AbstractQuanenoMidiFile midFile, InstrumentDatabaseFileFormat idbFile)
        {
            // t collects the result. above is the amount added per ramp step, steps is the divisor
            // that sets the step size, and over is the fixed result used when there is no release.
            double t = 0;
            double above = 4;
            int steps = 25;

            double over = 50;
            // noteOffDelta is the difference of these two converted times. It is compared directly
            // with envelope node times, so both must share the same scale.
            var startTime = midFile.CalculateTickToTime(ev.AbsoluteTime);
            var noteOffTime = midFile.CalculateTickToTime(ev.AbsoluteTime + ev.NoteLength);


            // Channel 10 is resolved through PercussionPatches by note number; every other channel
            // goes through InstrumentPatches by patch id.
            if (ev.Channel != 10)
            {
                foreach (var p in idbFile.InstrumentPatches)
                {
                    if (p.Id != ev.PatchId) continue;

                    foreach (var adsr in p.SubPatches)
                    {
                        // The first sub-patch whose MinPitch–MaxPitch range contains the note
                        // decides the result; later overlapping ranges are ignored.
                        if (adsr.MinPitch <= ev.NoteNumber)
                        {
                            if (adsr.MaxPitch >= ev.NoteNumber)
                            {
                                if (adsr.ADSR.Release != null)
                                {
                                    // Time of the envelope node where the release begins. A note
                                    // whose key goes up before this point has not reached the
                                    // release part of its envelope.
                                    double releaseStartLimit = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Time;
                                    double noteOffDelta = noteOffTime - startTime;
                                    // Key released before the release node: find the envelope
                                    // segment that contains the note-off time, and charge a ramp
                                    // from the level there to the release start level.
                                    if (noteOffDelta <= releaseStartLimit)
                                    {
                                        for (int i = 0; i < adsr.SynthesizeNodes.Count; i++)
                                        {
                                            AmplitudeNode Node2 = adsr.SynthesizeNodes[i];
                                            // The first node at or after noteOffDelta, skipping
                                            // index 0, ends the segment that starts at the
                                            // previous node. If noteOffDelta lies past every node,
                                            // no ramp is added.
                                            if (i > 0 && Node2.Time >= noteOffDelta)
                                            {
                                                AmplitudeNode Node1 = adsr.SynthesizeNodes[i - 1];

                                                double node1 = Node1.Time;
                                                double node1Per = Node1.Percentage;

                                                double node2 = Node2.Time;
                                                double node2Per = Node2.Percentage;

                                                // Linear interpolation of the envelope percentage at
                                                // note-off. Example: nodes at times 0 and 100 with 0
                                                // and 100 percent, and note-off at 40, give 40
                                                // percent.
                                                double per = node1Per + ((noteOffDelta - node1) * ((node2Per - node1Per) / (node2 - node1)));

                                                // Scales the percentage to 0..32767 (0x7FFF) and
                                                // rounds half up; e.g. 50 percent gives 16383.5,
                                                // which becomes 16384. Whole values are left as they
                                                // are.
                                                double isLevel = 0x7FFF * (per / 100);
                                                if (isLevel % 1 != 0)
                                                {
                                                    isLevel = (int)(isLevel + 0.5);
                                                }

                                                // The level at the release start node, scaled and
                                                // rounded the same way, is the target of the ramp.
                                                double releasePer = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Percentage;
                                                double afterLevel = 0x7FFF * (releasePer / 100);
                                                if (afterLevel % 1 != 0)
                                                {
                                                    afterLevel = (int)(afterLevel + 0.5);
                                                }

                                                // Ramp cost: the step size is the distance from the
                                                // target to 32767 divided by 25 and truncated; the
                                                // step count is the gap divided by that size,
                                                // rounded up; and each step adds 4. Example: from
                                                // 32767 to 16384, dif = 16383 / 25 = 655, n = 16383
                                                // / 655 ≈ 25.01, rounded up to 26, so t gains 104.
                                                if (isLevel != afterLevel)
                                                {
                                                    int dif = (int)((0x7FFF - afterLevel) / steps);
                                                    // When the target is above 32742, the first step
                                                    // size truncates to 0. The next fallback splits the
                                                    // gap into 25, and the last uses the whole gap,
                                                    // which is at least 1 because both levels are whole
                                                    // numbers and differ.
                                                    if (dif <= 0) dif = (int)(Math.Abs(afterLevel - isLevel) / steps);
                                                    if (dif <= 0) dif = (int)Math.Abs(afterLevel - isLevel);

                                                    double n = Math.Abs(afterLevel - isLevel) / dif;
                                                    // Rounds a fractional step count up, so a partial
                                                    // step costs a full one.
                                                    if (n % 1 != 0)
                                                    {
                                                        n = (int)n + 1;
                                                    }
                                                    t = t + (n * above);

                                                }


                                                // Stops at the first qualifying node, so only one
                                                // segment contributes a ramp.
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Key held past the release start node.
                                        if (adsr.ADSR.Sustain == null)
                                        {
                                            // Without a sustain loop, the overshoot past the
                                            // release node is subtracted, and the release length
                                            // added below supplies the rest. Example: release
                                            // length 200, held 50 past the node, gives 150. An
                                            // overshoot longer than the release makes the result
                                            // negative.
                                            t -= (noteOffDelta - releaseStartLimit);
                                        }
                                        else
                                        {
                                            // With a sustain loop, the overshoot is folded back
                                            // into the loop to find where in the envelope the note
                                            // is at note-off.
                                            double sustainStartTime = adsr.SynthesizeNodes[adsr.ADSR.Sustain.StartIndex].Time;
                                            double sustainTime = adsr.SynthesizeNodes[adsr.ADSR.Sustain.EndIndex].Time - sustainStartTime;

                                            double delta = noteOffDelta - releaseStartLimit;
                                            // Wraps the overshoot into the loop length. Example:
                                            // loop length 30 and overshoot 70 go to 40, then 10. A
                                            // value equal to the loop length is not reduced, and a
                                            // loop length of 0 skips wrapping, so the full
                                            // overshoot is used.
                                            if (delta > sustainTime && sustainTime > 0)
                                            {
                                                while (delta > sustainTime)
                                                {
                                                    delta -= sustainTime;
                                                }

                                            }
                                            // Position on the envelope at note-off, counted from
                                            // the sustain start. The same segment search, level
                                            // scaling and ramp cost as in the early-release branch
                                            // follow.
                                            double timeline = sustainStartTime + delta;
                                            for (int i = 0; i < adsr.SynthesizeNodes.Count; i++)
                                            {
                                                AmplitudeNode Node2 = adsr.SynthesizeNodes[i];
                                                if (Node2.Time >= timeline)
                                                {
                                                    AmplitudeNode Node1 = adsr.SynthesizeNodes[i - 1];

                                                    double node1 = Node1.Time;
                                                    double node1Per = Node1.Percentage;

                                                    double node2 = Node2.Time;
                                                    double node2Per = Node2.Percentage;

                                                    // Interpolates the percentage at the folded
                                                    // position, the same way as at note-off above.
                                                    double per = node1Per + ((timeline - node1) * ((node2Per - node1Per) / (node2 - node1)));

                                                    double isLevel = 0x7FFF * (per / 100);
                                                    if (isLevel % 1 != 0)
                                                    {
                                                        isLevel = (int)(isLevel + 0.5);
                                                    }

                                                    double releasePer = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Percentage;
                                                    double afterLevel = 0x7FFF * (releasePer / 100);
                                                    if (afterLevel % 1 != 0)
                                                    {
                                                        afterLevel = (int)(afterLevel + 0.5);
                                                    }

                                                    if (isLevel != afterLevel)
                                                    {
                                                        // Same step-size rule and fallbacks as in the
                                                        // early-release branch.
                                                        int dif = (int)((0x7FFF - afterLevel) / steps);
                                                        if (dif <= 0) dif = (int)(Math.Abs(afterLevel - isLevel) / steps);
                                                        if (dif <= 0) dif = (int)Math.Abs(afterLevel - isLevel);

                                                        double n = Math.Abs(afterLevel - isLevel) / dif;
                                                        if (n % 1 != 0)
                                                        {
                                                            n = (int)n + 1;
                                                        }
                                                        t = t + (n * above);
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Both branches then add the release segment's own length,
                                    // from its start node to its end node.
                                    double releaseStart = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Time;
                                    double releaseEnd = adsr.SynthesizeNodes[adsr.ADSR.Release.EndIndex].Time;
                                    t += releaseEnd - releaseStart;
                                }
                                else
                                {
                                    // No release envelope: the fixed 50 replaces anything gathered
                                    // so far.
                                    t = over;
                                }
                                // Returns from the first sub-patch that covers the note.
                                return t;
                            }
                        }
                    }
                    // The patch id matched, but no sub-patch covered the note: the search stops
                    // and 0 is returned.
                    break;
                }
            }
            else
            {
                // Percussion patch ids are compared with the note number, so each drum note maps
                // to its own patch.
                foreach (var p in idbFile.PercussionPatches)
                {
                    if (p.Id != ev.NoteNumber) continue;
                    // Only the first sub-patch of a percussion patch is used; First throws when
                    // the patch has none.
                    var adsr = p.SubPatches.First();
                    // A missing ADSR object and a missing release both lead to the fixed 50.
                    if (adsr.ADSR?.Release != null)
                    {
                        double releaseStartLimit = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Time;
                        double noteOffDelta = noteOffTime - startTime;
                        // From here the percussion branch repeats the melody calculation step for
                        // step: a ramp from the note-off level, sustain-loop folding or overshoot
                        // subtraction, then the release length.
                        if (noteOffDelta <= releaseStartLimit)
                        {
                            for (int i = 0; i < adsr.SynthesizeNodes.Count; i++)
                            {
                                AmplitudeNode Node2 = adsr.SynthesizeNodes[i];
                                if (i > 0 && Node2.Time >= noteOffDelta)
                                {
                                    AmplitudeNode Node1 = adsr.SynthesizeNodes[i - 1];

                                    double node1 = Node1.Time;
                                    double node1Per = Node1.Percentage;

                                    double node2 = Node2.Time;
                                    double node2Per = Node2.Percentage;

                                    double per = node1Per + ((noteOffDelta - node1) * ((node2Per - node1Per) / (node2 - node1)));

                                    double isLevel = 0x7FFF * (per / 100);
                                    if (isLevel % 1 != 0)
                                    {
                                        isLevel = (int)(isLevel + 0.5);
                                    }

                                    double releasePer = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Percentage;
                                    double afterLevel = 0x7FFF * (releasePer / 100);
                                    if (afterLevel % 1 != 0)
                                    {
                                        afterLevel = (int)(afterLevel + 0.5);
                                    }

                                    if (isLevel != afterLevel)
                                    {
                                        int dif = (int)((0x7FFF - afterLevel) / steps);
                                        if (dif <= 0) dif = (int)(Math.Abs(afterLevel - isLevel) / steps);
                                        if (dif <= 0) dif = (int)Math.Abs(afterLevel - isLevel);

                                        double n = Math.Abs(afterLevel - isLevel) / dif;
                                        if (n % 1 != 0)
                                        {
                                            n = (int)n + 1;
                                        }
                                        t = t + (n * above);

                                    }


                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (adsr.ADSR.Sustain == null)
                            {
                                // Overshoot subtraction as in the melody branch; the result can be
                                // negative when the overshoot is longer than the release.
                                t -= (noteOffDelta - releaseStartLimit);
                            }
                            else
                            {
                                double sustainStartTime = adsr.SynthesizeNodes[adsr.ADSR.Sustain.StartIndex].Time;
                                double sustainTime = adsr.SynthesizeNodes[adsr.ADSR.Sustain.EndIndex].Time - sustainStartTime;

                                double delta = noteOffDelta - releaseStartLimit;
                                // Folds the overshoot into a sustain loop of positive length, as
                                // in the melody branch.
                                if (delta > sustainTime && sustainTime > 0)
                                {
                                    while (delta > sustainTime)
                                    {
                                        delta -= sustainTime;
                                    }

                                }
                                double timeline = sustainStartTime + delta;
                                for (int i = 0; i < adsr.SynthesizeNodes.Count; i++)
                                {
                                    AmplitudeNode Node2 = adsr.SynthesizeNodes[i];
                                    if (Node2.Time >= timeline)
                                    {
                                        AmplitudeNode Node1 = adsr.SynthesizeNodes[i - 1];

                                        double node1 = Node1.Time;
                                        double node1Per = Node1.Percentage;

                                        double node2 = Node2.Time;
                                        double node2Per = Node2.Percentage;

                                        double per = node1Per + ((timeline - node1) * ((node2Per - node1Per) / (node2 - node1)));

                                        double isLevel = 0x7FFF * (per / 100);
                                        if (isLevel % 1 != 0)
                                        {
                                            isLevel = (int)(isLevel + 0.5);
                                        }

                                        double releasePer = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Percentage;
                                        double afterLevel = 0x7FFF * (releasePer / 100);
                                        if (afterLevel % 1 != 0)
                                        {
                                            afterLevel = (int)(afterLevel + 0.5);
                                        }

                                        if (isLevel != afterLevel)
                                        {
                                            int dif = (int)((0x7FFF - afterLevel) / steps);
                                            if (dif <= 0) dif = (int)(Math.Abs(afterLevel - isLevel) / steps);
                                            if (dif <= 0) dif = (int)Math.Abs(afterLevel - isLevel);
                                            double n = Math.Abs(afterLevel - isLevel) / dif;
                                            if (n % 1 != 0)
                                            {
                                                n = (int)n + 1;
                                            }
                                            t = t + (n * above);
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        // Adds the release segment length after either branch.
                        double releaseStart = adsr.SynthesizeNodes[adsr.ADSR.Release.StartIndex].Time;
                        double releaseEnd = adsr.SynthesizeNodes[adsr.ADSR.Release.EndIndex].Time;
                        t += releaseEnd - releaseStart;
                    }
                    else
                    {
                        // Same fixed value as the melody branch when no release is defined.
                        t = over;
                    }
                    // Only the first percussion patch with a matching id is used; without one, t
                    // stays 0.
                    break;
                }
            }

            return t;
        }
    
        /// <summary>
        /// Entry point. It returns the peak estimated CPU loading in percent and, when enabled, a
        /// stepped curve of loading over ticks. The order is: release times and section boundaries,
        /// then the notes sounding per section, then per-note loadings with top-N selection per
        /// section, then scaling of the maximum, the curve, and finally the list file. The caller's
        /// note lists in noteOnEventsByChannel are sorted in place.
        /// </summary>
        internal static CpuLoadingResult GetCpuLoading(AbstractQuanenoMidiFile midFile, Dictionary<int, List<NoteOnEventInfo>> noteOnEventsByChannel, InstrumentDatabaseFileFormat idbFile, NX1QMidiConfig config)
        {
            double maxLoading = 0;

            List<double> releaseTimes = new List<double>();

            // The clock ratio and special factor depend only on configuration, so they are
            // computed once for the whole song.
            ChipSeries chipSeries = GetChipSeries(config);
            double loadingRatio = GetLoadingRatio(chipSeries, config.SystemClock);
            double specFactor = SpecialFactor(chipSeries, config.SPIAccessMode);

            Dictionary<NoteOnEventInfo, double> releaseTimeDictionary = new Dictionary<NoteOnEventInfo, double>();

            // First pass: every note gets its release time and adds its start and its
            // release-extended end as section boundaries.
            foreach (var kv in noteOnEventsByChannel)
            {
                foreach (var v in kv.Value)
                {
                    var releaseTime = GetReleaseTime(v, midFile, idbFile);
                    double start = midFile.CalculateTickToTime(v.AbsoluteTime);
                    double noteOff = midFile.CalculateTickToTime(v.AbsoluteTime + v.NoteLength);
                    // End of audibility. GetReleaseTime can return a negative value, which moves
                    // this earlier than note-off.
                    noteOff += releaseTime;

                    // If the same event object appears twice, its entry is simply overwritten.
                    if (releaseTimeDictionary.ContainsKey(v))
                    {
                        releaseTimeDictionary[v] = releaseTime;
                    }
                    else
                    {
                        releaseTimeDictionary.Add(v, releaseTime);
                    }

                    // Boundaries are kept distinct by exact double equality, so each time appears
                    // once in the list.
                    if (!releaseTimes.Contains(start))
                    {
                        releaseTimes.Add(start);
                    }

                    if (!releaseTimes.Contains(noteOff))
                    {
                        releaseTimes.Add(noteOff);
                    }
                }
            }

            // Ascending order makes consecutive entries the edges of adjacent sections.
            releaseTimes.Sort();

            List<NoteSection> noteSections = new List<NoteSection>();

            // Consecutive distinct times form sections: n times give n − 1 sections, and a song
            // with no notes gives none. Example: notes spanning 0–500 and 200–800 give boundaries
            // 0, 200, 500, 800 and sections 0–200, 200–500 and 500–800.
            for (int i = 0; i < releaseTimes.Count; i++)
            {
                if (i + 1 < releaseTimes.Count)
                {
                    NoteSection section = new NoteSection();
                    section.Start = releaseTimes[i];
                    section.End = releaseTimes[i + 1];
                    noteSections.Add(section);
                }
            }

            // Per-channel resume position into the sorted note list, so the scan for each section
            // does not restart from the first note.
            Dictionary<int, int> indices = new Dictionary<int, int>();
            foreach (var kv in noteOnEventsByChannel)
            {
                indices.Add(kv.Key, 0);
            }

            // The scan below depends on this ascending start order to stop at the first note that
            // starts after the section end.
            NoteEventTimeComparer comparer = new NoteEventTimeComparer();
            comparer.ReleaseTimeDictionary = releaseTimeDictionary;
            foreach (var kv in noteOnEventsByChannel)
            {
                kv.Value.Sort(comparer);
            }
            foreach (var ns in noteSections)
            {
                foreach (var kv in noteOnEventsByChannel)
                {
                    // Walks this channel's notes from the resume position until one starts after
                    // the section.
                    for (int i = indices[kv.Key]; i < kv.Value.Count; i++)
                    {
                        NoteOnEventInfo noteOnEv = kv.Value[i];
                        double noteOnTime = midFile.CalculateTickToTime(noteOnEv.AbsoluteTime);

                        // This note and all later ones start after the section. Before moving on,
                        // the resume index is stepped back to the earliest note still sounding in
                        // this section. Such notes can still sound into the next section, so they
                        // must be scanned again.
                        if (noteOnTime > ns.End)
                        {
                            // over end time.
                            indices[kv.Key] = i;
                            // The loop runs down to index 0 without stopping, so the resume index
                            // ends at the lowest index whose release-extended end reaches this
                            // section's start. If no earlier note qualifies, it stays at i.
                            for (int j = i - 1; j >= 0; j--)
                            {
                                NoteOnEventInfo ev = kv.Value[j];
                                double evOffTime = midFile.CalculateTickToTime(ev.AbsoluteTime + ev.NoteLength);
                                if (releaseTimeDictionary.ContainsKey(ev))
                                {
                                    evOffTime += releaseTimeDictionary[ev];
                                }

                                if (evOffTime >= ns.Start)
                                {
                                    indices[kv.Key] = j;
                                }
                            }
                            break;
                        }
                        // Release-extended end of this note, computed the same way as in the first
                        // pass.
                        double noteOffTime = midFile.CalculateTickToTime(noteOnEv.AbsoluteTime + noteOnEv.NoteLength);
                        if (releaseTimeDictionary.ContainsKey(noteOnEv))
                        {
                            var addTime = releaseTimeDictionary[noteOnEv];
                            noteOffTime += addTime;
                        }

                        // Bounds are inclusive: a note that ends exactly at the section start, or
                        // starts exactly at its end, is counted in the section.
                        if (noteOffTime < ns.Start)
                        {
                            continue;
                        }

                        // Sounding notes are filed by kind: melody by patch id, percussion by note
                        // number.
                        if (noteOnEv.Channel != 10)
                        {
                            // melody


                            if (ns.GmNotePitches.ContainsKey(noteOnEv.PatchId))
                            {
                                ns.GmNotePitches[noteOnEv.PatchId].Add(noteOnEv);
                            }
                            else
                            {
                                ns.GmNotePitches.Add(noteOnEv.PatchId, new List<NoteOnEventInfo>() { noteOnEv });
                            }
                        }
                        else
                        {
                            // percussion
                            ns.PercussionNotePitches.Add(noteOnEv.NoteNumber);
                        }
                    }
                    
                }



            }

            indices = null;

            // A single curve object is reused for every note, and its properties are overwritten
            // before each call.
            NoteLoadingCurve2 curve = new NoteLoadingCurve2();
            // Largest system base load over all evaluated notes. GetSystemBaseLoading depends only
            // on the configuration, so this is 0 when no note matched a patch and that one value
            // otherwise.
            double systemBaseLoading = 0;
            List<double> list_loadingList = new List<double>();

            foreach (var ns in noteSections)
            {
                foreach (var kv2 in ns.GmNotePitches)
                {
                    // Linear search for the patch with this id; the break at the end stops after
                    // the first match.
                    foreach (var p in idbFile.InstrumentPatches)
                    {
                        if (kv2.Key != p.Id)
                        {
                            continue;
                        }
                        foreach (var ev in kv2.Value)
                        {
                            foreach (var subp in p.SubPatches)
                            {
                                // The first sub-patch whose pitch range covers the note supplies
                                // the sample; later ones are not tried.
                                if (subp.MinPitch <= ev.NoteNumber && ev.NoteNumber <= subp.MaxPitch)
                                {
                                    // The note counts as uLaw when an audio part used by the wave
                                    // mode is uLaw-encoded: head or tail for BodyLoopTail, head
                                    // for HeadBody, tail for BodyTail. Other modes stay PCM.
                                    bool isulaw = false;
                                    if (subp.UsedWaveMode == SourceWaveMode.BodyLoopTail)
                                    {
                                        if (subp.HeadAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw || subp.TailAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw)
                                            isulaw = true;
                                    }
                                    else if (subp.UsedWaveMode == SourceWaveMode.HeadBody)
                                    {
                                        if (subp.HeadAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw)
                                            isulaw = true;
                                    }
                                    else if (subp.UsedWaveMode == SourceWaveMode.BodyTail)
                                    {
                                        if (subp.TailAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw)
                                            isulaw = true;
                                    }



                                    curve.BasePitch = subp.BasePitch;
                                    curve.OutputSampleRate = config.OutputSampleRate;
                                    curve.TimbreSampleRate = subp.SourceFileInfo.SampleRate;
                                    double loading = 0;
                                    // Any exception from the curve makes this note contribute 0
                                    // instead of stopping the estimate.
                                    try
                                    {
                                        loading = curve.GetLoading(
                                          subp.BasePitch,
                                          ev.NoteNumber,
                                          isulaw,
                                          subp.SourceFileInfo.SampleRate,
                                          config);
                                    }
                                    catch (Exception)
                                    {
                                        loading = 0;
                                    }

                                    // Fetched per note, although it depends only on the configured
                                    // chip and output rate.
                                    var tmpsysBaseLd = GetSystemBaseLoading(config.ChipSeries, config.OutputSampleRate);
                                    if (tmpsysBaseLd > systemBaseLoading)
                                    {
                                        systemBaseLoading = tmpsysBaseLd;
                                    }
                                    var noteName = Services.GetPitchName(ev.NoteNumber);
                                    var sampleRate = subp.SourceFileInfo.SampleRate;
                                    var basePitchInt = Convert.ToInt32(subp.SourceFileInfo.BasePitch);
                                    var basePitchNoteNumber = string.Format("{0}{1}", Services.GetPitchText(basePitchInt), Services.GetOctave(basePitchInt));
                                    // Label that identifies patch, note, channel, sample file,
                                    // base pitch and sample rate. It is both the dictionary key
                                    // and the text shown in the list file.
                                    var noteIndexS = string.Format("GM{0}_{1}({2}), Channel = {3} - {4}, Base Pitch = {5}({6}), Sample Rate = {7} Hz",
                                        ev.PatchId.ToString("D3"), ev.NoteNumber, noteName, ev.Channel, Path.GetFileName(subp.SourceFileInfo.Name), subp.SourceFileInfo.BasePitch, basePitchNoteNumber, sampleRate);
                                    // A label already present in this section means the same note
                                    // is already counted, so the sub-patch loop ends without
                                    // adding it.
                                    if (ns.CpuLoadings.ContainsKey(noteIndexS))
                                    {
                                        break;
                                    }
                                    ns.CpuLoadings.Add(noteIndexS, loading);

                                    break;
                                }
                            }
                        }
                        // Leaves the patch search after the first patch whose id matches.
                        break;
                    }
                }
                // Percussion notes: each number is matched to a percussion patch with the same id
                // and evaluated with zero pitch shift.
                foreach (var noteNumber in ns.PercussionNotePitches)
                {
                    foreach (var p in idbFile.PercussionPatches)
                    {
                        // Reads the patch's first sub-patch; percussion evaluation never looks at
                        // the others.
                        var pt = p.SubPatches.First();
                        if (p.Id == noteNumber)
                        {
                            bool isulaw = false;
                            if (pt.UsedWaveMode == SourceWaveMode.BodyLoopTail)
                            {
                                if (pt.HeadAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw || pt.TailAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw)
                                    isulaw = true;
                            }
                            else if (pt.UsedWaveMode == SourceWaveMode.HeadBody)
                            {
                                if (pt.HeadAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw)
                                    isulaw = true;
                            }
                            else if (pt.UsedWaveMode == SourceWaveMode.BodyTail)
                            {
                                if (pt.TailAudioSourceEncodeMode == VoiceEncodingAlgorithm.ULaw)
                                    isulaw = true;
                            }



                            curve.BasePitch = noteNumber;
                            curve.OutputSampleRate = config.OutputSampleRate;
                            curve.TimbreSampleRate = pt.SourceFileInfo.SampleRate;
                            double loading = 0;
                            try
                            {
                                // Passing the note number as both base and target makes deltaPitch
                                // 0, so only the constant term counts. The loading then depends on
                                // encoding, rates and SPI mode, but not on the note number.
                                loading = curve.GetLoading(
                                  noteNumber,
                                  noteNumber,
                                  isulaw,
                                  pt.SourceFileInfo.SampleRate,
                                  config);
                            }
                            catch (Exception)
                            {
                                loading = 0;
                            }

                            var tmpsysBaseLd = GetSystemBaseLoading(config.ChipSeries, config.OutputSampleRate);
                            if (tmpsysBaseLd > systemBaseLoading)
                            {
                                systemBaseLoading = tmpsysBaseLd;
                            }
                            var noteName = Services.GetPitchName(noteNumber);
                            var sampleRate = pt.SourceFileInfo.SampleRate;
                            // The percussion label has no base pitch and always shows channel 10,
                            // so repeats of a drum note in a section share a label and count once.
                            var noteIndexS = string.Format("Perc{0}_{1}({2}), Channel = 10 - {3}, Sample Rate = {4} Hz",
                                noteNumber.ToString("D3"), noteNumber, noteName, Path.GetFileName(pt.SourceFileInfo.Name), sampleRate);
                            if (ns.CpuLoadings.ContainsKey(noteIndexS))
                            {
                                break;
                            }
                            ns.CpuLoadings.Add(noteIndexS, loading);

                            break;
                        }
                    }
                }


                // Section total: gather every per-note loading, sort descending and keep at most
                // MIDIChannel of the largest.
                foreach (var noteLD in ns.CpuLoadings)
                {
                    list_loadingList.Add(noteLD.Value);
                }
                list_loadingList.Sort();
                list_loadingList.Reverse();

                // Example: loadings 8, 5, 3 and 2 with MIDIChannel 3 keep 8, 5 and 3, giving a
                // section CpuLoading of 16.
                if (list_loadingList.Count > config.MIDIChannel)
                {
                    list_loadingList.RemoveRange((int)config.MIDIChannel, list_loadingList.Count - (int)config.MIDIChannel);
                }
                foreach (var tmp in list_loadingList)
                {
                    ns.CpuLoading = ns.CpuLoading + tmp;
                }

                // Only the busiest section feeds the reported maximum.
                if (ns.CpuLoading > maxLoading)
                {
                    maxLoading = ns.CpuLoading;
                }

                // The list is shared across sections and must be emptied before the next one.
                list_loadingList.Clear();

            }

            // Scaling order: add the base load, multiply by the clock ratio, divide by 1.2 for 12K
            // output, multiply by the special factor, then add the offset. Example: busiest
            // section 16, base 6, ratio 2, factor 1 and 24K output give (16 + 6) × 2 + 5 = 49.
            maxLoading = (maxLoading + systemBaseLoading) * loadingRatio;
            if (config.OutputSampleRate == OutputSampleRate12K)
            {
                maxLoading = maxLoading / 1.2;
            }
            maxLoading *= specFactor;
            maxLoading += LoadingOffset;

            // Curve points follow section order, two per section at its start and end ticks, which
            // draws a flat step for each section.
            List<AmplitudeNode> loadingNodes = new List<AmplitudeNode>();
            if (config.EnableCpuLoadingInfo)
            {


                foreach (var ns in noteSections)
                {
                    // Sections with no sounding notes are drawn at 0, with no base load or offset.
                    if (ns.GmNotePitches.Count == 0 && ns.PercussionNotePitches.Count == 0)
                    {
                        var silentStart = midFile.CalculateTimeToTick(ns.Start);
                        var silentEnd = midFile.CalculateTimeToTick(ns.End);

                        loadingNodes.Add(new AmplitudeNode(silentStart, 0, AmplitudeNodeType.Line));
                        loadingNodes.Add(new AmplitudeNode(silentEnd, 0, AmplitudeNodeType.Line));
                        continue;
                    }

                    // Busy sections are scaled exactly like the maximum, so the section that set
                    // maxLoading is drawn at that value.
                    var totalLoading = (ns.CpuLoading + systemBaseLoading) * loadingRatio;
                    if (config.OutputSampleRate == OutputSampleRate12K)
                    {
                        totalLoading = totalLoading / 1.2;
                    }
                    totalLoading *= specFactor;
                    totalLoading += LoadingOffset;

                    var start = midFile.CalculateTimeToTick(ns.Start);
                    var end = midFile.CalculateTimeToTick(ns.End);

                    loadingNodes.Add(new AmplitudeNode(start, totalLoading, AmplitudeNodeType.Line));
                    loadingNodes.Add(new AmplitudeNode(end, totalLoading, AmplitudeNodeType.Line));
                }
            }


            // A list file is written only when a directory is configured, and the directory is
            // created if it is missing.
            if (config.OutputCpuLoadingListFileDirectory != string.Empty)
            {
                if (!Directory.Exists(config.OutputCpuLoadingListFileDirectory))
                {
                    Directory.CreateDirectory(config.OutputCpuLoadingListFileDirectory);
                }

                // The file name is the MIDI file's name plus .lst; any existing file of that name
                // is removed first.
                var listFileName = midFile.Name + ".lst";
                var listFilePath = Path.Combine(config.OutputCpuLoadingListFileDirectory, listFileName);
                if (File.Exists(listFilePath))
                {
                    File.Delete(listFilePath);
                }



                // Called after the curve is built, because OutputListFile truncates each section's
                // Start and End in place.
                OutputListFile(listFilePath, noteSections, config.SystemClock,
                    config.MIDIChannel, config.OutputSampleRate, systemBaseLoading, loadingRatio, LoadingOffset, maxLoading);
            }

            releaseTimeDictionary.Clear();

            return new CpuLoadingResult(maxLoading, loadingNodes);
        }

        /// <summary>
        /// Extra multiplier for the NX11F series only. Both listed SPI modes, and any other mode
        /// through default, give 1.45; OTP and NX12F give 1.0.
        /// </summary>
        private static double SpecialFactor(ChipSeries chipSeries, SpiAccessMode spiAccessMode)
        {
            double factor = 1.0;

            if (chipSeries != ChipSeries.NX11F)
            {
                return factor;
            }

            switch (spiAccessMode)
            {
                case SpiAccessMode._11MHz:
                default:
                    factor = 1.45;
                    break;
                case SpiAccessMode._14_7MHz:
                    factor = 1.45;
                    break;
            }


            return factor;
        }
        /// <summary>
        /// Looks up the clock multiplier for the series; NX12F's table is also the default for any
        /// unexpected series value.
        /// </summary>
        private static double GetLoadingRatio(ChipSeries chipSeries, int systemClock)
        {
            Dictionary<int, double> referenceDict;

            switch (chipSeries)
            {
                case ChipSeries.OTP:
                    referenceDict = OTPLoadingRatio;
                    break;
                case ChipSeries.NX11F:
                    referenceDict = NX11FLoadingRatio;
                    break;
                case ChipSeries.NX12F:
                default:
                    referenceDict = NX12FLoadingRatio;
                    break;
            }
            // Exact clock match returns the listed ratio directly.
            if (referenceDict.ContainsKey(systemClock))
            {
                return referenceDict[systemClock];
            }
            else
            {
                // Clock not listed: use the nearest listed clock. Starting tmpDif at
                // Int32.MaxValue means the first key is always taken, and because the comparison
                // is strict, the first key met wins a tie. Example: NX12F at 30 MHz is 2 MHz from
                // 32 MHz and gets 1.5.
                double ratio = 1;
                int tmpDif = Int32.MaxValue;
                foreach (var kv in referenceDict)
                {
                    int dif = Math.Abs(systemClock - kv.Key);
                    if (dif < tmpDif)
                    {
                        tmpDif = dif;
                        ratio = kv.Value;
                    }
                }
                return ratio;
            }
        }


        /// <summary>
        /// Writes the readable section report. It has a header with configuration and maxima, then
        /// per section the time span, the total and each note's loading, with notes beyond the
        /// channel count marked as ignored. It changes the sections' Start and End values.
        /// </summary>
        private static void OutputListFile(string filePath, List<NoteSection> sections, double highClockFrequency,
            int maxMidChannelCount,
            double outputSampleRate,
            double maxSystemBaseLoading,
            double loadingRatio, double loadingOffset,
            double maxCpuLoading)
        {
            // File.OpenWrite below does not truncate an existing file, so deleting first keeps
            // leftover bytes from a longer earlier file out of the output.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // Separators are a semicolon followed by 140 '=' or '-' characters.
            string line1 = ";";
            for (int i = 0; i < 140; i++)
            {
                line1 += "=";
            }

            string line2 = ";";
            for (int i = 0; i < 140; i++)
            {
                line2 += "-";
            }

            using (var ofs = new StreamWriter(File.OpenWrite(filePath)))
            {
                ofs.WriteLine(line1);
                // N0 formats with the current culture's group separators and no decimals.
                ofs.WriteLine(";  High Clock Frequency = " + highClockFrequency.ToString("N0") + " Hz");
                ofs.WriteLine(string.Format(";  MIDI Channel = {0}", maxMidChannelCount));
                ofs.WriteLine(";  Output Sample = " + outputSampleRate.ToString("N0") + " Hz");

                // Recomputes the largest top-N section sum, the same value as the unscaled section
                // maximum in GetCpuLoading.
                double tmpMaxTotalLoading = 0;
                List<double> tmpLoadingList = new List<double>();
                foreach (var s in sections)
                {
                    tmpLoadingList.Clear();
                    foreach (var kv in s.CpuLoadings)
                    {
                        tmpLoadingList.Add(kv.Value);
                    }
                    tmpLoadingList.Sort();
                    tmpLoadingList.Reverse();
                    if (tmpLoadingList.Count > maxMidChannelCount)
                    {
                        tmpLoadingList.RemoveRange(maxMidChannelCount, tmpLoadingList.Count - maxMidChannelCount);
                    }
                    double totalLoading = 0;
                    foreach (var ld in tmpLoadingList)
                    {
                        totalLoading += ld;
                    }
                    if (totalLoading > tmpMaxTotalLoading)
                        tmpMaxTotalLoading = totalLoading;
                }

                tmpLoadingList = null;

                // Header order: raw section maximum, base load, ratio, offset, then the final
                // scaled maximum that GetCpuLoading returns.
                ofs.WriteLine(string.Format(";  Section Total Loading Maximum = {0} %", tmpMaxTotalLoading));
                ofs.WriteLine(string.Format(";  System_Base Loading = {0} %", maxSystemBaseLoading));
                ofs.WriteLine(string.Format(";  Loading Ratio = {0}", loadingRatio));
                ofs.WriteLine(string.Format(";  Loading Offset = {0} %", loadingOffset));
                ofs.WriteLine(string.Format(";  CPU Loading Maximum = {0} %", maxCpuLoading));
                ofs.WriteLine(string.Format(";  Total Section Count = {0}", sections.Count));

                ofs.WriteLine(line1);

                List<double> tmpLoadingList2 = new List<double>();
                // The zero-pad width equals the number of digits in the section count; e.g. 250
                // sections give "D3" and labels 001 to 250.
                string numberingText = "D" + sections.Count.ToString().Length.ToString();
                for (int i = 0; i < sections.Count; i++)
                {
                    NoteSection s = sections[i];
                    // Truncates toward zero to three decimals in the section objects themselves,
                    // e.g. 1234.56789 becomes 1234.567.
                    s.Start = (int)(s.Start * 1000) / 1000.0;
                    s.End = (int)(s.End * 1000) / 1000.0;
                    double totalLoading = 0;
                    foreach (var kv in s.CpuLoadings)
                    {
                        totalLoading += kv.Value;
                    }
                    // Within the channel limit the total is the plain sum of all loadings.
                    // Otherwise only the largest maxMidChannelCount are summed and the number left
                    // out is reported.
                    if (s.CpuLoadings.Count <= maxMidChannelCount)
                    {
                        ofs.WriteLine(string.Format(";  [{0}] Start = {1} ms, End = {2} ms, Total Loading = {3} %",
                            (i + 1).ToString(numberingText), s.Start, s.End, totalLoading));
                    }
                    else
                    {
                        // more than MidChannel count
                        foreach (var v in s.CpuLoadings)
                        {
                            tmpLoadingList2.Add(v.Value);
                        }
                        // Same top-N selection as in GetCpuLoading, so the printed total matches
                        // that section's CpuLoading.
                        tmpLoadingList2.Sort();
                        tmpLoadingList2.Reverse();
                        if (tmpLoadingList2.Count > maxMidChannelCount)
                        {
                            tmpLoadingList2.RemoveRange(maxMidChannelCount, tmpLoadingList2.Count - maxMidChannelCount);
                        }
                        totalLoading = 0;
                        foreach (var val in tmpLoadingList2)
                        {
                            totalLoading += val;
                        }
                        ofs.WriteLine(string.Format(";  [{0}] Start = {1} ms, End = {2} ms, Ignored Note Count = {3}, Total Loading = {4} %",
                            (i + 1).ToString(numberingText), s.Start, s.End, s.CpuLoadings.Count - maxMidChannelCount,totalLoading));
                        // Shared buffer across sections, cleared after each over-limit section.
                        tmpLoadingList2.Clear();
                    }

                    // Sections without notes print only their summary line and a closing
                    // separator.
                    if (s.CpuLoadings.Count > 0)
                    {
                        ofs.WriteLine(line2);
                        int count = 0;
                        // Notes are listed by descending loading. The first maxMidChannelCount are
                        // the counted ones and the rest are marked ignored; LINQ ordering is
                        // stable, so equal loadings keep dictionary order.
                        foreach (var kv in
                         from x in s.CpuLoadings
                         orderby x.Value descending
                         select x)
                        {
                            if (count < maxMidChannelCount)
                            {
                                ofs.WriteLine(string.Format(";  Note = {0}, CPU Loading = {1} %", kv.Key, kv.Value));
                            }
                            else
                            {
                                // ignored note
                                ofs.WriteLine(string.Format(";  <Ignored> Note = {0}, CPU Loading = {1} %", kv.Key, kv.Value));
                            }
                            count++;
                        }
                    }

                    ofs.WriteLine(line1);
                }

                tmpLoadingList2.Clear();
                tmpLoadingList2 = null;
            }
        }
        /// <summary>
        /// System base load in percent by MIDI chip series and output rate. NX1EF gives 6, 9 or 14,
        /// and other series give 5, 6 or 9, for 16K, 12K or 24K, and any other rate respectively.
        /// </summary>
        private static double GetSystemBaseLoading(MidiChipSeries chip, double outputSampleRate)
        {
            // Rates are compared for exact equality, so any unlisted rate, such as 32K, takes the
            // final else.
            if (chip == MidiChipSeries.NX1EF)
            {
                if (outputSampleRate == OutputSampleRate16K)
                {
                    return 6;
                }
                else if (outputSampleRate == OutputSampleRate12K || outputSampleRate == OutputSampleRate24K)
                {
                    return 9;
                }
                else
                {
                    return 14;
                }
            }
            else
            {
                if (outputSampleRate == OutputSampleRate16K)
                {
                    return 5;
                }
                else if (outputSampleRate == OutputSampleRate12K || outputSampleRate == OutputSampleRate24K)
                {
                    return 6;
                }
                else
                {
                    return 9;
                }
            }
        }
        /// <summary>
        /// Fixed load table in percent by output rate, timbre-rate band and pitch-offset band.
        /// Timbre bands end at 16000, 22050, 32000 and 44100 Hz; offset bands are -24..-13,
        /// -12..-1, 0..11 and 12..24. Anything outside these bands, including 12K output, a timbre
        /// above 44100 or an offset beyond ±24, gives 0. Example: 24K output, a 22050 Hz timbre and
        /// offset 5 give 6.87.
        /// </summary>
        private static double GetPcmSystemBaseLoading(int offset, double outputSampleRate, double timbreSampleRate)
        {
            double load = 0;

            // Output rates are matched by exact equality, so only 32000, 24000 and 16000 select a
            // table.
            if (outputSampleRate == OutputSampleRate32K)
            {
                // Bands are upper bounds tested in ascending order, so a timbre of exactly 16000
                // falls in the first band and 16001 in the second.
                if (timbreSampleRate <= TimbreSampleRate16K)
                {
                    // The offset is an int, so the four inclusive ranges cover every whole value
                    // from -24 to 24 with no gaps.
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 7.44;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 7.74;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 8.22;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 8.95;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate22K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 7.58;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 8.02;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 8.67;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 9.32;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate32K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 7.66;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 8.62;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 8.81;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 11.07;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate44K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 8.07;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 8.84;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 9.46;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 13.07;
                    }
                }
            }
            else if (outputSampleRate == OutputSampleRate24K)
            {
                if (timbreSampleRate <= TimbreSampleRate16K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.89;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.29;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 6.73;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 7.28;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate22K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.92;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.53;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 6.87;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 8.43;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate32K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.97;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.7;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 7.24;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 10.23;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate44K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 6.36;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.69;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 8.53;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 11.89;
                    }
                }
            }
            else if (outputSampleRate == OutputSampleRate16K)
            {
                if (timbreSampleRate <= TimbreSampleRate16K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 4.45;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 4.55;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 4.75;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 6.22;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate22K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 4.57;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 5.24;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 5.7;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 7.07;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate32K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 4.68;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 5.33;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 6.06;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 8.64;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate44K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.55;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 5.44;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 7.11;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 7.75;
                    }
                }
            }

            return load;
        }
        /// <summary>
        /// Same band structure as GetPcmSystemBaseLoading, with its own table of values; any
        /// combination outside the bands gives 0. Example: 32K output, a 32000 Hz timbre and offset
        /// -5 give 10.
        /// </summary>
        private static double GetMLawSystemBaseLoading(int offset, double outputSampleRate, double timbreSampleRate)
        {
            double load = 0;

            // Output rate, timbre band and offset band are tested in the same order and with the
            // same bounds as the PCM table.
            if (outputSampleRate == OutputSampleRate32K)
            {
                if (timbreSampleRate <= TimbreSampleRate16K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 8.63;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 8.98;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 9.53;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 10.38;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate22K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 8.79;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 9.3;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 10.05;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 10.81;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate32K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 8.88;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 10;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 10.22;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 12.84;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate44K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 9.36;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 10.25;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 10.97;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 15.17;
                    }
                }
            }
            else if (outputSampleRate == OutputSampleRate24K)
            {
                if (timbreSampleRate <= TimbreSampleRate16K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 6.83;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 7.29;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 7.8;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 8.45;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate22K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 6.87;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 7.57;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 7.97;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 9.78;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate32K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 6.93;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 7.77;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 8.4;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 11.87;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate44K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 7.38;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 7.76;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 9.9;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 13.79;
                    }
                }
            }
            else if (outputSampleRate == OutputSampleRate16K)
            {
                if (timbreSampleRate <= TimbreSampleRate16K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.17;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 5.28;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 5.51;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 7.21;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate22K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.3;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.04;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 6.57;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 8.2;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate32K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 5.42;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.19;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 7.03;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 10.03;
                    }
                }
                else if (timbreSampleRate <= TimbreSampleRate44K)
                {
                    if ((-24 <= offset && offset <= -13))
                    {
                        load = 6.44;
                    }
                    else if ((-12 <= offset && offset <= -1))
                    {
                        load = 6.31;
                    }
                    else if ((0 <= offset && offset <= 11))
                    {
                        load = 8.25;
                    }
                    else if ((12 <= offset && offset <= 24))
                    {
                        load = 8.98;
                    }
                }
            }

            return load;
        }

        #endregion

    }
}
