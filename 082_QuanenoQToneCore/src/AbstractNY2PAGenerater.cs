/*
 * Builds the OTP image for NY2 chips and estimates how much ROM it will use. Build joins three
 * parts in order: a fixed 0x500-byte header, the step block from the derived class, and the voice
 * data. The header holds a fixed scale table, two 256-byte envelope curves and two packed 4-byte
 * patches, plus whatever the derived class writes for its start table and options. Voice data is
 * generated first because that pass writes each section's Address, which it derives from the step
 * size. The size methods use the same rounding as the builder (32-byte voice alignment, an even
 * step count) and report every size doubled. The protected Get* helpers turn step and section
 * settings into small numeric codes for derived classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Util;

namespace Quaneno.QTone.Core
{
    internal abstract class AbstractNY2PAGenerater : IOTPBuilder
    {
        /// <summary>
        ///     scale
        /// </summary>
        public const int ADDRESS_SCALE = 0x00;

        /// <summary>
        /// Each patch slot holds the STEP_LENGTH/4 = 4 bytes returned by GeneratePatch, so the
        /// voice 2 slot starts directly after the voice 1 slot.
        /// </summary>
        private const int
            ADDRESS_PATCH_1 = 0x120; //288 Address: 288-291, voice 1 patch
        private const int ADDRESS_PATCH_2 = 0x124; //292  Address: 292-295, voice 2 patch

        public const int ADDRESS_SENTENCE_TABLE = 0x200; //512
        /// <summary>
        /// Each envelope is a 256-byte curve, so 0x300 + 256 = 0x400 and 0x400 + 256 = 0x500; the
        /// second curve ends exactly at ADDRESS_VOICE_AND_STEP.
        /// </summary>
        public const int ADDRESS_ENVELOPE_1 = 0x300; //768 voice 1 envelope  
        public const int ADDRESS_ENVELOPE_2 = 0x400; //1024  voice 2 envelope 
        /// <summary>
        /// Serves both as the size of the header buffer and as the image offset where the step
        /// block begins.
        /// </summary>
        public const int ADDRESS_VOICE_AND_STEP = 0x500; //1280
        public const int VOICE_ALIGNMENT = 32;
        /// <summary>
        /// Bytes per step entry in the image: the voice offset is step count × 16, which is
        /// CaculateStepSize / 2.
        /// </summary>
        public const int STEP_LENGTH = 16;

        /// <summary>
        /// Section addresses only match the real image when the returned array holds exactly
        /// CaculateStepSize(project) / 2 bytes, because GenerateVoiceData assumes that step length.
        /// </summary>
        protected abstract byte[] GenerateStep(QToneProject project);
        protected abstract void GenerateStartTable(byte[] data, QToneProject project);
        protected abstract void GenerateOption(byte[] data, QToneProject project);

        #region IOTPBuilder Members

        public virtual byte[] Build(QToneProject project)
        {
            // Runs first because it assigns every section's Address, so the addresses are set
            // before GenerateStep and the header writers run.
            var voice = GenerateVoiceData(project);

            var step = GenerateStep(project);

            var data = new byte[ADDRESS_VOICE_AND_STEP];
            // Unwritten gaps in the header stay zero; later writers only overwrite their own
            // regions.
            ByteArrayMethod.Clear(data, 0, data.Length);
            GenerateStartTable(data, project);
            GenerateScaleCode(data, project);
            GenerateEnvelopes(data, project);
            GeneratePatchs(data, project);
            GenerateOption(data, project);


            // The final layout is header (0x500 bytes), then the step block, then the voice data.
            var list = new List<byte>();
            list.AddRange(data);
            list.AddRange(step);
            list.AddRange(voice);
            return list.ToArray();
        }

        #endregion

        #region IOTPBuilder Members

        public virtual int CaculateVoiceSize(ICBody body, NY2Section section)
        {
            if (section.EncodeData_OTP != null)
            {
                // Rounds the encoded length up to a multiple of 32 and then doubles it. For
                // example, 70 bytes gives ceil(70/32) = 3, so 96 × 2 = 192. A null array gives 0.
                return (int) (Math.Ceiling((section.EncodeData_OTP.Length/(float) VOICE_ALIGNMENT)) * VOICE_ALIGNMENT)*2;
            }
            return 0;
        }

        #endregion

        #region IOTPBuilder Members

        public virtual int CaculateTotalROMSize(QToneProject project)
        {
            // Adds the voice, MIDI and mute section sizes (each measured against the chip's
            // RecommedIC) to the step size, all in the same doubled units.
            return
                project.VoiceSection.Items.Sum(section => CaculateVoiceSize(project.Chip.RecommedIC, section)) +
                project.MidiSection.Items.Sum(section => CaculateVoiceSize(project.Chip.RecommedIC, section)) +
                project.MuteSection.Items.Sum(section => CaculateVoiceSize(project.Chip.RecommedIC, section)) +
                CaculateStepSize(project);

        }

        #endregion

        #region IOTPBuilder Members

        public virtual int CaculateStepSize(QToneProject project)
        {
            // Counts the steps of every enabled sentence group on both pages.
            var size =
                project.Sentences.Items.Where(sentences => sentences.Value.Enabled)
                    .Sum(sentences => sentences.Value.SentenceCollection.Sum(sentence => sentence.Count)) +
                project.Sentences_Page2.Items.Where(sentences => sentences.Value.Enabled)
                    .Sum(sentences => sentences.Value.SentenceCollection.Sum(sentence => sentence.Count));

            // An odd step count is rounded up to an even one. For example, 3 steps gives 48 % 32 =
            // 16, so the result is 4 × 16 × 2 = 128; 4 steps also gives 128. An even count keeps
            // the voice start 32-byte aligned.
            if ((size*STEP_LENGTH)%VOICE_ALIGNMENT != 0)
            {
                return (size + 1)*STEP_LENGTH*2;
            }
            return size*STEP_LENGTH*2;
        }

        #endregion

        #region Generate voice data

        protected virtual byte[] GenerateVoiceData(QToneProject project)
        {
            var voiceSectionStart = ADDRESS_VOICE_AND_STEP;
            // Halving the doubled step size gives the step block's byte length. For example, 4
            // steps gives 0x500 + 64 = 0x540, which is a multiple of 32.
            voiceSectionStart += CaculateStepSize(project)/2;
            var sections = SectionSortMethod.Sort(project);

            var start = voiceSectionStart;
            var list = new List<byte>();


            foreach (var section in sections)
            {
                // The address is the absolute image offset: voice start plus the bytes already
                // appended for earlier sections.
                section.Address = voiceSectionStart + list.Count;
                if ((section.EncodeData_OTP != null) && (section.EncodeData_OTP.Length != 0))
                {
                    list.AddRange(section.EncodeData_OTP);
                    // Padding is measured on the list length. Because the voice start is a
                    // multiple of 32, each following section also lands on an absolute 32-byte
                    // boundary. For example, a 40-byte section is padded with 24 bytes of 0xFF to
                    // 64.
                    while (list.Count%VOICE_ALIGNMENT > 0)
                    {
                        list.Add(0xFF);
                    }
                }
                else
                {
                    // A section with no encoded data takes no space and points at the first voice
                    // address.
                    section.Address = start;
                }
            }

            return list.ToArray();
        }

        #endregion

        #region Generate Scale

        private void GenerateScaleCode(byte[] data, QToneProject project)
        {
            byte[] code = {
                0x0D, 0x0A, 8, 6, 4, 2, 1, 0,
                0x17, 0x12, 0x0D, 9, 5, 3, 1, 0, 0x21, 0x18, 0x11, 12, 8, 4, 2, 0, 0x2E, 0x24, 0x1C, 20,
                12,
                6, 2, 0, 0x3A, 0x2E, 0x22, 0x18, 15, 8, 3, 0, 0x47, 0x36, 0x27, 0x1B, 0x10, 8, 3, 0, 0x54, 0x3F, 0x2D, 30, 0x13, 10, 3, 0,
                0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x61, 0x49, 0x34, 0x23, 0x15, 11, 4, 0, 0x72, 0x56, 0x3F, 0x2C, 0x1C, 15, 5, 0,
                0x72, 0x66, 90, 0x4E, 0x42, 0x36, 0x18, 0, 0x7B, 0x73, 0x6B, 0x63, 0x5B, 0x53, 40, 0
            };

            // Copies the table verbatim; it does not depend on the project.
            for (var i = 0; i < code.Length; i++)
            {
                data[ADDRESS_SCALE + i] = code[i];
            }
        }

        #endregion

        #region Generate envelope

        private void GenerateEnvelopes(byte[] data, QToneProject project)
        {
            var option = project.Option as NY2Option;
            var bytes = GenerateEnvelope(project.Tone1Envelope.Items.Value);
            for (var i = 0; i < bytes.Length; i++)
            {
                data[ADDRESS_ENVELOPE_1 + i] = bytes[i];
            }
            // Voice 2 gets its own curve only when the option is an NY2Option set to Inhibit;
            // otherwise it copies the voice 1 curve.
            bytes = GenerateEnvelope(option != null && option.Tone2EnvelopeAsTone1.Value == SwitchType.Inhibit
                ? project.Tone2Envelope.Items.Value
                : project.Tone1Envelope.Items.Value);
            for (var i = 0; i < bytes.Length; i++)
            {
                data[ADDRESS_ENVELOPE_2 + i] = bytes[i];
            }
        }

        private byte[] GenerateEnvelope(System.Collections.ObjectModel.ObservableCollection<CurveNode> nodes)
        {
            // The table has 256 entries, indexed by abscissa. Entries before the first node and
            // between the last node and index 254 stay zero; an empty node list gives all zeros.
            var data = new byte[256];
            for (var i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                if (node.Ordinate > 0x7F)
                {
                    // The clamp to 0x7F changes the node objects themselves, not just the output.
                    node.Ordinate = 0x7F;
                }
                if (i == (nodes.Count - 1))
                {
                    // The last node's ordinate always goes to the final entry, whatever its
                    // abscissa.
                    data[data.Length - 1] = (byte) node.Ordinate;
                }
                else
                {
                    var nextNode = nodes[i + 1];
                    if (nextNode.Ordinate > 0x7F)
                    {
                        nextNode.Ordinate = 0x7F;
                    }
                    var stepLength = nextNode.Abscissa - node.Abscissa;
                    var stepSize = nextNode.Ordinate - node.Ordinate;
                    // The nodes are assumed to be in increasing abscissa order within 0–255. If
                    // the next abscissa is not larger, the loop does not run, so a zero stepLength
                    // is never divided by.
                    for (var j = node.Abscissa; j < nextNode.Abscissa; j++)
                    {
                        // Linear interpolation, with the fraction cut off by the byte cast. For
                        // example, nodes (0,0) and (4,100) give 0, 25, 50, 75 at indexes 0–3.
                        data[j] = (byte) (node.Ordinate + (double) stepSize/stepLength*(j - node.Abscissa));
                    }
                }
            }
            return data;
        }

        #endregion

        #region Generate Patch

        private void GeneratePatchs(byte[] data, QToneProject project)
        {
            var option = project.Option as NY2Option;
            var bytes = GeneratePatch(project.Tone1Patch);
            for (var i = 0; i < bytes.Length; i++)
            {
                data[ADDRESS_PATCH_1 + i] = bytes[i];
            }
            // Works like the envelopes: the Tone2Patch is used only when the option explicitly
            // sets Inhibit.
            bytes = GeneratePatch(option != null && option.Tone2PatchAsTone1.Value == SwitchType.Inhibit
                ? project.Tone2Patch
                : project.Tone1Patch);
            for (var i = 0; i < bytes.Length; i++)
            {
                data[ADDRESS_PATCH_2 + i] = bytes[i];
            }
        }

        private byte[] GeneratePatch(Patch patch)
        {
            // Sixteen slots, one per patch item ordinate; any slots without an item stay zero.
            var rowData = new byte[16];
            for (var i = 0; i < patch.Items.Value.Count; i++)
            {
                rowData[i] = (byte) patch.Items.Value[i].Ordinate;
            }
            if (patch.PatchSetting.Value != PatchSettingType.Normal)
            {
                // For any setting other than Normal, the second half repeats the first 8 values.
                for (var i = 0; i < 8; i++)
                {
                    rowData[i + 8] = rowData[i];
                }
            }
            for (var i = 0; i < rowData.Length; i++)
            {
                // Converts each ordinate to a 2-bit code: 0→3, 25→2, 50→1, and 100 or any other
                // value→0.
                switch (rowData[i])
                {
                    case 0:
                        rowData[i] = 0x03;
                        break;
                    case 25:
                        rowData[i] = 0x02;
                        break;
                    case 50:
                        rowData[i] = 0x01;
                        break;
                    case 100:
                        rowData[i] = 0x00;
                        break;
                    default:
                        rowData[i] = 0x00;
                        break;
                }
            }
            var patchData = new byte[STEP_LENGTH/4];
            // Packs four 2-bit codes into each byte, with the first code in the high bits. For
            // example, the codes 3,2,1,0 give 0b11100100 = 0xE4.
            for (var i = 0; i < STEP_LENGTH; i += 4)
            {
                patchData[i/4] |= (byte) ((rowData[i] & 0x03) << 6);
                patchData[i/4] |= (byte) ((rowData[i + 1] & 0x03) << 4);
                patchData[i/4] |= (byte) ((rowData[i + 2] & 0x03) << 2);
                patchData[i/4] |= (byte) (rowData[i + 3] & 0x03);
            }
            return patchData;
        }


        #endregion

        #region Get env and patch option

        protected byte GetStepEnvelopeLength(NY2Step step)
        {
            // The mapping is not in order of the multiplier (X1→1, X2→0, X4→3, X8→2); any other
            // value gives 0.
            switch (step.EnvelopeLength.Value)
            {
                case EnvelopeLengthType.X1:
                    return 1;
                case EnvelopeLengthType.X2:
                    return 0;
                case EnvelopeLengthType.X4:
                    return 3;
                case EnvelopeLengthType.X8:
                    return 2;
                default:
                    return 0;
            }
        }


        #endregion

        #region Play with tempo

        protected byte GetStepPlayTempo(NY2Step step)
        {
            // The table is rebuilt on every call and maps tempos from fastest to slowest onto
            // codes 24 down to 0.
            var dic = new Dictionary<PlayTempo, byte>()
                {
                    {PlayTempo.F234, 24},
                    {PlayTempo.F208, 23},
                    {PlayTempo.F188, 22},
                    {PlayTempo.F170, 21},
                    {PlayTempo.F156, 20},
                    {PlayTempo.F144, 19},
                    {PlayTempo.F134, 18},
                    {PlayTempo.F125, 17},
                    {PlayTempo.F117, 16},
                    {PlayTempo.F110, 15},
                    {PlayTempo.F104, 14},
                    {PlayTempo.F99, 13},
                    {PlayTempo.F94, 12},
                    {PlayTempo.F89, 11},
                    {PlayTempo.F85, 10},
                    {PlayTempo.F82, 9},
                    {PlayTempo.F78, 8},
                    {PlayTempo.F75, 7},
                    {PlayTempo.F72, 6},
                    {PlayTempo.F69, 5},
                    {PlayTempo.F67, 4},
                    {PlayTempo.F65, 3},
                    {PlayTempo.F63, 2},
                    {PlayTempo.F60, 1},
                    {PlayTempo.F59, 0},
                };
            // Only mute and MIDI sections take a tempo from the section itself. A wrong section
            // type, an unmapped tempo, a voice section or any other type all give 16 (0x10).
            switch (step.Section.Value.SectionType)
            {
                case SectionType.Mute:
                    var muteSection = step.Section.Value as NY2MuteSection;
                    if (muteSection == null)
                    {
                        return 16;
                    }
                    if (dic.ContainsKey(muteSection.PlayTempo.Value))
                    {
                        return dic[muteSection.PlayTempo.Value];
                    }
                    return 16;
                case SectionType.Midi:
                    var midiSection = step.Section.Value as NY2MidiSection;
                    if (midiSection == null)
                    {
                        return 16;
                    }
                    if (dic.ContainsKey(midiSection.PlayTempo.Value))
                    {
                        return dic[midiSection.PlayTempo.Value];
                    }
                    return 16;
                case SectionType.Voice:
                    return 16;

                default:
                    return 0x10;
            }
        }

        #endregion

        #region Get IO Output Signal

        protected byte GetStepIOOutput(NY2Step step, PinType pinType)
        {
            // Looks up the pin's signal type: QIO→0, QLED→1, None→3, any other type→2.
            if (step.OutputSignal[pinType].Value == StepOutputSignalType.QIO)
            {
                return 0x00;
            }
            if (step.OutputSignal[pinType].Value == StepOutputSignalType.QLED)
            {
                return 0x01;
            }
            if (step.OutputSignal[pinType].Value == StepOutputSignalType.None)
            {
                return 0x03;
            }
            return 0x02;
        }

        #endregion

        #region Play Speed

        protected byte GetStepPlaySpeed(NY2Step step)
        {
            var dic = new Dictionary<PlaySpeed, byte>()
                {
                    {PlaySpeed.F4270, 15},
                    {PlaySpeed.F4450, 14},
                    {PlaySpeed.F4650, 13},
                    {PlaySpeed.F4860, 12},
                    {PlaySpeed.F5180, 11},
                    {PlaySpeed.F5440, 10},
                    {PlaySpeed.F5750, 9},
                    {PlaySpeed.F6080, 8},
                    {PlaySpeed.F6520, 7},
                    {PlaySpeed.F6950, 6},
                    {PlaySpeed.F7460, 5},
                    {PlaySpeed.F8030, 4},
                    {PlaySpeed.F8900, 3},
                    {PlaySpeed.F9730, 2},
                    {PlaySpeed.F10760, 1},
                    {PlaySpeed.F12010, 0}
                };
            // Mute and MIDI sections always give 0. Voice sections read the speed from the step,
            // not the section, and map the table's 15 down to 0.
            switch (step.Section.Value.SectionType)
            {
                case SectionType.Mute:
                case SectionType.Midi:
                    return 0;
                case SectionType.Voice:
                    if (!(step.Section.Value is NY2VoiceSection))
                    {
                        // A voice-type section that is not an NY2VoiceSection, or a speed missing
                        // from the table, gives 0x0B. That is the same code as F5180.
                        return 0x0B;
                    }
                    if (dic.ContainsKey(step.PlaySpeed.Value))
                    {
                        return dic[step.PlaySpeed.Value];
                    }
                    return 0x0B;
                default:
                    return 0x00;
            }
        }

        #endregion

    }
}
