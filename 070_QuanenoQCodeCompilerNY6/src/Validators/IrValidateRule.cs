/*
 * Checks IR options in two branches. Without the IR mode option, every IR sub-option that is set
 * is flagged because there is no mode for it to apply to. With a mode, the receive and transmit
 * checks run according to that mode, followed by the CRC check. The old/new option-name pairs are
 * checked in both branches.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
    class IrValidateRule : IOptionValidateRule
    {
        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.IrMode))
            {
                // Each stray sub-option gets its own error at its own location, so three such
                // options yield three errors.
                foreach (var opt in new OptionId[] { OptionId.IrRestoreVol, OptionId.IrSigma, OptionId.IrExSkip, OptionId.IrSsigma, OptionId.IrPreCodeIdle, OptionId.IrBitCode, OptionId.IrCrc }.Where(i => option.IsOptionSet(i)))
                {
                    ec.Add(option.GetOptionLocation(opt), QCodeErrorId.NotSetIrMode);
                }
            }
            else
            {
                // Mode values other than the three listed skip the receive and transmit checks,
                // but the CRC check below still runs.
                switch ((IR)option.GetValue(OptionId.IrMode))
                {
                    case IR.Rx:
                        validateRx(ec, option);
                        break;
                    case IR.Tx:
                        validateTx(ec, option);
                        break;
                    case IR.RxAndTx:
                        validateRx(ec, option);
                        validateTx(ec, option);
                        break;
                }
                validateCrc(ec, option);
            }
            validateDeprecated(ec, option);
        }

        /// <summary>
        /// Receive mode requires the bit-code option; the error is placed on the IR mode option
        /// because the missing option has no location of its own.
        /// </summary>
        private void validateRx(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.IrBitCode))
            {
                ec.Add(option.GetOptionLocation(OptionId.IrMode), QCodeErrorId.OptionIsNessery, OptionId.IrBitCode.QcText());
            }
        }

        private void validateTx(IErrorCollect ec, QCodeOption option)
        {
        }

        /// <summary>
        /// A CRC setting of None is always accepted. The only rejected pairing is the Data8 value
        /// read from option.IrMode together with Crc4, reported at the CRC option.
        /// </summary>
        private void validateCrc(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.IrCrc)) return;

            IrCrc typeCrc = (IrCrc)option.GetValue(OptionId.IrCrc);
            if (typeCrc == IrCrc.None) return;
            IrBit typeIr = option.IrMode;
            if (typeIr == IrBit.Data8 && typeCrc == IrCrc.Crc4)
            {
                ec.Add(option.Locations[OptionId.IrCrc], QCodeErrorId.M6071_CrcError, typeIr.QcText());
            }
        }

        /// <summary>
        /// Each pair maps one option name to the one that overrides it. Setting both is reported
        /// twice, once at each option's location, and each message names the other option.
        /// </summary>
        private void validateDeprecated(IErrorCollect ec, QCodeOption option)
        {

            //#pragma override ir_restorevol  = 'ir_sigma'
            //#pragma override ir_ex_skip     = 'ir_ssigma'
            Dictionary<OptionId, OptionId> deprecated = new Dictionary<OptionId, OptionId>
            {
                { OptionId.IrRestoreVol, OptionId.IrSigma },
                { OptionId.IrExSkip, OptionId.IrSsigma },
            };
            foreach (var kvp in deprecated)
            {
                if (option.IsOptionSet(kvp.Key) && option.IsOptionSet(kvp.Value))
                {
                    ec.Add(option.GetOptionLocation(kvp.Key), QCodeErrorId.OptionDoublyDefined, kvp.Key.QcText(), kvp.Value.QcText());
                    ec.Add(option.GetOptionLocation(kvp.Value), QCodeErrorId.OptionDoublyDefined, kvp.Value.QcText(), kvp.Key.QcText());
                }
            }
        }
    }




}
