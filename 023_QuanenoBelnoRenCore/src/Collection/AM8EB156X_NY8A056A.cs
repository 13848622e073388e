/*
 * Provides all three rule tables, RegisterR, RegisterF and RegisterS, each mapping byte keys 0x00
 * through 0x0F to an IConvertRule. Every getter constructs a new dictionary and new rule instances
 * on each read. Each rule receives RegisterStatus and Config, and the move rules also receive
 * MoveRegisterTable. RegisterR and RegisterF use the same rule type per key as AM8EB156X_NY8A054D
 * but differ in several byte arguments. RegisterS, which that class leaves to its base, splits its
 * keys into unmoved ones, 0x00 to 0x08, and moved ones, 0x09 to 0x0F.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Derives from AbstractConversionDefinition rather than from the AM8EB156X_NY8A054 classes, so
    /// it inherits none of their tables.
    /// </summary>
    internal class AM8EB156X_NY8A056A :
        AbstractConversionDefinition
    {
        /// <summary>
        /// Hands its three arguments to the base constructor unchanged and does nothing else.
        /// </summary>
        internal AM8EB156X_NY8A056A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) :
            base(moveRegisterTable, registerStatus, config)
        {

        }
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Compared with AM8EB156X_NY8A054D, key 0x03 passes 0x7F instead of 0x3F, and key
                // 0x0F passes 0x47 instead of 0x67. Every other entry matches that class,
                // including the true flag on 0x04.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x03, new Rule_Alpha_R3(RegisterStatus, this.Config, 0x7F, false) },
                    { 0x04, new Rule_Alpha_R4(RegisterStatus, this.Config, 0xC0, true) },
                    { 0x05, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0F, new Rule_Alpha_RF(RegisterStatus, this.Config, 0x47, false) },
                };
            }
        }
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Compared with AM8EB156X_NY8A054D, keys 0x06, 0x09, 0x0C and 0x0D pass 0xFF
                // instead of 0x3F, and key 0x0F passes 0xC7 instead of 0xE7. Key 0x0E keeps 0xFC,
                // unlike the 0x8C used by AM8EB156X_NY8A054E.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x08, new Rule_Alpha_F8(RegisterStatus, this.Config) },
                    { 0x09, new Rule_Alpha_F9(RegisterStatus, this.Config, 0xFF, false) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x0B, new Rule_Alpha_FB(RegisterStatus, this.Config, 0xFF, false) },
                    { 0x0C, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x0D, new Rule_Alpha_FD(RegisterStatus, this.Config, 0xFF, false) },
                    { 0x0E, new Rule_Alpha_FE(RegisterStatus, this.Config, 0xFC, false) },
                    { 0x0F, new Rule_Alpha_FF(RegisterStatus, this.Config, 0xC7, false) },
                };
            }
        }
        /// <summary>
        /// Only this class, of those here, overrides RegisterS.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Keys 0x00 through 0x08 use Rule_UnMove with 0xFF, except 0x07, which passes
                // 0xFB. Keys 0x09 through 0x0F use Rule_Move_S, the only rules in this table given
                // MoveRegisterTable. A duplicate key added to this initializer would throw
                // ArgumentException on every read.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x04, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x07, new Rule_UnMove(RegisterStatus, this.Config, 0xFB) },
                    { 0x08, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                };
            }
        }
    }
}
