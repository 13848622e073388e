/*
 * Base for generators that turn a project into EV data and a bin file. Subclasses supply Build,
 * GenerateBinFile and CheckProjectForBuild, and this class holds the shared helpers they can call.
 * The helpers estimate ROM use from each section's padded EV data, pick header values by section
 * type, and lay sorted sections out back to back from a start address. GenerateAudioData writes
 * each section's Address as it goes, so those addresses only match the layout after it has run.
 */
using Quaneno.QTone.Core.Util;
using System.Collections.Generic;
using System.Linq;
using N = Quaneno.Core;

namespace Quaneno.QTone.Core
{
    using global::Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using global::System.IO;
    using global::System;

    internal abstract class AbstractNY2AGenerater : IEVBuilder
    {

        public abstract byte[] Build(QToneProject project);
        public abstract NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, IOTPBuilder iOtpBuilder);
        public abstract void CheckProjectForBuild(QToneProject project);
        #region Utilities

        /// <summary>
        /// Pads the EV length up to a whole number of half-alignment units, then doubles the
        /// result. For example, VoiceAlignment 16 gives units of 8, so 13 bytes round up to 16 and
        /// the method returns 32. A section without EV data, or a body that does not resolve to an
        /// NY2MaskRom, counts as 0.
        /// </summary>
        public virtual int CaculateVoiceSize(ICBody body, NY2Section section)
        {
            if (section.EncodeData_EV != null)
            {
                var ic = N.MaskRomManager.GetBody(body.ToString()) as N.NY2MaskRom;
                if (ic != null)
                {
                    int alignment = ic.VoiceAlignment / 2;
                    return (int)(Math.Ceiling((float)section.EncodeData_EV.Length / alignment)) * alignment * 2;
                }
            }
            return 0;
        }

        public virtual int CaculateTotalROMSize(QToneProject project)
        {
            // OTP projects are sized against the recommended IC rather than the selected chip.
            ICBody body = project.Chip.IsOTP ? project.Chip.RecommedIC : project.Chip.Value;
            var voices = project.VoiceSection.Items.ToList();
            var midis = project.MidiSection.Items.ToList();
            var mutes = project.MuteSection.Items.ToList();

            return voices.Sum(section => CaculateVoiceSize(body, section))
                + midis.Sum(section => CaculateVoiceSize(body, section))
                + mutes.Sum(section => CaculateVoiceSize(body, section));
        }
        #endregion

        #region protected functions
        protected byte GetSectionType(SectionType sectionType)
        {
            switch (sectionType)
            {
                case SectionType.Mute:
                    return 2;
                case SectionType.Voice:
                    return 0; 
                case SectionType.Midi:
                    return 1; 
                default:
                    return 2; 
            }
        }

        protected byte GetEnvelopeLength(SectionType sectionType, EnvelopeLengthType envelopeLength)
        {
            switch (sectionType)
            {
                case SectionType.Mute:
                    case SectionType.Midi:
                    return (byte)envelopeLength;
                case SectionType.Voice:         
                default:
                    return 0;
            }
        }

        protected int GetPlayTempo(SectionType sectionType, PlayTempo tempo)
        {
            switch (sectionType)
            {
                case SectionType.Mute:
                case SectionType.Midi:
                    return (int)tempo;
                case SectionType.Voice:
                default:
                    return 0; 
            }
        }

        protected int GetPlaySpeed(SectionType sectionType, PlaySpeed playSpeed)
        {
            switch (sectionType)
            {
                case SectionType.Mute:
                case SectionType.Midi:
                    return 0;
                case SectionType.Voice:
                default:
                    return (int)playSpeed;
            }
        }

        /// <summary>
        /// Adds every byte of both sequences into a long so the total does not wrap at int range,
        /// then keeps only the low 24 bits; bytes 0xFF and 0x01 give 0x000100.
        /// </summary>
        protected int CaculateChecksum(IEnumerable<byte> evdatas, IEnumerable<byte> otpdatas)
        {
            return (int)((evdatas.Aggregate<byte, long>(0, (sum, evdata) => (sum + evdata)))
                            + ((otpdatas.Aggregate<byte, long>(0, (sum, otpdata) => (sum + otpdata))))) & 0xFFFFFF;
        }

        protected virtual byte[] GenerateAudioData(QToneProject project, int address)
        {
            int alignment = project.Chip.VoiceLengthAligment / 2;
            var list = new List<byte>();
            var sections = Util.SectionSortMethod.Sort(project);
            var offset = address;

            foreach (var section in sections)
            {
                // Each section starts where the buffer currently ends. With start 0x100 and units
                // of 4, a 5-byte section lands at 0x100 and is padded with 0xFF to 8 bytes, so the
                // next section lands at 0x108.
                section.Address = address + list.Count;
                if (section.EncodeData_EV != null && section.EncodeData_EV.Length != 0)
                {
                    list.AddRange(section.EncodeData_EV);
                    while (list.Count % alignment > 0)
                        list.Add(0xff);
                }
                else
                {
                    // Sections with no EV data take no space and point at the start address
                    // instead.
                    section.Address = offset;
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// For OTP chips the step size is subtracted from the ROM size unless that would leave zero
        /// or less: 1000 and 200 give 800, while 100 and 200 give back 100.
        /// </summary>
        protected int CalculateRonSize(bool isOtp, int romSize, int stepSize)
        {
            if (!isOtp)
                return romSize;

            if(romSize - stepSize <= 0)
                return romSize;

            return romSize - stepSize;
        }
        #endregion
    }
}
