/*
 * Builds the lookup tables that pick a conversion rule for each register address 0x00 to 0x0F in
 * three groups, exposed as RegisterR, RegisterF and RegisterS. Each entry is an IConvertRule built
 * from state the base class holds. RegisterStatus and Config go to every rule, and only the
 * Rule_Move_R, Rule_Move_F and Rule_Move_S entries also take MoveRegisterTable. Rule_UnMove and
 * the Rule_Alpha_* entries instead take a byte argument that varies by address.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// AM8EB151X_NY8A053E derives from this class and reuses RegisterR and RegisterS from here,
    /// replacing only RegisterF, so an edit to either of those two tables changes both classes.
    /// </summary>
    internal class AM8EB151X_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Hands all three arguments straight to the base constructor and keeps no state of its
        /// own; the tables below read them back through MoveRegisterTable, RegisterStatus and
        /// Config.
        /// </summary>
        public AM8EB151X_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                                  Dictionary<RegisterTypes, List<bool>> registerStatus,
                                  ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Expression-bodied, so every read builds a new dictionary and new rule objects, and a
        /// caller that reads it twice gets distinct instances. Of the 16 keys, the eight from 0x07
        /// to 0x0E use Rule_Move_R, while 0x00, 0x01, 0x02, 0x05 and 0x06 use Rule_UnMove. Keys
        /// 0x03, 0x04 and 0x0F each get their own Rule_Alpha_* type. For example, key 0x03 yields
        /// Rule_Alpha_R3 with 0x7f, and 0x04 is the only entry with a fourth argument, true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            // Work register
            {0x00, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            // Program counter (read only / unchangeable)
            {0x01, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            // Status register
            {0x02, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            // Indirect address point register
            {0x03, new Rule_Alpha_R3(RegisterStatus, Config, 0x7f)},
            // 4 lower bytes selected by port selector register
            {0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0xc0, true)},
            // Interrupt status register
            {0x05, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            // Multiplication capable index offset 
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0x3f)},
            // EEPROM data register
            {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port 1
            {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port 2
            {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port 3
            {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port 4
            {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port A
            {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port B
            {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port C
            {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Port D
            {0x0F, new Rule_Alpha_RF(RegisterStatus, Config, 0x47)},
        };

        /// <summary>
        /// Eight keys (0x00 to 0x05, 0x07 and 0x08) use Rule_Move_F, and 0x06, 0x0A and 0x0C use
        /// Rule_UnMove with 0xff. Keys 0x09, 0x0B, 0x0D, 0x0E and 0x0F each get their own
        /// Rule_Alpha_* type. The values at 0x0E (0xfc) and 0x0F (0xf7) are the ones
        /// AM8EB151X_NY8A053E changes.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            // Multiplication capable index offset 
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0xff)},
            {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xff)},
            {0x0C, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0xff)},
            {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xfc)},
            {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xf7)}
        };

        /// <summary>
        /// Thirteen keys use Rule_Move_S, and only 0x06, 0x07 and 0x08 use Rule_UnMove; of those,
        /// 0x07 alone passes 0xfb rather than 0xff. AM8EB151X_NY8A054A builds an identical table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS =>
            new Dictionary<byte, IConvertRule>
            {
                {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x06, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                {0x07, new Rule_UnMove(RegisterStatus, Config, 0xfb)},
                {0x08, new Rule_UnMove(RegisterStatus, Config, 0xff)},
                {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
            };
    }
}
