/*
 * Adds two EEPROM options to the AE51D page: write timeout enable and timeout period length. Load
 * fills both two-choice controls from the mask ROM after the base load. Save maps them back before
 * the base save. For every tool other than NY8B062D, Save also sets the compatible IC body to a
 * cast of -1.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    using System.Windows;

    using Common.ViewModel;
    using Microns;
    using Quaneno.Core;
    using Quaneno.Tools;

    public class HwOptionNy8AE51FViewModel : HwOptionNy8AE51DViewModel
    {
        #region Private Constant

        private const string EEPROMWriteTimeoutHeader = "EEPROM Write Timeout";
        private const string EEPROMWriteTimeoutOption1 = "Enable";
        private const string EEPROMWriteTimeoutOption2 = "Disable";
        /// <summary>
        /// The option texts list the four period values in milliseconds for each setting.
        /// </summary>
        private const string EEPROMTimeoutPeriodHeader = "EEPROM Timeout Period (ms)";
        private const string EEPROMTimeoutPeriodOption1 = "1/2/4/8";
        private const string EEPROMTimeoutPeriodOption2 = "4/8/16/32";

        #endregion

        #region Property

        public CustomTwoOptionViewModel EEPROMWriteTimeoutVm { get; } = new CustomTwoOptionViewModel();

        public CustomTwoOptionViewModel EEPROMTimeoutPeriodVm { get; } = new CustomTwoOptionViewModel();

        #endregion

        public HwOptionNy8AE51FViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        #region Override

        protected override void Load(string filePath)
        {
            var maskRom = _maskRom;
            base.Load(filePath);
            EEPROMWriteTimeoutVm.ControlVisibility = Visibility.Visible;
            EEPROMWriteTimeoutVm.HeaderText = EEPROMWriteTimeoutHeader;
            EEPROMWriteTimeoutVm.OptionOneText = EEPROMWriteTimeoutOption1;
            EEPROMWriteTimeoutVm.OptionTwoText = EEPROMWriteTimeoutOption2;
            // Disable is the default option.
            EEPROMWriteTimeoutVm.DefaultOption = OptionSelect.OptionTwo;
            // EEPROMWriteTimeout Off selects Disable; any other value selects Enable.
            EEPROMWriteTimeoutVm.Option = maskRom.EEPROMWriteTimeout == OptionSwitch.Off ? OptionSelect.OptionTwo : OptionSelect.OptionOne;
            EEPROMTimeoutPeriodVm.ControlVisibility = Visibility.Visible;
            EEPROMTimeoutPeriodVm.HeaderText = EEPROMTimeoutPeriodHeader;
            EEPROMTimeoutPeriodVm.OptionOneText = EEPROMTimeoutPeriodOption1;
            EEPROMTimeoutPeriodVm.OptionTwoText = EEPROMTimeoutPeriodOption2;
            EEPROMTimeoutPeriodVm.DefaultOption = OptionSelect.OptionTwo;
            // EEPROMLongTimeoutPeriod Off selects the short 1/2/4/8 set; any other value selects
            // 4/8/16/32.
            EEPROMTimeoutPeriodVm.Option = maskRom.EEPROMLongTimeoutPeriod == OptionSwitch.Off ? OptionSelect.OptionOne : OptionSelect.OptionTwo;
            LayoutChange();
        }

        protected override void Save(string filePath)
        {
            // Reverses the Load mapping: option two writes Off, option one writes On, and the
            // period control writes Off only for its first option.
            _maskRom.EEPROMWriteTimeout = EEPROMWriteTimeoutVm.Option == OptionSelect.OptionTwo ? OptionSwitch.Off : OptionSwitch.On;
            _maskRom.EEPROMLongTimeoutPeriod = EEPROMTimeoutPeriodVm.Option == OptionSelect.OptionOne ? OptionSwitch.Off : OptionSwitch.On;
            // Only NY8B062D keeps its CompatibleIcBody; every other tool has it set to MaskRomId
            // cast from -1 before base.Save writes the file.
            if (_toolId != ToolId.NY8B062D)
            {
                _maskRom.CompatibleIcBody = (MaskRomId)(-1);
            }

            base.Save(filePath);
        }

        #endregion
    }
}
