/*
 * Generates EV data for an 8-pin NY3PE variant by reusing the NY3PD generator while changing four
 * behaviours. It takes its scale table from NY3XE and replaces the pre-build checks with an empty
 * override. It also turns off virtual mute insertion and writes its own option bytes. The option
 * block fills offsets 512–537 and 541–543 from the project's NY3Option and from pins P0, P5 and
 * P2, each byte built from a base value plus shifted flag fields.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.BinFiles;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.Util;
using System;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// 8-pin 検査モード有りEVデータ生成
    /// </summary>
    class NY3PEBit5EVGenerater : NY3PDEVGenerater

        

    {
        /// <summary>
        /// Scale codes for this generator come from the NY3XE series table, not from the parent's.
        /// </summary>
        protected override Quaneno.Core.ChipSeries ScaleSeries => Quaneno.Core.ChipSeries.NY3XE;

        /// <summary>
        /// The empty override means none of the base pre-build checks run for this generator.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
        }
        /// <summary>
        /// Always false, so no virtual mute steps are inserted for this chip.
        /// </summary>
        protected override bool IsInsertVirtualMute(QSpeechProject project)
        {
            return false;
        }

        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            var pins = project.Pins.GetPins<NY3Pin>();

            // 512
            data[512] = (byte)0x06;
            // 24 sets bits 3 and 4 together when LVR is on.
            data[512] += (byte)(option.LVR.Value == SwitchType.On ? 24 : 0);

            // 513
            data[513] = (byte)0x07;
            // The AL value is placed from bit 5 upward.
            data[513] += (byte)(GetValue_AL(option) << 5);


            //514 MSB->LSB
            // 0 OP CMD or IO input
            // 1 PAUSE Resume
            // 0 Toggle On Off
            // 0 常に鳴らし続ける
            //  1 Poweron loop
            //  0 Power on play
            //  0 Key Priority
            //  X
            //6 : 0
            //5 : 0
            //4 : 1
            //3 : 0

            //2 : 0
            //1 : 0
            //0 : 0
            data[514] = (byte)0;
            data[514] += (byte)GetValue_OPOK2VC_OPIO3VC(option);
            // Bit 2 is set if either ToggleOnOff or PauseResume is off. PauseResume on separately
            // sets bit 7 below.
            data[514] += (byte)((option.ToggleOnOff.Value == SwitchType.Off || option.PauseResume.Value == SwitchType.Off ? 1 : 0) << 2);
            
            data[514] += (byte)((option.PowerOnLoop.Value == SwitchType.Off ? 1 : 0) << 3); // Power on loop
            data[514] += (byte)((option.PowerOnPlay.Value == SwitchType.Off ? 1 : 0) << 4); // Power on play
            data[514] += (byte)((option.KeyPriority.Value == KeyPriorityType.On ? 1 : 0) << 5);
            data[514] += (byte)((option.PauseResume.Value == SwitchType.On ? 1 : 0) << 7); 

            // 515
            data[515] = (byte)GetValue_PL_CDS(pins[PinType.P0]);
            data[515] += (byte)(GetValue_IO(pins[PinType.P0], null) << 2);
            data[515] += (byte)(GetValue_OPCMB(pins[PinType.P0]) << 3);
            // Feedback IF3 clears bit 4 and IF1 clears bit 5. Any other feedback setting leaves
            // both bits set.
            data[515] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.IF3 ? 0 : 1) << 4);
            data[515] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.IF1 ? 0 : 1) << 5);
            // Bit 6 is set when SecondQIO is false.
            data[515] += (byte)((SecondQIO ? 0 : 1) << 6);
            data[515] += (byte)(GetValue_LargeSink(pins[PinType.P0]) << 7);
            
            // 516
            data[516] = (byte)GetValue_PL_CDS(pins[PinType.P5]);
            data[516] += (byte)(GetValue_IO(pins[PinType.P5], option) << 2);
            data[516] += (byte)(GetValue_OPCMB(pins[PinType.P5]) << 3);
            // Only IF2 clears bit 4 of this byte, matching the IF2 test in byte 541.
            data[516] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.IF2 ? 0 : 1) << 4);
            data[516] += (byte)(GetValue_OPRCV(option, PinType.P5) << 5);
            data[516] += (byte)(GetValue_LargeSink(pins[PinType.P5]) << 6);


            // 517
            data[517] = (byte)(option.OneWire.Value == SwitchType.Off ? 0x0F : 0x0B);
            // The OneWire base 0x0F or 0x0B occupies the low nibble, and the P2 fields start at
            // bit 4.
            data[517] += (byte)(GetValue_PL_CDS(pins[PinType.P2]) << 4);
            data[517] += (byte)(GetValue_IO(pins[PinType.P2], null) << 6);
            data[517] += (byte)(GetValue_OPCMB(pins[PinType.P2]) << 7);

            // 518
            data[518] = (byte)0x0B;
            data[518] += (byte)(GetValue_LargeSink(pins[PinType.P2]) << 6);

            // 519
            data[519] = (byte)(GetValue_OutputType(pins[PinType.P0]));



            // 520
            data[520] = (byte)GetValue_OutputType(pins[PinType.P5]);
            data[520] += (byte)(GetValue_QIO_output(pins[PinType.P5]) << 5);

            // 521
            data[521] = (byte)0x04;

            // 522
            data[522] = (byte)GetValue_OutputType(pins[PinType.P2]);
            data[522] += (byte)(GetValue_QIO_output(pins[PinType.P2]) << 5);
            // Bit 5 holds the P2 QIO output value and bit 6 the QIO2 value derived from the
            // option.
            data[522] += (byte)(GetValue_QIO2_moto(option) << 6);

            // 523
            data[523] = 0x04;

            // 524
            data[524] = (byte)0x01;
            data[524] += (byte)(GetValue_OPRDM(pins[PinType.P0]) << 1);
            data[524] += (byte)(GetValue_OPRDM(pins[PinType.P5]) << 2);
            data[524] += (byte)(GetValue_OPRU(pins[PinType.P0]) << 3);
            data[524] += (byte)(GetValue_OPRU(pins[PinType.P5]) << 4);
            // POPInterrupt sets bits 6 and 7 together, adding 0xC0.
            data[524] += (byte)((option.POPInterrupt.Value == SwitchType.On ? 1 : 0) << 6);
            data[524] += (byte)((option.POPInterrupt.Value == SwitchType.On ? 1 : 0) << 7);

            // 525
            data[525] = (byte)OptionCode_TriggerMode(pins[PinType.P0], false, option.ModeSwitch.Value == SwitchType.Off);

            // 526
            data[526] = (byte)OptionCode_TriggerMode(pins[PinType.P5], false, option.ModeSwitch.Value == SwitchType.Off);

            // 527
            data[527] = (byte)(option.OneWire.Value == SwitchType.Off ? 0x99 : 0x11);

            // 528
            data[528] = (byte)OptionCode_TriggerMode(pins[PinType.P2], false, false);

            // 529
            data[529] = (byte)0x11;

            // 530
            data[530] = 0;
            if (pins[PinType.P0].Range.Enabled)
            {
                // 128 minus (range+1), doubled when OneWire is off. For example, range 9 gives 108
                // with OneWire off and 118 with it on. A disabled range leaves 0.
                data[530] = (byte)((128 - (pins[PinType.P0].Range.Value + 1) * (option.OneWire.Value == SwitchType.Off ? 2 : 1)));
            }
            // 531
            data[531] = 0;
            // The zero written just before is overwritten, so byte 531 is always 0x7F.
            data[531] = (byte)0x7F;


            // 532
            data[532] = 0;
            if (pins[PinType.P5].Range.Enabled)
            {
                // 64 minus (range+1), doubled only when OneWire is off and its key pin is P5. For
                // example, range 4 gives 54 doubled and 59 otherwise. A disabled range gives 0x3F.
                data[532] = (byte)((64 - (pins[PinType.P5].Range.Value + 1) * (option.OneWire.Value == SwitchType.Off && option.OneWire.Key.Value == PinType.P5 ? 2 : 1)));
            }
            else
            {
                data[532] = (byte)0x3F;
            }
            // 533
            data[533] = 0;
            // The mask and OR leave 0x3F unchanged, so byte 533 is always 0x3F.
            data[533] = (byte)0x3F;
            data[533] &= 0x3F;
            data[533] |= (byte)(0);

            // 534
            data[534] = 0;

            // 535
            if (pins[PinType.P0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Play ||
                pins[PinType.P5].InputOption.TriggerFunction.Value == PinTriggerFunciton.Play)
            {
                // 0x6C differs from 0x4C only in bit 5, which is set when either P0 or P5 triggers
                // Play.
                data[535] = (byte)0x6C;
            }
            else
            {
                data[535] = (byte)0x4C;
            }

            // 536
            data[536] = (byte)0x3A;
            // OP_CC is added to the 0x3A base, and bit 2 adds 4 when VDD is _5_5mA.
            data[536] += (byte)(GetValue_OP_CC(pins));
            data[536] += (byte)((option.VDD.Value == VoltageType._5_5mA ? 1 : 0) << 2);

            // 537
            data[537] = (byte)0x07;
            // Bit 7 is set when anti-noise is off, giving 0x87.
            data[537] += (byte)((option.AntiNoise.Value == SwitchType.Off ? 1 : 0) << 7);

            // 541 1Bit5より移植
            data[541] = (byte)(0xF8);
            // On the 0xF8 base, bit 0 is OneWire on, bit 1 is a OneWire key other than P5, and bit
            // 2 is internal feedback other than IF2.
            data[541] += (byte)(option.OneWire.Value == SwitchType.Off ? 0x00 : 0x01);
            data[541] += (byte)((option.OneWire.Key.Value == PinType.P5 ? 0x00 : 0x01) << 1);
            data[541] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.IF2 ? 0x00 : 0x01) << 2);

            // 542
            data[542] = (byte)0x76;

            // 543
            data[543] = (byte)(0x80);
        }
    }
}
