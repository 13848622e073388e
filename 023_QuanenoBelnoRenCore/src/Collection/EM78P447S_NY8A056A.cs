/*
 * Supplies the rule tables for converting EM78P447S code to the NY8A056A target, with the same
 * structure as the NY8A054A definition. The base receives the move table, register status and
 * config, and the R, F and S properties map register address bytes to freshly built IConvertRule
 * objects on each read. Compared with NY8A054A, every address uses the same rule type; only the
 * byte passed to the fixed rules at R 0x03, R 0x04 and F 0x06 differs, being 0xFF here instead of
 * 0x3F. The class derives directly from AbstractConversionDefinition, so each table is written out
 * in full.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// EMC EM78P447S 轉換 QuaneNo NY8A056A
    /// </summary>
    class EM78P447S_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments to the base unchanged; the Rule_Move_* entries below read
        /// the move table back through MoveRegisterTable.
        /// </summary>
        internal EM78P447S_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// EM78P447S 與 NY8A056A R 暫存器的相容性轉換規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Returns a new dictionary on every read, and a duplicate key in the initializer would
            // throw ArgumentException from Add at that point.
            get
            {
                // Fixed rules cover 0x00 to 0x06 and 0x3F, and every byte argument among them is
                // 0xFF, including 0x03 and 0x04, where the NY8A054A table passes 0x3F. Addresses
                // 0x07 to 0x0F go through Rule_Move_R, and 0x10 to 0x3E are not listed.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Elan_R3(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x3F, new Rule_Elan_R3F(RegisterStatus, Config) }
                };
            }
        }

        /// <summary>
        /// EM78P447S 與 NY8A056A F 暫存器的相容性轉換規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Rebuilt per read like the other tables, so each call yields new rule objects.
            get
            {
                // Eleven of the sixteen F addresses use Rule_Move_F. Address 0x05 passes 0x0F,
                // 0x06 passes 0xFF, 0x0B uses Rule_Elan_FB_Second with 0xF0, and 0x0E and 0x0F use
                // Rule_Elan_FE_Third and Rule_Elan_FF_Second, the same Elan rules as the NY8A054A
                // table.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0xF0) },
                    { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0E, new Rule_Elan_FE_Third(RegisterStatus, Config) },
                    { 0x0F, new Rule_Elan_FF_Second(RegisterStatus, Config) }
                };
            }
        }

        /// <summary>
        /// EM78P447S 與 NY8A056A S 暫存器相容性轉換規則
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Every S address from 0x00 to 0x0F maps to Rule_Move_S, so no S register is kept
                // in place or handled by a special rule. The table is identical to the NY8A054A
                // one.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus,Config) }
                };
            }
        }
    }
}
