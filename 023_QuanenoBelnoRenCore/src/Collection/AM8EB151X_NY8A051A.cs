/*
 * Supplies three byte-keyed tables of conversion rules, RegisterR, RegisterF and RegisterS, by
 * overriding members of AbstractConversionDefinition. Each table maps every key from 0x00 to 0x0F
 * to one rule object. The constructor only forwards the move-register table, the per-register-type
 * status lists and the config to the base, and every rule is then built from the inherited
 * MoveRegisterTable, RegisterStatus and Config. The Move rules are the only ones given the
 * move-register table. The UnMove and Alpha rules get the status, the config and one numeric
 * argument, and the Alpha rules also a flag.
 */
using Quaneno.BelnoRen.Core.Rule;
using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// No access modifier, so the class is internal to its assembly. The derived classes NY8A051B,
    /// H, J and L all inherit its RegisterR, and none of them overrides it.
    /// </summary>
    class AM8EB151X_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no checks and no state of its own, so null or empty arguments reach the base
        /// constructor exactly as given.
        /// </summary>
        public AM8EB151X_NY8A051A(List<KeyValuePair<RegisterTypes, List<Byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) 
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Sixteen entries. Keys 0x00, 0x01, 0x02 and 0x06 map to Rule_UnMove with 0xFF. Keys 0x03,
        /// 0x04 and 0x0F map to the three Alpha rules, and only Rule_Alpha_R4 gets true. The
        /// remaining nine keys, 0x05 and 0x07 to 0x0E, map to Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary and sixteen new rule objects are built on every read of the
                // property. Two reads therefore return different instances, and nothing a rule
                // instance holds carries over from one read to the next.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x03, new Rule_Alpha_R3(RegisterStatus, Config, 127, false) },
                    {0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0b11000000, true) },
                    {0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Alpha_RF(RegisterStatus, Config, 71, false)}
                };
            }
        }

        /// <summary>
        /// Eight keys, 0x00 to 0x05, 0x07 and 0x08, use Rule_Move_F. Keys 0x06 and 0x0A pass the
        /// same value to Rule_UnMove, written once as 255 and once as 0xFF, while 0x0C passes 63.
        /// The five Alpha rules sit on 0x09, 0x0B, 0x0D, 0x0E and 0x0F, and only Rule_Alpha_FB gets
        /// true.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // NY8A051H overrides this table and changes only the arguments for 0x0E and 0x0F,
                // so edits to other keys here are not seen by H, J or L.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 255) },
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Alpha_F9(RegisterStatus, Config, 63, false) },
                    {0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 15, true) },
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 63) },
                    {0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 63, false) },
                    {0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0b11111100, false) },
                    {0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0b11110111, false) }
                };
            }
        }

        /// <summary>
        /// Thirteen keys use Rule_Move_S. Only 0x06, 0x07 and 0x08 go to Rule_UnMove, with 0xFF,
        /// 0b11111011 and 0xFF in that order.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // The derived classes B, J and L each rebuild this table, and they differ from it
                // only in the arguments at those three UnMove keys.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_UnMove(RegisterStatus, Config, 0b11111011) },
                    {0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
                };
            }
        }

    }
}
