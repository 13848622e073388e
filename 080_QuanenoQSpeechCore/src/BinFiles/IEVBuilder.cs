/*
 * Packs NY3-family voice projects into ROM images as the shared base for their EV and OTP
 * builders. Subclasses supply Build and GenerateBinFile. This class supplies the pre-build checks,
 * voice-size estimates and the packing of encoded voice data into aligned blocks. It also builds
 * two lookup tables once per instance, for play-speed codes and EV selection codes, which
 * GetHexadecimalValue and GetEVSelectionCode read. GenerateVoiceData writes each voice section's
 * Address as it packs, so the sections carry their ROM positions after that call.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.BinFiles
{
    internal abstract class AbstractNY3BGenerater : IEVBuilder
    {
        /// <summary>
        /// Returned by GetHexadecimalValue for NY3CB and NY3DB whatever speed is asked for, so
        /// PlaySpeedHEX is never consulted for those two series.
        /// </summary>
        private const int xPlaySpeed_NY3CB_NY3DB = 0x7680;

        /// <summary>
        /// 再生速度設定値変換テーブル(BEH-BFH)
        /// </summary>
        protected PlaySpeedHEX_NY3XB PlaySpeedHEX { get; }

        /// <summary>
        /// Per-series EV selection codes, read only through GetEVSelectionCode, which falls back to
        /// 0xFF for series missing from the table.
        /// </summary>
        protected EVCode Tree_EV_Code { get; } 

        /// <summary>
        /// Both lookup tables are filled in their own constructors, so they are complete before any
        /// subclass method runs.
        /// </summary>
        internal AbstractNY3BGenerater()
        {
            PlaySpeedHEX = new();
            Tree_EV_Code = new();
        }

        #region IEVBuilder メンバー

        public abstract byte[] Build(QSpeechProject project);
        public abstract NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp);
        #endregion
        /// <summary>
        /// Rounds the section's EV byte count up to a multiple of half the mask ROM's
        /// VoiceAlignment and then doubles it. For example, alignment 32 gives unit 16, and 100
        /// bytes become ceil(6.25)=7 units, so 7*16*2=224. Returns 0 when the section has no EV
        /// data or the body's mask ROM is not an NY3MaskRom.
        /// </summary>
        public virtual int CaculateVoiceSize(ICBody body, NY3Section section)
        {
            if (section.EncodeData_EV != null)
            {

                var maskRom = Quaneno.Core.MaskRomManager.GetBody(body.GetDescription()) as Quaneno.Core.NY3MaskRom;

                if (maskRom != null)
                {
                    var unit = maskRom.VoiceAlignment / 2;
                    return (int)System.Math.Ceiling(section.EncodeData_EV.Length / (float)unit) * unit * 2;
                }
            }

            return 0;
        }
        public virtual int CaculateTotalROMSize(QSpeechProject project)
        {
            // OTP chips are sized against their RecommedIC body rather than the chip's own Value.
            ICBody body = project.Chip.IsOTP ? project.Chip.RecommedIC : project.Chip.Value;
            return project.VoiceSection.Items.Sum(section => CaculateVoiceSize(body, section));
        }

        /// <summary>
        /// Throws on the first failure, checked in this order: ROM used over ROM size, a client
        /// name that is empty or whitespace only, then any enabled sentence in the first sentence
        /// table that has a step with no section.
        /// </summary>
        protected virtual void CheckProjectForBuild(QSpeechProject project)
        {
            if(project.Chip.RomUsed > project.Chip.RomSize)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(Quaneno.QSpeech.Core.Collection.ErrorCode.E0021, $"{project.Chip.RomSize:X}H"));
            }
            if(project.Info.Client.Value.Trim() == string.Empty)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(Collection.ErrorCode.W0009));
            }
            foreach(var kvp in project.Sentences.Items)
            {
                if(kvp.Value.Enabled)
                {
                    // The body throws, so at most one offending step is reported, the first one
                    // found.
                    foreach(var step in kvp.Value.Where(step=>step.Section.Value == null))
                    {
                        throw new Exception(Factory.MessageFactory.GetMessage(Collection.ErrorCode.W0006,
                            QSpeech.Core.Factory.OptionFactory.GetOptionText(project.Chip.ICSeries, kvp.Key),
                            step.StepIndex.ToString("D3")
                            ));
                    }
                }
            }
        }
        /// <summary>
        /// 文リスト内のステップ出力信号チェック
        /// </summary>
        /// <param name="project"></param>
        /// <exception cref="Exception"></exception>
        protected void CheckStepOutputSignal(QSpeechProject project)
        {
            // Unlike CheckProjectForBuild, this covers both sentence pages, and it only looks at
            // steps that do have a section.
            Option_Sentence[] sentencesWithTable = [project.Sentences, project.Sentences_Page2];

            foreach (var sentenceWithTable in sentencesWithTable)
            {
                //文リストのなか
                foreach (var kvp in sentenceWithTable.Items)
                {
                    if (kvp.Value.Enabled)
                    {
                        foreach (var step in kvp.Value.Where(step => step.Section.Value is not null))
                        {
                            bool isExistQIO1 = false;
                            bool isExistQIO2 = false;

                            //ステップ出力信号全部見てる
                            foreach (var output in step.OutputSignal)
                            {
                                if (output.Value.Enabled)
                                {
                                    if (QSpeech.Core.Rules.NY3.GlobalRule_NY3B.IsQIO1(output.Value.Value))
                                    {
                                        isExistQIO1 = true;
                                    }
                                    if (QSpeech.Core.Rules.NY3.GlobalRule_NY3B.IsQIO2(output.Value.Value))
                                    {
                                        isExistQIO2 = true;
                                    }
                                }
                            }

                            // A single step may drive QIO1 or QIO2 among its enabled outputs, but
                            // not both. Disabled outputs are ignored.
                            if (isExistQIO1 && isExistQIO2)
                            {
                                throw new Exception(Factory.MessageFactory.GetMessage(Collection.ErrorCode.E0035,
                            QSpeech.Core.Factory.OptionFactory.GetOptionText(project.Chip.ICSeries, kvp.Key),
                            step.StepIndex.ToString("D3")
                            ));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends each section's EV data and pads it with 0xFF to a multiple of unit =
        /// VoiceLengthAligment/2. Each section's Address is set to address plus the bytes already
        /// written, even when the section has no data. For example, with unit 8, address 0x1000 and
        /// sections of 5 and 10 bytes, they land at 0x1000 and 0x1008, and the total is 8+16=24.
        /// The result is then padded to RomSize/2 but is never truncated if it is already longer.
        /// </summary>
        protected virtual byte[] GenerateVoiceData(QSpeechProject project, int address)
        {
            int unit = project.Chip.VoiceLengthAligment / 2;
            List<byte> lret = new();
            foreach (var section in project.VoiceSection.Items)
            {
                section.Address = address + lret.Count;
                if (section.EncodeData_EV != null)
                {
                    lret.AddRange(section.EncodeData_EV);

                    while (lret.Count % unit > 0)
                    {
                        lret.Add(0xFF);
                    }
                }
            }
            while (lret.Count < (project.Chip.RomSize / 2))
            {
                lret.Add(0xff);
            }
            return lret.ToArray();
        }

        /// <summary>
        /// Encodes the step kind: 0x00 for a voice section with no mute, 0x40 for a voice section
        /// with mute, and 0x80 for any other section type. The step's Section.Value must be
        /// non-null.
        /// </summary>
        protected virtual byte GetStepType(NY3Step step)
        {
            if (step.Section.Value.SectionType == SectionType.Voice && step.Section.Value.Mute.Value == 0) return 0x00;
            if (step.Section.Value.SectionType == SectionType.Voice && step.Section.Value.Mute.Value != 0) return 0x40;
            return 0x80;
        }

        protected int GetHexadecimalValue(ChipSeries series,PlaySpeed speed)
        {
            // NY3CB and NY3DB ignore the requested speed. Any other series falls back to 0x0000
            // when the speed has no table entry.
            if(new[]{ChipSeries.NY3CB, ChipSeries.NY3DB, }.Any(chipSeries=> chipSeries == series))
            {
                return xPlaySpeed_NY3CB_NY3DB;
            }

            if (!this.PlaySpeedHEX.ContainsKey(speed))
            {
                return 0x0000;
            }
            return this.PlaySpeedHEX[speed];
        }

        protected int GetEVSelectionCode(ChipSeries series)
        {
            if(!Tree_EV_Code.ContainsKey(series))
            {
                return 0xFF;
            }
            return Tree_EV_Code[series];
        }

        /// <summary>
        /// A disabled range always passes. An enabled one passes only when its current value
        /// appears in its SentenceList.
        /// </summary>
        protected bool CheckForSetneceRange(RuleOption_SentenceRange<int> range)
        {
            return !range.Enabled || range.SentenceList.Contains(range.Value);
        }

        protected void AddExternChunkSupportCodeChecksum(BaseBinFile binFile)
        {
        }
    }

    /// <summary>
    /// Several series share codes. NY3PE and NY3PD read the entries already set for NY3CB and
    /// NY3DB, so those assignments must come first or the indexer read would throw
    /// KeyNotFoundException.
    /// </summary>
    internal class EVCode : Dictionary<ChipSeries, int>
    {
        public EVCode()
        {
            this[ChipSeries.NY3AB] = 0x3F;
            this[ChipSeries.NY3AC] = 0x1F;
            this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = 0xBF;
            this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = 0xDF;
            this[ChipSeries.NY3BB] = 0x5F;
            this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = 0xFF;
            this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = 0x60;
            this[ChipSeries.NY3PE] = this[ChipSeries.NY3CB];
            this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = 0x80;
            this[ChipSeries.NY3PD] = this[ChipSeries.NY3DB];
        }
    }

    /// <summary>
    /// Each code spells the leading digits of the speed name as hex digits. For example, F24000
    /// maps to 0x2400 and F9200 maps to 0x920.
    /// </summary>
    internal class PlaySpeedHEX_NY3XB : Dictionary<PlaySpeed, int>
    {
        public PlaySpeedHEX_NY3XB()
        {
            this[PlaySpeed.F24000] = 0x2400;
            this[PlaySpeed.F20000] = 0x2000;
            this[PlaySpeed.F17500] = 0x1750;
            this[PlaySpeed.F17100] = 0x1710;
            this[PlaySpeed.F15000] = 0x1500;
            this[PlaySpeed.F14700] = 0x1470;
            this[PlaySpeed.F13300] = 0x1330;
            this[PlaySpeed.F12700] = 0x1270;
            this[PlaySpeed.F12000] = 0x1200;
            this[PlaySpeed.F11200] = 0x1120;
            this[PlaySpeed.F10900] = 0x1090;
            this[PlaySpeed.F10000] = 0x1000;
            this[PlaySpeed.F9000] = 0x900;
            this[PlaySpeed.F9200] = 0x920;
            this[PlaySpeed.F8600] = 0x860;
            this[PlaySpeed.F8200] = 0x820;
            this[PlaySpeed.F8000] = 0x800;
            this[PlaySpeed.F7500] = 0x750;
            this[PlaySpeed.F7100] = 0x710;
            this[PlaySpeed.F7000] = 0x700;
            this[PlaySpeed.F6700] = 0x670;
            this[PlaySpeed.F6500] = 0x650;
            this[PlaySpeed.F6300] = 0x630;
            this[PlaySpeed.F6000] = 0x600;
            this[PlaySpeed.F5700] = 0x570;
            this[PlaySpeed.F5600] = 0x560;
            this[PlaySpeed.F5500] = 0x550;
            this[PlaySpeed.F5300] = 0x530;
            this[PlaySpeed.F5200] = 0x520;
            this[PlaySpeed.F5000] = 0x500;
            this[PlaySpeed.F4800] = 0x480;
            this[PlaySpeed.F4700] = 0x470;
            this[PlaySpeed.F4600] = 0x460;
            this[PlaySpeed.F4500] = 0x450;
            this[PlaySpeed.F4400] = 0x440;
            this[PlaySpeed.F4300] = 0x430;
            this[PlaySpeed.F4100] = 0x410;
            this[PlaySpeed.F4000] = 0x400;
            this[PlaySpeed.F3900] = 0x390;
            this[PlaySpeed.F3800] = 0x380;
        }
    }
}
