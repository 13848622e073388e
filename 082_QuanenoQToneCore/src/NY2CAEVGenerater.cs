/*
 * Turns a project into the NY2C-series build output. It checks the project, fills a data buffer
 * with step records, sentence tables and option bytes, and builds the bin-file description that
 * carries the ev and otp buffers. GenerateStep writes one 16-byte record per step from offset 0
 * and gives each step a running BinIndex. GenerateSentence then stores the BinIndex of each
 * sentence's first step as two-byte entries in the OKY1 and OKY2 tables from 0x2200, so steps must
 * be numbered before sentences are written. GenerateOption packs pin and option settings into the
 * bytes from 0x2100. When the mode switch is on, a second page of sentences, ranges and matrix
 * slots is written beside the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Coro;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;
namespace Quaneno.QTone.Core
{
    class NY2CAEVGenerater : NY2AAEVGenerater
    {
        /// <summary>
        /// Each sentence-table entry is two bytes holding a step BinIndex, high byte first. Page
        /// one uses OKY1 at 0x2200 and OKY2 at 0x2280, which are 0x80 bytes (64 entries) apart.
        /// With the mode switch on, the special slots move down to indexes 26 to 31, and the
        /// second-page tables start 0x40 bytes (32 entries) into each table, at 0x2240 and 0x22C0.
        /// </summary>
        const int ADDRESS_SENTENCE_OKY1_TABLE = 0x2200;
        const int ADDRESS_SENTENCE_OKY2_TABLE = 0x2280;
        const int ADDRESS_SENTENCE_OKY1_TABLE_2ND = 0x2240;
        const int ADDRESS_SENTENCE_OKY2_TABLE_2ND = 0x22C0;
        /// <summary>
        /// These three overrides give this series its envelope and audio base addresses of 0x2300,
        /// 0x2400 and 0x2600, all above the sentence tables that start at 0x2200.
        /// </summary>
        protected override int ADDRESS_ENVELOPE_1
        {
            get { return 0x2300; }
        }

        protected override int ADDRESS_ENVELOPE_2
        {
            get { return 0x2400; }
        }

        protected override int ADDRESS_AUDIO_ROM
        {
            get { return 0x2600; }
        }
        /// <summary>
        /// Public entry point. It stamps the series NY2C and delegates to the series-aware overload.
        /// </summary>
        public override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, IOTPBuilder iOtpBuilder)
        {
            return GenerateBinFile(project, ev, otp, Quaneno.Core.ChipSeries.NY2C, iOtpBuilder);

        }

        /// <summary>
        /// Builds the bin-file description without touching the data bytes. It sets header info,
        /// ROM usage and a tool chunk, adds one entry per listed voice and MIDI section and the
        /// steps of each enabled table, then records which sentence each pin, power-on play, jump
        /// and matrix slot points at. Second-page ranges and sentences are set only when the mode
        /// switch is on. A pin or feature that is off is stored as range -1 with OKY1 as its table
        /// type.
        /// </summary>
        protected override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series, IOTPBuilder iOtpBuilder)
        {
            // The step size comes from the OTP builder and is used here only to turn ROM counts
            // into the sizes reported below.
            int stepSize = iOtpBuilder.CaculateStepSize(project);
            ICBody chip = (ICBody)project.Chip.Value;
            // The checksum over ev and otp is printed as upper-case hex padded to at least six
            // digits, so a sum of 0x1A2B becomes "001A2B". A larger sum prints in full rather than
            // being cut.
            NY2BinFile info = new NY2CABinFile(new BinFileInfo(chip.ToString(), string.Format("{0:X6}", CaculateChecksum(ev, otp)), series, project.Info.Client.Value), new System.Reflection.AssemblyProductAttribute("Q-Tone"), BinFileFactory.QuanenoProductVersion);

            // An IC is recommended only when its used ROM fits its ROM size, where equal counts as
            // fitting. Otherwise the field is the empty string.
            info.QToneBinFileInfo.RecommendedIC = project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize
                ? project.Chip.RecommedIC.GetDescription()
                : string.Empty;
            info.QToneBinFileInfo.RecommendedUsedRom = CalculateRonSize(
                !project.Chip.IsOTP, project.Chip.RecommedIC_RomUsed, stepSize);
            info.QToneBinFileInfo.UsedRom = CalculateRonSize(
                project.Chip.IsOTP, project.Chip.RomUsed, stepSize);
            // When Option is not an NY2Option, the null-conditional chain gives null and the
            // voltage falls back to DONOTCHANGE.
            info.QToneBinFileInfo.Voltage = (project.Option as NY2Option)?.VDD.Value ??
                                            VoltageType.DONOTCHANGE;
            // info was constructed as an NY2CABinFile, so this cast succeeds and exposes the
            // section, sentence and range members filled below.
            NY2CABinFile file = (NY2CABinFile)info;
            QuanenoRiffToolInfo tool = new QuanenoRiffToolInfo();
            
            // The tool chunk gets one entry naming the generator with this fixed version. It is
            // separate from the product version passed to the constructor above.
            Quaneno.Core.ProductVersion currentVersion = new Quaneno.Core.ProductVersion("1", "80", "241122", "00");
            tool.Tools.Add("Q-Tone " + currentVersion.FullVersion);
            file.ExternChunk.Add(tool);
            // A voice section is listed when it has a file name or a positive mute length. A
            // mute-only section without a file is therefore kept, and a section with neither is
            // left out of the description.
            foreach (NY2VoiceSection section in project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => section.FileName != string.Empty || section.Mute.Value > 0))
            {

                // The encoded size is twice the EV length, rounded up to a multiple of
                // VoiceLengthAligment. For example, an EV length of 300 gives 600 bytes; with an
                // alignment of 256 the remainder is 88, so newSize is 600 + 168 = 768 and
                // SectionRomCount is 3. An exact multiple adds nothing.
                int lackSize = (section.EncodeData_EV.Length * 2) % project.Chip.VoiceLengthAligment;
                int newSize = (section.EncodeData_EV.Length * 2) + (lackSize == 0 ? 0 : project.Chip.VoiceLengthAligment - lackSize);
                // For a section without a path, SampleRate falls back to PlaySpeed. JumpRomSize
                // adds the mute length to the encoded size while TestJumpRomSize leaves it out,
                // and RomSize is the aligned size from above.
                file.VoiceSections.Add(
                    new Quaneno.Bin.Core.NY2VoiceSection()
                    {
                        FilePath = section.Path.Value,
                        FileName = section.FileName,
                        SampleRate = string.IsNullOrEmpty(section.Path.Value) ? (int)section.PlaySpeed.Value : section.SampleRate,
                        PlaySpeed = (int)section.PlaySpeed.Value,
                        Factor = section.Factor.Value.GetDescription(),
                        SourceLength = section.SourceData.Length,
                        MuteLength = (int)section.Mute.Value,
                        JumpRomSize = (section.EncodeData_EV.Length * 2) + section.Mute.Value,
                        TestJumpRomSize = (section.EncodeData_EV.Length * 2),
                        SectionRomCount = newSize / project.Chip.VoiceLengthAligment,
                        RomSize = newSize,
                        OtpRomSize = section.RomSize_OTP,
                        BaseMute = (byte)section.BaseMute,
                        SectionId = section.BinId
                    });
			}
			// MIDI sections are listed only when they have a file name. They have no mute length,
			// so JumpRomSize and TestJumpRomSize are equal.
			foreach (NY2MidiSection section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.FileName != string.Empty))
			{
				// Same rounding as for voice sections: twice the EV length, padded up to the next
				// multiple of VoiceLengthAligment.
				int lackSize = (section.EncodeData_EV.Length * 2) % project.Chip.VoiceLengthAligment;
				int newSize = (section.EncodeData_EV.Length * 2) + (lackSize == 0 ? 0 : project.Chip.VoiceLengthAligment - lackSize);
				file.MidiSections.Add(
					new MidiSection()
					{
						FilePath = section.Path.Value,
						FileName = section.FileName,
						Tempo = section.MidiTempo,
						PlayTempo = (int)section.PlayTempo.Value,
						SectionId = section.BinId,
						JumpRomSize = (section.EncodeData_EV.Length * 2),
						TestJumpRomSize = (section.EncodeData_EV.Length * 2),
						SectionRomCount = newSize / project.Chip.VoiceLengthAligment,
						RomSize = newSize,
                        PlayTime = (int)section.MidiTime,
						OtpRomSize = section.RomSize_OTP
					});
			}

			// The steps of each page-one table are converted by GetStep into the file's list under
			// the same table key. The Where filter tests the table's Enabled flag, not the step,
			// so a disabled table adds no steps and an enabled one adds all of them.
			foreach (var sentence in project.Sentences.Items)
            {

                foreach (var step in sentence.Value.Where(step => sentence.Value.Enabled))
                {
                    file.Sentences[sentence.Key].Add(GetStep(step));
                }
            }
            // Page-two steps are copied the same way into Sentences_2nd, whether or not the mode
            // switch is on.
            foreach (var sentence in project.Sentences_Page2.Items)
            {

                foreach (var step in sentence.Value.Where(step => sentence.Value.Enabled))
                {
                    file.Sentences_2nd[sentence.Key].Add(GetStep(step));
                }
				}

				// Option may not be an NY2Option, so option can be null here. Each later use of it
				// checks for null first.
				NY2Option option = project.Option as NY2Option;
            // A and F are the pins bound to a whole table: A to OKY1 and F to OKY2. Their
            // range is the number of sentences the table exposes.
            Dictionary<PinType, StepTableType> pinPair = new Dictionary<PinType, StepTableType>();
            pinPair.Add(PinType.A, StepTableType.OKY1);
            pinPair.Add(PinType.F, StepTableType.OKY2);
            foreach (var item in pinPair)
            {
                // A disabled range leaves file.Range unchanged for that table. The second-page
                // range is copied only when the mode switch is also enabled and Range_2nd is
                // enabled.
                if (project.Pins[item.Key].Range.Enabled)
                {
                    file.Range[item.Value] = project.Pins[item.Key].Range.Value;
                }
							if (option != null && option.ModeSwitch.Value == SwitchType.Enable && project.Pins[item.Key].Range_2nd.Enabled)
                {
                    file.Range_2nd[item.Value] = project.Pins[item.Key].Range_2nd.Value;
                }
            }
            // B to E each name a single sentence. A disabled range is stored as -1 with OKY1, so
            // the file gets an entry for each of the four pins on page one. Page two gets entries
            // only when the mode switch is on.
            foreach (var pin in new PinType[] { PinType.B, PinType.C, PinType.D, PinType.E })
            {
                file.Pin_Sentence[pin] = new NYRange()
                {
                    Range = project.Pins[pin].Range.Enabled ? project.Pins[pin].Range.Value : -1,
                    StepTableType = project.Pins[pin].Range.Enabled ? project.Pins[pin].Range.SentenceType.Value : StepTableType.OKY1
                };
                if (option != null && option.ModeSwitch.Value == SwitchType.Enable)
                {
                    file.Pin_Sentence_2nd[pin] = new NYRange()
                    {
                        Range = project.Pins[pin].Range_2nd.Enabled ? project.Pins[pin].Range_2nd.Value : -1,
                        StepTableType = project.Pins[pin] != null && project.Pins[pin].Range_2nd.Enabled ? project.Pins[pin].Range_2nd.SentenceType.Value : StepTableType.OKY1
                    };
                }
            }
            // Power-on play and alarm snooze both use the POP sentence, so either one enables it;
            // the jump sentence needs alarm snooze. With neither feature on, or with option null,
            // both are stored as -1 with OKY1.
            file.POP_Sentence.Range = (option != null) && ((option.PowerOnPlay.Value == SwitchType.Enable) || (option.AlarmSnooze.Value == SwitchType.Enable)) ? project.Sentences.POPSentence.Value : -1;
            file.POP_Sentence.StepTableType = (option != null) && ((option.PowerOnPlay.Value == SwitchType.Enable) || (option.AlarmSnooze.Value == SwitchType.Enable)) ? project.Sentences.POPSentence.SentenceType.Value : StepTableType.OKY1;
            file.Jump_Sentence.Range = (option != null) && option.AlarmSnooze.Value == SwitchType.Enable ? project.Sentences.JumpSentence.Value : -1;
            file.Jump_Sentence.StepTableType = (option != null) && option.AlarmSnooze.Value == SwitchType.Enable ? project.Sentences.JumpSentence.SentenceType.Value : StepTableType.OKY1;
            // The second page mirrors the same rules, taking the POP and jump sentences from
            // Sentences_Page2.
            if ((option != null) && (option.ModeSwitch.Value == SwitchType.Enable))
            {
                file.POP_Sentence_2nd.Range = (option != null) && ((option.PowerOnPlay.Value == SwitchType.Enable) || (option.AlarmSnooze.Value == SwitchType.Enable)) ? project.Sentences_Page2.POPSentence.Value : -1;
                file.POP_Sentence_2nd.StepTableType = (option != null) && ((option.PowerOnPlay.Value == SwitchType.Enable) || (option.AlarmSnooze.Value == SwitchType.Enable)) ? project.Sentences_Page2.POPSentence.SentenceType.Value : StepTableType.OKY1;
                file.Jump_Sentence_2nd.Range = (option != null) && option.AlarmSnooze.Value == SwitchType.Enable ? project.Sentences_Page2.JumpSentence.Value : -1;
                file.Jump_Sentence_2nd.StepTableType = (option != null) && option.AlarmSnooze.Value == SwitchType.Enable ? project.Sentences_Page2.JumpSentence.SentenceType.Value : StepTableType.OKY1;
            }

            // Matrix slots are copied only when a combination type is set. The slot dictionary is
            // newly built on each call, so removing the slots the type does not use trims only
            // this local copy. Each remaining slot's range and table type is written, including a
            // range of -1.
            if (option != null && option.MatrixCombination.Value != MatrixCombinationType.NoCombination)
            {
                Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>> matrixPins =
                    this.GetMatrixCombinationRanges(project, false);
                foreach (MatrixSentenceType type in this.GetMatrixCombinationDeleteRanges(option))
                {
                    matrixPins.Remove(type);
                }
                foreach (var matrixPin in matrixPins)
                {
                    file.Matrix_Sentence[matrixPin.Key].Range = matrixPins[matrixPin.Key].Value;
                    file.Matrix_Sentence[matrixPin.Key].StepTableType = matrixPins[matrixPin.Key].SentenceType.Value;
                }

                // Page two uses the MatrixRange_2nd values, with the same slots removed for the
                // current combination type.
                if (option.ModeSwitch.Value == SwitchType.Enable)
                {
                    matrixPins = this.GetMatrixCombinationRanges(project, true);

                    foreach (MatrixSentenceType type in this.GetMatrixCombinationDeleteRanges(option))
                    {
                        matrixPins.Remove(type);
                    }
                    foreach (var matrixPin in matrixPins)
                    {
                        file.Matrix_Sentence_2nd[matrixPin.Key].Range = matrixPins[matrixPin.Key].Value; 
                        file.Matrix_Sentence_2nd[matrixPin.Key].StepTableType = matrixPins[matrixPin.Key].SentenceType.Value;
                    }
                }
            }

            file.EvData = ev;
            file.OtpData = otp;
            return file;
        }

        /// <summary>
        /// Fills the sentence tables with the high and low bytes of the BinIndex of each sentence's
        /// first step; GenerateStep assigns that index. Page one gets sequential OKY1 and OKY2
        /// entries, then the jump, B to E and POP slots in the OKY1 table. With the mode switch on,
        /// page two repeats this at the _2ND addresses. Matrix slots go last into the OKY2 tables.
        /// Later writes replace earlier ones at the same address, so a special slot overwrites any
        /// sequential entry that reached it.
        /// </summary>
        protected override void GenerateSentence(byte[] data, QToneProject project)
        {
            NY2Option option = project.Option as NY2Option;
            // CurrentAddress is the write cursor, and the entry index is (CurrentAddress - table
            // start) / 2. The cursor is reset at the start of each table.
            int CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE;            
            // With the A range at -1, the first test is 0 <= -1, which fails, so no OKY1 entry is
            // written. With a range of 3 and enough sentences, entries 0 to 3 fill 0x2200 to
            // 0x2207.
            foreach (var step in project.Sentences.Items[StepTableType.OKY1].SentenceCollection)
            {
                // An entry is written only while its index is below MaxSentenceCount and not past
                // the A range (the range is inclusive). Once either limit is reached, the
                // address stops advancing, so the remaining sentences are skipped.
                if (project.Sentences.Items[StepTableType.OKY1].Enabled && (CurrentAddress - ADDRESS_SENTENCE_OKY1_TABLE) / 2 < project.Sentences.Items[StepTableType.OKY1].MaxSentenceCount
                    && (CurrentAddress - ADDRESS_SENTENCE_OKY1_TABLE) / 2 <= project.Pins[PinType.A].Range.Value)
                {
                    // A BinIndex of 0x0123 is stored as 0x01 then 0x23. Only the low 16 bits of
                    // the index are kept.
                    data[CurrentAddress++] = (byte)((step[0].BinIndex >> 8) & 0xFF);
                    data[CurrentAddress++] = (byte)(step[0].BinIndex & 0xFF);                   
                }
            }
            // The OKY2 cursor restarts at its own base, so the OKY2 index counts from 0 regardless
            // of how many OKY1 entries were written.
            CurrentAddress = ADDRESS_SENTENCE_OKY2_TABLE;
            foreach (var step in project.Sentences.Items[StepTableType.OKY2].SentenceCollection)
            {
                // Same rule for OKY2, bounded by the F range.
                if (project.Sentences.Items[StepTableType.OKY2].Enabled && ((CurrentAddress - ADDRESS_SENTENCE_OKY2_TABLE) / 2 < project.Sentences.Items[StepTableType.OKY2].MaxSentenceCount
                    && (CurrentAddress - ADDRESS_SENTENCE_OKY2_TABLE) / 2 <= project.Pins[PinType.F].Range.Value))
                {
                    data[CurrentAddress++] = (byte)((step[0].BinIndex >> 8) & 0xFF);
                    data[CurrentAddress++] = (byte)(step[0].BinIndex & 0xFF);
                }
            }
            // The jump sentence is written only when it is enabled, is not -1, and the chosen
            // table has at least Value + 1 sentences, so an index past the end is skipped rather
            // than read. It goes to slot 26 (0x2234) with the mode switch on, or slot 58 (0x2274)
            // otherwise.
            if (project.Sentences.JumpSentence.Enabled && project.Sentences.JumpSentence.Value != -1 &&
                project.Sentences.Items[project.Sentences.JumpSentence.SentenceType.Value].SentenceCollection.Count >= project.Sentences.JumpSentence.Value + 1)
            {
                CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE + (option != null && option.ModeSwitch.Value == SwitchType.Enable ? 26 : 58) * 2;
                data[CurrentAddress++] = (byte)((project.Sentences.Items[project.Sentences.JumpSentence.SentenceType.Value].SentenceCollection[project.Sentences.JumpSentence.Value][0].BinIndex >> 8) & 0xFF);
                data[CurrentAddress] = (byte)(project.Sentences.Items[project.Sentences.JumpSentence.SentenceType.Value].SentenceCollection[project.Sentences.JumpSentence.Value][0].BinIndex & 0xFF);
            }
						// The four single-sentence pins take the consecutive slots 27 to 30, or 59
						// to 62 without the mode switch, in the order B, C, D, E.
						CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE + (option != null && option.ModeSwitch.Value == SwitchType.Enable ? 27 : 59) * 2;
            foreach (var pin in new PinType[] { PinType.B, PinType.C, PinType.D, PinType.E })
            {
                // ContainsKey skips pins that are missing from project.Pins. The count test keeps
                // the index inside the table selected by the pin's SentenceType.
                if (project.Pins.ContainsKey(pin) && project.Pins[pin].Range.Enabled && project.Pins[pin].Range.Value != -1 && project.Sentences.Items[project.Pins[pin].Range.SentenceType.Value].SentenceCollection.Count >= project.Pins[pin].Range.Value + 1)
                {
                    data[CurrentAddress++] = (byte)((project.Sentences.Items[project.Pins[pin].Range.SentenceType.Value].SentenceCollection[project.Pins[pin].Range.Value][0].BinIndex >> 8) & 0xFF);
                    data[CurrentAddress++] = (byte)(project.Sentences.Items[project.Pins[pin].Range.SentenceType.Value].SentenceCollection[project.Pins[pin].Range.Value][0].BinIndex & 0xFF);
                }
                else
                {
                    // A pin without a usable sentence advances the cursor by two bytes without
                    // writing. Each later pin therefore keeps its own slot, and the skipped slot
                    // keeps whatever was there before.
                    CurrentAddress += 2;
                }
            }

            // The POP sentence uses the same checks as the jump sentence. It takes the last slot
            // of the layout: 31 (0x223E) with the mode switch on, or 63 (0x227E) otherwise.
            if (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.Value != -1 &&
                project.Sentences.Items[project.Sentences.POPSentence.SentenceType.Value].SentenceCollection.Count >= project.Sentences.POPSentence.Value + 1)
            {
                CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE + (option != null && option.ModeSwitch.Value == SwitchType.Enable ? 31 : 63) * 2;
                data[CurrentAddress++] = (byte)((project.Sentences.Items[project.Sentences.POPSentence.SentenceType.Value].SentenceCollection[project.Sentences.POPSentence.Value][0].BinIndex >> 8) & 0xFF);
                data[CurrentAddress] = (byte)(project.Sentences.Items[project.Sentences.POPSentence.SentenceType.Value].SentenceCollection[project.Sentences.POPSentence.Value][0].BinIndex & 0xFF);
            }

            // The second page exists only with the mode switch on, so its special slots are fixed
            // at 26, 27 to 30 and 31, with no alternative offsets.
            if (option != null && option.ModeSwitch.Value == SwitchType.Enable)
            {
                CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE_2ND;
                foreach (var step in project.Sentences_Page2.Items[StepTableType.OKY1].SentenceCollection)
                {
                    // Bounded by the second-page A range rather than the first-page range.
                    if (project.Sentences_Page2.Items[StepTableType.OKY1].Enabled && (CurrentAddress - ADDRESS_SENTENCE_OKY1_TABLE_2ND) / 2 < project.Sentences_Page2.Items[StepTableType.OKY1].MaxSentenceCount
                        && (CurrentAddress - ADDRESS_SENTENCE_OKY1_TABLE_2ND) / 2 <= project.Pins[PinType.A].Range_2nd.Value)
                    {
                        data[CurrentAddress++] = (byte)((step[0].BinIndex >> 8) & 0xFF);
                        data[CurrentAddress++] = (byte)(step[0].BinIndex & 0xFF);
                    }
                }
                // The second OKY2 table starts at 0x22C0 and is bounded by the second-page F
                // range. With Range_2nd at -1 it receives no sequential entries.
                CurrentAddress = ADDRESS_SENTENCE_OKY2_TABLE_2ND;
                foreach (var step in project.Sentences_Page2.Items[StepTableType.OKY2].SentenceCollection)
                {
                    if (project.Sentences_Page2.Items[StepTableType.OKY2].Enabled && ((CurrentAddress - ADDRESS_SENTENCE_OKY2_TABLE_2ND) / 2 < project.Sentences_Page2.Items[StepTableType.OKY2].MaxSentenceCount
                        && (CurrentAddress - ADDRESS_SENTENCE_OKY2_TABLE_2ND) / 2 <= project.Pins[PinType.F].Range_2nd.Value))
                    {
                        data[CurrentAddress++] = (byte)((step[0].BinIndex >> 8) & 0xFF);
                        data[CurrentAddress++] = (byte)(step[0].BinIndex & 0xFF);
                    }
                }
                if (project.Sentences_Page2.JumpSentence.Enabled && project.Sentences_Page2.JumpSentence.Value != -1 &&
                    project.Sentences_Page2.Items[project.Sentences_Page2.JumpSentence.SentenceType.Value].SentenceCollection.Count >= project.Sentences_Page2.JumpSentence.Value + 1)
                {
                    // Slot 26 of the second OKY1 table is 0x2240 + 0x34 = 0x2274.
                    CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE_2ND + 26 * 2;
                    data[CurrentAddress++] = (byte)((project.Sentences_Page2.Items[project.Sentences_Page2.JumpSentence.SentenceType.Value].SentenceCollection[project.Sentences_Page2.JumpSentence.Value][0].BinIndex >> 8) & 0xFF);
                    data[CurrentAddress] = (byte)(project.Sentences_Page2.Items[project.Sentences_Page2.JumpSentence.SentenceType.Value].SentenceCollection[project.Sentences_Page2.JumpSentence.Value][0].BinIndex & 0xFF);
                }
                // Pins B to E take slots 27 to 30 of the second OKY1 table, from 0x2276, and use
                // their Range_2nd settings.
                CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE_2ND + 27 * 2;
                foreach (var pin in new PinType[] { PinType.B, PinType.C, PinType.D, PinType.E })
                {
                    if (project.Pins.ContainsKey(pin) && project.Pins[pin].Range_2nd.Enabled && project.Pins[pin].Range_2nd.Value != -1 && project.Sentences_Page2.Items[project.Pins[pin].Range_2nd.SentenceType.Value].SentenceCollection.Count >= project.Pins[pin].Range_2nd.Value + 1)
                    {
                        data[CurrentAddress++] = (byte)((project.Sentences_Page2.Items[project.Pins[pin].Range_2nd.SentenceType.Value].SentenceCollection[project.Pins[pin].Range_2nd.Value][0].BinIndex >> 8) & 0xFF);
                        data[CurrentAddress++] = (byte)(project.Sentences_Page2.Items[project.Pins[pin].Range_2nd.SentenceType.Value].SentenceCollection[project.Pins[pin].Range_2nd.Value][0].BinIndex & 0xFF);
                    }
                    else
                    {
                        CurrentAddress += 2;
                    }
                }

                // The second-page POP sentence goes into slot 31, at 0x2240 + 0x3E = 0x227E.
                if (project.Sentences_Page2.POPSentence.Enabled && project.Sentences_Page2.POPSentence.Value != -1 &&
                    project.Sentences_Page2.Items[project.Sentences_Page2.POPSentence.SentenceType.Value].SentenceCollection.Count >= project.Sentences_Page2.POPSentence.Value + 1)
                {
                    CurrentAddress = ADDRESS_SENTENCE_OKY1_TABLE_2ND + 31 * 2;
                    data[CurrentAddress++] = (byte)((project.Sentences_Page2.Items[project.Sentences_Page2.POPSentence.SentenceType.Value].SentenceCollection[project.Sentences_Page2.POPSentence.Value][0].BinIndex >> 8) & 0xFF);
                    data[CurrentAddress] = (byte)(project.Sentences_Page2.Items[project.Sentences_Page2.POPSentence.SentenceType.Value].SentenceCollection[project.Sentences_Page2.POPSentence.Value][0].BinIndex & 0xFF);
                }
            }

            // Matrix slots are written into the OKY2 tables at the index that
            // GetMatrixCombinationSentencesAddress gives for each slot. A slot with -1, or with an
            // index past the selected table's sentence count, is skipped and keeps its earlier
            // contents.
            if (option != null && option.MatrixCombination.Value != MatrixCombinationType.NoCombination)
            {
                Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>> matrixPins =
                    this.GetMatrixCombinationRanges(project, false);
                foreach (MatrixSentenceType type in this.GetMatrixCombinationDeleteRanges(option))
                {
                    matrixPins.Remove(type);
                }
                foreach (var matrixPin in matrixPins)
                {
                    if (matrixPin.Value.Value != -1 && project.Sentences.Items[matrixPin.Value.SentenceType.Value].SentenceCollection.Count >= matrixPin.Value.Value + 1)
                    {
                        // Without the mode switch, Matrix_VDD_IO1 has index 0x32 and lands at
                        // 0x2280 + 0x64 = 0x22E4. With it, the index is 0x12, which gives 0x2280 +
                        // 0x24 = 0x22A4.
                        CurrentAddress = ADDRESS_SENTENCE_OKY2_TABLE + this.GetMatrixCombinationSentencesAddress(option.ModeSwitch.Value == SwitchType.Enable)[matrixPin.Key] * 2;
                        data[CurrentAddress++] = (byte)((project.Sentences.Items[matrixPin.Value.SentenceType.Value].SentenceCollection[matrixPin.Value.Value][0].BinIndex >> 8) & 0xFF);
                        data[CurrentAddress] = (byte)(project.Sentences.Items[matrixPin.Value.SentenceType.Value].SentenceCollection[matrixPin.Value.Value][0].BinIndex & 0xFF);
                    }
                }

                // The second-page matrix entries read from Sentences_Page2 and use the mode-switch
                // indexes, so Matrix_VDD_IO1 lands at 0x22C0 + 0x24 = 0x22E4.
                if (option.ModeSwitch.Value == SwitchType.Enable)
                {
                    matrixPins = this.GetMatrixCombinationRanges(project, true);

                    foreach (MatrixSentenceType type in this.GetMatrixCombinationDeleteRanges(option))
                    {
                        matrixPins.Remove(type);
                    }
                    foreach (var matrixPin in matrixPins)
                    {
                        if (matrixPin.Value.Value != -1 && project.Sentences_Page2.Items[matrixPin.Value.SentenceType.Value].SentenceCollection.Count >= matrixPin.Value.Value + 1)
                        {
                            CurrentAddress = ADDRESS_SENTENCE_OKY2_TABLE_2ND + this.GetMatrixCombinationSentencesAddress(true)[matrixPin.Key] * 2;
                            data[CurrentAddress++] = (byte)((project.Sentences_Page2.Items[matrixPin.Value.SentenceType.Value].SentenceCollection[matrixPin.Value.Value][0].BinIndex >> 8) & 0xFF);
                            data[CurrentAddress] = (byte)(project.Sentences_Page2.Items[matrixPin.Value.SentenceType.Value].SentenceCollection[matrixPin.Value.Value][0].BinIndex & 0xFF);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Packs pin and option settings into the option bytes. Each byte from 0x2100 to 0x211C is
        /// first assigned a base value and then ORed with flags, so every call fully redefines
        /// those bytes. Many flags are active-low: the bit is set when a feature is off or bound to
        /// another pin, and is clear only when the feature is on for that pin.
        /// </summary>
        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            NY2Option option = project.Option as NY2Option;
            // Each pin is cast to NY2Pin, and a pin of another type maps to null. The check below
            // then returns before any option byte is written.
            Dictionary<PinType, NY2Pin> pins = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);

            if (option == null || pins.Any(pin => pin.Value == null))
            {
                return;
            }

            //A
            data[0x2100] = 0x00;
            // The input type takes a 2-bit field per pin: DoubleClickMode = 0, H = 1, L = 2, NF =
            // 3. The field is shifted to the pin's position, so F uses bits 5 and 6 (for
            // example, NF gives 0x60).
            switch (pins[PinType.A].InputOption.InputType.Value)
            {
                case PinInputType.H:
                    data[0x2100] |= 0x01;
                    break;
                case PinInputType.DoubleClickMode:
                    data[0x2100] |= 0x00;
                    break;
                case PinInputType.NF:
                    data[0x2100] |= 0x03;
                    break;
                case PinInputType.L:
                    data[0x2100] |= 0x02;
                    break;
            }
            // Noise trigger is bit 2 of 0x2100, between A's input-type field and its feedback bit.
            if (option.NoiseTrigger.Value == SwitchType.Enable)
            {
                data[0x2100] |= 0x04;
            }

            // Bit 3 stays clear only when internal feedback is enabled and keyed to A. Feedback
            // that is off, or keyed to another pin, sets it. A, B and C test InternalFeedback; F,
            // D and E test InternalFeedback_2nd, at 0x2100 bit 7, 0x2102 bit 5 and 0x2103 bit 4.
            if (option.InternalFeedback.Value == SwitchType.Disable || option.InternalFeedback.Key.Value != PinType.A)               
            {
                data[0x2100] |= 0x08;
            }

            // F's output flag is bit 4. Its input-type field follows at bits 5 and 6.
            if (pins[PinType.F].IO.Value == PinIoModeType.Output)
            {
                data[0x2100] |= 0x10;
            }
            switch (pins[PinType.F].InputOption.InputType.Value)
            {
                case PinInputType.H:
                    data[0x2100] |= 0x20;
                    break;
                case PinInputType.DoubleClickMode:
                    data[0x2100] |= 0x00;
                    break;
                case PinInputType.NF:
                    data[0x2100] |= 0x60;
                    break;
                case PinInputType.L:
                    data[0x2100] |= 0x40;
                    break;
            }
            if (option.InternalFeedback_2nd.Value == SwitchType.Disable || option.InternalFeedback_2nd.Key.Value != PinType.F)
            {
                data[0x2100] |= 0x80;
            }
            //B
            data[0x2101] = 0x00;
            // Motor recover 1 is checked against F here and against D at 0x2102.
            if (option.MotorRecover1.Value == SwitchType.Disable || option.MotorRecover1.InputPin.Value != PinType.F)
            {
                data[0x2101] |= 0x01;
            }

            // B's output flag is bit 1 and its input type is bits 2 and 3, so NF gives 0x0C. C
            // follows with bit 5 and bits 6 and 7, where NF gives 0xC0.
            if (pins[PinType.B].IO.Value == PinIoModeType.Output)
            {
                data[0x2101] |= 0x02;
            }
            switch (pins[PinType.B].InputOption.InputType.Value)
            {
                case PinInputType.H:
                    data[0x2101] |= 0x04;
                    break;
                case PinInputType.DoubleClickMode:
                    data[0x2101] |= 0x00;
                    break;
                case PinInputType.NF:
                    data[0x2101] |= 0x0C;
                    break;
                case PinInputType.L:
                    data[0x2101] |= 0x08;
                    break;
            }
            if (option.InternalFeedback.Value == SwitchType.Disable || option.InternalFeedback.Key.Value != PinType.B)
            {
                data[0x2101] |= 0x10;
            }
            if (pins[PinType.C].IO.Value == PinIoModeType.Output)
            {
                data[0x2101] |= 0x20;
            }
            switch (pins[PinType.C].InputOption.InputType.Value)
            {
                case PinInputType.H:
                    data[0x2101] |= 0x40;
                    break;
                case PinInputType.DoubleClickMode:
                    data[0x2101] |= 0x00;
                    break;
                case PinInputType.NF:
                    data[0x2101] |= 0xC0;
                    break;
                case PinInputType.L:
                    data[0x2101] |= 0x80;
                    break;
            }

            //C
            data[0x2102] = 0x00;
            if (option.InternalFeedback.Value == SwitchType.Disable || option.InternalFeedback.Key.Value != PinType.C)
            {
                data[0x2102] |= 0x01;
            }
            // Bit 1 is active-low for the mode switch keyed to C. Bit 0 of 0x211C applies a
            // similar test for C.
            if (option.ModeSwitch.Value == SwitchType.Disable || option.ModeSwitch.Key.Value != PinType.C)
            {
                data[0x2102] |= 0x02;
            }
            // D's output flag is bit 2 and its input type is bits 3 and 4, so NF gives 0x18 and L
            // gives 0x10.
            if (pins[PinType.D].IO.Value == PinIoModeType.Output)
            {
                data[0x2102] |= 0x04;
            }
            switch (pins[PinType.D].InputOption.InputType.Value)
            {
                case PinInputType.H:
                    data[0x2102] |= 0x08;
                    break;
                case PinInputType.DoubleClickMode:
                    data[0x2102] |= 0x00;
                    break;
                case PinInputType.NF:
                    data[0x2102] |= 0x18;
                    break;
                case PinInputType.L:
                    data[0x2102] |= 0x10;
                    break;
            }
            if (option.InternalFeedback_2nd.Value == SwitchType.Disable || option.InternalFeedback_2nd.Key.Value != PinType.D)               
            {
                data[0x2102] |= 0x20;
            }

            if (option.MotorRecover1.Value == SwitchType.Disable || option.MotorRecover1.InputPin.Value != PinType.D)
            {
                data[0x2102] |= 0x40;
            }
            // Bit 7 is set only for NoCombination. Bits 6 and 7 of 0x210A use the same test, while
            // 0x210C, 0x210E and 0x210F set their matrix bits for any other type.
            if (option.MatrixCombination.Value == MatrixCombinationType.NoCombination)
            {
                data[0x2102] |= 0x80;
            }
            //E
            data[0x2103] = 0x01;
            // 0x2103 starts with bit 0 set. E's output flag is bit 1 and its input type is bits 2
            // and 3.
            if (pins[PinType.E].IO.Value == PinIoModeType.Output)
            {
                data[0x2103] |= 0x02;
            }
            switch (pins[PinType.E].InputOption.InputType.Value)
            {
                case PinInputType.H:
                    data[0x2103] |= 0x04;
                    break;
                case PinInputType.DoubleClickMode:
                    data[0x2103] |= 0x00;
                    break;
                case PinInputType.NF:
                    data[0x2103] |= 0x0C;
                    break;
                case PinInputType.L:
                    data[0x2103] |= 0x08;
                    break;
            }
            if (option.InternalFeedback_2nd.Value == SwitchType.Disable || option.InternalFeedback_2nd.Key.Value != PinType.E)               
            {
                data[0x2103] |= 0x10;
            }
            // Bit 5 is active-low for the mode switch keyed to E, in the same way as bit 1 of
            // 0x2102 is for C.
            if (option.ModeSwitch.Value == SwitchType.Disable || option.ModeSwitch.Key.Value != PinType.E)
            {
                data[0x2103] |= 0x20;
            }

            // Bit 6 stays clear only when motor recover 2 is enabled with E as its input pin.
            if (option.MotorRecover2.Value == SwitchType.Disable || option.MotorRecover2.InputPin.Value != PinType.E)               
            {
                data[0x2103] |= 0x40;
            }
            // Bit 7 is set for every matrix type except NoCloseOthersAndChack,
            // NoCombinationForTwoPin and NoCloseChecking, so NoCombination sets it as well.
            if (option.MatrixCombination.Value != MatrixCombinationType.NoCloseOthersAndChack && option.MatrixCombination.Value != MatrixCombinationType.NoCombinationForTwoPin && option.MatrixCombination.Value != MatrixCombinationType.NoCloseChecking)
            {
                data[0x2103] |= 0x80;
            }

            // 0x2104 starts with bit 1 set, and bit 0 holds power-on play. The first pin's trigger
            // flags begin at bit 2.
            data[0x2104] = 0x02;
            if (option.PowerOnPlay.Value == SwitchType.Enable)
            {
                data[0x2104] |= 0x01;
            }          
            // Each pin has four trigger flags in a fixed order: Edge, Hold, Irretrigger and
            // debounce. The fields run consecutively from A through E, first for the primary
            // input options and then, from 0x2107 bit 2, for InputOption_2nd. Because of this, one
            // pin's flags can straddle a byte boundary.
            if (pins[PinType.A].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2104] |= 0x04;
            }
            if (pins[PinType.A].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2104] |= 0x08;
            }
            if (pins[PinType.A].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2104] |= 0x10;
            }
            if (pins[PinType.A].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2104] |= 0x20;
            }
            if (pins[PinType.F].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2104] |= 0x40;
            }
            if (pins[PinType.F].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2104] |= 0x80;
            }

            // The trigger flags can be counted as one bit stream starting at bit 0 of 0x2104: pin
            // n in the order A, F, B, C, D, E starts at bit 2 + 4n. F starts at bit 6, so its Edge
            // and Hold flags are 0x2104 bits 6 and 7, and its Irretrigger and Short debounce flags
            // are 0x2105 bits 0 and 1.
            data[0x2105] = 0x00;
            if (pins[PinType.F].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2105] |= 0x01;
            }
            if (pins[PinType.F].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2105] |= 0x02;
            }
            if (pins[PinType.B].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2105] |= 0x04;
            }
            if (pins[PinType.B].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2105] |= 0x08;
            }
            if (pins[PinType.B].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2105] |= 0x10;
            }
            if (pins[PinType.B].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2105] |= 0x20;
            }
            if (pins[PinType.C].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2105] |= 0x40;
            }
            if (pins[PinType.C].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2105] |= 0x80;
            }

            // D starts at stream bit 18, which is 0x2106 bit 2, and E at bit 22, which is 0x2106
            // bit 6. E's last two flags spill into 0x2107.
            data[0x2106] = 0x00;
            if (pins[PinType.C].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2106] |= 0x01;
            }
            if (pins[PinType.C].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2106] |= 0x02;
            }
            if (pins[PinType.D].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2106] |= 0x04;
            }
            if (pins[PinType.D].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2106] |= 0x08;
            }
            if (pins[PinType.D].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2106] |= 0x10;
            }
            if (pins[PinType.D].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2106] |= 0x20;
            }
            if (pins[PinType.E].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2106] |= 0x40;
            }
            if (pins[PinType.E].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2106] |= 0x80;
            }

            // The second-page flags continue the same stream at bit 26, which is 0x2107 bit 2. The
            // second-page E starts at bit 46, so its Irretrigger and debounce flags land in 0x210A
            // bits 0 and 1.
            data[0x2107] = 0x00;
            if (pins[PinType.E].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2107] |= 0x01;
            }
            if (pins[PinType.E].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2107] |= 0x02;
            }
            if (pins[PinType.A].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2107] |= 0x04;
            }
            if (pins[PinType.A].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2107] |= 0x08;
            }
            if (pins[PinType.A].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2107] |= 0x10;
            }
            if (pins[PinType.A].InputOption_2nd.Debounce.Value == DebounceType.Short)
            {
                data[0x2107] |= 0x20;
            }
            if (pins[PinType.F].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2107] |= 0x40;
            }
            if (pins[PinType.F].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2107] |= 0x80;
            }

            data[0x2108] = 0x00;
            if (pins[PinType.F].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2108] |= 0x01;
            }
            if (pins[PinType.F].InputOption_2nd.Debounce.Value == DebounceType.Short)
            {
                data[0x2108] |= 0x02;
            }
            if (pins[PinType.B].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2108] |= 0x04;
            }
            if (pins[PinType.B].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2108] |= 0x08;
            }
            if (pins[PinType.B].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2108] |= 0x10;
            }
            if (pins[PinType.B].InputOption_2nd.Debounce.Value == DebounceType.Short)
            {
                data[0x2108] |= 0x20;
            }
            if (pins[PinType.C].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2108] |= 0x40;
            }
            if (pins[PinType.C].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2108] |= 0x80;
            }

            data[0x2109] = 0x00;
            if (pins[PinType.C].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2109] |= 0x01;
            }
            if (pins[PinType.C].InputOption_2nd.Debounce.Value == DebounceType.Short)
            {
                data[0x2109] |= 0x02;
            }
            if (pins[PinType.D].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2109] |= 0x04;
            }
            if (pins[PinType.D].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2109] |= 0x08;
            }
            if (pins[PinType.D].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2109] |= 0x10;
            }
            if (pins[PinType.D].InputOption_2nd.Debounce.Value == DebounceType.Short)
            {
                data[0x2109] |= 0x20;
            }
            if (pins[PinType.E].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2109] |= 0x40;
            }
            if (pins[PinType.E].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2109] |= 0x80;
            }

            data[0x210A] = 0x00;
            if (pins[PinType.E].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x210A] |= 0x01;
            }
            if (pins[PinType.E].InputOption_2nd.Debounce.Value == DebounceType.Short)
            {
                data[0x210A] |= 0x02;
            }
            // The toggle pin index is encoded in bits 2 and 3 (A = 0, B = 1, C = 2, D =
            // 3). Any other pin leaves the field at 0, the same as A.
            if (option.ToggleOnOff.Value == SwitchType.Enable || option.EdgeLoop.Value == SwitchType.Enable)
            {
                // This field is filled when either toggle or edge loop is on, but the pin is
                // always taken from ToggleOnOff's key. A key other than A to D adds nothing.
                switch (option.ToggleOnOff.Key.Value)
                {
                    case PinType.A:
                        break;
                    case PinType.B:
                        data[0x210A] |= 0x04;
                        break;
                    case PinType.C:
                        data[0x210A] |= 0x08;
                        break;
                    case PinType.D:
                        data[0x210A] |= 0x0C;
                        break;
                }
            }
            // The second toggle field is bits 4 and 5 with F = 0, E = 1, C = 2 and D = 3,
            // which is a different pin order from the first field.
            if (option.ToggleOnOff_2nd.Value == SwitchType.Enable || option.EdgeLoop_2nd.Value == SwitchType.Enable)
            {
                switch (option.ToggleOnOff_2nd.Key.Value)
                {
                    case PinType.F:
                        break;
                    case PinType.E:
                        data[0x210A] |= 0x10;
                        break;
                    case PinType.C:
                        data[0x210A] |= 0x20;
                        break;
                    case PinType.D:
                        data[0x210A] |= 0x30;
                        break;
                }
            }
            if (option.MatrixCombination.Value == MatrixCombinationType.NoCombination)
            {
                data[0x210A] |= 0xC0;
            }

            // Bit 0 is set unless the matrix type is one of the four listed. Bit 1 is set unless
            // the type is NoCloseOthersAndOpend or NoCloseChecking, so NoCombination sets both
            // bits.
            data[0x210B] = 0x00;
            if (option.MatrixCombination.Value != MatrixCombinationType.NoCloseOthersForTwoPin && option.MatrixCombination.Value != MatrixCombinationType.NoCombinationForTwoPin && option.MatrixCombination.Value != MatrixCombinationType.NoCloseOthersAndOpend && option.MatrixCombination.Value != MatrixCombinationType.NoCloseChecking)
            {
                data[0x210B] |= 0x01;
            }
            if (option.MatrixCombination.Value != MatrixCombinationType.NoCloseOthersAndOpend && option.MatrixCombination.Value != MatrixCombinationType.NoCloseChecking)
            {
                data[0x210B] |= 0x02;

            }
            // Power-on loop sets bits 2 and 3 together, and only when power-on play is also
            // enabled.
            if (option.PowerOnPlay.Value == SwitchType.Enable && option.PowerOnLoop.Value == SwitchType.Enable)
            {
		 		 	   data[0x210B] |= 0x0C;
            }
            
            if (option.ToggleOnOff.Value == SwitchType.Enable)
            {
                data[0x210B] |= 0x10;
            }
            // Bit 5 needs both edge loop and loop on/off, while bit 6 needs edge loop alone. Bits
            // 0 and 1 of 0x210C mirror this for the second page.
            if (option.EdgeLoop.Value == SwitchType.Enable && option.LoopOnOff.Value == SwitchType.Enable)
            {
                data[0x210B] |= 0x20;
            }
            if (option.EdgeLoop.Value == SwitchType.Enable)
            {
                data[0x210B] |= 0x40;
            }

            // The second-page toggle is bit 7 here. Its pin field is bits 4 and 5 of 0x210A.
            if (option.ToggleOnOff_2nd.Value == SwitchType.Enable)
            {
                data[0x210B] |= 0x80;
            }

            data[0x210C] = 0x00;
            if (option.EdgeLoop_2nd.Value == SwitchType.Enable && option.LoopOnOff_2nd.Value == SwitchType.Enable)
            {
                data[0x210C] |= 0x01;
            }
            if (option.EdgeLoop_2nd.Value == SwitchType.Enable)
            {
                data[0x210C] |= 0x02;
            }

            if (option.MatrixCombination.Value != MatrixCombinationType.NoCombination)
            {
                data[0x210C] |= 0x0C;
            }
            // Alarm loop sets bit 4 only together with alarm snooze. Snooze alone sets bit 5.
            if (option.AlarmSnooze.Value == SwitchType.Enable && option.AlarmLoop.Value == SwitchType.Enable)
            {
                data[0x210C] |= 0x10;
            }
            if (option.AlarmSnooze.Value == SwitchType.Enable)
            {
                data[0x210C] |= 0x20;
            }
            // The alarm bit is set when snooze is off or when its key pin is B.
            if (option.AlarmSnooze.Value == SwitchType.Disable || option.AlarmSnooze.Key.Value == PinType.B)
            {
                data[0x210C] |= 0x40;
            }
            // Bit 7 holds page-one voice select, and bit 0 of 0x210F holds the second-page value.
            if (option.VoiceSelect.Value == SwitchType.Enable)
            {
                data[0x210C] |= 0x80;
            }

            data[0x210D] = 0x00;
            // 0x210D holds A's repeat function in bit 0 and level-sequential in bit 1. The range
            // from the comment below fills bits 2 to 7.
            if (pins[PinType.A].InputOption.TriggerFunction.Value == PinTriggerFunciton.Repeat)
            {
                data[0x210D] |= 0x01;
            }
            if (option.LevelSequential.Value == SwitchType.Enable)
            {
                data[0x210D] |= 0x02;
            }
            // The A range goes into bits 2 to 7. A range of -1 becomes 0xFF, and 0xFF << 2 =
            // 0x3FC truncates to 0xFC, so all six bits are filled. Ranges above 63 would lose
            // their high bits. Unlike F below, Range.Enabled is not consulted.
            data[0x210D] |= (byte)((pins[PinType.A].Range.Value == -1 ? 0xFF : pins[PinType.A].Range.Value) << 2);

            // 0x210E bit 0 marks any matrix combination other than NoCombination, and bit 1 marks
            // A's reset.
            data[0x210E] = 0x00;
            if (option.MatrixCombination.Value != MatrixCombinationType.NoCombination)
			{
				data[0x210E] |= 0x01;
			}
            if (pins[PinType.A].InputOption.Reset.Value == OKYResetSwitch.Enable)
            {
                data[0x210E] |= 0x02;
            }

            // The F range is written to bits 2 to 7 in the same way, but a disabled range writes
            // 0.
            data[0x210E] |= (byte)(((!pins[PinType.F].Range.Enabled) ? 0 : (pins[PinType.F].Range.Value == -1 ? 0xFF : pins[PinType.F].Range.Value)) << 2);

            // 0x210F starts at 0xA0 and collects the second-side flags: second-page voice select,
            // F's repeat, second-page level-sequential, the matrix flag, F's reset, and bit 6 for
            // LVR off.
            data[0x210F] = 0xA0;
            if (option.VoiceSelect_2nd.Value == SwitchType.Enable)
            {
                data[0x210F] |= 0x01;
            }
            if (pins[PinType.F].InputOption.TriggerFunction.Value == PinTriggerFunciton.Repeat)
            {
                data[0x210F] |= 0x02;
            }
            if (option.LevelSequential_2nd.Value == SwitchType.Enable)
            {
                data[0x210F] |= 0x04;
            }
            if (option.MatrixCombination.Value != MatrixCombinationType.NoCombination)
            {
                data[0x210F] |= 0x08;
            }
            if (pins[PinType.F].InputOption.Reset.Value == OKYResetSwitch.Enable)
            {
                data[0x210F] |= 0x10;
            }
            if (option.LVR.Value != SwitchType.Enable)
            {
                data[0x210F] |= 0x40;
            }

            data[0x2110] = 0x00;
            if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.Coupling)
            {
                data[0x2110] |= 0x04;
            }
            // When Tone2PatchAsTone1 is enabled, tone 2's coupling bit follows tone 1's patch, so
            // bits 2 and 3 then always match.
            if (option.Tone2PatchAsTone1.Value == SwitchType.Enable ? project.Tone1Patch.PatchSetting.Value == PatchSettingType.Coupling : project.Tone2Patch.PatchSetting.Value == PatchSettingType.Coupling)
            {
                data[0x2110] |= 0x08;
            }
            // Bits 4 and 5 are set when motor recover 1 or 2 is not enabled. The recover time in
            // 0x211A is used only when either one is on.
            if (option.MotorRecover1.Value != SwitchType.Enable)
            {
                data[0x2110] |= 0x10;
            }
            if (option.MotorRecover2.Value != SwitchType.Enable)
            {
                data[0x2110] |= 0x20;
            }

            // Any PWM setting other than Single sets bit 7.
            if (option.PWM.Value != PWMTypes.Single)
            {
                data[0x2110] |= 0x80;
            }

            // Bit 0 is set only when none of the six pins, A through F, is connected to GND.
            data[0x2111] = 0x00;
            if (pins[PinType.A].OutputOption.ConnectType.Value != ConnectType.GND &&
                pins[PinType.F].OutputOption.ConnectType.Value != ConnectType.GND &&
                pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.GND &&
                pins[PinType.C].OutputOption.ConnectType.Value != ConnectType.GND &&
                pins[PinType.D].OutputOption.ConnectType.Value != ConnectType.GND &&
                pins[PinType.E].OutputOption.ConnectType.Value != ConnectType.GND)
            {
                data[0x2111] |= 0x01;
            }
            if (project.Tone1Envelope.EnvelopeLength.Value == EnvelopeLengthType.Long)
            {
                data[0x2111] |= 0x02;
            }
            if (project.Tone2Envelope.EnvelopeLength.Value == EnvelopeLengthType.Long)
            {
                data[0x2111] |= 0x04;
            }
            // B's NFET connection is bit 3. Its output-type code follows in bits 4 to 7.
            if (pins[PinType.B].OutputOption.ConnectType.Value == ConnectType.NFET)
            {
                data[0x2111] |= 0x08;
            }

            // The B output type maps to 0x10 for push-pull variants, 0x20 for open-drain and
            // 0x50 or 0x90 for the Clike types. The FET variants also set one bit each in 0x2112.
            switch (pins[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.PushPull:
                case PinOutputType.PushPullWithNfet:
                case PinOutputType.FetPushPull_High:
                case PinOutputType.FetPushPull_Low:
                case PinOutputType.FetOutpush_High:
                case PinOutputType.FetOutpush_Low:
                    data[0x2111] |= 0x10;
                    break;
                case PinOutputType.OpenDrain:
                case PinOutputType.OpenDrainWithNfet:
                    data[0x2111] |= 0x20;
                    break;
                case PinOutputType.Clike_Trusted:
                    data[0x2111] |= 0x50;
                    break;
                case PinOutputType.Clike_FreewheelDiode:
                    data[0x2111] |= 0x90;
                    break;
            }

            // 0x2112 bits 0 to 3 give one bit to each of B's four FET output types, while 0x2111
            // has already marked them as push-pull.
            data[0x2112] = 0x00;
            switch (pins[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.FetPushPull_High:
                    data[0x2112] |= 0x01;
                    break;
                case PinOutputType.FetPushPull_Low:
                    data[0x2112] |= 0x02;
                    break;
                case PinOutputType.FetOutpush_High:
                    data[0x2112] |= 0x04;
                    break;
                case PinOutputType.FetOutpush_Low:
                    data[0x2112] |= 0x08;
                    break;
            }
            // Motor recover 1's signal goes into bits 4 and 5: H adds nothing, P01 gives 0x10 and
            // P11 gives 0x20. A disabled recover leaves both bits clear.
            if (option.MotorRecover1.Value == SwitchType.Enable)
            {
                switch (option.MotorRecover1.Signal.Value)
                {
                    case RecoverSignalType.H:
                        data[0x2112] |= 0x00;
                        break;
                    case RecoverSignalType.P01:
                        data[0x2112] |= 0x10;
                        break;
                    case RecoverSignalType.P11:
                        data[0x2112] |= 0x20;
                        break;
                }
            }
            // C's NFET connection is bit 6 of 0x2112, just below C's push-pull bit.
            if (pins[PinType.C].OutputOption.ConnectType.Value == ConnectType.NFET)
            {
                data[0x2112] |= 0x40;
            }
            // The C output fields are split across two bytes. Bit 7 of 0x2112 marks the
            // push-pull-style types, and 0x2113 holds one bit per remaining type.
            switch (pins[PinType.C].OutputOption.OutputType.Value)
            {
                case PinOutputType.PushPull:
                case PinOutputType.PushPullWithNfet:
                case PinOutputType.Clike_Trusted:
                case PinOutputType.Clike_FreewheelDiode:
                case PinOutputType.FetPushPull_High:
                case PinOutputType.FetPushPull_Low:
                case PinOutputType.FetOutpush_High:
                case PinOutputType.FetOutpush_Low:
                    data[0x2112] |= 0x80;
                    break;
            }

            // 0x2113 marks C's non-push-pull type in bits 0 and 1 and its Clike and FET variant in
            // bits 1 to 6. Plain PushPull and PushPullWithNfet leave the byte's low bits clear.
            data[0x2113] = 0x00;
            switch (pins[PinType.C].OutputOption.OutputType.Value)
            {
                case PinOutputType.OpenDrain:
                case PinOutputType.OpenDrainWithNfet:
                    data[0x2113] |= 0x01;
                    break;
                case PinOutputType.Clike_Trusted:
                    data[0x2113] |= 0x02;
                    break;
                case PinOutputType.Clike_FreewheelDiode:
                    data[0x2113] |= 0x04;
                    break;
                case PinOutputType.FetPushPull_High:
                    data[0x2113] |= 0x08;
                    break;
                case PinOutputType.FetPushPull_Low:
                    data[0x2113] |= 0x10;
                    break;
                case PinOutputType.FetOutpush_High:
                    data[0x2113] |= 0x20;
                    break;
                case PinOutputType.FetOutpush_Low:
                    data[0x2113] |= 0x40;
                    break;
            }
            // For motor recover 2, only the B signal sets a bit here (0x80). The D signal sets
            // bit 0 of 0x2114 below, and H sets nothing.
            if (option.MotorRecover2.Value == SwitchType.Enable)
            {
                switch (option.MotorRecover2.Signal.Value)
                {
                    case RecoverSignalType.H:
                        data[0x2113] |= 0x00;
                        break;
                    case RecoverSignalType.P01:
                        data[0x2113] |= 0x80;
                        break;
                    case RecoverSignalType.P11:
                        data[0x2113] |= 0x00;
                        break;
                }
            }

            // 0x2114 bit 0 holds motor recover 2's P11 signal, bit 1 D's NFET connection, and bits
            // 2 to 7 D's output code.
            data[0x2114] = 0x00;
            if (option.MotorRecover2.Value == SwitchType.Enable)
            {
                switch (option.MotorRecover2.Signal.Value)
                {
                    case RecoverSignalType.H:
                        data[0x2114] |= 0x00;
                        break;
                    case RecoverSignalType.P01:
                        data[0x2114] |= 0x00;
                        break;
                    case RecoverSignalType.P11:
                        data[0x2114] |= 0x01;
                        break;
                }
            }
            if (pins[PinType.D].OutputOption.ConnectType.Value == ConnectType.NFET)
            {
                data[0x2114] |= 0x02;
            }
            // For D, Clike and FetPushPull types include the push-pull bit 0x04 in their code
            // (for example, 0x14 and 0x44). The FetOutpush types use 0x2115 instead.
            switch (pins[PinType.D].OutputOption.OutputType.Value)
            {
                case PinOutputType.PushPull:
                case PinOutputType.PushPullWithNfet:
                case PinOutputType.FetOutpush_High:
                case PinOutputType.FetOutpush_Low:
                    data[0x2114] |= 0x04;
                    break;
                case PinOutputType.OpenDrain:
                case PinOutputType.OpenDrainWithNfet:
                    data[0x2114] |= 0x08;
                    break;
                case PinOutputType.Clike_Trusted:
                    data[0x2114] |= 0x14;
                    break;
                case PinOutputType.Clike_FreewheelDiode:
                    data[0x2114] |= 0x24;
                    break;
                case PinOutputType.FetPushPull_High:
                    data[0x2114] |= 0x44;
                    break;
                case PinOutputType.FetPushPull_Low:
                    data[0x2114] |= 0x84;
                    break;
            }

            // 0x2115 holds D's two FetOutpush bits, then E's NFET flag at bit 2 and E's output
            // code in bits 3 to 7.
            data[0x2115] = 0x00;
            switch (pins[PinType.D].OutputOption.OutputType.Value)
            {
                case PinOutputType.FetOutpush_High:
                    data[0x2115] |= 0x01;
                    break;
                case PinOutputType.FetOutpush_Low:
                    data[0x2115] |= 0x02;
                    break;
            }
            if (pins[PinType.E].OutputOption.ConnectType.Value == ConnectType.NFET)
            {
                data[0x2115] |= 0x04;
            }
            // E groups FetPushPull_Low with push-pull but gives FetPushPull_High its own code,
            // 0x88. The remaining FET bits go into 0x2116.
            switch (pins[PinType.E].OutputOption.OutputType.Value)
            {
                case PinOutputType.PushPull:
                case PinOutputType.PushPullWithNfet:
                case PinOutputType.FetPushPull_Low:
                case PinOutputType.FetOutpush_High:
                case PinOutputType.FetOutpush_Low:
                    data[0x2115] |= 0x08;
                    break;
                case PinOutputType.OpenDrain:
                case PinOutputType.OpenDrainWithNfet:
                    data[0x2115] |= 0x10;
                    break;
                case PinOutputType.Clike_Trusted:
                    data[0x2115] |= 0x28;
                    break;
                case PinOutputType.Clike_FreewheelDiode:
                    data[0x2115] |= 0x48;
                    break;
                case PinOutputType.FetPushPull_High:
                    data[0x2115] |= 0x88;
                    break;
            }

            // 0x2116 finishes E's FET types in bits 0 to 2. F's NFET flag is bit 3, and F's output
            // code in bits 4 to 7 uses the same values as B's code in 0x2111.
            data[0x2116] = 0x00;
            switch (pins[PinType.E].OutputOption.OutputType.Value)
            {
                case PinOutputType.FetPushPull_Low:
                    data[0x2116] |= 0x01;
                    break;
                case PinOutputType.FetOutpush_High:
                    data[0x2116] |= 0x02;
                    break;
                case PinOutputType.FetOutpush_Low:
                    data[0x2116] |= 0x04;
                    break;
            }
            if (pins[PinType.F].OutputOption.ConnectType.Value == ConnectType.NFET)
            {
                data[0x2116] |= 0x08;
            }
            switch (pins[PinType.F].OutputOption.OutputType.Value)
            {
                case PinOutputType.PushPull:
                case PinOutputType.PushPullWithNfet:
                case PinOutputType.FetPushPull_High:
                case PinOutputType.FetPushPull_Low:
                case PinOutputType.FetOutpush_High:
                case PinOutputType.FetOutpush_Low:
                    data[0x2116] |= 0x10;
                    break;
                case PinOutputType.OpenDrain:
                case PinOutputType.OpenDrainWithNfet:
                    data[0x2116] |= 0x20;
                    break;
                case PinOutputType.Clike_Trusted:
                    data[0x2116] |= 0x50;
                    break;
                case PinOutputType.Clike_FreewheelDiode:
                    data[0x2116] |= 0x90;
                    break;
            }

            // 0x2117 starts at 0xF0, and F's four FET types take bits 0 to 3 in the same order as
            // B's in 0x2112.
            data[0x2117] = 0xF0;
            switch (pins[PinType.F].OutputOption.OutputType.Value)
            {
                case PinOutputType.FetPushPull_High:
                    data[0x2117] |= 0x01;
                    break;
                case PinOutputType.FetPushPull_Low:
                    data[0x2117] |= 0x02;
                    break;
                case PinOutputType.FetOutpush_High:
                    data[0x2117] |= 0x04;
                    break;
                case PinOutputType.FetOutpush_Low:
                    data[0x2117] |= 0x08;
                    break;
            }

            // 0x2118 starts at 0xC0 and gets one bit for each of B to F that is not connected to
            // GND, at bits 1 to 5. A has no bit here, and bit 0 stays clear.
            data[0x2118] = 0xC0;
            if (pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.GND)
            {
                data[0x2118] |= 0x02;
            }
            if (pins[PinType.C].OutputOption.ConnectType.Value != ConnectType.GND)
            {
                data[0x2118] |= 0x04;
            }
            if (pins[PinType.D].OutputOption.ConnectType.Value != ConnectType.GND)
            {
                data[0x2118] |= 0x08;
            }
            if (pins[PinType.E].OutputOption.ConnectType.Value != ConnectType.GND)
            {
                data[0x2118] |= 0x10;
            }
            if (pins[PinType.F].OutputOption.ConnectType.Value != ConnectType.GND)
            {
                data[0x2118] |= 0x20;
            }
            
            // 0x2119 starts at 0xF8. Loop end needs edge loop on its own page, and bit 2 needs the
            // mode switch, power-on play and POP mode switch all enabled.
            data[0x2119] = 0xF8;
            if (option.EdgeLoop.Value == SwitchType.Enable && option.LoopEnd.Value == SwitchType.Enable)
            {
                data[0x2119] |= 0x01;
            }
            if (option.EdgeLoop_2nd.Value == SwitchType.Enable && option.LoopEnd_2nd.Value == SwitchType.Enable)
            {
                data[0x2119] |= 0x02;
            }
            if (option.ModeSwitch.Value == SwitchType.Enable && option.PowerOnPlay.Value == SwitchType.Enable && option.POPModeSwitch.Value == SwitchType.Enable)
            {
                data[0x2119] |= 0x04;
            }

            // 0x211A starts at 0x80, and the recover time goes in bits 0 and 1 with A = 0 through
            // D = 3. With neither recover on, the bits are 2. For example, both recovers off and a
            // second-page A range of 5 give 0x80 | 0x02 | 0x14 = 0x96.
            data[0x211A] = 0x80;
            if (option.MotorRecover1.Value == SwitchType.Enable || option.MotorRecover2.Value == SwitchType.Enable)
            {
                switch (option.MotorRecoverTime.Value)
                {
                    case TimeType.A:
                        data[0x211A] |= 0x00;
                        break;
                    case TimeType.B:
                        data[0x211A] |= 0x01;
                        break;
                    case TimeType.C:
                        data[0x211A] |= 0x02;
                        break;
                    case TimeType.D:
                        data[0x211A] |= 0x03;
                        break;
                }
            }
            else
            {
                data[0x211A] |= 0x02;
            }
            // The second-page A range goes into bits 2 to 6. A range of -1 becomes 0x1F, giving
            // 0x7C after the shift, and a disabled range gives 0.
            data[0x211A] |= (byte)(((!pins[PinType.A].Range_2nd.Enabled) ? 0 : (pins[PinType.A].Range_2nd.Value == -1 ? 0x1F : pins[PinType.A].Range_2nd.Value)) << 2);

            // A second-page F range of -1 gives 0xE0 | 0x1F = 0xFF, a range of 4 gives 0xE4, and a
            // disabled range leaves 0xE0.
            data[0x211B] = 0xE0;
            // The second-page F range uses the low 5 bits under a fixed 0xE0.
            data[0x211B] |= (byte)((!pins[PinType.F].Range_2nd.Enabled) ? 0 : (pins[PinType.F].Range_2nd.Value == -1 ? 0x1F : pins[PinType.F].Range_2nd.Value));

            // 0x211C starts at 0x7C. Bits 0 and 1 are set when the mode switch is off or is keyed
            // to a pin other than C or E respectively.
            data[0x211C] = 0x7C;
            if (option.ModeSwitch.Value != SwitchType.Enable || option.ModeSwitch.Key.Value != PinType.C)
            {
                data[0x211C] |= 0x01;
            }

            if (option.ModeSwitch.Value != SwitchType.Enable || option.ModeSwitch.Key.Value != PinType.E)
            {
                data[0x211C] |= 0x02;
            }
            // 0x211E and 0x211F are not reset here. Single bits are only cleared from their
            // current contents, so their other bits keep whatever the buffer already holds. Output
            // types other than PushPull and OpenDrain clear nothing.
            if (pins[PinType.B].OutputOption.OutputType.Value == PinOutputType.PushPull)
            {
                data[0x211E] &= 0xBF;
            }
            else if (pins[PinType.B].OutputOption.OutputType.Value == PinOutputType.OpenDrain)
            {
                data[0x211E] &= 0x7F;
            }

            if (pins[PinType.C].OutputOption.OutputType.Value == PinOutputType.PushPull)
            {
                data[0x211F] &= 0xFE;
            }
            else if (pins[PinType.C].OutputOption.OutputType.Value == PinOutputType.OpenDrain)
            {
                data[0x211F] &= 0xFD;
            }

            if (pins[PinType.D].OutputOption.OutputType.Value == PinOutputType.PushPull)
            {
                data[0x211F] &= 0xFB;
				}
				else if (pins[PinType.D].OutputOption.OutputType.Value == PinOutputType.OpenDrain)
            {
                data[0x211F] &= 0xF7;
            }

            if (pins[PinType.E].OutputOption.OutputType.Value == PinOutputType.PushPull)
            {
                data[0x211F] &= 0xEF;
            }
            else if (pins[PinType.E].OutputOption.OutputType.Value == PinOutputType.OpenDrain)
            {
                data[0x211F] &= 0xDF;
            }

            if (pins[PinType.F].OutputOption.OutputType.Value == PinOutputType.PushPull)
            {
                data[0x211F] &= 0xBF;
            }
            else if (pins[PinType.F].OutputOption.OutputType.Value == PinOutputType.OpenDrain)
            {
                data[0x211F] &= 0x7F;
            }
        }

        /// <summary>
        /// Checks the project before a build and throws an Exception carrying the message of the
        /// first check that fails, in the order below. Nothing is returned on success.
        /// </summary>
        public override void CheckProjectForBuild(QToneProject project)
        {
            if (project.Chip.RomUsed > project.Chip.RomSize)
            {
                // The ROM size is shown in hex with an H suffix, so 0x8000 becomes "8000H". Equal
                // used and total sizes pass.
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0021, string.Format("{0:X}H", project.Chip.RomSize)));
            }
            // The client name is trimmed first, so a name made only of whitespace counts as blank.
            if (project.Info.Client.Value.Trim() == string.Empty)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.W0009));
            }

            // The loop body throws on its first match, so only the first MIDI section without a
            // path is reported.
            foreach (NY2MidiSection midiSection in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.Path.Value == string.Empty))
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.W000A, midiSection.Label));
            }

            // A voice section fails only when it has neither a path nor any mute length. A
            // mute-only section passes.
            foreach (NY2VoiceSection voiceSection in project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => string.IsNullOrEmpty(section.Path.Value) && section.Mute.Value == 0))
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.W0007, voiceSection.Label));
            }

            // Voice and MIDI sections share one limit, VoiceSection.Max, and all items are counted
            // whether or not they are listed in the output.
            if (project.VoiceSection.Items.Count + project.MidiSection.Items.Count > project.VoiceSection.Max)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0023, project.VoiceSection.Max.ToString()));
            }
            // stepCount adds up the steps of every enabled table on both pages. Steps in a
            // disabled table are neither checked nor counted.
            int stepCount = 0;
            foreach (var sentence in project.Sentences.Items)
            {
                if (sentence.Value.Enabled)
                {
                    foreach (var step in sentence.Value.Where(step => step.Section.Value == null))
                    {
                        // The step index is padded to three digits, so step 7 is shown as "007".
                        throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText<StepTableType>(project.Chip.ICSeries, sentence.Key), string.Format("{0:D3}", step.StepIndex)));
                    }          
                    if (sentence.Value.SentenceCount > sentence.Value.MaxSentenceCount)
                    {
                        throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0052, sentence.Value.MaxSentenceCount));
                    }
                    stepCount += sentence.Value.SentenceCollection.Sum(sentence1 => sentence1.Count);
                }
            }
            foreach (var sentence in project.Sentences_Page2.Items)
            {
                if (sentence.Value.Enabled)
                {
                    foreach (var step in sentence.Value.Where(step => step.Section.Value == null))
                    {
                        throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText<StepTableType>(project.Chip.ICSeries, sentence.Key), string.Format("{0:D3}", step.StepIndex)));
                    }
                    if (sentence.Value.SentenceCount > sentence.Value.MaxSentenceCount)
                    {
                        throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0052, sentence.Value.MaxSentenceCount));
                    }
                    stepCount += sentence.Value.SentenceCollection.Sum(sentence1 => sentence1.Count);
                }
            }
            // The combined count from both pages is compared only against the OKY1 table's
            // MaxStepCount.
            if (stepCount > project.Sentences[StepTableType.OKY1].MaxStepCount)
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0022, project.Sentences[StepTableType.OKY1].MaxStepCount.ToString()));
            }
            // A MIDI section's size is twice its EV length, and a voice section also adds its mute
            // length. Either one over the chip's MaxVoiceLength stops the build.
            foreach (NY2MidiSection section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => (section.EncodeData_EV.Length * 2) > project.Chip.MaxVoiceLength))
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0058, section.Label));
            }
            foreach (NY2VoiceSection section in project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => (section.EncodeData_EV.Length * 2) + section.Mute.Value > project.Chip.MaxVoiceLength))
            {
                throw new Exception(Factory.MessageFactory.GetMessage(ErrorCode.E0022, section.Label));
            }
        }

        /// <summary>
        /// Converts a project step to a bin-file step and numbers sentences from 1, so SentenceNO 0
        /// becomes 1. Section.Value is dereferenced here without a check; CheckProjectForBuild
        /// rejects enabled tables that contain a step without a section.
        /// </summary>
        protected override NY2BaseStep GetStep(NY2Step step)
        {
            NY2CAStep binStep = new NY2CAStep()
            {
                Sentence = step.SentenceNO + 1,
                SectionType = GetSectionType(step.Section.Value.SectionType),
                SectionIndex = step.Section.Value.Index,
                EnvelopeLength = GetEnvelopeLength(step.Section.Value.SectionType, step.EnvelopeLength.Value),
                Tempo = GetPlayTempo(step.Section.Value.SectionType, step.PlayTempo.Value),
                PlaySpeed = GetPlaySpeed(step.Section.Value.SectionType, step.PlaySpeed.Value),
                IsEnd = step.IsEndStep
            };

            // Only output pins already present in binStep.OutputSignal are copied, as description
            // text. Any other key in the project step is ignored.
            foreach (var outputSignal in step.OutputSignal.Where(outputSignal => binStep.OutputSignal.ContainsKey(outputSignal.Key)))
            {
                binStep.OutputSignal[outputSignal.Key] = outputSignal.Value.Value.GetDescription();
            }
            return binStep;
        }

        /// <summary>
        /// Writes one 16-byte record per step, starting at offset 0. It covers the enabled tables
        /// of page one and then page two, in table, sentence and step order. Each step gets its
        /// record Address and a BinIndex that runs on across both pages. GenerateSentence writes
        /// that BinIndex into the sentence tables, so it has to be assigned before those tables are
        /// built.
        /// </summary>
        protected override void GenerateStep(byte[] data, QToneProject project)
        {
            int CurrentAddress = 0;
            int StepIndex = 0;
            foreach (var step in new Option_Sentence[] { project.Sentences, project.Sentences_Page2 }.SelectMany(sentences => sentences.Items.Where(sentence => sentence.Value.Enabled)).SelectMany(sentence => sentence.Value.SentenceCollection).SelectMany(steps => steps))
            {
                step.Address = CurrentAddress;
                step.BinIndex = StepIndex;
                // encoderSize is the EV length. casize adds half the mute length for any voice
                // section, while encoderSize adds it only for a voice without a path. For example,
                // an EV length of 0x300 with a mute of 0x100 gives a casize of 0x380.
                int encoderSize = step.Section.Value.EncodeData_EV.Length;
                int casize = encoderSize;
                if (step.Section.Value.SectionType == SectionType.Voice)
                {
                    NY2VoiceSection vsection = step.Section.Value as NY2VoiceSection;
                    if (vsection != null)
                    {
                        casize += vsection.Mute.Value / 2;
                    }
                    if (vsection != null && string.IsNullOrEmpty(vsection.Path.Value))
                    {
                        encoderSize += vsection.Mute.Value / 2;
                    }
                }
                // The size keeps bits 4 to 16, and the top three bits of the second byte are set.
                // For example, 0x12345 is written as 0x34 then 0xF2, and the low four bits are
                // dropped.
                data[CurrentAddress++] = (byte)((encoderSize >> 4) & 0xFF);
                data[CurrentAddress++] = (byte)(((encoderSize >> 12) & 0x1F) | 0xE0);
                // The section address keeps bits 5 to 16 under a 0xF0 top nibble. For example,
                // 0x4A60 is written as 0x53 then 0xF2.
                data[CurrentAddress++] = (byte)((step.Section.Value.Address >> 5) & 0xFF);
                data[CurrentAddress++] = (byte)(((step.Section.Value.Address >> 13) & 0x0F) | 0xF0);
                // casize uses the same two-byte encoding as encoderSize, and the two differ only
                // by the mute half added above.
                data[CurrentAddress++] = (byte)((casize >> 4) & 0xFF);
                data[CurrentAddress++] = (byte)(((casize >> 12) & 0x1F) | 0xE0);
                // The conditional binds looser than |, so a non-voice step uses envelope |
                // (envelope << 2) and a voice step uses its play speed. Either value is shifted
                // left 4, then the end flag goes in bit 3, the voice flag in bit 2 and the section
                // type below. For example, envelope 1 on an end step gives 0x50 | 0x08 plus the
                // type.
                data[CurrentAddress++] = (byte)(((step.Section.Value.SectionType == SectionType.Voice ? GetStepPlaySpeed(step) : GetStepEnvelopeLength(step) | (GetStepEnvelopeLength(step) << 2)) << 4) | ((step.IsEndStep ? 1 : 0) << 3) | ((step.Section.Value.SectionType == SectionType.Voice ? 1 : 0) << 2) | GetSectionType(step.Section.Value));
                // Only the low 7 bits of BinId are kept, under a set bit 7, so an id of 130 is
                // written as 0x82, the same as id 2.
                data[CurrentAddress++] = (byte)((step.Section.Value.BinId & 0x7F) | 0x80);
                // The B output occupies bits 6 and 7, and the tempo occupies bits 0 to 4 (a
                // 5-bit mask). Bit 5 is always set.
                data[CurrentAddress++] = (byte)((GetStepIOOutput(step, PinType.B) << 6) | (GetStepPlayTempo(step) & 0x1F) | 0x20);
                // Four pin outputs of 2 bits each: F, E, D and C from the high bits down.
                data[CurrentAddress++] = (byte)((GetStepIOOutput(step, PinType.F) << 6) | (GetStepIOOutput(step, PinType.E) << 4) | (GetStepIOOutput(step, PinType.D) << 2) | GetStepIOOutput(step, PinType.C));
                // The last six bytes are skipped rather than written, which makes each record 16
                // bytes. Step n starts at 16 * n, and its bytes 10 to 15 keep whatever the buffer
                // held.
                CurrentAddress += 6;
                StepIndex++;
            }
        }

        /// <summary>
        /// Lists the matrix slots that a combination type does not use, which callers remove before
        /// writing. Types not listed, including NoCombination and NoCloseChecking, remove nothing,
        /// so all ten slots are kept.
        /// </summary>
        private MatrixSentenceType[] GetMatrixCombinationDeleteRanges(NY2Option option)
        {
            switch (option.MatrixCombination.Value)
            {
                case MatrixCombinationType.NoCloseOthers:
                    return new MatrixSentenceType[] { MatrixSentenceType.Matrix_VDD_IO1, MatrixSentenceType.Matrix_VDD_IO2, MatrixSentenceType.Matrix_IO3_IO1, MatrixSentenceType.Matrix_IO3_IO2, MatrixSentenceType.Matrix_IO4_OKY1, MatrixSentenceType.Matrix_IO4_OKY2, MatrixSentenceType.Matrix_IO4_IO1, MatrixSentenceType.Matrix_IO4_IO2 };
                case MatrixCombinationType.NoCloseOthersAndChack:
                    return new MatrixSentenceType[] { MatrixSentenceType.Matrix_VDD_IO1, MatrixSentenceType.Matrix_VDD_IO2, MatrixSentenceType.Matrix_IO3_IO1, MatrixSentenceType.Matrix_IO3_IO2, MatrixSentenceType.Matrix_IO4_IO1, MatrixSentenceType.Matrix_IO4_IO2 };
                case MatrixCombinationType.NoCloseOthersForTwoPin:
                    return new MatrixSentenceType[] { MatrixSentenceType.Matrix_VDD_IO2, MatrixSentenceType.Matrix_IO3_IO2, MatrixSentenceType.Matrix_IO4_OKY1, MatrixSentenceType.Matrix_IO4_OKY2, MatrixSentenceType.Matrix_IO4_IO1, MatrixSentenceType.Matrix_IO4_IO2 };
                case MatrixCombinationType.NoCombinationForTwoPin:
                    return new MatrixSentenceType[] { MatrixSentenceType.Matrix_VDD_IO2, MatrixSentenceType.Matrix_IO3_IO2, MatrixSentenceType.Matrix_IO4_IO2 };
                case MatrixCombinationType.NoCloseOthersAndOpend:
                    return new MatrixSentenceType[] { MatrixSentenceType.Matrix_IO4_OKY1, MatrixSentenceType.Matrix_IO4_OKY2, MatrixSentenceType.Matrix_IO4_IO1, MatrixSentenceType.Matrix_IO4_IO2 };
            }
            return new MatrixSentenceType[0];
        }

        /// <summary>
        /// Maps each matrix slot to the range on the row pin keyed by the column pin: VDD, D or
        /// E. The isModeSwitch parameter selects the second-page ranges.
        /// </summary>
        private Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>> GetMatrixCombinationRanges(QToneProject project, bool isModeSwitch)
        {
            // Each call builds a new dictionary, so callers can remove keys from the result
            // without changing the pins' range tables. B and C are the only rows that use the VDD
            // column.
            if (isModeSwitch)
                return new Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>>()
            {
                { MatrixSentenceType.Matrix_VDD_IO1, project.Pins[PinType.B].MatrixRange_2nd[PinType.VDD] },
                { MatrixSentenceType.Matrix_VDD_IO2, project.Pins[PinType.C].MatrixRange_2nd[PinType.VDD] },
                { MatrixSentenceType.Matrix_IO3_OKY1, project.Pins[PinType.A].MatrixRange_2nd[PinType.D] },
                { MatrixSentenceType.Matrix_IO3_OKY2, project.Pins[PinType.F].MatrixRange_2nd[PinType.D] },
                { MatrixSentenceType.Matrix_IO3_IO1, project.Pins[PinType.B].MatrixRange_2nd[PinType.D] },
                { MatrixSentenceType.Matrix_IO3_IO2, project.Pins[PinType.C].MatrixRange_2nd[PinType.D] },
                { MatrixSentenceType.Matrix_IO4_OKY1, project.Pins[PinType.A].MatrixRange_2nd[PinType.E] },
                { MatrixSentenceType.Matrix_IO4_OKY2, project.Pins[PinType.F].MatrixRange_2nd[PinType.E] },
                { MatrixSentenceType.Matrix_IO4_IO1, project.Pins[PinType.B].MatrixRange_2nd[PinType.E] },
                { MatrixSentenceType.Matrix_IO4_IO2, project.Pins[PinType.C].MatrixRange_2nd[PinType.E] }
            };

            return new Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>>()
            {
                { MatrixSentenceType.Matrix_VDD_IO1, project.Pins[PinType.B].MatrixRange[PinType.VDD] },
                { MatrixSentenceType.Matrix_VDD_IO2, project.Pins[PinType.C].MatrixRange[PinType.VDD] },
                { MatrixSentenceType.Matrix_IO3_OKY1, project.Pins[PinType.A].MatrixRange[PinType.D] },
                { MatrixSentenceType.Matrix_IO3_OKY2, project.Pins[PinType.F].MatrixRange[PinType.D] },
                { MatrixSentenceType.Matrix_IO3_IO1, project.Pins[PinType.B].MatrixRange[PinType.D] },
                { MatrixSentenceType.Matrix_IO3_IO2, project.Pins[PinType.C].MatrixRange[PinType.D] },
                { MatrixSentenceType.Matrix_IO4_OKY1, project.Pins[PinType.A].MatrixRange[PinType.E] },
                { MatrixSentenceType.Matrix_IO4_OKY2, project.Pins[PinType.F].MatrixRange[PinType.E] },
                { MatrixSentenceType.Matrix_IO4_IO1, project.Pins[PinType.B].MatrixRange[PinType.E] },
                { MatrixSentenceType.Matrix_IO4_IO2, project.Pins[PinType.C].MatrixRange[PinType.E] }
            };
        }

        /// <summary>
        /// Gives each matrix slot its entry index in the OKY2 table. The mode-switch indexes, 0x12
        /// to 0x1B, are 32 below the 0x32 to 0x3B used otherwise, the same shift as between jump
        /// slots 26 and 58 in the OKY1 table.
        /// </summary>
        private Dictionary<MatrixSentenceType, int> GetMatrixCombinationSentencesAddress(bool isModeSwitch)
        {
            if (isModeSwitch)
            {
                return new Dictionary<MatrixSentenceType, int>()
                {
                    { MatrixSentenceType.Matrix_VDD_IO1, 0x12},
                    { MatrixSentenceType.Matrix_VDD_IO2, 0x13},
                    { MatrixSentenceType.Matrix_IO3_OKY1, 0x14},
                    { MatrixSentenceType.Matrix_IO3_OKY2, 0x15},
                    { MatrixSentenceType.Matrix_IO3_IO1, 0x16},
                    { MatrixSentenceType.Matrix_IO3_IO2, 0x17},
                    { MatrixSentenceType.Matrix_IO4_OKY1, 0x18},
                    { MatrixSentenceType.Matrix_IO4_OKY2, 0x19},
                    { MatrixSentenceType.Matrix_IO4_IO1, 0x1A},
                    { MatrixSentenceType.Matrix_IO4_IO2, 0x1B}
                };
            }
            return new Dictionary<MatrixSentenceType, int>()
            {
                { MatrixSentenceType.Matrix_VDD_IO1, 0x32},
                { MatrixSentenceType.Matrix_VDD_IO2, 0x33},
                { MatrixSentenceType.Matrix_IO3_OKY1, 0x34},
                { MatrixSentenceType.Matrix_IO3_OKY2, 0x35},
                { MatrixSentenceType.Matrix_IO3_IO1, 0x36},
                { MatrixSentenceType.Matrix_IO3_IO2, 0x37},
                { MatrixSentenceType.Matrix_IO4_OKY1, 0x38},
                { MatrixSentenceType.Matrix_IO4_OKY2, 0x39},
                { MatrixSentenceType.Matrix_IO4_IO1, 0x3A},
                { MatrixSentenceType.Matrix_IO4_IO2, 0x3B}
            };
        }
    }
}
