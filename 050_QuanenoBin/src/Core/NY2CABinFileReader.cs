/*
 * Reads a CA-series bin file into a view bin file and then post-processes its options.
 * InitializationInformation creates BinFile from the "xqti" chunk, and SpecialOptionSetting later
 * reads it. SpecialOptionSetting copies sentence ranges from QToneBinFile into pin options and the
 * option table. For CA1 tool files in inclusive version windows, it checks Ev records against step
 * section types, rewrites envelope nibbles and compares stored sentence ranges with expected
 * positions, throwing BIN_FILE_OLD on mismatch. GetStartAddress turns a section into an address
 * read from the Ev record at that step's position across both sentence sets.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Fills in the CA-specific overrides of the base reader. They share BinFile, BaseViewBinFile,
    /// QToneBinFile and the Ev data rather than passing values between each other.
    /// </summary>
    class NY2CABinFileReader : absNY2BinFileReader
    {
        /// <summary>
        /// Adds no state; the file name goes to the base reader unchanged.
        /// </summary>
        public NY2CABinFileReader(string fileName) : base(fileName)
        {
        }
        /// <summary>
        /// releaseStream is only forwarded; this class never touches the stream itself.
        /// </summary>
        public NY2CABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
        {
        }

        /// <summary>
        /// When the file has no "xqti" chunk nothing happens here, and BinFile keeps whatever value
        /// it already had.
        /// </summary>
        protected override void InitializationInformation()
        {
            if (Chunks.TryGetChunk("xqti", out var xqti))
            {
                // The chunk body is read before the info object below is built from the same
                // reader and chunk, unless the chunk reports EndChunk.
                if (!xqti.EndChunk) ReadChunk(xqti);
                BinFile = new NY2ViewBinFile(this);
                // If GetObject yields null, the null-conditional call skips Convert, and BinFile
                // stays an unconverted view file.
                GetObject<NY2ViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY2CABinFileInfo(BinaryReader, xqti, BinFileInfo.ChipSeries));
            }
        }

        protected override void SpecialOptionSetting()
        {
            // The base settings run first, so anything they register exists before the ranges and
            // options below are layered on top.
            base.SpecialOptionSetting();

            // Pairs each sentence mode with its pin-to-range table, so one loop handles both the
            // first and the second set.
            var pin_Sentences = new Dictionary<SentencesModeType, Dictionary<PinType, IRange>>()
            {
                {SentencesModeType.First, QToneBinFile.Pin_Sentence },
                {SentencesModeType.Second, QToneBinFile.Pin_Sentence_2nd}
            };

            foreach (var modeSentences in pin_Sentences)
            {
                // Pins that the view file does not have are skipped rather than created, so a
                // table entry for an absent pin has no effect.
                foreach (var sentence in modeSentences.Value.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
                {
                    GetPin(sentence.Key)?.SetRange(sentence.Value, modeSentences.Key);
                }
            }


            // Translates a step table type into the pin that carries its range; only OKY1 and OKY2
            // have a pin.
            var pinTypeMatchs = new Dictionary<StepTableType, PinType>()
            {
                {StepTableType.OKY1, PinType.OKY1 },
                {StepTableType.OKY2, PinType.OKY2 }
            };

            var sentenceRangeInfos = new Dictionary<SentencesModeType, Dictionary<StepTableType, int>>()
            {
                {SentencesModeType.First, QToneBinFile.Range },
                {SentencesModeType.Second, QToneBinFile.Range_2nd }
            };

            foreach (var sentenceRangeInfo in sentenceRangeInfos)
            {
                // The first filter must come before the second, because the second indexes
                // pinTypeMatchs and would throw for a step table type that has no entry.
                foreach (var kvp in sentenceRangeInfo.Value
                    .Where(range => pinTypeMatchs.ContainsKey(range.Key))
                    .Where(range => BaseViewBinFile.Pins.ContainsKey(pinTypeMatchs[range.Key])))
                {
                    // Each range is stored on the pin together with its step table type and
                    // sentence mode, so OKY1 can hold separate first and second values.
                    GetPin(pinTypeMatchs[kvp.Key])?.SetRange(kvp.Value, kvp.Key, sentenceRangeInfo.Key);
                }
            }



            // Twelve entries per mode: each pairs the sentence option, its step table type option
            // and the NYRange read from QToneBinFile.
            var pinSentencesRanges = new List<Tuple<OptionItem, OptionItem, NYRange>>()
            {
                Tuple.Create(OptionItem.Matrix_VDD_IO1_Sentence, OptionItem.Matrix_VDD_IO1_Sentence_StepTableType,GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_VDD_IO1 ])),
                Tuple.Create(OptionItem.Matrix_VDD_IO2_Sentence, OptionItem.Matrix_VDD_IO2_Sentence_StepTableType,GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_VDD_IO2])),
                Tuple.Create(OptionItem.Matrix_IO3_OKY1_Sentence, OptionItem.Matrix_IO3_OKY1_Sentence_StepTableType,GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_OKY1])),
                Tuple.Create(OptionItem.Matrix_IO3_OKY2_Sentence, OptionItem.Matrix_IO3_OKY2_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_OKY2])),
                Tuple.Create(OptionItem.Matrix_IO3_IO1_Sentence, OptionItem.Matrix_IO3_IO1_Sentence_StepTableType,GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_IO1])),
                Tuple.Create(OptionItem.Matrix_IO3_IO2_Sentence, OptionItem.Matrix_IO3_IO2_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_IO2])),
                Tuple.Create(OptionItem.Matrix_IO4_OKY1_Sentence, OptionItem.Matrix_IO4_OKY1_Sentence_StepTableType,GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_OKY1])),
                Tuple.Create(OptionItem.Matrix_IO4_OKY2_Sentence, OptionItem.Matrix_IO4_OKY2_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_OKY2])),
                Tuple.Create(OptionItem.Matrix_IO4_IO1_Sentence, OptionItem.Matrix_IO4_IO1_Sentence_StepTableType,GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_IO1])),
                Tuple.Create(OptionItem.Matrix_IO4_IO2_Sentence, OptionItem.Matrix_IO4_IO2_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_IO2])),
                Tuple.Create(OptionItem.POP_Sentence, OptionItem.POP_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.POP_Sentence)),
                Tuple.Create(OptionItem.Jump_Sentence, OptionItem.Jump_Sentence_StepTableType, GetObject<NYRange>(QToneBinFile.Jump_Sentence)),

                Tuple.Create(OptionItem.Matrix_VDD_IO1_Sentence_2nd, OptionItem.Matrix_VDD_IO1_Sentence_StepTableType_2nd,GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_VDD_IO1 ])),
                Tuple.Create(OptionItem.Matrix_VDD_IO2_Sentence_2nd, OptionItem.Matrix_VDD_IO2_Sentence_StepTableType_2nd,GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_VDD_IO2])),
                Tuple.Create(OptionItem.Matrix_IO3_OKY1_Sentence_2nd, OptionItem.Matrix_IO3_OKY1_Sentence_StepTableType_2nd,GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_OKY1])),
                Tuple.Create(OptionItem.Matrix_IO3_OKY2_Sentence_2nd, OptionItem.Matrix_IO3_OKY2_Sentence_StepTableType_2nd, GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_OKY2])),
                Tuple.Create(OptionItem.Matrix_IO3_IO1_Sentence_2nd, OptionItem.Matrix_IO3_IO1_Sentence_StepTableType_2nd,GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_IO1])),
                Tuple.Create(OptionItem.Matrix_IO3_IO2_Sentence_2nd, OptionItem.Matrix_IO3_IO2_Sentence_StepTableType_2nd, GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_IO2])),
                Tuple.Create(OptionItem.Matrix_IO4_OKY1_Sentence_2nd, OptionItem.Matrix_IO4_OKY1_Sentence_StepTableType_2nd,GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_OKY1])),
                Tuple.Create(OptionItem.Matrix_IO4_OKY2_Sentence_2nd, OptionItem.Matrix_IO4_OKY2_Sentence_StepTableType_2nd, GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_OKY2])),
                Tuple.Create(OptionItem.Matrix_IO4_IO1_Sentence_2nd, OptionItem.Matrix_IO4_IO1_Sentence_StepTableType_2nd,GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_IO1])),
                Tuple.Create(OptionItem.Matrix_IO4_IO2_Sentence_2nd, OptionItem.Matrix_IO4_IO2_Sentence_StepTableType_2nd, GetObject<NYRange>(QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_IO2])),
                Tuple.Create(OptionItem.POP_Sentence_2nd, OptionItem.POP_Sentence_StepTableType_2nd, GetObject<NYRange>(QToneBinFile.POP_Sentence_2nd)),
                Tuple.Create(OptionItem.Jump_Sentence_2nd, OptionItem.Jump_Sentence_StepTableType_2nd, GetObject<NYRange>(QToneBinFile.Jump_Sentence_2nd)),
            };

            foreach (var pinSentence in pinSentencesRanges)
            {
                // A missing NYRange records 0 for both arguments.
                BaseViewBinFile.Option.Add(pinSentence.Item1, pinSentence.Item3?.Range ?? 0, pinSentence.Item3?.Range ?? 0);
                // With a missing NYRange the value falls back to OKY1, but the third argument is
                // 0, because null compared with OKY1 is false; only a real OKY1 range gives 1.
                BaseViewBinFile.Option.Add(pinSentence.Item2, pinSentence.Item3?.StepTableType ?? StepTableType.OKY1, 
                    pinSentence.Item3?.StepTableType == StepTableType.OKY1 ? 1 : 0);
            }



            // Both bounds are inclusive, so 1.50 and 1.61 are checked, and the tool name must
            // equal CA1's description exactly.
            if (Info.ToolName == EnumEx.GetDescription(ToolId.CA1)
                && Info.Version.CompareTo(1, 50) >= 0 //判斷 第一版 Ver=1.50 實驗內容是 v1.50-v1.61
                && Info.Version.CompareTo(1, 61) <= 0)
            {
                // Shared by every step of every sentence, so steps are matched in iteration order,
                // each to the next non-blank 16-byte Ev record.
                int startOffset = 0;

                var evRawData = BaseViewBinFile.GetRawData(RawDataType.Ev);
                // If the Ev buffer is not a ByteBuffer, this whole check and rewrite is skipped
                // without error.
                if (evRawData.Buffer is ByteBuffer evs)
                {
                    foreach (var sentences in BaseViewBinFile.GetSentences<NY2CAStep>())
                    {
                        //第二層次的Dictionary 存的是無順序的語句組
                        foreach (var sentence in sentences.Value)
                        {
                            //第三層次的List 存的是有順序的語句
                            foreach (var step in sentence.Value)
                            {
                                //沿著語句chunk 繞每一步，確認一個動作中，是否全部都是0xff，若找到一個步驟非0xff，則判斷此語句序是有動作的，亦然。
                                //未找到非運作步驟內容的step，視為不合法，可以爆出來。
                                var startFind = false;
                                // The bound of 0x2000 bytes allows at most 512 records of 16 bytes
                                // for all steps together.
                                while (!startFind && startOffset < 0x2000)
                                {
                                    // A record counts as blank only when all 16 bytes are 0xff;
                                    // one other byte makes it the match for this step.
                                    for (int i = 0; i < 16; i++)
                                    {
                                        if (evs[startOffset + i] != 0xff)
                                        {
                                            startFind = true;
                                            break;
                                        }
                                    }
                                    // Blank records fall through to the advance below, so runs of
                                    // blank records are skipped.
                                    if (startFind)
                                    {
                                        //比較 ev file 對應語句中步驟內容，與實際的資料。不一致則丟錯。
                                        if (step.SectionType == 1 && (evs[startOffset + 6] & 0x04) != 0)
                                            throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                                        // Together with the check above, this requires bit 0x04 of
                                        // byte 6 to be clear exactly when SectionType is 1 and set
                                        // otherwise.
                                        if (step.SectionType != 1 && (evs[startOffset + 6] & 0x04) == 0)
                                            throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                                        //語句類型為區段循環語句，則嘗試取正確資料邏輯，以覆蓋相關資料
                                        if (step.SectionType == 0x01)
                                        {
                                            // Keeps the low nibble and clears the high nibble. For
                                            // example, with byte 0x2B and EnvelopeLength 4, 0x2B &
                                            // 0xF = 0x0B, then | 0xF0 gives 0xFB.
                                            evs[startOffset + 6] &= 0xF;
                                            // Lengths 3, 2 and any unlisted value leave the high
                                            // nibble at zero.
                                            switch (step.EnvelopeLength)
                                            {
                                                case 0x03: break;
                                                case 0x01: evs[startOffset + 6] |= 0x50; break;
                                                case 0x02: evs[startOffset + 6] |= 0x00; break;
                                                case 0x04: evs[startOffset + 6] |= 0xF0; break;
                                                case 0x08: evs[startOffset + 6] |= 0xA0; break;
                                            }
                                        }
                                    }
                                    // This advance also runs after a match, so the next step
                                    // starts searching at the record after the one just consumed.
                                    startOffset += 16;
                                }
                                // Reaching the 0x2000 bound without a non-blank record means this
                                // step has no record.
                                if (!startFind)
                                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                            }
                        }
                    }
                }
            }


            //BIN_FILE_OLD 檢查，太久遠的動作，無法對接到此工具。
            if (Info.ToolName == EnumEx.GetDescription(ToolId.CA1)
                && Info.Version.CompareTo(1, 50) >= 0  //判斷 第一版 Ver=1.50 實驗內容是 v1.50-v1.70
                && Info.Version.CompareTo(1, 70) <= 0 )
            {
                // Materialized once because each verifier call walks the pin list again.
                var pins = BinFile.GetPins<KeyValuePair<PinType, IOption>>();
                var pinOptions = pins as KeyValuePair<PinType, IOption>[] ?? pins.ToArray();
                var pinOptionsWithTuple = pinOptions.Select(pair => Tuple.Create(pair.Key, pair.Value)).ToArray();
                // With no ModeSwitch option, Disabled is assumed, which both enables the
                // second-mode checks and applies the 32 offset in the verifiers.
                var modeSwitch = SwitchType.Disabled;
                if (BinFile.TryGetOption<SwitchType>(OptionItem.ModeSwitch, out var ms))
                    modeSwitch = ms.Value;

                // Only OKY1 and OKY2 pins start checks; a Range of -1 on them skips their checks.
                foreach (var pair in pinOptionsWithTuple)
                {
                    if (pair.Item1 == (PinType.OKY1))
                    {
                        // A set OKY1 range checks the IO pins against 0x3b–0x3e and the Jump/POP
                        // options against 0x3a/0x3f, all as OKY1.
                        if (pair.Item2.TryGetOption<int>(OptionItem.Range, out Option<int> okyrange1) && okyrange1.Value != -1)
                        {
                            //IO1-IO4
                            VerifiyPinSentenceRange(pinOptionsWithTuple,
                                new Dictionary<PinType, int> {
                                        { PinType.IO1, 0x3b },
                                        { PinType.IO2, 0x3c },
                                        { PinType.IO3, 0x3d },
                                        { PinType.IO4, 0x3e } },
                                    modeSwitch, StepTableType.OKY1, okyrange1.Value);
                            //JUMP,POP
                            VerifiySentenceRange(BinFile,
                                new Dictionary<int, Tuple<OptionItem, OptionItem>>()
                                {
                                    { 0x3a,Tuple.Create(OptionItem.Jump_Sentence_StepTableType,OptionItem.Jump_Sentence)},
                                    { 0x3f,Tuple.Create(OptionItem.POP_Sentence_StepTableType,OptionItem.POP_Sentence)}},
                                modeSwitch, StepTableType.OKY1, okyrange1.Value);
                        }
                    }

                    if (pair.Item1 == (PinType.OKY2)) { 
                        // A set OKY2 range checks the ten Matrix sentence options against
                        // 0x32–0x3b as OKY2.
                        if (pair.Item2.TryGetOption<int>(OptionItem.Range, out Option<int> okyrange2) && okyrange2.Value != -1)
                        {
                            //MatrixX
                            VerifiySentenceRange(BinFile,
                                new Dictionary<int, Tuple<OptionItem, OptionItem>>()
                                {
                                    {0x32,Tuple.Create(OptionItem.Matrix_VDD_IO1_Sentence_StepTableType,OptionItem.Matrix_VDD_IO1_Sentence)},
                                    {0x33,Tuple.Create(OptionItem.Matrix_VDD_IO2_Sentence_StepTableType,OptionItem.Matrix_VDD_IO2_Sentence)},
                                    {0x34,Tuple.Create(OptionItem.Matrix_IO3_OKY1_Sentence_StepTableType,OptionItem.Matrix_IO3_OKY1_Sentence)},
                                    {0x35,Tuple.Create(OptionItem.Matrix_IO3_OKY2_Sentence_StepTableType,OptionItem.Matrix_IO3_OKY2_Sentence)},
                                    {0x36,Tuple.Create(OptionItem.Matrix_IO3_IO1_Sentence_StepTableType,OptionItem.Matrix_IO3_IO1_Sentence)},
                                    {0x37,Tuple.Create(OptionItem.Matrix_IO3_IO2_Sentence_StepTableType,OptionItem.Matrix_IO3_IO2_Sentence)},
                                    {0x38,Tuple.Create(OptionItem.Matrix_IO4_OKY1_Sentence_StepTableType,OptionItem.Matrix_IO4_OKY1_Sentence)},
                                    {0x39,Tuple.Create(OptionItem.Matrix_IO4_OKY2_Sentence_StepTableType,OptionItem.Matrix_IO4_OKY2_Sentence)},
                                    {0x3a,Tuple.Create(OptionItem.Matrix_IO4_IO1_Sentence_StepTableType,OptionItem.Matrix_IO4_IO1_Sentence)},
                                    {0x3b,Tuple.Create(OptionItem.Matrix_IO4_IO2_Sentence_StepTableType,OptionItem.Matrix_IO4_IO2_Sentence)}},
                                modeSwitch, StepTableType.OKY2, okyrange2.Value);
                        }
                    }
                    // Second-mode checks run only when the mode switch is Disabled, and they use
                    // Range_2nd with the _2nd option items.
                    if (pair.Item1 == (PinType.OKY1) && modeSwitch == SwitchType.Disabled)
                    {
                        if (pair.Item2.TryGetOption<int>(OptionItem.Range_2nd, out Option<int> okyrange1_2) && okyrange1_2.Value != -1)
                        {
                            //IO1-IO4
                            VerifiyPinSentenceRange(pinOptionsWithTuple,
                                new Dictionary<PinType, int> {
                                    { PinType.IO1, 0x3b },
                                    { PinType.IO2, 0x3c },
                                    { PinType.IO3, 0x3d },
                                    { PinType.IO4, 0x3e } },
                                modeSwitch, StepTableType.OKY1, okyrange1_2.Value);
                            //JUMP,POP
                            VerifiySentenceRange(BinFile,
                                new Dictionary<int, Tuple<OptionItem, OptionItem>>()
                                {
                                    { 0x3a,Tuple.Create(OptionItem.Jump_Sentence_StepTableType_2nd,OptionItem.Jump_Sentence_2nd)},
                                    { 0x3f,Tuple.Create(OptionItem.POP_Sentence_StepTableType_2nd,OptionItem.POP_Sentence_2nd)}},
                                modeSwitch, StepTableType.OKY1, okyrange1_2.Value);
                        }
                    }

                    // Same as the first-mode OKY2 check, but with Range_2nd and the _2nd Matrix
                    // option items.
                    if (pair.Item1 == (PinType.OKY2) && modeSwitch == SwitchType.Disabled)
                    {
                        if (pair.Item2.TryGetOption<int>(OptionItem.Range_2nd, out Option<int> okyrange2_2) && okyrange2_2.Value != -1)
                        {
                            //MatrixX
                            VerifiySentenceRange(BinFile,
                                new Dictionary<int, Tuple<OptionItem, OptionItem>>()
                                {
                                    {0x32,Tuple.Create(OptionItem.Matrix_VDD_IO1_Sentence_StepTableType_2nd,OptionItem.Matrix_VDD_IO1_Sentence_2nd)},
                                    {0x33,Tuple.Create(OptionItem.Matrix_VDD_IO2_Sentence_StepTableType_2nd,OptionItem.Matrix_VDD_IO2_Sentence_2nd)},
                                    {0x34,Tuple.Create(OptionItem.Matrix_IO3_OKY1_Sentence_StepTableType_2nd,OptionItem.Matrix_IO3_OKY1_Sentence_2nd)},
                                    {0x35,Tuple.Create(OptionItem.Matrix_IO3_OKY2_Sentence_StepTableType_2nd,OptionItem.Matrix_IO3_OKY2_Sentence_2nd)},
                                    {0x36,Tuple.Create(OptionItem.Matrix_IO3_IO1_Sentence_StepTableType_2nd,OptionItem.Matrix_IO3_IO1_Sentence_2nd)},
                                    {0x37,Tuple.Create(OptionItem.Matrix_IO3_IO2_Sentence_StepTableType_2nd,OptionItem.Matrix_IO3_IO2_Sentence_2nd)},
                                    {0x38,Tuple.Create(OptionItem.Matrix_IO4_OKY1_Sentence_StepTableType_2nd,OptionItem.Matrix_IO4_OKY1_Sentence_2nd)},
                                    {0x39,Tuple.Create(OptionItem.Matrix_IO4_OKY2_Sentence_StepTableType_2nd,OptionItem.Matrix_IO4_OKY2_Sentence_2nd)},
                                    {0x3a,Tuple.Create(OptionItem.Matrix_IO4_IO1_Sentence_StepTableType_2nd,OptionItem.Matrix_IO4_IO1_Sentence_2nd)},
                                    {0x3b,Tuple.Create(OptionItem.Matrix_IO4_IO2_Sentence_StepTableType_2nd,OptionItem.Matrix_IO4_IO2_Sentence_2nd)}},
                                modeSwitch, StepTableType.OKY2, okyrange2_2.Value);
                        }
                    }
                }

            }

            // Because of short-circuiting, the options are only queried inside the version window.
            // Both ModeSwitch and ModeSwitchKey must exist, and the switch must be Disabled.
            if (Info.ToolName == EnumEx.GetDescription(ToolId.CA1)
    && Info.Version.CompareTo(1, 50) >= 0 //判斷 第一版 Ver=1.50 實驗內容是 v1.50-v1.76
    && Info.Version.CompareTo(1, 76) <= 0
    && BinFile.TryGetOption<SwitchType>(OptionItem.ModeSwitch, out var op)
    && BinFile.TryGetOption<PinType>(OptionItem.ModeSwitchKey, out var opk)
    && op.Value == SwitchType.Disabled)
            {
                //version 1.59 才開始有這功能
                //version <1.59     對應MODESW = disabled 雖然設A.ch沒有沒做英韓切換功能，但是MODESWkey有設置
                //version 1.59~1.76 對應MODESW = disabled 有設置且有作用
                //以下調整OKY1,OKY2那是為了符合0x16_0x19 PATTEN IO4 要能OKY2運作 同flw內容不變 (無法在程式多於2kpattern下運作)
                GetPin(opk.Value)?.SetRange(-1, StepTableType.OKY1, SentencesModeType.First);
                // The key pin gets -1 with OKY1 in both sentence modes, replacing any range set
                // earlier in this method.
                GetPin(opk.Value)?.SetRange(-1, StepTableType.OKY1, SentencesModeType.Second);
            }
        }

        /// <summary>
        /// Checks the IO pins' stored range and step table type against the expected values. The
        /// expected range is the table value minus 32 when the mode switch is Disabled, and the
        /// table value otherwise.
        /// </summary>
        private static void VerifiyPinSentenceRange(IEnumerable<Tuple<PinType, IOption>> pins, Dictionary<PinType, int> sentences, SwitchType modeSwitch, StepTableType type, int okyRange)
        {
            foreach (var pair in pins)
            {
                // Only the first pin in the sequence whose type is a key of sentences is examined.
                if (sentences.ContainsKey(pair.Item1))
                {
                    if (pair.Item2.TryGetOption<StepTableType>(OptionItem.Range_StepTableType, out Option<StepTableType> pinTST) &&
                        pair.Item2.TryGetOption<int>(OptionItem.Range, out Option<int> pinRange))
                    {
                        // Example: IO1 maps to 0x3b = 59; with the switch Disabled the expected
                        // value is 27, so the check applies only when okyRange is at least 27.
                        if (okyRange >= sentences[pair.Item1] - (modeSwitch == SwitchType.Disabled ? 32 : 0))
                        {
                            // A pin range of -1 is accepted without comparing its step table type.
                            if (pinRange.Value != -1)
                            {
                                //pin range 在 -1 時，原始工具是 flw下 Pattern*MODE 功能
                                //cas_10_c_pin8x.flw
                                //fun = $make_charge_func(ch)
                                //altr_enable_led
                                if (pinTST.Value != type || pinRange.Value != sentences[pair.Item1] - (modeSwitch == SwitchType.Disabled ? 32 : 0))
                                {
                                    // Either a different step table type or a range that differs
                                    // from the expected value, such as 28 instead of 27, is
                                    // treated as an old file.
                                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
                                }
                            }
                        }
                    }
                    // Returns after that first matching pin even if it lacked the Range or
                    // Range_StepTableType option, leaving the rest of the pins unchecked.
                    return;
                }
            }
        }

        /// <summary>
        /// Checks sentence options stored in the bin file against their expected positions. Any
        /// stops at the first mismatching entry, and that mismatch throws.
        /// </summary>
        private static void VerifiySentenceRange(IBinFile binfile, Dictionary<int, Tuple<OptionItem, OptionItem>> sentences, SwitchType modeSwitch, StepTableType type, int okyRange)
        {
            if (sentences.Any(sentence =>
            {
                // An entry missing either its step table type option or its range option is
                // skipped.
                if (binfile.TryGetOption<StepTableType>(sentence.Value.Item1, out Option<StepTableType> stepTST) &&
                    binfile.TryGetOption<int>(sentence.Value.Item2, out Option<int> stepRange))
                {
                    // Example: POP uses 0x3f = 63; with the switch Disabled the expected value is
                    // 31, so with okyRange 40 POP must hold 31 and the given step table type.
                    if (okyRange >= sentence.Key - (modeSwitch == SwitchType.Disabled ? 32 : 0))
                    {
                        // A range of -1 passes without comparison.
                        if (stepRange.Value != -1)
                        {
                            //pin range 在 -1 時，原始工具是 flw下 Pattern*MODE 功能
                            //試著 call 一個語句序
                            //flw
                            //@ LONG CALL(PATT=*TOTAL_PATT), XY(ENVL = RPT(STAY))
                            //對應 JUMP & POP 語句
                            //cas_20a_c_set4_new_flow.flw
                            //fun $make_set_func(3,2,3)
                            //fun $make_set_func(2,2,3)
                            //對應OKY1 PATTERN，同pin部分.
                            return stepTST.Value != type || stepRange.Value != sentence.Key - (modeSwitch == SwitchType.Disabled ? 32 : 0);
                        }
                    }
                }
                // Entries that are skipped or fall outside okyRange never count as a mismatch.
                return false;
            }))
            {
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }

        /// <summary>
        /// Fixes the sentence limit for this chip family at 64.
        /// </summary>
        protected override int MaxSentenceCount => 64;

        /// <summary>
        /// Each access builds a new register instance, so callers should not rely on getting the
        /// same object twice.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY2CA_OptionRegister();

        /// <summary>
        /// Also returns a fresh instance on every access.
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY2CA_PinsOptionRegister();

        /// <summary>
        /// Finds the step with this section index and type and decodes its start address from the
        /// matching 16-byte Ev record. It returns -1 when the index is -1 or no step matches.
        /// </summary>
        protected override int GetStartAddress(int sectionIndex, int sectionType)
        {
            if (sectionIndex == -1) return -1;

            // Counts every NY2BaseStep visited across both sentence sets; the count is the record
            // number used to index EvData.
            int max_Sentence_count = 0;

            // Steps that are not NY2BaseStep are filtered out by OfType and do not advance the
            // count.
            foreach (NY2BaseStep step in
                QToneBinFile.Sentences
                .SelectMany(sentences => sentences.Value.OfType<NY2BaseStep>()))
            {
                if (sectionIndex == step.SectionIndex &&
                    step.SectionType == sectionType)
                {
                    // Example: with byte 2 = 0x12 and the low nibble of byte 3 = 3, the result is
                    // (18 << 5) | (3 << 13) = 576 | 24576 = 25152.
                    byte high = EvData[max_Sentence_count * 16 + 2];
                    int low = EvData[max_Sentence_count * 16 + 3] & 0xf;
                    // The two fields do not overlap: byte 2 fills bits 5–12 and the nibble fills
                    // bits 13–16, so the largest result is 8160 | 122880 = 131040.
                    return (high << 5) | (low << 13);
                }
                max_Sentence_count++;
            }
            // The second set continues the count from the first, so its records follow all records
            // of the first set.
            foreach (NY2BaseStep step in
                QToneBinFile.Sentences_2nd
                .SelectMany(sentences => sentences.Value.OfType<NY2BaseStep>()))
            {
                if (sectionIndex == step.SectionIndex &&
                    step.SectionType == sectionType)
                {
                    byte high = EvData[max_Sentence_count * 16 + 2];
                    int low = EvData[max_Sentence_count * 16 + 3] & 0xf;
                    return (high << 5) | (low << 13);
                }
                max_Sentence_count++;
            }


            return -1;
        }
    }
}
