/*
 * Copies NY8 rolling-code settings in both directions between the RollingCode section of a
 * WriterConfigData and an NY8RollingCodeViewModel. ConfigToViewModel builds a new view model for
 * loading. ViewModelToConfig writes the edited values back into an existing ConfigRollingCode and
 * returns that same object.
 */
using Quaneno.Bin.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using System.Collections.Generic;

namespace Q_Writer.ViewModel
{
    internal static class NY8RollingCodeConfigConverter
    {
        /// <summary>
        /// SupportRepeatRollingCode and IsHexRadix are always set true. IsMovia is true only when
        /// the stored instruction type is Movia.
        /// </summary>
        internal static NY8RollingCodeViewModel ConfigToViewModel(IDevice device,
            absBinFile binFile, WriterConfigData configData)
        {
            var config = configData.RollingCode;
            var viewModel = new NY8RollingCodeViewModel(device, binFile, configData)
            {
                RollingCodeEnable = config.Enable,
                SupportRepeatRollingCode = true,
                RepeatRollingCode = config.RepeatRollingCode,
                IsCustomMode = config.RollingCodeMode == RollingCodeMode.Custom,
                IsHexRadix = true,
                IsMovia = config.CustomRollingCodeSetting.InstructionType == InstructionType.Movia
            };

            // Stored addresses fill OperandData from index 0, so OperandData must have at least as
            // many entries as AddressData or the indexer throws.
            for (int i = 0; i < config.CustomRollingCodeSetting.AddressData.Count; i++)
            {
                viewModel.OperandData[i].Address = config.CustomRollingCodeSetting.AddressData[i];
            }
           
            viewModel.StartValue = config.InsertValue.StartValue;
            viewModel.EndValue = config.InsertValue.EndValue;
            // CurrentValue restarts at StartValue, and the stored current value is not loaded.
            // UpdateViewModleAddress runs last, after the addresses and values are in place.
            viewModel.CurrentValue = config.InsertValue.StartValue;
            viewModel.StepValue = config.InsertValue.StepValue;
            viewModel.SkipRollingCodeVerify = config.SkipRollingCodeVerify;
            viewModel.UpdateViewModleAddress();
            return viewModel;
        }

        internal static ConfigRollingCode ViewModelToConfig(NY8RollingCodeViewModel viewModel, ConfigRollingCode config)
        {
            config.Enable = viewModel.RollingCodeEnable;
            config.RepeatRollingCode = viewModel.RepeatRollingCode;
            config.RollingCodeMode = viewModel.IsCustomMode ? RollingCodeMode.Custom : RollingCodeMode.Default;
            var insType = viewModel.IsMovia
                ? InstructionType.Movia
                : InstructionType.Retia;
            // Only non-negative addresses are kept. An operand row with address -1 is dropped, and
            // the rows after it shift down in the saved list.
            var addresses = new List<int>();
            foreach (var addr in viewModel.OperandData)
            {
                if (addr.Address >= 0)
                {
                    addresses.Add(addr.Address);
                }
                
            }
            config.CustomRollingCodeSetting.InstructionType = insType;
            config.CustomRollingCodeSetting.AddressData = addresses;
            config.InsertValue.StartValue = viewModel.StartValue;
            config.InsertValue.EndValue = viewModel.EndValue;
            // CurrentValue is reset to StartValue on every save.
            config.InsertValue.CurrentValue = viewModel.StartValue;
            config.InsertValue.StepValue = viewModel.StepValue;
            config.SkipRollingCodeVerify = viewModel.SkipRollingCodeVerify;
            return config;
        }
    }
}
