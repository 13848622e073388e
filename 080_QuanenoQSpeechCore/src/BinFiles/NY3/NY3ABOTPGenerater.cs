/*
 * Produces the NY3AB OTP image parts on top of AbstractNY3PBGenerater: the option bytes at offsets
 * 512–543, the start tables, the scale codes at 0x300 and 0x380, and the step table. GenerateStep
 * walks every sentence of every table and writes each step's Address relative to
 * ADDRESS_STEP_AND_VOICE_ROM. When power-on play is off, GenerateStartTable reads the Address of
 * the first step, so it relies on those addresses already being set. The three private helpers
 * turn the P0 pin and step settings into the small codes packed into step bytes 2 and 3 and option
 * byte 539.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.BinFiles;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// NY3AB OTP データ生成
    /// </summary>
    class NY3ABOTPGenerater : AbstractNY3PBGenerater
    {
        /// <summary>
        /// Gives 13 when P0's output signal is QIO1, otherwise 15. Callers add 16 on top to mark an
        /// end step.
        /// </summary>
        private int GetStepOutput_QIO(NY3Step step)
        {
            int ret = 13;
            if (step.OutputSignal[PinType.P0].Value != StepOutputSignalType.QIO1) ret += 2;
            return ret;
        }

        /// <summary>
        /// Gives 31 when P0's output value is the enum's zero value, otherwise 29.
        /// </summary>
        private int GetStepOutput_IO(NY3Step step)
        {
            int ret = 29;
            if (step.OutputSignal[PinType.P0].Value == 0) ret += 2;
            return ret;
        }

        /// <summary>
        /// Gives 0 for NMOS or CMOS output and 1 for any other type. The result fills bit 0 of
        /// option byte 539.
        /// </summary>
        private int GetValue_Sink0(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.NMOS || pin.OutputOption.OutputType.Value == PinOutputType.CMOS)
            {
                return 0;
            }
            return 1;
        }

        #region NY3AQ

        /// <summary>
        /// Each option byte starts from a fixed base and has flag values added. Where the added
        /// bits do not overlap the base, the sum equals setting those bits.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            var Option = project.Option as NY3Option;
            var pin = project.Pins.GetPins<NY3Pin>();
            // 512
            data[512] = (byte)0x06;
            if (Option.PowerOnPlay.Value == SwitchType.On)
            {
                // Adding 8 to 0x06 gives 0x0E, setting bit 3 when power-on play is on.
                data[512] += 8;
            }

            // 513
            data[513] = (byte)0x07;
            data[513] += (byte)(0);

            // 514
            data[514] = (byte)(0xC0);
            if (Option.PowerOnLoop.Value == SwitchType.Off)
            {
                data[514] += 8;
            }
            if (Option.PowerOnPlay.Value == SwitchType.Off)
            {
                data[514] += 16;
            }

            // 515
            data[515] = (byte)OptionCode_InputType(pin[PinType.P0], true);
            data[515] += 8;
            data[515] += 0x70;

            // 516
            data[516] = (byte)(0x13);
            // The constant additions total 0x13+0x08+0x40+0x80=0xDB.
            data[516] += (byte)(0x08);
            data[516] += (byte)(0x40);
            data[516] += (byte)(0x80);

            // 517
            data[517] = (byte)(0x33);
            // Totals 0x33+0x08+0x80=0xBB.
            data[517] += (byte)(0x08);
            data[517] += (byte)(0x80);

            // 518
            data[518] = (byte)(0x03);
            // Totals 0x03+0x08+0x20+0x40+0x80=0xEB.
            data[518] += (byte)(0x08);
            data[518] += (byte)(0x20);
            data[518] += (byte)(0x40);
            data[518] += (byte)(0x80);

            // 519
            data[519] = (byte)(0x62);

            // 520
            data[520] = (byte)(0x0C);

            // 521
            data[521] = (byte)(0x0C);

            // 522
            data[522] = (byte)(OptionCode_OutputType(pin[PinType.P0]));
            data[522] += (byte)(OptionCode_OutputType2(pin[PinType.P0]) << 5);

            // 523
            data[523] = (byte)0x0C;

            // 524
            data[524] = (byte)0x01;
            if (pin[PinType.P0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Play)
            {
                data[524] += (byte)0x02;
            }
            if (pin[PinType.P0].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Negative)
            {
                // 192 is 0xC0, which sets bits 6 and 7 for a negative RI trigger.
                data[524] += 192;
            }

            // 525
            data[525] = (byte)GetValue_EL_HU_IR(pin[PinType.P0].InputOption.TriggerMode);
            // The trigger-mode value goes into both nibbles, at bits 0 and 4, and the debounce
            // value into bits 3 and 7, so both halves of the byte carry the same settings.
            data[525] += (byte)(GetValue_FS(pin[PinType.P0].InputOption.Debounce.Value) << 3);
            data[525] += (byte)(GetValue_EL_HU_IR(pin[PinType.P0].InputOption.TriggerMode) << 4);
            data[525] += (byte)(GetValue_FS(pin[PinType.P0].InputOption.Debounce.Value) << 7);

            // 526
            data[526] = (byte)0x11;

            // 527
            data[527] = (byte)0x11;

            // 528
            data[528] = (byte)0x11;

            // 529
            data[529] = (byte)0x11;

            // 530
            data[530] = (byte)((128 - (pin[PinType.P0].Range.Value + 1)));

            // 531
            data[531] = (byte)0x7F;

            // 532
            data[532] = (byte)0x3F;

            // 533
            data[533] = (byte)0x3F;

            // 534
            data[534] = (byte)0;

            // 535
            data[535] = (byte)0x4C;

            //536
            data[536] = (byte)0x00;
            // Byte 536 ends as 0x3B, or 0x3F when VDD is _5_5mA.
            if (Option.VDD.Value == VoltageType._5_5mA)
            {
                data[536] += 4;
            }
            data[536] += 0x3B;

            data[537] = (byte)(Option.PowerOnPlay.Value == SwitchType.On ? 0xF1 : 0xE0);

            //538
            data[538] = (byte)0xC0;
            // 0xC0+24 gives 0xD8.
            data[538] += 24;

            //539
            data[539] = (byte)0xE0;
            data[539] += (byte)GetValue_Sink0(pin[PinType.P0]);
            // These constants set bits 1–4, so the byte ends as 0xFE, or 0xFF when P0 is neither
            // NMOS nor CMOS.
            data[539] += 2;
            data[539] += 4;
            data[539] += 8;
            data[539] += 16;

            //540
            data[540] = (byte)(0xEF);

            //541
            data[541] = (byte)(0xDA);

            //542
            data[542] = 0;

            //543
            data[543] = (byte)0xFE; // 終了コード
        }
        #endregion

        #region ステップコード

        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            // Fills the start-table range first and then writes the None table's sentence entries
            // from offset 0. After that, the power-on-play entry defaults to the start of the step
            // area. It takes the first step's Address instead when power-on play is off, which
            // needs at least one sentence with one step.
            FillStartTable(data, 0, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_STEP_AND_VOICE_ROM);
            base.GenerateStartTable(data, 0, project.Sentences.Items[StepTableType.None].SentenceCollection);

            int addr = ADDRESS_STEP_AND_VOICE_ROM;

            if (project.Option is NY3Option && (project.Option as NY3Option).PowerOnPlay.Value == SwitchType.Off) addr = (int)project.Sentences.Items[StepTableType.None].SentenceCollection[0][0].Address;
            base.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, addr);
        }

        #endregion

        #region ScaleCode

        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            // The first 16 scale entries are written from 0x300 and entries 16–111 from 0x380.
            // SetScaleCode advances offset through ref, and the table must hold at least 112
            // entries.
            var table = NY3ABEVGenerater.GetScale();
            int offset = 0x300;
            for (int i = 0; i < 16; i++)
            {
                SetScaleCode(data, ref offset, table[i]);
            }
            offset = 0x380;
            for (int i = 16; i < 112; i++)
            {
                SetScaleCode(data, ref offset, table[i]);
            }
        }

        #endregion

        #region STEPコード

        /// <summary>
        /// Emits a reserved step first, then each sentence's steps. A voice section yields a voice
        /// step, and any section with a mute also yields a mute step. A non-voice section without
        /// mute yields no bytes but still has its Address set. Each sentence is padded with 0xFF to
        /// 16 bytes, and the whole table to VOICE_ALIGNMENT.
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            List<byte> ret = new();

            //ステップ生成
            ret.AddRange(GenerateReserveStep(0x1F));
            foreach (var setence in project.Sentences.Items.SelectMany(kvp => kvp.Value.SentenceCollection))
            {
                foreach (var step in setence)
                {
                    //アドレスの設定
                    step.Address = ADDRESS_STEP_AND_VOICE_ROM + ret.Count;

                    if (step.Section.Value.SectionType == SectionType.Voice)
                    {
                        //#1 音声ステップ
                        byte[] stepData = base.GenerateVoiceStep(step);
                        // The end-step flag (16) goes on the voice step only when no mute step
                        // follows. Otherwise the mute step carries it.
                        stepData[2] = (byte)(GetStepOutput_QIO(step) + ((step.IsEndStep && step.Section.Value.Mute.Value <= 0) ? 16 : 0));
                        stepData[3] = (byte)GetStepOutput_IO(step);
                        if (project.Option is NY3Option option)
                        {
                            // The play-speed code lands in byte 4 only when the option is an
                            // NY3Option. Otherwise the value from GenerateVoiceStep stays.
                            stepData[4] = PlaySpeedTable[option.PlaySpeed.Value];
                        }
                        ret.AddRange(stepData);

                    }
                    if (step.Section.Value.Mute.Value > 0)
                    {
                        int delay = step.Section.Value.Mute.Value;
                        if (project.Option is NY3Option option)
                        {
                            PlaySpeed speed = option.PlaySpeed.Value;
                            // Both delay and speed are passed by ref, so GetOTPFitMute can change
                            // either before the mute step is built. The mute step is skipped
                            // entirely when the option is not an NY3Option.
                            GetOTPFitMute(ref delay, ref speed);
                            //#2 無音ステップ
                            byte[] stepData = GenerateMuteStep(delay, speed);
                            stepData[2] = (byte)(GetStepOutput_QIO(step) + ((step.IsEndStep) ? 16 : 0));
                            stepData[3] = (byte)GetStepOutput_IO(step);

                            ret.AddRange(stepData);
                        }
                    }
                }
                //16バイトアライメント
                while (ret.Count % 16 > 0)
                {
                    ret.Add(0xFF);
                }
            }

            //0xFF 埋め
            while (ret.Count % VOICE_ALIGNMENT > 0)
            {
                ret.Add(0xFF);
            }

            return ret.ToArray();
        }

        #endregion
    }
}
