/*
 * Builds the R, F and S rule tables directly on AbstractConversionDefinition, and each table maps
 * the sixteen byte keys 0x00 to 0x0F to a newly created rule. The getters share only what the
 * constructor passes in: the RegisterStatus map, Config and, for the move rules,
 * MoveRegisterTable. Of the S tables shown, this one has the most move rules, because every key
 * from 0x09 up is Rule_Move_S.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB157X_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the move table, status map and config straight to AbstractConversionDefinition,
        /// and the getters read them back from there.
        /// </summary>
        public AM8EB157X_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Every read constructs sixteen new rule objects, so a caller that needs stable instances
        /// must keep the returned dictionary.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Eight keys, 0x07 to 0x0E, resolve to Rule_Move_R. Of the rules that take a byte,
                // only Rule_Alpha_RF at 0x0F takes something other than 0xFF, namely 0x47.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_Alpha_R4(RegisterStatus, Config, 0xFF) },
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
                    { 0x0F, new Rule_Alpha_RF(RegisterStatus, Config, 0x47) },
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // The rule type at each key matches AM8EB157X_NY8A052E exactly, but that class
                // changes the bytes at 0x05, 0x0E and 0x0F. Each class holds its own literal
                // table, so editing one does not change the other.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Alpha_F9(RegisterStatus, Config, 0xFF) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0B, new Rule_Alpha_FB(RegisterStatus, Config, 0xFF) },
                    { 0x0C, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0D, new Rule_Alpha_FD(RegisterStatus, Config, 0xFF) },
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, Config, 0xFC) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, Config, 0x57) },
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Keys 0x00 to 0x08 are Rule_UnMove with 0xFF, and 0x09 to 0x0F are all
                // Rule_Move_S. The other S tables place different rules at 0x0A and 0x0C.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
