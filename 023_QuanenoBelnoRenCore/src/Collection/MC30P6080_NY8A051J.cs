/*
 * Supplies the rule table for the MC30P6080_NY8A051J variant by overriding RegisterR of
 * MC30P6080_NY8A051F. It keeps the parent's entries, including Rule_Sinomcu_R8_Third at 0x08, but
 * uses Rule_Sinomcu_R48_Fourth at 0x48 where the parent has Rule_Sinomcu_R48_First. The
 * constructor forwards its arguments unchanged through NY8A051F and NY8A051A to the base class.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The chain runs NY8A050D, NY8A051A, NY8A051F, NY8A051J, and each level rebuilds the full
    /// table, so this table alone decides the rules for this variant.
    /// </summary>
    internal class MC30P6080_NY8A051J : MC30P6080_NY8A051F
    {
        /// <summary>
        /// The three arguments are passed on as they are, so this class shares the caller's move
        /// table, status lists and config with every rule it builds.
        /// </summary>
        internal MC30P6080_NY8A051J(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {

        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // The getter returns a new dictionary on each read, so no rule object survives from
            // one read to the next unless the caller keeps the dictionary.
            get
            {
                // Rule_Sinomcu_R48_Fourth at 0x48, like Rule_Sinomcu_R48_First in the parent,
                // takes only RegisterStatus and Config. All other 31 entries match NY8A051F key
                // for key.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0b01111111,false)},
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config)},
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x08, new Rule_Sinomcu_R8_Third(RegisterStatus, Config)},
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0b00111111)},
                    { 0x0a, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                    { 0x0b, new Rule_UnMove(RegisterStatus, Config, 0b01110000)},
                    { 0x0c, new Rule_Sinomcu_RC(RegisterStatus, Config, 0b00111111,false)},
                    { 0x0d, new Rule_Sinomcu_RD(RegisterStatus, Config, 0b00111111,false)},
                    { 0x0e, new Rule_Sinomcu_RE(RegisterStatus, Config, 0b00110111)},
                    { 0x0f, new Rule_Sinomcu_RF(RegisterStatus, Config, 0b10110111,false)},
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config)},
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0b11111111,false)},
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x48, new Rule_Sinomcu_R48_Fourth(RegisterStatus, Config)},
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x4a, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    { 0x4b, new Rule_Sinomcu_R4B(RegisterStatus, Config)},
                    { 0x4c, new Rule_Sinomcu_R4C(RegisterStatus, Config)},
                    { 0x4d, new Rule_Sinomcu_R4D(RegisterStatus, Config)},
                    { 0x4e, new Rule_Sinomcu_R4E(RegisterStatus, Config)},
                    { 0x4f, new Rule_Sinomcu_R4F(RegisterStatus, Config)}
                };
            }
        }
    }
}
