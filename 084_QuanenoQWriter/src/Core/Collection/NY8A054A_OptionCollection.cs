/*
 * Extends the NY8A056A option table for the NY8A054A chip. The base constructor builds the
 * inherited entries first. This constructor then adds four contact input-voltage options and five
 * pin-type options for PA3 to PA7. A NY8A054A title set replaces the base titles, and the rules
 * are inherited unchanged.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A054A_OptionCollection : NY8A056A_OptionCollection
    {
        #region Properties

        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A054A_TitleCollection();

        #endregion Properties

        public NY8A054A_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // Contact options 3 to 6 are each read as an InputVoltageLevel. These indexer
            // assignments run only after the base constructor has added its own entries.
            this[OptionItem.Option3_Contact_VIN] = GenerateOptionResult<Bin.Core.Options.InputVoltageLevel>(OptionItem.Option3_Contact_VIN);
            this[OptionItem.Option4_Contact_VIN] = GenerateOptionResult<Bin.Core.Options.InputVoltageLevel>(OptionItem.Option4_Contact_VIN);
            this[OptionItem.Option5_Contact_VIN] = GenerateOptionResult<Bin.Core.Options.InputVoltageLevel>(OptionItem.Option5_Contact_VIN);
            this[OptionItem.Option6_Contact_VIN] = GenerateOptionResult<Bin.Core.Options.InputVoltageLevel>(OptionItem.Option6_Contact_VIN);

            // Each pin PA3 to PA7 gets its own PinType entry.
            this[OptionItem.PA3_Pin_TYPE] = GenerateOptionResult<Bin.Core.Options.PinType>(OptionItem.PA3_Pin_TYPE);
            this[OptionItem.PA4_Pin_TYPE] = GenerateOptionResult<Bin.Core.Options.PinType>(OptionItem.PA4_Pin_TYPE);
            this[OptionItem.PA5_Pin_TYPE] = GenerateOptionResult<Bin.Core.Options.PinType>(OptionItem.PA5_Pin_TYPE);
            this[OptionItem.PA6_Pin_TYPE] = GenerateOptionResult<Bin.Core.Options.PinType>(OptionItem.PA6_Pin_TYPE);
            this[OptionItem.PA7_Pin_TYPE] = GenerateOptionResult<Bin.Core.Options.PinType>(OptionItem.PA7_Pin_TYPE);
        }
    }
}
