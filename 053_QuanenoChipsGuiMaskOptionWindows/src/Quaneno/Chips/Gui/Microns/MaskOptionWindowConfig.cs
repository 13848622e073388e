/*
 * Holds the settings for a mask option window as plain data. The import/export flag, the culture
 * string and the tool id are fixed at construction. Two optional groups, T9XFileOption and
 * PackageTestModeOption, stay null unless they are passed in, and their setters let them be
 * replaced later. None of these classes runs any logic.
 */
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Chips.Gui.Microns
{
    public class MaskOptionWindowConfig
    {
        /// <summary>
        /// Callers that pass only the flag and the culture get a config with no T9X or package test
        /// mode group and a ToolId of ToolId.None.
        /// </summary>
        public MaskOptionWindowConfig(bool isSupportImportExport, string cultureString, T9XFileOption t9XFileOption = null, PackageTestModeOption packagetTestModeOption = null, ToolId toolId = ToolId.None)
        {
            IsSupportImportExport = isSupportImportExport;
            CultureString = cultureString;

            T9XFileOption = t9XFileOption;
            PackageTestModeOption = packagetTestModeOption;
            ToolId = toolId;
        }

        public bool IsSupportImportExport { get; }

        public string CultureString { get; }

        public T9XFileOption T9XFileOption { get; set; }

        public PackageTestModeOption PackageTestModeOption { get; set; }

        public ToolId ToolId { get; }


    }

    public class T9XFileOption
    {
        public T9XFileOption(TouchPalType sensitivityType, OptionSwitch tpNoScanOption)
        {
            SensitivityType = sensitivityType;
            TpNoScanOption = tpNoScanOption;
        }

        public TouchPalType SensitivityType { get; set; }

        public OptionSwitch TpNoScanOption { get; set; }
    }

    public class PackageTestModeOption
    {
        /// <summary>
        /// Both pin strings are stored exactly as given, with no check for null or empty values.
        /// </summary>
        public PackageTestModeOption(bool isEnable, string inputPin, string outputPin)
        {
            IsPackageTestModeEnable = isEnable;
            PackageTestModeInputPin = inputPin;
            PackageTestModeOutputPin = outputPin;
        }

        public bool IsPackageTestModeEnable { get; }

        public string PackageTestModeInputPin { get; }

        public string PackageTestModeOutputPin { get; }
    }



}
