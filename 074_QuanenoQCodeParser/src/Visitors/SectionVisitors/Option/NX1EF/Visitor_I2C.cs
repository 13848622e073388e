/*
 * Configures I2C from an option section. Visit runs handlers for mode, timeout, address width,
 * address and speed in that order, and each one writes into ParseInfo.Options.I2C. Mode claims two
 * fixed port-0 pins, 4 as clock and 5 as data, through ParseInfo.IoPinManager after checking that
 * neither is already in use. Later handlers read fields set by earlier ones. Timeout, Address_Bit
 * and Address compare against the stored Mode, and Address checks its range against the
 * AddressMode chosen by Address_Bit, so the visit order matters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    class Visitor_I2C : OptionItemVisitor
    {
        public Visitor_I2C(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the five I2C entry tokens with Service before any handler runs.
            Service.TokenTable.AddRange(new string[]
            { 
                Tokens_I2C.Mode,
                Tokens_I2C.TimeOut,
                Tokens_I2C.Address,
                Tokens_I2C.AddressBit,
                Tokens_I2C.Speed,
                
            });
        }

        public override void Visit()
        {
            // Mode goes first and Address_Bit goes before Address because the later handlers read
            // I2C.Mode and I2C.AddressMode.
            Visit(this.Mode, Tokens_I2C.Mode);
            Visit(this.Timeout, Tokens_I2C.TimeOut);
            Visit(this.Address_Bit, Tokens_I2C.AddressBit);
            Visit(this.Address, Tokens_I2C.Address);
            Visit(this.Speed, Tokens_I2C.Speed);
                       
        }

        void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
                return;

            IoPin SCL = new IoPin(Quaneno.Core.MicronPort.PORT_0, 4);
            IoPin SDA = new IoPin(Quaneno.Core.MicronPort.PORT_0, 5);

            System.Collections.Generic.Dictionary<string, object> unuse;

            // SCL is checked first, so when both pins are taken only the clock pin is reported.
            // The handler returns before changing any option or pin.
            if (ParseInfo.IoPinManager.GetPin(SCL, out unuse) != IOPinUsedType.None)
            {
                Owner.ERROR_PIN_HAS_USED(stmt, SCL); return;
            }
            else if (ParseInfo.IoPinManager.GetPin(SDA, out unuse) != IOPinUsedType.None)
            { Owner.ERROR_PIN_HAS_USED(stmt, SDA ); return; }

            // Master and Slave differ only in the stored mode. Both enable I2C and mark SDA as
            // data and SCL as clock.
            if (IsMatch(value.Trim(), "Master"))
            {
                ParseInfo.Options.I2C.Enable = true;
                ParseInfo.Options.I2C.Mode = I2CMode.Master;
                ParseInfo.IoPinManager.SetPin(SDA,IOPinUsedType.I2C_Data, false);
                ParseInfo.IoPinManager.SetPin(SCL,IOPinUsedType.I2C_Clock, false);
            }
            else if (IsMatch(value.Trim(), "Slave"))
            {
                ParseInfo.Options.I2C.Enable = true;
                ParseInfo.Options.I2C.Mode = I2CMode.Slave;
                ParseInfo.IoPinManager.SetPin(SDA,IOPinUsedType.I2C_Data, false);
                ParseInfo.IoPinManager.SetPin(SCL,IOPinUsedType.I2C_Clock, false);
            }
            else ERROR_INVALID_VALUE(stmt);
        }

        void Timeout(CodeVariableAssignStatement stmt)
        {
            float timeout;
            // Accepts 0 to 30 ms and truncates, so 12.7 is stored as 12. The value is stored
            // before the mode check, and the handler returns without an error only when Mode is
            // Master.
            if (CodeVariableAssignStmtService.GetMS(stmt, out timeout) && 
                timeout >= 0 && timeout <= 30)
            {
                ParseInfo.Options.I2C.TimeOut = (int)timeout;
                if (ParseInfo.Options.I2C.Mode == I2CMode.Master) return;
            }
            
            ERROR_INVALID_VALUE(stmt);
        }

        void Address(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // The upper bound follows the address width: 127 for 7-bit and 1023 for 10-bit, so
                // 200 passes only under Bit10.
                if ((value >= 0) && ((ParseInfo.Options.I2C.AddressMode == AddressMode.Bit7 && value <= 127) ||
                    ParseInfo.Options.I2C.AddressMode == AddressMode.Bit10 && value <= 1023))
                {
                    ParseInfo.Options.I2C.DeviceAddress = value;
                    // After storing, the address is accepted without an error only in Slave mode.
                    if (ParseInfo.Options.I2C.Mode == I2CMode.Slave) return;
                    
                }
                ERROR_INVALID_VALUE(stmt);
            } 
            
        }

        void Address_Bit(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Only 7 and 10 change AddressMode; any other number leaves it as it was.
                if (value == 7) ParseInfo.Options.I2C.AddressMode = AddressMode.Bit7;
                if (value == 10) ParseInfo.Options.I2C.AddressMode = AddressMode.Bit10;
                if (ParseInfo.Options.I2C.Mode == I2CMode.Slave) return;
                ERROR_INVALID_VALUE(stmt);
            } 
        }

        void Speed(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // The value is trimmed and matched whole and case-insensitively, so " fast_plus "
                // selects FastPlus.
                if (Regex.IsMatch(value.Trim(), "^Standard$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.I2C.Speed = SpeedMode.Standard;
                else if (Regex.IsMatch(value.Trim(), "^Fast$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.I2C.Speed = SpeedMode.Fast;
                else if (Regex.IsMatch(value.Trim(), "^Fast_Plus$", RegexOptions.IgnoreCase))
                    ParseInfo.Options.I2C.Speed = SpeedMode.FastPlus;
                else ERROR_INVALID_VALUE(stmt);
            }
        }


    }
}
