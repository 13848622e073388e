/*
 * Holds two rule-checked undoable options, the header length (starting at "64K") and the header
 * default value (starting at "0xFF"), both bound to a chip series and a rules table. Each public
 * method forwards the same call to Length and then to DefaultValue.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Rules;

namespace Quaneno.SpiEncoder.Gui
{
    #region UserDefinedFileGenerateViewModel
    public class UserDefinedFileGenerateViewModel : IUndoOption<string>
    {
        #region 铻極
        public GuiUndoRuleOption<string> Length { get; set; }
        public GuiUndoRuleOption<string> DefaultValue { get; set; }
        #endregion

        public UserDefinedFileGenerateViewModel(ChipSeries chipSeries, GuiRulesTable rules)
        {
            // Both options are bound to the chip series and rules table passed in here, each under
            // its own item type.
            this.Length = new GuiUndoRuleOption<string>("64K", true, chipSeries, Core.ItemType.PropellHeaderLength, rules);
            this.DefaultValue = new GuiUndoRuleOption<string>("0xFF", true, chipSeries, Core.ItemType.PropellHeaderDefault, rules);
        }

        public void OptionInitialization()
        {
            this.Length.OptionInitialization();
            this.DefaultValue.OptionInitialization();
        }

        public void OptionCancel()
        {
            this.Length.OptionCancel();
            this.DefaultValue.OptionCancel();
        }

        /// <summary>
        /// Each option verifies with its own literal default, "64K" and "0xFF", the same values it
        /// was constructed with.
        /// </summary>
        public void OptionVerify(string defaultValue = "")
        {
            this.Length.OptionVerify("64K");
            this.DefaultValue.OptionVerify("0xFF");
        }

        public void LanguageChange()
        {
            this.Length.LanguageChange();
            this.DefaultValue.LanguageChange();
        }

        /// <summary>
        /// Switching the chip series or rules table rebinds both options in one call so they stay
        /// on the same table.
        /// </summary>
        public void ChangeRuleTable(ChipSeries value, GuiRulesTable rulesTable)
        {
            this.Length.ChangeRuleTable(value, rulesTable);
            this.DefaultValue.ChangeRuleTable(value, rulesTable);
        }
    }
    #endregion
}
