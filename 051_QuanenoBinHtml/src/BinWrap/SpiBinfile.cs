/*
 * SpiBinfile adapts a bin file that uses SPI storage. It adds SPI-specific option types, reports
 * melody and voice sections from SPI section types, and exposes five groups of SPI resource
 * sections. The resource groups load lazily: the first call to any resource getter runs
 * LoadResourceSection, which fills all five cached lists at once, and later getters reuse them.
 * Melody and voice sections are not cached and are fetched again on every call. The pin list for
 * the file is a single pin with no options.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.BinWrap
{
    class SpiBinfile : BinFileWrap
    {
        /// <summary>
        /// These caches are filled together by LoadResourceSection. A null field means the lists
        /// have not been loaded yet.
        /// </summary>
        private List<ISectionItem> spi_cvr_sections;
        private List<ISectionItem> spi_ledstring_sections;
        private List<ISectionItem> spi_record_sections;
        private List<ISectionItem> spi_resource_sections;
        private List<ISectionItem> spi_voicetag_sections;

        public SpiBinfile(IBinFile binfile, ConfigData config, OtpId? otpid) : base(binfile, config, otpid)
        {
        }

        public override IList<ISectionItem> GetMelodySection()
        {
            return GetSection<SpiMidiSection>();
        }

        public override IResult GetOption(OptionItem option)
        {
            switch (option)
            {
                case OptionItem.MidiSwitch: return GetFileOption<SwitchType>(option);
                case OptionItem.MidiSampleRate: return GetFileOption<int>(option);
                case OptionItem.SpiSwitch: return GetFileOption<SwitchType>(option);
                case OptionItem.ChipId: return GetFileOption<byte>(option);
                case OptionItem.VoiceRecSwitch: return GetFileOption<SwitchType>(option);
                case OptionItem.DataLength: return GetFileOption<long>(option);
                case OptionItem.RecordAddress: return GetFileOption<int>(option);
                // Supported voice encodings are read as a map from each algorithm to an enabled
                // flag.
                case OptionItem.VoiceRecCodeModeSelect: return GetFileOption<Dictionary<VoiceEncodingAlgorithm, bool>>(option);
                case OptionItem.CapacitanceValue: return GetFileOption<int>(option);
                case OptionItem.ControlAddress: return GetFileOption<ushort>(option);
                case OptionItem.StackLength: return GetFileOption<byte>(option);
                default: return base.GetOption(option);
            }
        }

        /// <summary>
        /// Each getter checks only its own cache, but a load refills all five lists and replaces
        /// any already held.
        /// </summary>
        public override List<ISectionItem> GetSpiResourceCvrSection()
        {
            if (spi_cvr_sections == null)
            {
                LoadResourceSection();
            }

            return spi_cvr_sections;
        }

        public override List<ISectionItem> GetSpiResourceLedStringSection()
        {
            if (spi_ledstring_sections == null)
            {
                LoadResourceSection();
            }

            return spi_ledstring_sections;
        }

        public override List<ISectionItem> GetSpiResourceRecordSection()
        {
            if (spi_record_sections == null)
            {
                LoadResourceSection();
            }

            return spi_record_sections;
        }

        public override IList<ISectionItem> GetSpiResourceSection()
        {
            if (spi_resource_sections == null)
            {
                LoadResourceSection();
            }

            return spi_resource_sections;
        }

        public override List<ISectionItem> GetSpiResourceVoiceTagSection()
        {
            if (spi_voicetag_sections == null)
            {
                LoadResourceSection();
            }

            return spi_voicetag_sections;
        }

        public override IList<ISectionItem> GetVoiceSection()
        {
            return GetSection<SpiVoiceSection>();
        }

        /// <summary>
        /// The file always reports exactly one SpiPin, of PinType.NONE, whose option source is
        /// NoOptionPin and holds no options.
        /// </summary>
        protected override List<IPinWarp> GetPinsFromFile()
        {
            return new List<IPinWarp>() { new SpiPin(PinType.NONE, new NoOptionPin()) };
        }

        /// <summary>
        /// All five lookups run together so that one load serves every resource getter.
        /// </summary>
        private void LoadResourceSection()
        {
            spi_resource_sections = GetSection<SpiUserDefinedSection>();
            spi_cvr_sections = GetSection<SpiCyberonVoiceRecognitionSection>();
            spi_record_sections = GetSection<SpiRecordSection>();
            spi_voicetag_sections = GetSection<SpiVoiceTagSection>();
            spi_ledstring_sections = GetSection<SpiLEDStripSection>();
        }

        /// <summary>
        /// An empty IOption: GetOption returns null, and TryGetOption reports false with a null
        /// result, for every item and type.
        /// </summary>
        class NoOptionPin : IOption
        {
            public Core.Option<T> GetOption<T>(OptionItem optionItem)
            {
                return null;
            }

            public bool TryGetOption<T>(OptionItem optionItem, out Core.Option<T> result)
            {
                result = null;
                return false;
            }
        }
    }
}
