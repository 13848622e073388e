/*
 * Builds the binary image of an SPI-encoded project for two chip series by filling the hooks of
 * AbstractEvGenerater with their layout rules. For NX1, a 0x400-byte boot area sits in front of
 * the body, so each body-relative address becomes a stream position by adding OffsetAddress. The
 * boot area receives the SPI mode bit, option flags, ROM size, pairing code, a 24-bit MD5-derived
 * feature value, the body length and a 24-bit byte sum. GetUserDefinedSection fixes one section
 * order. WriterData stores each section's Address and RomSize in that order, and
 * WriterUserDefinedSections writes them into a table whose size CalculateUserDefinedSectionLength
 * predicts. For NY6, each voice section gets a four-byte header, Mode_2 voice offsets are made
 * absolute, and midi data gets a trailing type and address word.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.NX1.SPIFlash.AES;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Quaneno.SpiEncoder.Core
{
    #region Mask ROM Firmware processing

    /// <summary>
    /// NX1 series <see cref="IEvGenerater"/> implementation.
    /// </summary>
    internal class NX1EvGenerater
        : AbstractEvGenerater
    {
        /// <summary>
        /// SPI Flash Boot Address
        /// </summary>
        private const int SPI_FLASH_BOOT_SIZE = 0x400;

        /// <summary>
        /// SPI flash address data size in bin file address.
        /// </summary>
        private const int SPI_FLASH_MAX_ROM_SIZE_ADDRESS = 0x3e2; //994

        /// <summary>
        /// SPI flash address XIP binary file feature in bin file address.
        /// </summary>
        private const int SPI_FLASH_XIP_FEATURE_ADDRESS = 0x3dc; //988

        /// <summary>
        /// SPI flash address resource binary file feature in bin file address.
        /// </summary>
        private const int SPI_FLASH_DATA_FEATURE_ADDRESS = 0x3df; //991

        /// <summary>
        /// SPI flash address pairing code data in bin file address.
        /// </summary>
        private const int SPI_FLASH_PAIRING_CODE_ADDRESS = 0x3d3; //979

        /// <summary>
        /// OTP option switch(bit define) flag in bin file address.
        /// </summary>
        private const int SPI_FLASH_OPTION_FLAG_ADDRESS = 0x3db; //987

        /// <summary>
        /// Gets the SPI Flash Boot Address.
        /// </summary>
        protected override uint OffsetAddress
        {
            // Every address kept relative to the body is turned into a stream position by adding
            // this value; for example, a table at body address 0x20 sits at stream position 0x420.
            get
            {
                return SPI_FLASH_BOOT_SIZE;
            }
        }

        /// <summary>
        /// Convert section type initialize value.
        /// </summary>
        protected uint Padding { get; } = 0x1000;

        /// <summary>
        /// Voice section type converter to binary information.
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        protected override byte SentencesSectionSectionTypeConvert(ISection section)
        {
            // Maps a sentence section to its one-byte type code for the NX1 layout. Any section
            // type not listed here becomes 0x00.
            switch (section.SectionType)
            {
                case SectionTypes.Mute:
                    {
                        return 0x00;
                    }
                case SectionTypes.Midi:
                    {
                        return 0x04;
                    }
                case SectionTypes.Action:
                    {
                        return 0x05;
                    }
                case SectionTypes.Mark:
                    {
                        return 0x09;
                    }
                case SectionTypes.Voice:
                    {
                        // The null-conditional chain turns a failed cast, a missing NX1Option or a
                        // missing algorithm into null, which falls to the default branch and
                        // yields 0x00.
                        switch ((section as Voice_Section)?.Options.GetOption<NX1Option>()?.Algorithm?.Value)
                        {
                            case Quaneno.Core.VoiceEncodingAlgorithm.Algo_1:
                                return 0x01;
                            case Quaneno.Core.VoiceEncodingAlgorithm.Algo_2:
                                return 0x02;
                            case Quaneno.Core.VoiceEncodingAlgorithm.Algo_3:
                                return 0x03;
                            // The ADPCM algorithm and both mu-law variants share the code 0x06.
                            case Quaneno.Core.VoiceEncodingAlgorithm.ADPCM_Algo:
                                return 0x06;
                            case Quaneno.Core.VoiceEncodingAlgorithm.Algo_C:
                                return 0x07;
                            case Quaneno.Core.VoiceEncodingAlgorithm.Algo_D:
                                return 0x08;
                            case Quaneno.Core.VoiceEncodingAlgorithm.MU_LAW_8BIT:
                                return 0x06;
                            case Quaneno.Core.VoiceEncodingAlgorithm.MU_LAW_16BIT:
                                return 0x06;
                            default:
                                return 0x00;
                        }
                    }
                default:
                    {
                        return 0x00;
                    }
            }
        }

        /// <summary>
        /// User-defined section type converter to binary information.
        /// </summary>
        protected override byte UserDefinedSectionSectionTypeConvert(IUserDefinedSection section)
        {
            // Unlisted types fall back to the UserDefinition code 0x00 inside the converter.
            return UserDefinedSectionTypesConverter.Convert(section.SectionType);
        }

        /// <summary>
        /// User-defined section type converter to binary information.
        /// </summary>
        protected UserDefinedSectionTypes UserDefinedSectionSectionTypeConvert(byte sectionType)
        {
            // Reverse lookup used by ShrinkAlignment when it reads type bytes back from a built
            // table; unknown bytes become UserDefinition.
            return UserDefinedSectionTypesConverter.Convert(sectionType);
        }

        /// <summary>
        /// Option setting.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="binaryWriter"></param>
        protected override void WriterOptionSetting(BinaryWriter binaryWriter, SpiEncoderProject project)
        {
            // Collects the same path-filtered user-defined and voice-recognition items that
            // GetUserDefinedSection puts first, only to decide whether any of them has an
            // alignment above 1 and so needs compacting before hashing.
            List<IUserDefinedSection> userDefinedSections = new List<IUserDefinedSection>();

            if (this.Project.UserDefinedSection.Enabled)
            {
                userDefinedSections
                    .AddRange(this
                        .Project
                        .UserDefinedSection
                        .Items
                        .Where(section => !string.IsNullOrEmpty(section.Path.Value)));
            }

            if (this.Project.CyberonVoiceRecognitionSection.Enabled)
            {
                userDefinedSections
                    .AddRange(this
                        .Project
                        .CyberonVoiceRecognitionSection
                        .Items
                        .Where(section => !string.IsNullOrEmpty(section.Path.Value)));
            }

            var startPosition = binaryWriter.BaseStream.Position;
            // Copies the whole body after the boot area, so the stream must already hold the
            // finished image, including the user-defined table, when this runs.
            var bytes = new byte[binaryWriter.BaseStream.Length - OffsetAddress];

            binaryWriter.BaseStream.Position = OffsetAddress;
            binaryWriter.BaseStream.Read(bytes, 0, bytes.Length);
            // The feature value is hashed over the body with the 0xFF alignment gaps between
            // user-defined sections removed whenever one of those sections is aligned, and over
            // the raw body otherwise.
            var feature = NX1EvGenerater.CalculationFeature(this.ShrinkAlignment(project, bytes, userDefinedSections.Any(section => section.Alignment.Value > 1)));
            binaryWriter.BaseStream.Position = 0;

            //offset 0x3dc XIP Feature
            //offset 0x3df Resource(Data) Feature
            //offset 0x3e2 Max ROM Size
            //offset 0x3d3 Pairing Code

            var mode = OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION[OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION.ContainsKey(project.Info.MaskRomBody.Value) ? project.Info.MaskRomBody.Value : OptionFactory.NX1_DEFAULT_BODY];
            // A chip-specific NX1InformationOption overrides the body default. If that option is
            // absent, of another type or has no value, the mode from the mask-ROM body stays, or
            // the NX1 default body's mode when that body is not in the collection.
            mode = project.Info.Options.ContainsKey(project.Info.Chip.Value) ? (project.Info.Options[project.Info.Chip.Value] as NX1InformationOption)?.SPIAccessMode.Value ?? mode : mode;
            // Any voice-recognition item with a path forces the NX1 default body's access mode,
            // overriding both choices above.
            if (this.Project.CyberonVoiceRecognitionSection.Enabled && this.Project.CyberonVoiceRecognitionSection.Items.Where(section => !string.IsNullOrEmpty(section.Path.Value)).Count() > 0)
            {
                mode = OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION[OptionFactory.NX1_DEFAULT_BODY];
            }

            startPosition = binaryWriter.BaseStream.Position;
            // Bit 3 of stream byte 1 selects the SPI mode: it stays clear for Mode_0 and is set
            // for any other mode. The read-modify-write keeps the other bits of that byte,
            // including bit 2, which WriterUserDefinedSections may set.
            binaryWriter.BaseStream.Position = 1;
            var data = new byte[1];
            binaryWriter.BaseStream.Read(data, 0, 1);
            data[0] = (byte)(data[0] | (mode == SPIFlashModeType.Mode_0 ? 0x00 : 0x08));//When it is 0x00, it is SPI mode0, when it is 0x08, it is mode3   
            binaryWriter.BaseStream.Position = 1;
            binaryWriter.Write(data[0]);
            binaryWriter.BaseStream.Position = startPosition;

            // Unlimited is stored as 0. Any other size is written as its enum value cut to 16
            // bits, as two bytes from BitConverter at 0x3e2.
            var initZero = (UInt16)(project.Info.SPIFlashSize.Value == SPIFlashSize.Unlimited ? 0x0000 : project.Info.SPIFlashSize.Value);
            binaryWriter.BaseStream.Position = SPI_FLASH_MAX_ROM_SIZE_ADDRESS;
            binaryWriter.Write(BitConverter.GetBytes(initZero), 0, 0x02);

            binaryWriter.BaseStream.Position = SPI_FLASH_DATA_FEATURE_ADDRESS;
            // Only the low three bytes of the feature are written, matching the 24-bit mask
            // applied in CalculationFeature.
            binaryWriter.Write(BitConverter.GetBytes(feature), 0, 0x03);

            if (project.Info.PairingCode.Enabled && !string.IsNullOrEmpty(project.Info.PairingCode.Value))
            {
                // The code is UTF-8 encoded, padded with zeros to 8 bytes and cut at 8, so exactly
                // 8 bytes land in the field that ends just before the option flag byte at 0x3db.
                // For example, "ABC" becomes 41 42 43 followed by five zero bytes.
                var bufferList = Encoding.UTF8.GetBytes(project.Info.PairingCode.Value).ToList();
                if (bufferList.Count < 8) bufferList.AddRange(new byte[8 - bufferList.Count]);
                var bytes_ = bufferList.ToArray();
                binaryWriter.BaseStream.Position = SPI_FLASH_PAIRING_CODE_ADDRESS;
                binaryWriter.Write(bytes_, 0, bytes_.Length > 8 ? 8 : bytes_.Length);
            }


            if (project.Info.AntiCopy.Value)
            {
                //anti copy
                binaryWriter.BaseStream.Position = SPI_FLASH_OPTION_FLAG_ADDRESS;
                // Anti-copy sets the low five bits (0x1F in total) of the option flag byte and
                // keeps the upper three bits read from the stream.
                bytes = new byte[1];
                binaryWriter.BaseStream.Read(bytes, 0, bytes.Length);
                bytes[0] = (byte)(bytes[0] | 0x01);
                bytes[0] = (byte)(bytes[0] | 0x02);
                bytes[0] = (byte)(bytes[0] | 0x04);
                bytes[0] = (byte)(bytes[0] | 0x08);
                bytes[0] = (byte)(bytes[0] | 0x10);
                binaryWriter.BaseStream.Position = SPI_FLASH_OPTION_FLAG_ADDRESS;
                binaryWriter.Write(bytes, 0, bytes.Length);
            }

            binaryWriter.BaseStream.Position = startPosition;
        }

        /// <summary>
        /// Resource data writer.
        /// </summary>
        /// <param name="binaryWriter"></param>
        protected override void WriterData(BinaryWriter binaryWriter, uint voiceStartAddress)
        {
            // Fills with zero bytes until the stream reaches the voice start address in stream
            // terms. For example, a length of 0x500 with voiceStartAddress 0x200 adds 0x100 bytes
            // to reach 0x600.
            if (this.Length < voiceStartAddress + this.OffsetAddress)
            {
                binaryWriter.Write(new byte[voiceStartAddress + this.OffsetAddress - this.Length]);
            }

            this.Position = voiceStartAddress + this.OffsetAddress;

            // Uses the same ordered list that WriterUserDefinedSections fetches again, so the
            // Address and RomSize set here line up with the table entries written there.
            var userDefinedSections = this.GetUserDefinedSection(this.Project).Item1;
            this.Project.UserDefinedSectionStartAddress = binaryWriter.BaseStream.Length;
            for (int i = 0; i < userDefinedSections.Count; i++)
            {
                var section = userDefinedSections[i];

                // Before each section, 0xFF bytes pad the stream length up to that section's
                // alignment. For example, length 0x1234 with alignment 0x1000 adds 0xDCC bytes to
                // reach 0x2000. An alignment of 0 skips this.
                if (section.Alignment.Value != 0 && binaryWriter.BaseStream.Length % section.Alignment.Value != 0)
                {
                    var padding = section.Alignment.Value - (int)(binaryWriter.BaseStream.Length % section.Alignment.Value);
                    binaryWriter.Write(Enumerable.Repeat((byte)0xff, padding).ToArray(), 0, padding);
                }

                var tempPosition = this.Position;
                // Address is body-relative (stream length minus the boot area). The user-defined
                // table, NY6 offset rewriting and ShrinkAlignment all use this value.
                section.Address = this.Length - this.OffsetAddress;

                // Voice sections get the header hook and then their modified data, midi and action
                // sections go through their modify hooks, and every other type is written from
                // ResourceData as is.
                switch (section.SectionType)
                {
                    case UserDefinedSectionTypes.Voice:
                        var voiceSection = section as Voice_Section;
                        this.WriterSectionHeaderInformation(binaryWriter, voiceSection);
                        binaryWriter.Write(this.VoiceSectionDataModify(voiceSection.Record.Data, voiceSection));
                        break;
                    case UserDefinedSectionTypes.Midi:
                        var midiSection = section as Midi_Section;
                        binaryWriter.Write(this.MidiSectionDataModify(midiSection.Record.Data.ToArray(), midiSection));
                        break;
                    case UserDefinedSectionTypes.Action:
                        var actionSection = section as Action_Section;
                        binaryWriter.Write(this.ActionSectionDataModify(actionSection.Record.Data.ToArray(), actionSection));
                        break;
                    default:
                        binaryWriter.Write(section.ResourceData.ToArray());
                        break;
                }

                if (section.Padding.Value != 0)
                {
                    binaryWriter.Write(Enumerable.Repeat((byte)0xff, section.Padding.Value).ToArray(), 0, section.Padding.Value);
                }

                // RomSize is how far Position moved since tempPosition, so it counts header, data
                // and trailing padding but not the leading alignment pad.
                section.RomSize = this.Position - tempPosition;

                //Last
                //Bank Padding(for next bank)
                if (i != userDefinedSections.Count - 1 && section.Alignment.Value != 0 && userDefinedSections[i + 1].Alignment.Value == 0)
                {
                    var padding = section.Alignment.Value - (int)(binaryWriter.BaseStream.Length % section.Alignment.Value);
                    binaryWriter.Write(Enumerable.Repeat((byte)0xff, padding).ToArray(), 0, padding);
                }
            }
            this.Project.UserDefinedSectionEndAddress = binaryWriter.BaseStream.Length;
        }

        /// <summary>
        /// Get user-defined section collection.
        /// </summary>
        /// <param name="project"></param>
        protected override Tuple<List<IUserDefinedSection>, bool> GetUserDefinedSection(SpiEncoderProject project)
        {
            // Builds the list in a fixed order. First come user-defined and voice-recognition
            // items with a non-empty path. Then come all record, voice-tag, LED string and LED
            // strip items and the items of enabled reserved groups. Last come action items with
            // both path and label, and midi and voice items with a path. This order decides both
            // write order and table position.
            var userDefinedSections = new List<IUserDefinedSection>();

            if (this.Project.UserDefinedSection.Enabled)
            {
                userDefinedSections
                    .AddRange(this
                        .Project
                        .UserDefinedSection
                        .Items
                        .Where(section => !string.IsNullOrEmpty(section.Path.Value)));
            }

            if (this.Project.CyberonVoiceRecognitionSection.Enabled)
            {
                userDefinedSections
                    .AddRange(this
                        .Project
                        .CyberonVoiceRecognitionSection
                        .Items
                        .Where(section => !string.IsNullOrEmpty(section.Path.Value)));
            }

            if (this.Project.RecordSection.Enabled)
            {
                userDefinedSections.AddRange(this.Project.RecordSection.Items);
            }

            if (this.Project.VoiceTagSection.Enabled)
            {
                userDefinedSections.AddRange(this.Project.VoiceTagSection.Items);
            }

            if (this.Project.LEDStringSection.Enabled)
            {
                userDefinedSections.AddRange(this.Project.LEDStringSection.Items);
            }

            if (this.Project.LEDStripSection.Enabled)
            {
                userDefinedSections.AddRange(this.Project.LEDStripSection.Items);
            }

            foreach (KeyValuePair<UserDefinedSectionTypes, Option_Reserved_Section> optionReservedSection in this.Project.ReservedSections.Where(item => item.Value.Enabled))
            {
                userDefinedSections.AddRange(optionReservedSection.Value.Items);
            }

            if (this.Project.ActionSection.Enabled)
            {
                userDefinedSections.AddRange
                   (this
                       .Project
                       .ActionSection
                       .Items
                       .Where(section =>
                           !string.IsNullOrEmpty(section?.Path) &&
                           !string.IsNullOrEmpty(section?.ActionLabel)));
            }

            if (this.Project.MidiSection.Enabled)
            {
                userDefinedSections
                    .AddRange(this
                        .Project
                        .MidiSection
                        .Items
                        .Where(section => !string.IsNullOrEmpty(section?.Path)));
            }

            if (this.Project.VoiceSection.Enabled)
            {
                userDefinedSections
                    .AddRange
                    (this
                        .Project
                        .VoiceSection
                        .Items
                        .Where(section =>
                            !string.IsNullOrEmpty(section?.Path)));
            }
            // Item2 is true when any section's alignment exceeds 1. It decides whether the table
            // carries the extra per-section alignment block.
            return Tuple.Create(userDefinedSections, userDefinedSections.Any(section => section.Alignment.Value > 1));
        }

        /// <summary>
        /// Calculate user define section length for header address.
        /// </summary>
        protected override uint CalculateUserDefinedSectionLength(Tuple<List<IUserDefinedSection>, bool> information)
        {
            // An empty list means no table at all and zero length. Otherwise, for example, 3
            // sections with alignment need 2 + 15 + 4 + 18 = 39 bytes, and without alignment 21
            // bytes.
            if (information.Item1.Count == 0)
            {
                return 0;
            }

            // 2 bytes count
            //   + (userdefined count * (section type(1byte) + source address(4bytes)))
            //   + Aggregate Length(4bytes)
            //   + (align exist) ? (userdefined count * (align(2bytes)+ length(4bytes)))
            return (uint)(2 + (information.Item1.Count * 5) + 4 + (information.Item2 ? information.Item1.Count * 6 : 0));
        }

        /// <summary>
        /// Afer optioned + source
        /// User Defined Setting process.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="binaryWriter"></param>
        protected override void WriterUserDefinedSections(BinaryWriter binaryWriter, SpiEncoderProject project, uint userDefinedStartAddress)
        {
            var tuple = this.GetUserDefinedSection(project);
            var userDefinedSections = tuple.Item1;
            var align = tuple.Item2;
            if (userDefinedSections.Count == 0)
            {
                return;
            }

            var position = this.Position;
            // Bit 2 of stream byte 1 flags that the table carries the alignment block. The
            // read-modify-write keeps the mode bit and the other bits.
            if (align)
            {
                this.Position = 1;
                var data = new byte[1];
                binaryWriter.BaseStream.Read(data, 0, 1);
                data[0] = (byte)(data[0] | 0x04);
                this.Position = 1;
                binaryWriter.Write(data[0]);
            }

            // Address Header
            this.Position = this.BinFileStartAddress + this.OffsetAddress + 0xa;
            // The table's body address goes into the header at offset 0xa past
            // BinFileStartAddress. ShrinkAlignment reads it back from offset 0xa of the body
            // buffer.
            binaryWriter.Write(userDefinedStartAddress);//source   startposition;

            this.Position = userDefinedStartAddress + this.OffsetAddress;

            // Layout: a two-byte count, five bytes per entry, a four-byte field, then the optional
            // six-byte alignment entries, matching CalculateUserDefinedSectionLength.
            binaryWriter.Write((ushort)userDefinedSections.Count);
            // After the loop this holds the RomSize of the last section in the list, and that
            // value fills the four-byte field that follows the entries.
            uint source_gapTemp = 0;
            foreach (var section in userDefinedSections)
            {
                // Each entry is a one-byte type code from the converter plus the section's
                // four-byte body address set by WriterData.
                binaryWriter.Write(this.UserDefinedSectionSectionTypeConvert(section));
                binaryWriter.Write((uint)section.Address);
                source_gapTemp = (uint)section.RomSize;
            }
            binaryWriter.Write(source_gapTemp);

            if (align)
            {
                foreach (var section in userDefinedSections)
                {
                    // Alignment is stored minus one, with 0 and 1 both stored as 0; for example,
                    // 0x1000 is written as 0x0FFF. ShrinkAlignment reverses this by adding one and
                    // turning 1 back into 0.
                    binaryWriter.Write((ushort)(section.Alignment.Value == 0 || section.Alignment.Value == 0x01 ? 0 : section.Alignment.Value - 1));
                    // This length field is what ShrinkAlignment reads as each section's RomSize
                    // when it compacts the body.
                    binaryWriter.Write((uint)(section.ResourceData.Length + section.Padding.Value));
                }
            }
            this.Position = position;
        }

        /// <summary>
        /// Calculate the sentences start address, midi start address, user-define start address, and total length.
        /// </summary>
        /// <param name="sentencesStartAddress"></param>
        /// <param name="stepStartAddress"></param>
        /// <param name="stepCount"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        protected override Tuple<uint, uint, uint, uint> CalculateSourceStartAddres(uint sentencesStartAddress, uint stepStartAddress, int stepCount, SpiEncoderProject project)
        {
            // Each step entry takes four bytes; for example, stepStartAddress 0x100 with 5 steps
            // gives 0x114.
            var totalLength = (uint)(stepStartAddress + stepCount * 0x04);

            // With anti-copy, the span from sentencesStartAddress is rounded up to a multiple of
            // 16, matching the 16-byte blocks SentenceEncryption passes on. For example, a start
            // of 0x20 and an end of 0x114 give a span of 0xF4, which rounds up to 0x100, so the
            // end becomes 0x120.
            if (project.Info.AntiCopy.Value && (totalLength - sentencesStartAddress) % 0x10 != 0)
            {
                totalLength = totalLength + 0x10 - (totalLength - sentencesStartAddress) % 0x10;
            }


            // Room for the tone file is reserved only when midi is enabled and some midi item has
            // a path, the same test WriterTone uses before writing it.
            var midiStartAddress = totalLength;
            var midiSections = new List<Midi_Section>();
            if (this.Project.MidiSection.Enabled)
            {
                midiSections.AddRange(this.Project.MidiSection.Items.Where(section => !string.IsNullOrEmpty(section?.Path)));
                if (midiSections.Count() > 0)
                {
                    totalLength += (uint)project.ToneFile.Record.Data.Length;
                }
            }

            // The user-defined table follows the tone data, and its size comes from the same list
            // that WriterUserDefinedSections fills it with.
            uint userDefinedStartAddress = totalLength;
            totalLength += this.CalculateUserDefinedSectionLength(this.GetUserDefinedSection(project));

            return Tuple.Create(stepStartAddress, midiStartAddress, userDefinedStartAddress, totalLength);
        }

        /// <summary>
        /// Shrink buffer align size 1.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="data"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        private byte[] ShrinkAlignment(SpiEncoderProject project, byte[] data, bool alignment)
        {
            // Without alignment the body has no gaps to remove and is hashed unchanged.
            if (!alignment)
            {
                return data;
            }

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                using (var writer = new BinaryWriter(new MemoryStream()))
                {
                    // Offset 0xa of the body holds the table address written by
                    // WriterUserDefinedSections; a value of 0 means there is no table.
                    reader.BaseStream.Position = 0xa;
                    var userDefinedHeaderOffsetAddress = reader.ReadUInt32();
                    if (userDefinedHeaderOffsetAddress == 0)
                    {
                        return data;
                    }

                    reader.BaseStream.Position = userDefinedHeaderOffsetAddress;
                    var count = reader.ReadUInt16();
                    var userDefinedSectionCollection = new List<IUserDefinedSection>();
                    for (int i = 0; i < count; i++)
                    {
                        // The sections built here are temporary copies holding values read back
                        // from the table, so changing their Address leaves the project's sections
                        // untouched.
                        userDefinedSectionCollection.Add(new DataUserDefinedSection(project) { SectionType = this.UserDefinedSectionSectionTypeConvert(reader.ReadByte()), Address = reader.ReadUInt32() });
                    }
                    // Skips the four-byte field written after the entries.
                    reader.ReadUInt32();

                    for (int i = 0; i < count; i++)
                    {
                        var section = userDefinedSectionCollection[i];
                        section.Alignment.Value = reader.ReadUInt16() + 1;
                        if (section.Alignment.Value == 0x01) { section.Alignment.Value = 0; }
                        section.RomSize = reader.ReadUInt32();
                    }

                    // Copies everything up to the end of the table unchanged into the new buffer.
                    var bytes = new byte[reader.BaseStream.Position];
                    reader.BaseStream.Position = 0;
                    reader.Read(bytes, 0, bytes.Length);
                    writer.Write(bytes, 0, bytes.Length);

                    // Each section's RomSize bytes are copied back to back, dropping the gaps
                    // between them, and the new offset becomes its Address. For example, sections
                    // at 0x1000 (0x300 bytes) and 0x2000, after a table ending at 0x80, move to
                    // 0x80 and 0x380.
                    for (int i = 0; i < count; i++)
                    {
                        var section = userDefinedSectionCollection[i];
                        bytes = new byte[section.RomSize];
                        reader.BaseStream.Position = section.Address;
                        reader.Read(bytes, 0, bytes.Length);

                        section.Address = writer.BaseStream.Position;
                        writer.Write(bytes, 0, bytes.Length);

                    }
                    // Rewrites each entry's address in the copied table: it skips the two-byte
                    // count, then for each five-byte entry skips the type byte and writes the new
                    // four-byte address.
                    writer.BaseStream.Position = userDefinedHeaderOffsetAddress + 2;
                    for (int i = 0; i < count; i++)
                    {
                        writer.BaseStream.Position += 1;
                        writer.Write((uint)userDefinedSectionCollection[i].Address);
                    }

                    writer.BaseStream.Position = 0;
                    data = new byte[writer.BaseStream.Length];
                    writer.BaseStream.Read(data, 0, data.Length);
                    return data;
                }
            }
        }

        /// <summary>
        /// Binary file length set.
        /// </summary>
        protected override void WriterBinFileLength(BinaryWriter binaryWriter, SpiEncoderProject project)
        {
            var tempPosition = binaryWriter.BaseStream.Position;

            //MASK SPI Selector Flag
            binaryWriter.BaseStream.Position = 0x3e4;
            // A fixed four-byte value is written at 0x3e4, and the four words from 0x3e8 to 0x3f4
            // are cleared.
            binaryWriter.Write(0x4953a26cu);

            binaryWriter.BaseStream.Position = 0x3e8;
            binaryWriter.Write(0x00u);

            binaryWriter.BaseStream.Position = 0x3ec;
            binaryWriter.Write(0x00u);

            binaryWriter.BaseStream.Position = 0x3f0;
            binaryWriter.Write(0x00u);

            binaryWriter.BaseStream.Position = 0x3f4;
            binaryWriter.Write(0x00u);

            binaryWriter.BaseStream.Position = 0x3f8;
            // The body length (stream length minus the 0x400 boot area) goes to 0x3f8, and the
            // boot size itself goes to 0x3fc.
            var length = (uint)(binaryWriter.BaseStream.Length - this.OffsetAddress);
            binaryWriter.Write(length);

            binaryWriter.BaseStream.Position = 0x3fc;
            binaryWriter.Write(this.OffsetAddress);

            binaryWriter.BaseStream.Position = this.OffsetAddress;
            var buffer = new byte[length];
            binaryWriter.BaseStream.Read(buffer, 0, buffer.Length);

            // Sums every body byte as unsigned and keeps the low 24 bits, written as three bytes
            // at 0x3d0; for example, bytes 0xFF, 0x01 and 0x10 sum to 0x110. Any 32-bit wraparound
            // leaves those low 24 bits unchanged, and 0x3d0 lies in the boot area, so writing it
            // does not alter the sum.
            binaryWriter.BaseStream.Position = 0x3d0;
            //filter overflow value
            binaryWriter.Write(BitConverter.GetBytes(buffer.Aggregate((uint)0, (current, data) => current + data) & 0x0ffffff), 0, 0x03);

            binaryWriter.BaseStream.Position = tempPosition;
        }

        /// <summary>
        /// Binary file tone file writer.
        /// </summary>
        protected override void WriterTone(BinaryWriter binaryWriter, ToneFile toneFile, uint toneStartAddress)
        {
            if (this.Project.MidiSection.Enabled)
            {
                // Runs only when some midi item has a path, the same test
                // CalculateSourceStartAddres uses to reserve the tone length.
                if (this.Project.MidiSection.Items.Where(section => !string.IsNullOrEmpty(section?.Path)).Count() > 0)
                {
                    var tempPosition = binaryWriter.BaseStream.Position;

                    // The tone address is stored at header offset 6 past BinFileStartAddress, just
                    // before the table address field at 0xa.
                    binaryWriter.BaseStream.Position = this.BinFileStartAddress + this.OffsetAddress + 6;
                    binaryWriter.Write(toneStartAddress);
                    this.Position = toneStartAddress + this.OffsetAddress;
                    binaryWriter.Write(toneFile.Record.Data);

                    binaryWriter.BaseStream.Position = tempPosition;
                }
            }
        }

        internal static uint CalculationFeature(byte[] bytes)
        {
            // Adds each of the 16 MD5 bytes shifted left by 0, 1 or 2 bits in turn. For example,
            // three leading bytes of 0x10 add 0x10 + 0x20 + 0x40 = 0x70. The sum stays far below
            // 24 bits, and the mask matches the three bytes stored at 0x3df.
            var feature = (uint)(0x00000000);
            using (var md5 = new MD5CryptoServiceProvider())
            {
                var data = md5.ComputeHash(bytes);
                for (int i = 0; i < data.Length; i++) { feature = feature + ((data[i] & 0xFFu) << (i % 3)); }
            }
            return (uint)(feature & 0x00ffffff);
        }

        /// <summary>
        /// NX1 writes no per-section header, so voice data in WriterData starts right at the
        /// section's Address.
        /// </summary>
        protected override void WriterSectionHeaderInformation(BinaryWriter binaryWriter, Voice_Section section)
        {

        }

        protected override void SentenceEncryption(BinaryWriter writer, SpiEncoderProject project, uint startAddress, long endAddress)
        {
            var position = this.Position;
            var length = endAddress - startAddress;
            // With anti-copy, the range is rounded up to whole 16-byte blocks, and the block count
            // goes to the NX1 AES provider. For example, 0x1F4 bytes become 0x200, which is 32
            // blocks. Position is restored afterwards.
            if (project.Info.AntiCopy.Value)
            {
                if ((startAddress - endAddress) % 0x10 != 0)
                {
                    length = length + 0x10 - (endAddress - startAddress) % 0x10;
                }
                using (NX1.SPIFlash.AES.AesCryptoServiceProvider aesCryptoServiceProvider = new NX1.SPIFlash.AES.AesCryptoServiceProvider())
                {
                    aesCryptoServiceProvider.Encrypt(writer.BaseStream, startAddress, length / 0x10);
                }
            }
            this.Position = position;
        }

        /// <summary>
        /// User-Defined section type converter.
        /// </summary>
        private static class UserDefinedSectionTypesConverter
        {
            /// <summary>
            /// Codes 0x00 to 0x0E cover the stored-data and reserved types, and 0xfc to 0xfe cover
            /// action, midi and voice. All values differ, so the reverse lookup finds at most one
            /// type.
            /// </summary>
            private static readonly Dictionary<UserDefinedSectionTypes, byte> COLLECTION = new Dictionary<UserDefinedSectionTypes, byte>()
            {
                { UserDefinedSectionTypes.UserDefinition,(byte)0x00 },
                { UserDefinedSectionTypes.CVR,(byte)0x01 },
                { UserDefinedSectionTypes.Record,(byte)0x02 },
                { UserDefinedSectionTypes.VoiceTag,(byte)0x03 },
                { UserDefinedSectionTypes.LEDStrip,(byte)0x04 },
                { UserDefinedSectionTypes.Storage,(byte)0x05 },
                { UserDefinedSectionTypes.ReservedOne,(byte)0x06 },
                { UserDefinedSectionTypes.ReservedTwo,(byte)0x07 },
                { UserDefinedSectionTypes.ReservedThree,(byte)0x08 },
                { UserDefinedSectionTypes.ReservedFour,(byte)0x09 },
                { UserDefinedSectionTypes.ReservedFive,(byte)0x0A },
                { UserDefinedSectionTypes.ReservedSix,(byte)0x0B },
                { UserDefinedSectionTypes.ReservedSeven,(byte)0x0C },
                { UserDefinedSectionTypes.ReservedEight,(byte)0x0D },
                { UserDefinedSectionTypes.ReservedNine,(byte)0x0E },
                { UserDefinedSectionTypes.Action, 0xfc },
                { UserDefinedSectionTypes.Midi, 0xfd },
                { UserDefinedSectionTypes.Voice, 0xfe },
            };

            /// <summary>
            /// Gets the default value.
            /// </summary>
            private static UserDefinedSectionTypes DEFAULT_VALUE
            {
                get
                {
                    return UserDefinedSectionTypes.UserDefinition;
                }
            }

            /// <summary>
            /// Convert type to binary data.
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            internal static byte Convert(UserDefinedSectionTypes value)
            {
                // Types not in the table convert to the UserDefinition code 0x00.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            /// <summary>
            /// Convert binary data to type.
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            internal static UserDefinedSectionTypes Convert(byte value)
            {
                // Linear search by value. Any byte not in the table, such as 0x0F, maps back to
                // UserDefinition.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var x in COLLECTION)
                    {
                        if (x.Value == value)
                        {
                            return x.Key;
                        }
                    }
                }

                return DEFAULT_VALUE;
            }
        }
    }
    #endregion

    #region OTP Firmware processing

    /// <summary>
    /// NY6 series <see cref="IEvGenerater"/> implementation.
    /// </summary>
    internal class NY6EvGenerater
        : AbstractEvGenerater
    {
        /// <summary>
        /// Voice section type converter to binary information.
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        protected override byte SentencesSectionSectionTypeConvert(ISection section)
        {
            // NY6 has no mark code and uses 0x06 for every voice section, whatever its encoding
            // algorithm.
            switch (section.SectionType)
            {
                case SectionTypes.Mute:
                    {
                        return 0x00;
                    }
                case SectionTypes.Midi:
                    {
                        return 0x04;
                    }
                case SectionTypes.Action:
                    {
                        return 0x05;
                    }
                case SectionTypes.Voice:
                    {
                        return 0x06;
                    }
                default:
                    {
                        return 0x00;
                    }
            }
        }

        /// <summary>
        /// User-defined section type converter to binary information.
        /// </summary>
        protected override byte UserDefinedSectionSectionTypeConvert(IUserDefinedSection section)
        {
            // Every user-defined section gets type code 0 on NY6.
            return 0x00;
        }

        /// <summary>
        /// Option setting.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="binaryWriter"></param>
        protected override void WriterOptionSetting(BinaryWriter binaryWriter, SpiEncoderProject project)
        {

        }

        /// <summary>
        /// Binary file tone file writer.
        /// </summary>
        protected override void WriterTone(BinaryWriter binaryWriter, ToneFile toneFile, uint toneStartAddress)
        {

        }

        protected override void WriterSectionHeaderInformation(BinaryWriter binaryWriter, Voice_Section section)
        {
            var option = section.Options.GetOption<NY6Option>();

            // A voice section without an NY6Option is treated as Mode_3, which gives header code
            // 0x01.
            byte sectionType = this.SectionTypeToSectionHeaderConvert(option != null ? option.Factor.Value : VoiceEncodingFactor.Mode_3);
            // PlaySpeed is scaled by 4096/125000 and rounded half away from zero. For example,
            // 16000 gives 524.288, which rounds to 524 (0x20C). The header then carries 0x0C and
            // (0x02 | 0x10) = 0x12, and bits above 12 are masked off.
            int userPlaySpeed = (int)Math.Round(section.PlaySpeed.Value * 4096d / 125000d, MidpointRounding.AwayFromZero);

            binaryWriter.Write(sectionType);
            binaryWriter.Write((byte)0x00);
            binaryWriter.Write((byte)(userPlaySpeed & 0xFF));
            binaryWriter.Write((byte)(((userPlaySpeed >> 8) & 0x0F) | 0x10));
        }

        protected override byte[] VoiceSectionDataModify(byte[] buffer, Voice_Section section)
        {
            var option = section.Options.GetOption<NY6Option>();
             // Only Mode_2 data holds offsets that need rewriting; every other mode is returned as
             // given.
             if (option == null || option.Factor.Value != VoiceEncodingFactor.Mode_2)
             {
                return buffer;
             }

            // The data must begin with eight-byte entries ending in one whose first word is 0. In
            // each entry, the low 30 bits of the first word become absolute by adding
            // section.Address + 4, which skips the four-byte header, while the top two bits are
            // kept. For example, 0x40000010 at Address 0x2000 becomes 0x40002014.
            uint temp = uint.MaxValue;
             // The MemoryStream wraps the passed array, so the rewrites also land in buffer
             // itself; the copy returned below holds the same bytes.
             var reader = new BinaryReader(new MemoryStream(buffer));
             while (temp != 0)
             {
                temp = reader.ReadUInt32();
                reader.ReadUInt32();
                if (temp != 0)
                {
                    byte[] tempBuffer = BitConverter.GetBytes(((temp & 0xC0000000) | ((uint)(section.Address + 0x04 + (temp & 0x3fffffff)) & 0x3fffffff)));
                    // Steps back over both words, overwrites the first, then skips the second
                    // word, which stays untouched.
                    reader.BaseStream.Position -= 0x08;
                    reader.BaseStream.Write(tempBuffer, 0, tempBuffer.Length);
                    reader.BaseStream.Position += 0x04;
                }
             }
            var bytes = new byte[reader.BaseStream.Length];
            reader.BaseStream.Position = 0;
            reader.Read(bytes, 0, bytes.Length);
            return bytes;
        }

        protected override byte[] MidiSectionDataModify(byte[] buffer, Midi_Section section)
        {
            // Appends four bytes: the type code in the top 4 bits and the low 28 bits of the
            // section address. For example, a code of 0x04 at address 0x1234 gives 0x40001234.
            var data = new byte[buffer.Length + 0x04];
            System.Buffer.BlockCopy(buffer, 0, data, 0, buffer.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(SentencesSectionSectionTypeConvert(section) << 28 | (int)(section.Address & 0x0fffffff)), 0, data, buffer.Length, 0x04);
            return data;
        }

        private byte SectionTypeToSectionHeaderConvert(VoiceEncodingFactor factor)
        {
            // Mode_1 and any unlisted factor share code 0x02, Mode_2 maps to 0x03, and
            // VoiceSectionDataModify rewrites offsets only for Mode_2.
            switch (factor)
            {
                case VoiceEncodingFactor.Mode_1:
                    return 0x02;
                case VoiceEncodingFactor.Mode_0:
                    return 0x00;
                case VoiceEncodingFactor.Mode_3:
                    return 0x01;
                case VoiceEncodingFactor.Mode_2:
                    return 0x03;
                default:
                    return 0x02;
            }
        }
    }

    #endregion
}
