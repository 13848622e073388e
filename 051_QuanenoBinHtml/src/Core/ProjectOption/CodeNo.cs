/*
 * Builds a code number from a part name, the configured code number and a version letter matched
 * to the supply voltage. Evaluate fills the cached fields once per instance, on the first GetText
 * or GetRawText call, and later calls reuse them for any bin file. Internal confirm tables also
 * get the base frequency, the trim percentage and the trimmed frequency. The raw text lists the
 * same values comma-separated.
 */
using System;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.Util;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Html.Core.ProjectOption
{

    internal class CodeNo : AbstractProjectOption
    {
        private double _freq;
        private double _baseFreq;
        private bool _evaluated;
        private double _trimOffset;
        private string _codePn;
        private char _codeVer;

        public CodeNo(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            ICoderConfig coderConfig = (ICoderConfig)config;

            if (!_evaluated)
            {
                Evaluate(config, binfile);
            }

            bool isMpDoc = config.DocType == DocType.InternalConfirmTable;

            // For example, part P1 with code number 123 and version B gives P1-123B.
            string id = string.Format("{0}-{1}{2}", _codePn, coderConfig.CodeNumber, _codeVer);

            if (!isMpDoc)
            {
                return id;
            }

            return string.Format("{0} ( {1} {2} = {3} )", id, FreqString(_baseFreq), OffsetString(_trimOffset), FreqString(_freq));
        }

        /// <summary>
        /// Picks the largest unit that the value strictly exceeds. For example, 32768 gives 32.7680
        /// KHz, and exactly 1000000 stays in KHz as 1000.0000 KHz.
        /// </summary>
        private string FreqString(double f)
        {
            if (f > 1000000)
            {
                return string.Format("{0:##.0000} MHz", f / 1000000);
            }
            else if (f > 1000)
            {
                return string.Format("{0:##.0000} KHz", f / 1000);
            }
            else
            {
                return string.Format("{0:##.0000} Hz", f);
            }
        }

        /// <summary>
        /// Treats the trim as a multiplier and shows its distance from 1 as a signed percent with
        /// at most one decimal. For example, 1.05 gives + 5 % and 0.975 gives - 2.5 %.
        /// </summary>
        private string OffsetString(double f)
        {
            f = f - 1;
            f = f * 100;
            if (f < 0)
            {
                return string.Format("- {0:0.#} %", -f);
            }
            else
            {
                return string.Format("+ {0:0.#} %", f);
            }
        }


        private void Evaluate(IConfig config, IBinFileWarp binfile)
        {
            _evaluated = true;

            ICoderConfig coderConfig = (ICoderConfig)config;
            _codePn = GetCodePn(coderConfig, binfile);
            _codeVer = GetCodeVer(coderConfig.CodeVer, coderConfig.Vdd);

            // A configured frequency within 0.1 of zero counts as unset. The bin file's Frequency
            // option is used instead, and it must be a double-typed result.
            _baseFreq = coderConfig.Frequency;
            if (Math.Abs(_baseFreq) < 0.1)
            {
                IResult result = binfile.GetOption(OptionItem.Frequency);
                _baseFreq = ((ITypeResult<double>)result).Value;
            }

            _trimOffset = TrimOffsetConverter.ConvertToDouble(coderConfig.TrimOffset);
            _trimOffset = FixTrimOffset(_trimOffset, coderConfig, binfile);

            // For example, a base of 4000000 with a trim of 1.05 gives 4200000.
            _freq = _baseFreq * _trimOffset;
        }

        /// <summary>
        /// Lets subclasses adjust the parsed trim multiplier; the default returns it unchanged.
        /// </summary>
        protected virtual double FixTrimOffset(double trimOffset, ICoderConfig coderConfig, IBinFileWarp binfile)
        {
            return trimOffset;
        }

        private string GetCodePn(ICoderConfig config, IBinFileWarp binfile)
        {
            // OTP builds take the description of the bin file's recommended OTP and throw when
            // that id is -1. Other builds use the chip name.
            if (config.BuildType == BuildType.Otp)
            {
                OtpId otpId = binfile.GetRecommendedOtp();
                if ((int)otpId == -1)
                {
                    throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Otp);
                }
                return (otpId).GetDescription();
            }
            else
            {
                return binfile.GetChip().ChipName;
            }
        }

        /// <summary>
        /// Moves the letter forward to the next one whose position from A has the remainder mod 3
        /// set by Vdd: 0 for 3V, 1 for 5V and 2 for 9V. For example, C at 5V has remainder 2, which
        /// is above 1, so it moves 1+3-2=2 steps to E. A Vdd outside these three makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private char GetCodeVer(char ch, VoltageType vdd)
        {
            Dictionary<VoltageType, int> verPref = new Dictionary<VoltageType, int>
            {
                {VoltageType.Value_3V,0},
                {VoltageType.Value_5V,1},
                {VoltageType.Value_9V,2},
            };
            int offset = verPref[vdd];
            // The remainder is taken from the upper-case letter, but the shift is applied to ch as
            // given, so the letter keeps its case.
            int num = (Char.ToUpper(ch) - 'A') % 3;
            if (num != offset)
            {
                if (num > offset)
                {
                    offset += 3;
                }
                ch = (Char)(ch + (offset - num));
            }
            return ch;
        }


        protected override string GetRawText(IConfigImp config, IBinFileWarp binfile)
        {
            ICoderConfig coderConfig = (ICoderConfig)config;

            if (!_evaluated)
            {
                Evaluate(config, binfile);
            }

            // Frequencies are multiplied by 10 and truncated to int, so 4200000 Hz becomes
            // 42000000.
            return string.Format("{0},{1},{2},{3},{4},{5}",
                _codePn,
                coderConfig.CodeNumber,
                _codeVer,
                (int)(_baseFreq * 10),
                (int)coderConfig.TrimOffset,
                (int)(_freq * 10));
        }
    }
}
