/*
 * Holds the build settings for one fixed chip family; every other setting can be changed by the
 * caller.
 */
namespace Quaneno.Bin.UpdateableResource.Build.Config
{
    using Quaneno.Core;

    public class BuildConfigNx1EF : IBuildConfig
    {
        #region Property

        public ChipFamily ChipFamily => ChipFamily.NXP_NQFC99XX;

        /// <summary>
        /// Starts at long.MaxValue, the value of the Unlimited member cast to long.
        /// </summary>
        public long MemorySize { get; set; } = (long)Enum.MemorySize.Unlimited;

        public string MidiConfigFilePath { get; set; }

        public byte[] LedStripConfig { get; set; }

        public byte[] GlobalVoiceEncodingConfigure { get; set; } = null;

        #endregion Property
    }
}
