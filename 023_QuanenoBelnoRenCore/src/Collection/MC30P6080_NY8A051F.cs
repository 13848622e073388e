/*
 * Supplies the rule table for the MC30P6080_NY8A051F variant by overriding RegisterR of
 * MC30P6080_NY8A051A. It keeps the parent's entries except at 0x08, which uses
 * Rule_Sinomcu_R8_Third in place of Rule_UnMove with 0b11110111. The constructor only forwards the
 * move register table, status lists and config. The NY8A051J class derives from this one and
 * changes its table further.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Because the getter below does not call base.RegisterR, an edit to the parent's table does
    /// not reach this class; a shared change must be repeated here.
    /// </summary>
    internal class MC30P6080_NY8A051F : MC30P6080_NY8A051A
    {
        /// <summary>
        /// Nothing is stored here; the base chain keeps the three arguments that the rules below
        /// read back.
        /// </summary>
        internal MC30P6080_NY8A051F(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {

        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read creates all 32 rule objects anew, so a caller that reads RegisterR once
            // per use builds the whole table each time.
            get
            {
                // The 0x08 rule is built from RegisterStatus and Config alone, with no byte
                // argument, unlike the Rule_UnMove entry it replaces.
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
                    { 0x48, new Rule_Sinomcu_R48_First(RegisterStatus, Config)},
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
