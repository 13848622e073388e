/*
 * Parses the I2C entries of the option section into ParseInfo.Options.I2C. Mode runs first because
 * the later handlers read its result. Timeout is accepted only in Master mode, while Address_Bit
 * and Address are accepted only in Slave mode. The range Address accepts depends on the
 * AddressMode that Address_Bit sets just before it. Speed looks up its own statement by token and
 * does not depend on the mode.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    /// <summary>
    /// [OPTION] I2C設定
    /// </summary>
    class Visitor_I2C : OptionItemVisitor
    {
        /// <summary>
        /// 適切なサービスを割り当てて初期化します
        /// </summary>
        public Visitor_I2C(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[]{
                Tokens_I2C.Mode,
                Tokens_I2C.TimeOut,
                Tokens_I2C.Address,
                Tokens_I2C.AddressBit,
                Tokens_I2C.Speed,
            });
        }

        public override void Visit()
        {
            //default
            Visit(Mode, Tokens_I2C.Mode);
            // This order is required: running Address before Address_Bit would check the address
            // against the previous AddressMode.
            Visit(Timeout, Tokens_I2C.TimeOut);
            Visit(Address_Bit, Tokens_I2C.AddressBit);
            Visit(Address, Tokens_I2C.Address);
            Speed();
        }

        private void Mode(CodeVariableAssignStatement stmt)
        {
            string content;
            if (GetValue(stmt, out content))
            {
                // Port C pins 12 and 13 must both be free in IoPinManager before any mode is
                // accepted; the check runs before the text is matched, so an invalid value with a
                // used pin reports the pin error.
                var sda = new IoPin(MicronPort.C, 12);
                var scl = new IoPin(MicronPort.C, 13);
                var isused = default(Dictionary<string, object>);

                // I2C 専用ピンのSDA本体が PortC12 であるか PinCheck
                if (ParseInfo.IoPinManager.GetPin(sda, out isused)
                    != IOPinUsedType.None)
                {
                    Owner.ERROR_PIN_HAS_USED(stmt, sda);
                    return;
                }
                if (ParseInfo.IoPinManager.GetPin(scl, out isused)
                    != IOPinUsedType.None)
                {
                    Owner.ERROR_PIN_HAS_USED(stmt, scl);
                    return;
                }

                // マスターモード
                if (IsMatch(content.Trim(), "Master"))
                {
                    // The Trim call lets surrounding spaces pass, e.g. " Master " selects Master;
                    // Enable is set only when a mode is recognised.
                    ParseInfo.Options.I2C.Enable = true;
                    ParseInfo.Options.I2C.Mode = I2CMode.Master;
                    return;
                }
                else if (IsMatch(content.Trim(), "Slave"))
                {
                    ParseInfo.Options.I2C.Enable = true;
                    ParseInfo.Options.I2C.Mode = I2CMode.Slave;
                    return;
                }

                //error
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Timeout(CodeVariableAssignStatement stmt)
        {
            float content;
            // GetMS must give 0 to 30 ms inclusive; the value is stored as an int before the mode
            // test, so e.g. 10 in Slave mode is still written to TimeOut yet reported as invalid.
            if (Quaneno.QCode.Parser.Service.CodeVariableAssignStmtService.GetMS(stmt, out content)
                && content >= 0 && content <= 30)
            {
                // マスターモード
                ParseInfo.Options.I2C.TimeOut = (int)content;
                if (ParseInfo.Options.I2C.Mode == I2CMode.Master)
                {
                    return;
                }
            }
            //error
            ERROR_INVALID_VALUE(stmt);
        }

        private void Address(CodeVariableAssignStatement stmt)
        {
            int content;
            // The upper bound follows AddressMode: 0..127 for Bit7 and 0..1023 for Bit10, so 200
            // passes only with Bit10; under any other AddressMode no value passes.
            if (GetValue(stmt, out content))
            {
                if (content >= 0
                    && (ParseInfo.Options.I2C.AddressMode == AddressMode.Bit7 && content <= 127
                        || ParseInfo.Options.I2C.AddressMode == AddressMode.Bit10 && content <= 1023))
                {
                    // Like TimeOut, the address is written before the Slave test, so it stays set
                    // even when the error is reported.
                    ParseInfo.Options.I2C.DeviceAddress = content;

                    // スレーブモード
                    if (ParseInfo.Options.I2C.Mode == I2CMode.Slave)
                    {
                        return;
                    }
                }
                //error
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Address_Bit(CodeVariableAssignStatement stmt)
        {
            int content;
            // Only 7 and 10 change AddressMode; any other number leaves it as it was, and whether
            // an error follows depends only on the mode being Slave.
            if (GetValue(stmt, out content))
            {
                // スレーブモード
                if (content == 7)
                {
                    ParseInfo.Options.I2C.AddressMode = AddressMode.Bit7;
                }
                if (content == 10)
                {
                    ParseInfo.Options.I2C.AddressMode = AddressMode.Bit10;
                }

                if (ParseInfo.Options.I2C.Mode == I2CMode.Slave)
                {
                    return;
                }
                //error
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Speed()
        {
            var stmt = default(CodeVariableAssignStatement);
            string content;
            // Unlike the handlers passed to Visit, Speed fetches its own statement by token; a
            // false result ends without a report.
            if (GetValue(Tokens_I2C.Speed, out stmt, out content))
            {
                // Each pattern is anchored and case-insensitive, so "fast_plus" maps to FastPlus
                // and does not match ^Fast$.
                if (Regex.IsMatch(content.Trim(), @"^Standard$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.I2C.Speed = SpeedMode.Standard;
                    return;
                }
                if (Regex.IsMatch(content.Trim(), @"^Fast$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.I2C.Speed = SpeedMode.Fast;
                    return;
                }
                if (Regex.IsMatch(content.Trim(), @"^Fast_Plus$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.I2C.Speed = SpeedMode.FastPlus;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
