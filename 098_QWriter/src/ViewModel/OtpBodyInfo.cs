/*
 * Plain data row for one chip body in the supported-chip list. Every value except IsMTP and
 * IsNewBody is preformatted display text, filled in by SupportChipListViewModel.
 */
namespace Q_Writer.ViewModel
{
    public class OtpBodyInfo
    {
        public string Family { get; set; }
        public string Chip { get; set; }
        public string Revision { get; set; }
        public string ChipId0 { get; set; }
        public string ChipId1 { get; set; }
        public string IHRC { get; set; }
        public string ILRC { get; set; }
        public string VHRC { get; set; }
        public string CLKIN { get; set; }
        public string Generation { get; set; }
        public bool IsMTP { get; set; }
        public string RomSizeInByte { get; set; }
        public string RomSizeInWord { get; set; }
        public string OcdSizeInByte { get; set; }
        public string OcdAdrInByte { get; set; }
        public string PinCount { get; set; }
        public string SPIFlash { get; set; }
        /// <summary>
        /// True when the chip's ID and revision are not found in the last-release list.
        /// </summary>
        public bool IsNewBody { get; set; }
    }
}
