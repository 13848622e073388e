/*
 * Defines one device variant's register conversion as three overridable tables, RegisterR,
 * RegisterF and RegisterS, each mapping a one-byte register address to the IConvertRule built for
 * it. The constructor hands the move-register table, the per-type status lists and the config to
 * AbstractConversionDefinition, and the rules below are built from those inherited values through
 * MoveRegisterTable, RegisterStatus and Config. Only the R table mixes rule kinds; the F and S
 * tables use a single move rule class for all sixteen of their addresses. The two subclasses in
 * this folder override RegisterR alone and inherit the F and S tables from here.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Not declared public, so it is visible only inside its assembly; MC30P6030_NY8A054D derives
    /// from it and reuses its F and S tables.
    /// </summary>
    class MC30P6030_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no logic of its own: all three arguments go unchanged to the base constructor, so
        /// whatever storage or checks apply to them live in AbstractConversionDefinition.
        /// </summary>
        internal MC30P6030_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Holds 32 keys, 0x00 to 0x0F and 0x40 to 0x4F, with nothing between 0x10 and 0x3F. Only
        /// the Rule_Move_R entries (0x07, 0x40, 0x42 to 0x44, 0x47 to 0x4A) receive
        /// MoveRegisterTable; Rule_UnMove and the Rule_Sinomcu_* rules get just status and config.
        /// Every Rule_UnMove and seven Sinomcu rules take a byte third argument, while R4, R41 and
        /// R4B to R4F take none.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read builds a new dictionary and new rule objects, so two reads never share
            // rule instances; a caller that needs one stable set should keep the returned
            // dictionary.
            get
            {
                // Entries are added one at a time by the collection initializer, so a repeated key
                // here would throw ArgumentException when the property is read, not when the code
                // compiles.
                return new Dictionary<byte, IConvertRule>() {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0x3f) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0f) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xf7) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xd3) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0x3f) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0x3f) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0x7f) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0x37) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0x37) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0x07) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0x07) },
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Sinomcu_R45(RegisterStatus, Config, 0x0f) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0x37) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
                    { 0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
                    { 0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
                    { 0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
                    { 0x4F, new Rule_Sinomcu_R4F(RegisterStatus, Config) },
                };
            }
        }

        /// <summary>
        /// Sixteen keys, 0x00 through 0x0F, all mapped to Rule_Move_F with the same
        /// MoveRegisterTable, RegisterStatus and Config; no per-address byte is passed, so the
        /// entries are built identically and differ only in the key they sit under.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // As with RegisterR, every read returns a fresh dictionary holding sixteen
                // separate Rule_Move_F instances.
                return new Dictionary<byte, IConvertRule>() {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }

        /// <summary>
        /// Same shape as RegisterF: keys 0x00 to 0x0F, each bound to its own Rule_Move_S built from
        /// the move table, status and config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Neither subclass overrides this property, so MC30P6030_NY8A054D and
                // MC30P6030_NY8A054E both use this S table unchanged, and an edit here reaches all
                // three variants.
                return new Dictionary<byte, IConvertRule>() {
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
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
