/*
 * Writes timer, envelope, release, address and voice-melody tables as DW lines for a different
 * table layout than the other formatter. Here one address-table label plus an envelope index is
 * packed into each sub-patch entry. Label formats are shared across methods: timer labels use a
 * two-digit hex index, and envelope and voice labels use two decimal digits. The address writers
 * refer to labels by these same formats.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// NY-6102,NY-6232,NY-5+音源向け楽器テーブルファイルフォーマッタ
    /// </summary>
    class IxbeZoToneInstrumentTableOutputFormatter : AbstractInstrumentTableOutputFormatter
    {
        internal IxbeZoToneInstrumentTableOutputFormatter(Stream outStream, AbstractQMidiConfig config)
            : base(outStream, config)
        {
        }

        /// <summary>
        ///音源タイマソース出力（提供波：2）
        /// </summary>
        //' 20230508での設計修正　'TG123から継承
        internal void PrintTimerSourceTableSubpatch2(List<Tuple<int, int>> patchList)
        {
            try
            {
                if (patchList.Count == 0)
                {
                    PrintOrgalign(16);
                    PrintLabel("L_MID_TimerTab00");
                    PrintNewLine(false);
                    return;
                }

                for (var i = 0; i < patchList.Count && i < 2; i++)
                {
                    var results = new List<int>();
                    for (var j = 0; j < 12; j++)
                    {
                        // Each of the 12 results comes from the calculator at base + j, with the
                        // base and rate passed unchanged.
                        var timerSourceResult = Utils.TimerSourceCalculator.CalculateTimerSource(patchList[i].Item1 + j, patchList[i].Item1, patchList[i].Item2, false, false);
                        results.Add(timerSourceResult.TimerSourceInfo);
                    }
                    PrintOrgalign(16);
                    // The hex index yields "L_MID_TimerTab00" and "01", the same text
                    // FreqTableName produces for those indices.
                    PrintLabel($"L_MID_TimerTab{i:X2}");
                    StreamWriter.WriteLine($";--------------------------------------------------------SR={patchList[i].Item2}Hz Timer setting;");

                    // Writes four lines of three results each, every line starting with 0x3FF, so
                    // 12 results fill exactly four lines.
                    for (var j = 0; j < 12; j += 3)
                    {
                        StreamWriter.WriteLine($"DW 0x3FF, 0x{results[j]:X3}, 0x{results[j + 1]:X3}, 0x{results[j + 2]:X3}");
                    }
                    PrintNewLine(false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///音源タイマソース出力（提供波：4）
        /// </summary>
        //' 20230508での設計修正　
        internal void PrintTimerSourceTableSubpatch4()
        {
            // Writes two fixed timer tables under the same labels that FreqTableName gives for
            // indices 0 and 1.
            PrintOrgalign(16);
            PrintLabel("L_MID_TimerTab00");
            StreamWriter.WriteLine(";--------------------------------------------------------SR=15.625KHz Timer setting; Timer source=4MHz");
            StreamWriter.WriteLine("DW 0x3FF, 0x1FF, 0x1F1, 0x1E3");
            StreamWriter.WriteLine("DW 0x3FF, 0x1D6, 0x1CA, 0x1BF");
            StreamWriter.WriteLine("DW 0x3FF, 0x1B4, 0x1AA, 0x1A0");
            StreamWriter.WriteLine("DW 0x3FF, 0x197, 0x18F, 0x187");

            PrintOrgalign(16);
            PrintLabel("L_MID_TimerTab01");
            StreamWriter.WriteLine(";--------------------------------------------------------SR=31.25KHz Timer setting ;Timer source=8MHz");
            StreamWriter.WriteLine("DW 0x3FF, 0x0FF, 0x0F1, 0x0E3");
            StreamWriter.WriteLine("DW 0x3FF, 0x0D6, 0x0CA, 0x0BF");
            StreamWriter.WriteLine("DW 0x3FF, 0x0B4, 0x0AA, 0x0A0");
            StreamWriter.WriteLine("DW 0x3FF, 0x097, 0x08F, 0x087");
        }

        /// <summary>
        /// 音声メロディ識別名
        /// </summary>
        /// <param name="index">音声メロディインデックス</param>
        internal string VoiceMelodyTableName(int index)
        {
            return $"L_MID_Voice{index:D2}";
        }
        /// <summary>
        /// アドレス設定テーブル識別名
        /// </summary>
        internal string AddressTableName(int index)
        {
            return $"L_MID_Address{index:D2}";
        }
 
        /// <summary>
        /// エンベロープテーブル出力
        /// </summary>
        /// <param name="envIndex">エンベロープテーブルインデックス</param>
        /// <param name="envCount">変化率設定個数または波形アドレス変化率設定個数</param>
        /// <param name="initialValue">エンベロープ初期値またはRSVパターン値</param>
        /// <param name="envelopeData">変化率またはRSVパターンリスト</param>
        internal void EvFileTable(int envIndex, int envCount, int initialValue, List<EnvelopeData> envelopeData)
        {
            // The label format must match PrintDwEnvelopeTableAddress, which builds the same
            // "L_MID_EnvTab" name from the index.
            PrintLabel($"L_MID_EnvTab{envIndex:D2}");
            //' 概要設定
            PrintDwData($"0x{envCount:X4}");
            PrintDwData($"0x{initialValue:X4}");
            //' 変化率設定・波形アドレス設定 or RSVパターン設定  
            foreach (var data in envelopeData)
            {
                // Each entry takes three words: the slope's low byte, the slope's next byte, and
                // the target's low byte. For example, slope 0x1234 and target 0x56 give 0x0034,
                // 0x0012, 0x0056.
                PrintDwData($"0x{(ushort)(data.Slope & 0xFF):X4}");
                PrintDwData($"0x{(ushort)((data.Slope >> 8) & 0xFF):X4}");
                PrintDwData($"0x{(ushort)(data.TargetValue & 0xFF):X4}");
            }
        }
        
        /// <summary>
        /// リリーステーブル出力
        /// </summary>
        internal void ReleaseTable()
        {
            // Always writes the single label "L_MID_ReleaseEnv00".
            PrintLabel($"L_MID_ReleaseEnv{0:D2}");
            PrintDwData("0x00AB");    //' DECAY  RR = 00AB
            PrintDwData("0x00E3");    //' DECAY OL = 00E3
            PrintDwData("0x0000");    //' RELESE   RATE = 0000, OL = 0000
        }

        /// <summary>
        /// 音色テーブル出力
        /// </summary>
        internal void PrintInstrumentTable(string tableName)
        {
            PrintDwData("(low " + tableName + ")");
            PrintDwData("(mid " + tableName + ")");
            PrintDwData("(high " + tableName + ")");
        }

        /// <summary>
        /// 楽器テーブル識別名
        /// </summary>
        /// <param name="index">楽器番号</param>
        /// <param name="isPercusstion">パーカッションであるかどうか</param>
        public override string InstrumentName(int index, bool isPercusstion)
        {
            // The percussion flag is ignored, so drums and instruments share one label family,
            // e.g. index 7 gives "L_MID_InstIndexTab007".
            return string.Format("L_MID_InstIndexTab{0:D3}", index);
        }
        /// <summary>
        /// 提供音色識別名
        /// </summary>
        public override string PatchTableName(int instrumentIndex, int index, bool isPercussion)
        {
            return string.Format("L_MID_Inst{0:D3}_{1:D2}", instrumentIndex, index);
        }

        /// <summary>
        /// TMRテーブル識別名
        /// </summary>
        /// <param name="index">TMRテーブルインデックス</param>
        public override string FreqTableName(int index)
        {
            // Uses a two-digit hex index, e.g. 10 gives "L_MID_TimerTab0A", matching the labels
            // the timer-table writers produce.
            return string.Format("L_MID_TimerTab{0:X2}", index);
        }

        /// <summary>
        /// NOP出力
        /// </summary>
        /// <param name="times">繰り返し回数</param>
        public override void PrintNop(int times)
        {
            StreamWriter.WriteLine(string.Format(";NOP Count:0x{0:X}", times));
            if (times == 0)
                return;

            var sl = new List<string>();
            for (var i = 0; i < times; i++)
                sl.Add("0x3FF");

            var nops = string.Join(",", sl) ?? "";
            StreamWriter.Write("DW ");
            StreamWriter.WriteLine(nops);
        }

        /// <summary>
        /// 提供音色用データファイル出力
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="isTail">テールデータであるかどうか</param>
        /// <param name="subPatch">提供音色情報</param>
        public override void PrintIncludeDataFile(string fileName, bool isTail, SubPatchDataBase subPatch)
        {
            StreamWriter.Write("#includata \"{0}\"", fileName);
            StreamWriter.WriteLine("");
        }
        /// <summary>
        /// 提供音色アドレステーブル出力
        /// </summary>
        /// <param name="addressTableName">アドレス設定テーブル識別名</param>
        /// <param name="envIndex">エンベロープテーブルインデックス</param>
        internal void PrintDwSubPatchTableAddress(string addressTableName, int envIndex)
        {
            // envIndex is inserted as a decimal literal. Its low two bits go above the mid parts
            // of the address label in the first word, and its higher bits are spread over the
            // second word next to the high parts.
            PrintDwData($"((({envIndex} & 0x3) << 8) | ((mid1 {addressTableName} << 4) | (mid0 {addressTableName})))"); //2 - 1 - 0 bit
            PrintDwData($"((({envIndex} & 0xC) << 6) | ((high1 {addressTableName} & 0x3) << 6) | (({envIndex} & 0x30) << 4) | (high0 {addressTableName}))");    //8 - 7 - 6 - 5 - 4 - 3 bit
        }

        /// <summary>
        /// エンベロープテーブルアドレス出力
        /// </summary>
        /// <param name="envIndex">エンベロープテーブルインデックス</param>
        internal void PrintDwEnvelopeTableAddress(int envIndex)
        {
            // Writes three words (low, mid, and high1/high0 together), with the label built in the
            // same format EvFileTable uses.
            var envTableName = $"L_MID_EnvTab{envIndex:D2}";

            PrintDwData($"(low {envTableName})");
            PrintDwData($"(mid {envTableName})");
            PrintDwData($"((((high1 {envTableName}) & 0x3) << 6) | ((high0 {envTableName}) & 0xF))");
        }
        /// <summary>
        ///音声メロディアドレス設定テーブル出力
        /// </summary>
        /// <param name="voiceIndex">音声メロディテーブルインデックス</param>
        internal void PrintDwVoiceMelodyTableAddress(int voiceIndex)
        {
            // Uses the same label format as VoiceMelodyTableName, so the written words point at
            // that table.
            var voiceTableName = $"L_MID_Voice{voiceIndex:D2}";

            PrintDwData($"(low {voiceTableName})");
            PrintDwData($"(mid {voiceTableName})");
            PrintDwData($"((((high1 {voiceTableName}) & 0x3) << 6) | ((high0 {voiceTableName}) & 0xF))");
        }

        /// <summary>
        /// 音声メロディサンプルレート出力
        /// </summary>
        /// <param name="sampelRate">サンプルレート</param>
        internal void PrintVoiceMelodySampleRate(int sampelRate)
        {
            // Integer division, so a rate of 16000 gives 1000000 / 16000 = 62, minus 1 = 61,
            // written as 0x003D. A rate of zero throws DivideByZeroException.
            var waveIndex = 1000000 / sampelRate - 1;
            PrintDwData($"0x{waveIndex:X4}");
        }
    }
}
