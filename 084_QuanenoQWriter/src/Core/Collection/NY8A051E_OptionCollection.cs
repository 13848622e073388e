/*
 * Extends the NY8A051C collection with two more options, HighOscBackupPowerDownDisable and
 * AcupadCapacitance, read after the base constructors have registered the shared 18.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A051E options.
    /// </summary>
    internal class NY8A051E_OptionCollection : NY8A051C_OptionCollection
    {
        /// <summary>
        /// These overrides use the same rule and title classes as the base. Because initializers
        /// run before the base constructors, the base's reads use these instances.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A051C_RuleCollection();

        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A051A_TitleCollection();

        /// <summary>
        /// Creates <see cref="NY8A051E_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8A051E_OptionCollection(IBinFile binFile) : base(binFile)
        {
            this[OptionItem.HighOscBackupPowerDownDisable] = GenerateOptionResult<ExternalCrystalOscillatorBackupDisableType>(OptionItem.HighOscBackupPowerDownDisable);
            this[OptionItem.AcupadCapacitance] = GenerateOptionResult<Capacitance>(OptionItem.AcupadCapacitance);
        }
    }
}
