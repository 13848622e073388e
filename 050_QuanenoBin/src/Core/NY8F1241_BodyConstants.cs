/*
 * Chip settings derived from NY8F2241 that add the two external load capacitance options and
 * withdraw the VHRC frequency option the parent adds. After running the inherited special option
 * handling, they pass that capacitance pair to ExternalOscillatorOptionChange.
 */
namespace Quaneno.Bin.Core
{
    internal class NY8F1241_BodyConstants : NY8F2241_BodyConstants
    {
        public override OptionItem[] Options
        {
            get
            {
                return OptionsRemoveSynthesis(OptionsAddSynthesis(base.Options, new[]
                {
                    OptionItem.ElxtLoadCapacitance,
                    OptionItem.ExtLoadCapacitance,
                }), new[]
                {
                    OptionItem.VHRCFrequency,
                });
            }
        }

        public override void SpecialOptionSetting(IBinFile binFile)
        {
            base.SpecialOptionSetting(binFile);
            ExternalOscillatorOptionChange(binFile, new[]
            {
                System.Tuple.Create(OptionItem.ElxtLoadCapacitance, OptionItem.ExtLoadCapacitance),
            });
        }
    }
}
