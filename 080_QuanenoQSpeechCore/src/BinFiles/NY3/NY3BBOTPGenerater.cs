/*
 * Builds the option block, step ROM, start table and scale codes for an NY3 image, and checks the
 * step size against the reserve ROM. The option block at 0x200 is mostly fixed base values, with
 * bits added from project switches and from the two pins' settings. Step ROM begins with a reserve
 * step, followed by blocks for the Seg0 sentences and, when SentenceSeq is On, Seg2 sentence 0.
 * Each step's Address is stamped with its ROM position as it is placed. The start table then
 * points its entries at those sentences, and CaculateStepSize sizes the steps with similar 16-byte
 * rounding to report how far they overflow the reserve ROM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3BBOTPGenerater : AbstractNY3PBGenerater
    {
        /// <summary>
        /// Packs the two pins' step outputs into a value from 12 to 15. Bit 0 is set when Pin1 is
        /// not QIO2 and bit 1 when Pin0 is not QIO1, so both on QIO gives 12 and neither gives 15.
        /// </summary>
        private Int32 GetStepOutput_QIO(NY3Step step)
        {
            int retVal = 12;
            if (step.OutputSignal[PinType.Pin1].Value != StepOutputSignalType.QIO2)
                retVal++;
            if (step.OutputSignal[PinType.Pin0].Value != StepOutputSignalType.QIO1)
                retVal += 2;
            return retVal;
        }

        /// <summary>
        /// Same layout as the QIO code but based at 28: bit 0 is set when Pin1's signal value is 0
        /// and bit 1 when Pin0's is, so both 0 gives 31.
        /// </summary>
        private Int32 GetStepOutput_IO(NY3Step step)
        {
            int retVal = 28;
            if ((int)step.OutputSignal[PinType.Pin1].Value == 0)
                retVal++;
            if ((int)step.OutputSignal[PinType.Pin0].Value == 0)
                retVal += 2;
            return retVal;
        }

        /// <summary>
        /// Returns 0 for the D2T and D2T76 output types and 1 for any other; the result is placed
        /// as a single bit in the PN control byte at 0x200 + 0x1B.
        /// </summary>
        private Int32 GetValue_Sink0(NY3Pin pin)
        {
            if (pin.OutputOption.OutputType.Value == PinOutputType.D2T || pin.OutputOption.OutputType.Value == PinOutputType.D2T76)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Places the trigger-mode code at bit 0 and the debounce code at bit 3, then adds the same
        /// pair again four bits higher (bits 4 and 7), so both nibbles are built from the same two
        /// values.
        /// </summary>
        private Int32 OptionCode_TriggerMode(NY3Pin pin)
        {
            return GetValue_EL_HU_IR(pin.InputOption.TriggerMode) + (GetValue_FS(pin.InputOption.Debounce.Value) << 3) + (GetValue_EL_HU_IR(pin.InputOption.TriggerMode) << 4) + (GetValue_FS(pin.InputOption.Debounce.Value) << 7);
        }

        /// <summary>
        /// Emits one record for a step whose section is not Mute, and one more when the step has a
        /// positive mute time. Each step's Address is set to base address plus this block's offset
        /// plus bytes already emitted. The end flag 0x10 in byte 2 marks the sentence's final
        /// record, so a last step's voice record only gets it when no mute record follows. Output
        /// is padded with 0xFF to a multiple of 16 bytes.
        /// </summary>
        private Byte[] GenerateStep(IEnumerable<NY3Step> sentence, Int32 offset, PlaySpeed speed)
        {
            List<byte> result = new List<byte>();

            foreach (var step in sentence)
            {
                step.Address = ADDRESS_STEP_AND_VOICE_ROM + offset + result.Count;
                var isLastStep = (sentence.Last() == step);
                //語音step
                if (step.Section.Value.SectionType != SectionType.Mute)
                {
                    var stepData = this.GenerateVoiceStep(step);
                    stepData[2] = (Byte)(this.GetStepOutput_QIO(step) + ((isLastStep && (step.Section.Value.Mute.Value <= 0)) ? 0x10 : 0));
                    stepData[3] = (Byte)this.GetStepOutput_IO(step);
                    stepData[4] = this.PlaySpeedTable[speed];
                    result.AddRange(stepData);
                }

                //靜音step
                if (step.Section.Value.Mute.Value > 0)
                {
                    int muteTime = step.Section.Value.Mute.Value;
                    var muteSpeed = speed;
                    // The local mute time and speed may be rewritten here to values the mute step
                    // can take; the section's own Mute value is not touched.
                    this.GetOTPFitMute(ref muteTime, ref muteSpeed);

                    var muteStepData = this.GenerateMuteStep(muteTime, muteSpeed);
                    // A mute record is always the last record of its step, so its end flag depends
                    // only on whether the step is last.
                    muteStepData[2] = (Byte)(this.GetStepOutput_QIO(step) + ((isLastStep) ? 0x10 : 0));
                    muteStepData[3] = (Byte)this.GetStepOutput_IO(step);

                    result.AddRange(muteStepData);
                }
            }

            while (result.Count % 16 > 0) result.Add(0xFF);

            return result.ToArray();
        }

		/// <summary>
		/// Adds STEP_LENGTH per Voice section and per positive mute, skipping steps with no
		/// section. The 16-byte padding that GenerateStep adds is not included, so callers round
		/// the total themselves.
		/// </summary>
		private int GetStepSize(NY3Sentence sentence)
		{
			int result = 0;
			foreach (var step in sentence.Where(step => step.Section.Value != null))
			{
				if (step.Section.Value.SectionType == SectionType.Voice) result += this.STEP_LENGTH;
				if (step.Section.Value.Mute.Value > 0) result += this.STEP_LENGTH;
			}
			return result;
		}

        /// <summary>
        /// Fills the option bytes from 0x200 to 0x21F, starting each from a fixed base and adding
        /// option bits. The additions are plain sums, so they act as bit sets only while the added
        /// bit is clear in the base.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = (NY3Option)(project.Option);
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            //0x200 + 0x0: Power On 發聲
            data[0x200 + 0x0] = 6;
            if (option.PowerOnPlay.Value == SwitchType.On)
                data[0x200 + 0x0] += 8;
            //0x200 + 0x1
            data[0x200 + 0x1] = 7;
			//0x200 + 0x2: Toggle (bit 2), Power On Loop (bit 3), Power On 發聲 (bit 4)
			data[0x200 + 0x2] = 0xC0;
			if (option.ToggleOnOff.Value == SwitchType.Off)
				data[0x200 + 0x2] += 0x04; //off
			if (option.PowerOnLoop.Value == SwitchType.Off)
				data[0x200 + 0x2] += 0x08; //off
			if (option.PowerOnPlay.Value == SwitchType.Off)
				data[0x200 + 0x2] += 0x10; //off
            //0x200 + 0x3: 觸發設定[0]
            data[0x200 + 0x3] = this.OptionCode_InputType(pins[PinType.Pin0], true);
            data[0x200 + 0x3] += 0x8;
            data[0x200 + 0x3] += 0x10; //Response 16 ms
			//內部回授[0]
			data[0x200 + 0x3] += (byte)((option.InternalFeedback.Value != InternalFeedbackType.Two) ? 0x20 : 0);
            data[0x200 + 0x3] += 0x40;
            //0x200 + 0x4: 內部回授[1]
            data[0x200 + 0x4] = 19;
            data[0x200 + 0x4] += 0x08;
            data[0x200 + 0x4] += 0x40; // Debounce 150 ms
			if (option.InternalFeedback.Value != InternalFeedbackType.Three)
			    data[0x200 + 0x4] += 0x80;
		    //0x200 + 0x5: 觸發設定[1]
		    data[0x200 + 0x5] = OptionCode_InputType(pins[PinType.Pin1], true);
			data[0x200 + 0x5] += 0x8;
			data[0x200 + 0x5] += 0x50;
			data[0x200 + 0x5] += 0x80; // Debounce OFF
			//0x200 + 0x6: E-Button 設定[0]
			data[0x200 + 0x6] = 5;
			data[0x200 + 0x6] += 0x08;
			data[0x200 + 0x6] += 0x40;
			data[0x200 + 0x6] += 0x80;
			//0x200 + 0x7: E-Button 設定[0]
			data[0x200 + 0x7] = 36;
            // Any internal feedback other than Off turns 36 into 100 (0x64).
            if (option.InternalFeedback.Value != InternalFeedbackType.Off)
			    data[0x200 + 0x7] += 0x40;
			//0x200 + 0x8~A: 輸入設定
			data[0x200 + 0x8] = 12;
			data[0x200 + 0x9] = 12;
			data[0x200 + 0xA] = 12;

			if (pins[PinType.Pin0].IO.Value == PinIoModeType.Output)
			{
                // The output type code sits in the low bits and the second output code is shifted
                // up to bit 5.
                data[0x200 + 0xA] = (byte)this.OptionCode_OutputType(pins[PinType.Pin0]);
				data[0x200 + 0xA] += (byte)(this.OptionCode_OutputType2(pins[PinType.Pin0]) << 5);
				if (pins[PinType.Pin0].IO.Value == PinIoModeType.Input)
					data[0x200 + 0xA] += 0xC; //input pull down

			}
			//0x200 + 0xB
			data[0x200 + 0xB] = 0xC;
			if (pins[PinType.Pin1].IO.Value == PinIoModeType.Output)
			{
				data[0x200 + 0xB] = (byte)this.OptionCode_OutputType(pins[PinType.Pin1]);
				data[0x200 + 0xB] += (byte)(this.OptionCode_OutputType2(pins[PinType.Pin1]) << 5);
			}
			//0x200 + 0xC: PIN3 設定
			data[0x200 + 0xC] = 0x01;
			if (pins[PinType.Pin1].InputOption.TriggerMode.RI.Value == PinTriggerMode3.NormalRiseFall)
				data[0x200 + 0xC] = 0xC1; //input, high Z open, pull down
			//0x200 + 0xD: PIN 4 設定
			data[0x200 + 0xD] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin0]);
			//0x200 + 0xE: 對應音段
			data[0x200 + 0xE] = 0x11;
			//0x200 + 0xF: PIN 5 設定
			data[0x200 + 0xF] = (byte)this.OptionCode_TriggerMode(pins[PinType.Pin1]);
			//0x200 + 0x10: 對應音段
			data[0x200 + 0x10] = 0x11;
			//0x200 + 0x11: 對應音段
			data[0x200 + 0x11] = 0x11;
			//0x200 + 0x12: DAC 控制 Reg 1
			data[0x200 + 0x12] = 0x7F;

			// Only Seg0 enabled with SentenceSeq Off changes DAC register 1, clearing bit 0 to
			// give 0x7E; every other case keeps 0x7F.
			if (project.Sentences[StepTableType.Seg0].Enabled
				&& option.SentenceSeq.Value == SwitchType.On)
				data[0x200 + 0x12] = 0x7f;
			else if (project.Sentences[StepTableType.Seg0].Enabled
				&& option.SentenceSeq.Value == SwitchType.Off)
				data[0x200 + 0x12] = 0x7e;

			//0x200 + 0x13: DAC 控制 Reg 2 (Default = 01111111B)
			data[0x200 + 0x13] = 0x7F;
			//0x200 + 0x14: DAC 控制 Reg 3
			data[0x200 + 0x14] = 0x3F;
			//0x200 + 0x15: DAC 控制 Reg 4
			data[0x200 + 0x15] = 0x3F;
			//0x200 + 0x16: PWM
			data[0x200 + 0x16] = 0x00;
			//0x200 + 0x17: 內部 OSC 頻率及 DAC bias 控制暫存器
			data[0x200 + 0x17] = 0x4C;
			//0x200 + 0x18:
			data[0x200 + 0x18] = 0x3B;
            // A 3.9 V supply raises 0x3B to 0x3F.
            if (option.VDD.Value == VoltageType.V3_9)
                data[0x200 + 0x18] += 0x04;
			//0x200 + 0x19: PN Control
			data[0x200 + 0x19] = (byte)(option.PowerOnPlay.Value == SwitchType.On ? 0xF1 : 0xE0); //Q3-:Q1- or Q3:Q1-  
			//0x200 + 0x1A: PN Control
			data[0x200 + 0x1A] = 0xC1;
            // 0xC1 + 0x18 gives 0xD9.
            data[0x200 + 0x1A] += 0x18;
			//0x200 + 0x1B: PN Control
			data[0x200 + 0x1B] = 0xE0;
			// Pin0's sink bit goes to bit 0 and Pin1's to bit 1, with bits 2 to 4 set on top of
			// 0xE0. Both pins D2T gives 0xFC; neither gives 0xFF.
			data[0x200 + 0x1B] += (byte)this.GetValue_Sink0(pins[PinType.Pin0]);
			data[0x200 + 0x1B] += (byte)(this.GetValue_Sink0(pins[PinType.Pin1]) << 1);
            data[0x200 + 0x1B] += 4;
            data[0x200 + 0x1B] += 8;
            data[0x200 + 0x1B] += 16;
			//0x200 + 0x1C: PIN 1, 2 Hold 設定
			data[0x200 + 0x1C] = 0xEF;
			//0x200 + 0x1D: PIN 4, 8 的 Pull-high 暫存器及  PIN 3 和 PIN 4 的 Open-Drain 暫存器
			data[0x200 + 0x1D] = 0xDA;
			//0x200 + 0x1E:
			data[0x200 + 0x1E] = 0x00;
			//0x200 + 0x1F: PCB 測試結果的 Code ID,
			data[0x200 + 0x1F] = 0xFE;
		}

        /// <summary>
        /// Starts the ROM with a 0xFF reserve step and passes stepROM.Count as each block's offset,
        /// so the addresses stamped on steps count everything placed before them, the reserve step
        /// included.
        /// </summary>
        protected override Byte[] GenerateStep(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            // SentenceSeq Off selects the splice layout. Seg0 sentences 0 and 1 become separate
            // blocks, each with its own end flag and starting on a 16-byte boundary, and Seg2 is
            // not written. This branch reads sentences 0 and 1 without checking Enabled or the
            // count, so both must exist.
            var isSpliceSentece = option != null && option.SentenceSeq.Value == SwitchType.Off;
            List<byte> stepROM = new List<byte>();
            byte[] reserveStep = this.GenerateReserveStep(0xFF);
            stepROM.AddRange(reserveStep);			


			if (isSpliceSentece)
			{
			    option = (NY3Option)(project.Option);
				//一次性播放模式
				stepROM.AddRange(this.GenerateStep(project.Sentences.Items[StepTableType.Seg0].SentenceCollection[0], stepROM.Count, option.PlaySpeed.Value));
				stepROM.AddRange(this.GenerateStep(project.Sentences.Items[StepTableType.Seg0].SentenceCollection[1], stepROM.Count, option.PlaySpeed.Value));
			}
			else
			{
				//XY觸發模式
				if (project.Sentences.Items[StepTableType.Seg0].Enabled)
				{
                    option = project.Option as NY3Option;
					if (option != null)
					{
						// In the other layout, sentences 0 and 1 are joined into one list so they
						// form one block with a single end flag, on the last step of sentence 1
						// when it exists.
						var sentenceNew = new List<NY3Step>();
						sentenceNew.AddRange(project.Sentences.Items[StepTableType.Seg0].SentenceCollection[0]);
						if (project.Sentences.Items[StepTableType.Seg0].SentenceCollection.Count > 1)
							sentenceNew.AddRange(project.Sentences.Items[StepTableType.Seg0].SentenceCollection[1]);
                        stepROM.AddRange(this.GenerateStep(sentenceNew, stepROM.Count, (PlaySpeed)(option.PlaySpeed.Value)));
					}
				}

				//Trigger0: IO音段
				if (project.Sentences.Items[StepTableType.Seg2].Enabled)
				{
	                option = project.Option as NY3Option;
					if (option != null)
					{
						stepROM.AddRange(this.GenerateStep(project.Sentences.Items[StepTableType.Seg2].SentenceCollection[0], stepROM.Count, option.PlaySpeed.Value));
					}
				}
			}

			while (stepROM.Count % VOICE_ALIGNMENT > 0) stepROM.Add(0xFF);

            return stepROM.ToArray();
        }

		/// <summary>
		/// Writes the fixed entries first. Then it writes the second Seg0 sentence in the splice
		/// layout and the Seg2 entry, and last the power-on entry.
		/// </summary>
		protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            this.FillStartTable(data, 0, this.ADDRESS_SENTENCE_TABLE_OKY2,
                this.ADDRESS_STEP_AND_VOICE_ROM);

            this.GenerateStartTable(data, 0, ADDRESS_STEP_TABLE_START);

            if (project.Sentences.Items[StepTableType.Seg0].Enabled)
            {
                var option = project.Option as NY3Option;
                // Only the splice layout gives sentence 1 its own entry at START_TABLE_LENGTH; in
                // the joined layout it shares sentence 0's block.
                if (option != null && option.SentenceSeq.Value == SwitchType.Off) //1Trigger1 Vox模式
                    base.GenerateStartTable(data, START_TABLE_LENGTH,
                        this.GetStartTableAddress(project.Sentences, StepTableType.Seg0, 1));
            }

            if (project.Sentences.Items[StepTableType.Seg2].Enabled)
            {
                base.GenerateStartTable(data, this.ADDRESS_SENTENCE_TABLE_IO1,
                    this.GetStartTableAddress(project.Sentences, StepTableType.Seg2, 0));
            }

            // The power-on entry defaults to the start of step and voice ROM. With power-on play
            // Off, it moves to sentence 0 of Seg2, or of Seg0 when Seg2 is disabled.
            int popAddress = this.ADDRESS_STEP_AND_VOICE_ROM; //IO0 音段
			var ny3Option = project.Option as NY3Option;
			if (ny3Option != null && ny3Option.PowerOnPlay.Value == SwitchType.Off)
                popAddress = this.GetStartTableAddress(project.Sentences,
                    (project.Sentences[StepTableType.Seg2].Enabled ? StepTableType.Seg2 :
                        StepTableType.Seg0),
                    0);
            base.GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, popAddress);
        }

        /// <summary>
        /// Writes 96 scale values: the first 16 from 0x300 and the other 80 from 0x380.
        /// SetScaleCode moves the write position through its ref argument.
        /// </summary>
        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            Byte[] scale = NY3BBEVGenerater.GetScale();

            int scaleSelectCode = 0x300;
            for (int i = 0; i < 16; i++)
            {
                this.SetScaleCode(data, ref scaleSelectCode, scale[i]);
            }

            scaleSelectCode = 0x380;
            for (int i = 16; i < 96; i++)
            {
                this.SetScaleCode(data, ref scaleSelectCode, scale[i]);
            }
        }

        /// <summary>
        /// Sums sentence sizes with 16-byte rounding, adds 0x10 for the reserve step when the total
        /// is not zero, and rounds to VOICE_ALIGNMENT. For example, sentence sizes 20 and 12 give
        /// 32 in the joined layout and 48 in the splice layout: 20 rounds to 32 before 12 is added,
        /// then 44 rounds to 48.
        /// </summary>
        protected override Int32 CaculateStepSize(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            var isSpliceSentece = option != null && option.SentenceSeq.Value == SwitchType.Off;

            int result = 0;

            if (project.Sentences[StepTableType.Seg0].Enabled) 
            {
                //XY觸發播放, 前兩個句子後面必須補齊 16 頓.
                if (project.Sentences[StepTableType.Seg0].SentenceCollection.Count > 0)
                {
                    result += GetStepSize(project.Sentences[StepTableType.Seg0].SentenceCollection[0]);
                    if (isSpliceSentece)
                        result = (int)(Math.Ceiling(result / 16f) * 16);

                    if (project.Sentences[StepTableType.Seg0].SentenceCollection.Count > 1)
                    {
                        result += GetStepSize(project.Sentences[StepTableType.Seg0].SentenceCollection[1]);
                    }
                    result = (int)(Math.Ceiling(result / 16f) * 16);
                }
            }

			if (project.Sentences[StepTableType.Seg2].Enabled)
			{
				if (project.Sentences[StepTableType.Seg2].SentenceCollection.Count > 0)
				{
					result += GetStepSize(project.Sentences[StepTableType.Seg2].SentenceCollection[0]);
                    result = (int)(Math.Ceiling(result / 16f) * 16);
                } 
			}

			if (result > 0)
				result += 0x10; //加 reserve step 的 size
			result = (int)(Math.Ceiling(result / (float)this.VOICE_ALIGNMENT) * this.VOICE_ALIGNMENT); //加 voice 對齊

			//reserve ROM 是否夠大?
			if (result > this.RESERVE_ROM_SIZE)
                return (result - this.RESERVE_ROM_SIZE) * 2;

            return 0;
        }
    }
}
