/*
 * Builds the per-address rule tables for another conversion definition. It derives straight from
 * AbstractConversionDefinition rather than from AM8EB151X_NY8A053A, so it inherits none of that
 * class's tables and spells out all three groups itself. The structure matches AM8EB151X_NY8A053A:
 * keys 0x00 to 0x0F in the R, F and S groups map to IConvertRule objects built from the base
 * class's MoveRegisterTable, RegisterStatus and Config. The differences lie in which R addresses
 * use Rule_Move_R and in the byte values handed to Rule_UnMove and the Rule_Alpha_* rules.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Because these tables are written out here rather than inherited, a change to an entry this
    /// class has in common with AM8EB151X_NY8A053A has to be made in both classes separately.
    /// </summary>
    internal class AM8EB151X_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments to the base constructor; no other setup happens here.
        /// </summary>
        public AM8EB151X_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Differs from AM8EB151X_NY8A053A at three keys. Key 0x03 passes 0x3f instead of 0x7f, and
        /// 0x06 passes 0xff instead of 0x3f. Key 0x05 uses Rule_Move_R instead of Rule_UnMove,
        /// which gives nine Rule_Move_R entries (0x05 and 0x07 to 0x0E). Each read builds a new
        /// dictionary and new rule objects.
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
            {0x03, new Rule_Alpha_R3(RegisterStatus, Config, 0x3f)},
            // 4 lower bytes selected by port selector register
            {0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0xc0, true)},
            // Interrupt status register
            {0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
            // Multiplication capable index offset
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0xff)},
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
        /// Uses the same rule type at each key as AM8EB151X_NY8A053A's RegisterF, but several
        /// values differ. Keys 0x06, 0x09, 0x0C and 0x0D pass 0x3f instead of 0xff. Key 0x0E passes
        /// 0xf8, as in AM8EB151X_NY8A053E, and 0x0F passes 0xc7, a value neither other class uses.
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
            {0x06, new Rule_UnMove(RegisterStatus, Config, 0x3f)},
            {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
            {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0x3f)},
            {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xff)},
            {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xff)},
            {0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3f)},
            {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0x3f)},
            {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xf8)},
            {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0xc7)}
        };

        /// <summary>
        /// Identical entry for entry to AM8EB151X_NY8A053A's RegisterS: thirteen Rule_Move_S keys,
        /// plus Rule_UnMove at 0x06, 0x07 and 0x08, with 0xfb only at 0x07.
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
