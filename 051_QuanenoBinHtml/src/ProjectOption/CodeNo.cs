/*
 * Builds the code number for the project table from a part number, the coder setting's code number
 * and a code version letter. The part number is the recommended OTP id for OTP builds and the chip
 * name otherwise. Part number, version, base frequency, trim offset and trimmed frequency are
 * computed once on first use and cached in fields, so one instance serves one binary file.
 * Internal confirm tables, except on NY8A chips, also show base frequency, trim percentage and
 * resulting frequency; the raw text packs the values as comma-separated integers.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Util;
using System;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class CodeNo : AbstractProjectOption
    {
        private double _freq;
        private double _baseFreq;
        /// <summary>
        /// Set at the start of Evaluate, so later calls from GetText and GetRawText reuse the
        /// cached fields.
        /// </summary>
        private bool _evaluated;
        private double _trimOffset;

        private string _codePn;
        private char _codeVer;

        public CodeNo(ConfigData config) : base(config)
        {
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            if (!_evaluated) Evaluate(config, binfile);

            // Writer export shows only the part and code number, without the version letter or
            // frequencies.
            if (config.NYCoderSetting != null && config.NYCoderSetting.QWriterExport)
            {
                return
                    $"{_codePn}-{config.NYCoderSetting.CodeNumber}";
            }

            var eng = config.DocType == DocType.InternalConfirmTable;
            var v0 = $"{_codePn}-{config.NYCoderSetting.CodeNumber}{_codeVer}";

            if (!eng || binfile.GetChip().ChipFamily == ChipFamily.NY8A)
                return v0;

            // Example: base 8,000,000 Hz with multiplier 1.02 appends "( 8.0000 MHz + 2 % = 8.1600
            // MHz )".
            return
                $"{v0} ( {FreqString(_baseFreq)} {OffsetString(_trimOffset)} = {FreqString(_freq)} )";
        }

        /// <summary>
        /// Picks the unit by magnitude with strict comparisons, so exactly 1,000,000 Hz prints as
        /// "1000.0000 KHz".
        /// </summary>
        private string FreqString(double f)
        {
            if (f > 1000000) return string.Format("{0:##.0000} MHz", f / 1000000);
            if (f > 1000) return string.Format("{0:##.0000} KHz", f / 1000);
            return string.Format("{0:##.0000} Hz", f);
        }

        /// <summary>
        /// Treats the value as a multiplier around 1: 0.985 becomes "- 1.5 %" and 1.0 becomes "+ 0
        /// %".
        /// </summary>
        private
            string OffsetString(double f)
        {
            f--;
            f *= 100;
            if (f < 0) return string.Format("- {0:0.#} %", -f);
            return string.Format("+ {0:0.#} %", f);
        }

        private void Evaluate(ConfigData config, IBinFileWrap binfile)
        {
            NYCoderSetting setting;
            _evaluated = true;
            setting = config.NYCoderSetting;

            _codePn = GetCodePn(config, binfile);
            _codeVer = GetCodeVer(setting, binfile);

            _baseFreq = setting.Frequency;

            // A setting frequency under 0.1 in magnitude counts as unset, so the frequency option
            // is read from the binary file; the cast expects that option to be a double result.
            if (Math.Abs(_baseFreq) < 0.1)
            {
                ITypeResult<double> result1 = (ITypeResult<double>)binfile.GetOption(OptionItem.Frequency);

                _baseFreq = result1.Value;
            }

            // The converted trim offset is a multiplier, and the trimmed frequency is the base
            // times that multiplier.
            _trimOffset = TrimOffsetConverter.ConvertToDouble(setting.TrimOffset);
            _trimOffset = FixTrimOffset(_trimOffset, config, binfile);
            _freq = _baseFreq*_trimOffset;
        }

        private char GetCodeVer(NYCoderSetting setting, IBinFileWrap binfile)
        {
            CodeVerRuleData data = new CodeVerRuleData();
            // Voltage defaults to VDD_3_V_6 when the file has no typed voltage option. Halt
            // current, output voltage and IR selected code are filled only where they apply, and
            // the setting's rule maps the base version plus this data to a letter.
            data.Vdd = VoltageType.VDD_3_V_6;            
            if (binfile.GetOption(OptionItem.Voltage) is ITypeResult<VoltageType> resultType)
                data.Vdd = resultType.Value;


            if (setting.NX1EF_HaltModeCurrent != null)
            {
                data.HaltModeCurrent = setting.NX1EF_HaltModeCurrent.Value;
            }
            var chipSeries = binfile.GetChip().ChipSeries;

            if (chipSeries == ChipSeries.NY8B051H)
            {
                if (binfile.GetOption(OptionItem.OutputVoltage) is ITypeResult<VoltageType> resultNY8B051HType)
                    data.VOut = resultNY8B051HType.Value;
            }

            if (chipSeries == ChipSeries.NY1EGZ)
            {
                if (binfile.GetOption(OptionItem.SelectedCode) is ITypeResult<IRSelectedCode> resultSelType)
                    data.NY9US_IR_SelectedCode = resultSelType.Value;
            }


            return setting.CodeVerRule.GetCodeVer(setting.CodeVer, data);


        }

        /// <summary>
        /// Hook for subclasses to adjust the multiplier before the trimmed frequency is computed;
        /// the default keeps it.
        /// </summary>
        protected virtual double FixTrimOffset(double trimOffset, ConfigData coderConfig, IBinFileWrap binfile)
        {
            return trimOffset;
        }

        private string GetCodePn(ConfigData config, IBinFileWrap binfile)
        {
            // OTP builds need a recommended OTP; an unknown one throws instead of producing a code
            // number.
            if (config.BuildType == BuildType.Otp)
            {
                OtpId id = binfile.GetRecommendedOtp();

                if (id == OtpId.UNKNOWN)
                {
                    throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Otp);
                }

                return id.ToString();
            }

            return binfile.GetChip().ChipName;
        }

        protected override string GetRawText(ConfigData config, IBinFileWrap binfile)
        {
            ConfigData coderConfig = config;

            if (!_evaluated) Evaluate(config, binfile);

            // Frequencies are scaled by 10 and truncated, so 32,768 Hz gives 327680; the trim
            // field is the setting's TrimOffset cast to int, not the converted multiplier.
            return
                $"{_codePn},{coderConfig.NYCoderSetting.CodeNumber},{_codeVer},{(int) (_baseFreq*10)},{(int) coderConfig.NYCoderSetting.TrimOffset},{(int) (_freq*10)}";
        }
    }
}
