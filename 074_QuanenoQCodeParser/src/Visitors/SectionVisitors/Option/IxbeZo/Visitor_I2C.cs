/*
 * Reads the I2C options into ParseInfo.Options.I2C: a mode that enables I2C and selects master or
 * slave, a device address, and the data and clock pins. Visit runs them in a fixed order. Mode
 * must come before Address, because Address checks the stored mode to decide whether to report an
 * option property error. The data and clock tokens go to the base class SetPin with the I2C_Data
 * and I2C_Clock usage types.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Core.Project;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    class Visitor_I2C : OptionPinItemVisitor
    {
        public Visitor_I2C(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_I2C.Mode,
                Tokens_I2C.Address,
                Tokens_I2C.Data,
                Tokens_I2C.Clock
                
            });
        }

        public override void Visit()
        {
            Visit(Mode, Tokens_I2C.Mode);
            Visit(Address, Tokens_I2C.Address);
            DataPin();
            ClockPin();
        }
        void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // The value is trimmed before the anchored match, so "  master " is accepted.
                if (Regex.IsMatch(value.Trim(), "^Master$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.I2C.Enable = true;
                    ParseInfo.Options.I2C.Mode = I2CMode.Master;
                    return;
                }

                if (Regex.IsMatch(value.Trim(), "^Slave$", RegexOptions.IgnoreCase))                
                {
                    ParseInfo.Options.I2C.Enable = true;
                    ParseInfo.Options.I2C.Mode = I2CMode.Slave;
                    return;
                }
            }
            // This line is reached both when neither mode matched and when GetValue returned
            // false.
            ERROR_INVALID_VALUE(stmt);


        }
        void Address(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Accepts 0 through 127. For example, 127 is stored, while 128 or -1 goes to the
                // invalid-value error.
                if (value >= 0 && value<128)
                {
                    ParseInfo.Options.I2C.EnableAddress = true;
                    ParseInfo.Options.I2C.DeviceAddress = value;
                    // The address is enabled and stored even when the mode is not Slave. The
                    // mismatch only raises an option property error on the owner visitor.
                    if (ParseInfo.Options.I2C.Mode != I2CMode.Slave)
                    {
                        Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                    }
                    return;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
        void DataPin()
        {
            SetPin(Tokens_I2C.Data, IOPinUsedType.I2C_Data);
        }
        void ClockPin()
        {
            SetPin(Tokens_I2C.Clock, IOPinUsedType.I2C_Clock);
        }

    }
}
