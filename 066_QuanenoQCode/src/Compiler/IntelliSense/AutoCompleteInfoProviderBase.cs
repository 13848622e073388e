/*
 * Returns auto-complete items for a section given by its integer token id. A static table built
 * once maps the id to a SectionId. A section provider injected for that section takes priority;
 * otherwise the subclass's GetAvailableItemBySection(SectionId) supplies the items. A section that
 * resolves to UNKNOWN gives an empty array.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IntelliSense
{
    internal abstract class AutoCompleteInfoProviderBase : IAutoCompleteInfoProvider
    {
        /// <summary>
        /// Per-section overrides filled by Inject; a later injection for the same section replaces
        /// the earlier provider.
        /// </summary>
        private Dictionary<SectionId, IAutoCompleteSectionInfoProvider> sectionProviders = new Dictionary<SectionId, IAutoCompleteSectionInfoProvider>();

        protected abstract IEnumerable<AutoCompleteItem> GetAvailableItemBySection(SectionId sectionId);

        /// <summary>
        /// Shared by all instances and filled once by the static constructor. Several token ids map
        /// to PATH, and one maps straight to UNKNOWN.
        /// </summary>
        private static Dictionary<int, SectionId> sectionTokenMapping;

        static AutoCompleteInfoProviderBase()
        {
            // Dictionary.Add throws on a repeated key, so each token id may appear only once in
            // this table.
            sectionTokenMapping =
                new Dictionary<int, SectionId>();
            sectionTokenMapping.Add(78, SectionId.ACTION_FILE);
            sectionTokenMapping.Add(80, SectionId.ACTIONMARK_STATE);
            sectionTokenMapping.Add(81, SectionId.ASM);
            sectionTokenMapping.Add(129, SectionId.C_CODE);
            sectionTokenMapping.Add(85, SectionId.CORE);
            sectionTokenMapping.Add(86, SectionId.ENVELOPE_FILE);
            sectionTokenMapping.Add(90, SectionId.INPUT_STATE);
            sectionTokenMapping.Add(95, SectionId.INSTRUMENT_FILE);
            sectionTokenMapping.Add(96, SectionId.INTERRUPT);
            sectionTokenMapping.Add(87, SectionId.IO);
            sectionTokenMapping.Add(89, SectionId.IO_PIN);
            sectionTokenMapping.Add(98, SectionId.LED_STRING);
            sectionTokenMapping.Add(99, SectionId.LED_STRIP);
            sectionTokenMapping.Add(101, SectionId.MELODY_DATABASE);
            sectionTokenMapping.Add(102, SectionId.MELODYMARK_STATE);
            sectionTokenMapping.Add(104, SectionId.MUSIC_FILE);
            sectionTokenMapping.Add(105, SectionId.NOTEON_STATE);
            sectionTokenMapping.Add(106, SectionId.OPTION);
            sectionTokenMapping.Add(107, SectionId.OUTPUT_STATE);
            sectionTokenMapping.Add(114, SectionId.PWMIO_MARK_STATE);
            sectionTokenMapping.Add(113, SectionId.PWM_IO);
            sectionTokenMapping.Add(130, SectionId.QFID);
            sectionTokenMapping.Add(116, SectionId.QIO_CUSTOM);
            sectionTokenMapping.Add(115, SectionId.QIO);
            sectionTokenMapping.Add(117, SectionId.RECORD);
            sectionTokenMapping.Add(119, SectionId.SPI_FLASH);
            sectionTokenMapping.Add(122, SectionId.SYMBOL);
            sectionTokenMapping.Add(123, SectionId.TABLE);
            sectionTokenMapping.Add(125, SectionId.VARIABLE);
            sectionTokenMapping.Add(126, SectionId.VOICE_FILE);
            sectionTokenMapping.Add(127, SectionId.VR);
            sectionTokenMapping.Add(128, SectionId.WAVEMARK_STATE);
            sectionTokenMapping.Add(82, SectionId.PATH);
            sectionTokenMapping.Add(83, SectionId.PATH);
            sectionTokenMapping.Add(84, SectionId.UNKNOWN);
            sectionTokenMapping.Add(97, SectionId.PATH);
            sectionTokenMapping.Add(100, SectionId.PATH);
            sectionTokenMapping.Add(112, SectionId.PATH);
            sectionTokenMapping.Add(118, SectionId.PATH);
            sectionTokenMapping.Add(120, SectionId.PATH);
        }

        protected AutoCompleteInfoProviderBase()
        {
        }

        protected virtual SectionId ConvertFromTokenId(int tokenId)
        {
            // Tokens 106 and 87 resolve to UNKNOWN before the table is read, even though the table
            // lists them as OPTION and IO. Items for those tokens therefore come back empty unless
            // a subclass overrides this method.
            if (tokenId == 106 || tokenId == 87)
                return SectionId.UNKNOWN;
            // An id missing from the table throws KeyNotFoundException rather than falling back to
            // UNKNOWN.
            return sectionTokenMapping[tokenId];
        }

        public IEnumerable<AutoCompleteItem> GetAvailableItemBySection(int sectionToken)
        {
            var section = ConvertFromTokenId(sectionToken);
            // UNKNOWN is checked first, so no injected provider is asked for it.
            if (section == SectionId.UNKNOWN)
                return new AutoCompleteItem[0];
            else if (sectionProviders.ContainsKey(section))
                return sectionProviders[section].GetAvailableItem();
            else
                return GetAvailableItemBySection(section);
        }

        public void Inject(IAutoCompleteSectionInfoProvider sectionProvider)
        {
            // One provider may register for several sections; an empty TargetSections registers
            // nothing.
            foreach (var section in sectionProvider.TargetSections)
                sectionProviders[section] = sectionProvider;
        }
    }
}
