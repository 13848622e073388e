using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A053C options.
    /// </summary>
    internal class NY8A053C_OptionCollection : Base_NY8A051C_OptionCollection
    {
        /// <summary>
        /// Creates <see cref="NY8A053C_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8A053C_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // The backup setting is the only addition to the NY8A051C base list. NY8A053B and
            // NY8A053D inherit it.
            this[OptionItem.HighOscBackupPowerDownDisable] = GenerateOptionResult<ExternalCrystalOscillatorBackupDisableType>(OptionItem.HighOscBackupPowerDownDisable);
        }
    }
}
