/*
 * Supplies the per-address conversion rule tables for three related chip variants, each table
 * mapping a register address byte to the IConvertRule that handles it. The classes plug into
 * AbstractConversionDefinition by overriding its RegisterR, RegisterF and RegisterS properties.
 * Every rule is built from the move table, register status map and config that each constructor
 * passes to the base class. MC30P6060_NY8A054A defines all three tables, MC30P6060_NY8A054D
 * replaces only its R table, and MC30P6060_NY8A054E in turn replaces only the R table of the D
 * variant, so F and S come from the A class in every case.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Base variant of the chain: its R table covers 32 addresses (0x00 to 0x0F and 0x40 to 0x4F),
    /// and its F and S tables cover 16 addresses each. The F and S tables defined here are the ones
    /// both derived variants use, because neither overrides them.
    /// </summary>
    class MC30P6060_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the move table, register status map and config straight to the base class; the
        /// table getters below read them back through the inherited MoveRegisterTable,
        /// RegisterStatus and Config members each time they build rules.
        /// </summary>
        internal MC30P6060_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }
        /// <summary>
        /// Holds three kinds of entries: Rule_UnMove built with a numeric argument, Rule_Move_R,
        /// and address-specific Rule_Sinomcu_* rules, some taking a number and a false flag. Only
        /// the Rule_Move_R entries are given MoveRegisterTable; the others get just the status map
        /// and config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read builds a new dictionary and new rule objects, so a caller that edits one
            // returned dictionary, or state inside one of its rules, does not affect what the next
            // read returns.
            get
            {
                // The collection initializer calls Add for each pair, so a repeated address
                // compiles but throws ArgumentException on every read of this property. The D and
                // E variants do not reuse this dictionary, so an entry changed here must also be
                // changed in their R tables if it should apply to them.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x03,new Rule_Sinomcu_R3(RegisterStatus,Config,63,false)},
                    {0x04,new Rule_Sinomcu_R4(RegisterStatus,Config)},
                    {0x05,new Rule_UnMove(RegisterStatus,Config,0x0F)},
                    {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x08,new Rule_Sinomcu_R8_Fourth(RegisterStatus,Config)},
                    {0x09,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x0A,new Rule_UnMove(RegisterStatus,Config,63)},
                    {0x0B,new Rule_UnMove(RegisterStatus,Config,127)},
                    {0x0C,new Rule_Sinomcu_RC(RegisterStatus,Config,55,false)},
                    {0x0D,new Rule_Sinomcu_RD(RegisterStatus,Config,63,false)},
                    {0x0E,new Rule_Sinomcu_RE(RegisterStatus,Config,7)},
                    {0x0F,new Rule_Sinomcu_RF(RegisterStatus,Config,7,false)},
                    {0x40,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x41,new Rule_Sinomcu_R41(RegisterStatus,Config)},
                    {0x42,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x43,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x44,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x45,new Rule_Sinomcu_R45(RegisterStatus,Config,15,false)},
                    {0x46,new Rule_Sinomcu_R46(RegisterStatus,Config,63,false)},
                    {0x47,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x48,new Rule_Sinomcu_R48_Second(RegisterStatus,Config)},
                    {0x49,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x4A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x4B,new Rule_Sinomcu_R4B(RegisterStatus,Config)},
                    {0x4C,new Rule_Sinomcu_R4C(RegisterStatus,Config)},
                    {0x4D,new Rule_Sinomcu_R4D(RegisterStatus,Config)},
                    {0x4E,new Rule_Sinomcu_R4E(RegisterStatus,Config)},
                    {0x4F,new Rule_Sinomcu_R4F(RegisterStatus,Config)},
                };
            }
        }
        /// <summary>
        /// Maps every address from 0x00 to 0x0F to its own Rule_Move_F instance, all built from the
        /// same move table, status map and config; the D and E variants inherit this table
        /// unchanged.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // An address outside 0x00 to 0x0F has no entry here, so adding one means adding a
                // pair below; keys must stay unique or the getter throws on every read.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x03, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x05, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x06, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x09, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0A, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0B, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0C, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0D, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0E, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0F, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                };
            }
        }
        /// <summary>
        /// Mirrors the F table: each address from 0x00 to 0x0F gets a separate Rule_Move_S built
        /// from the shared move table, status map and config, and both derived variants inherit it.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // A new dictionary is returned on each read, so the sixteen Rule_Move_S objects
                // are rebuilt every time this property is accessed.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x06, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x07, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x08, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0A, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0C, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                };
            }
        }
    }

    /// <summary>
    /// Overrides only the R table, so F and S still resolve to the A class through virtual
    /// dispatch. Its R table matches the A version except in three entries: 0x0A passes 0xBF
    /// instead of 63 to Rule_UnMove, and 0x0E and 0x0F pass 39 instead of 7. For example, looking
    /// up 0x0A gives a Rule_UnMove built with 63 on an A instance but one built with 0xBF on a D
    /// instance.
    /// </summary>
    class MC30P6060_NY8A054D : MC30P6060_NY8A054A
    {
        /// <summary>
        /// Adds no state of its own and forwards all three arguments unchanged, through the A
        /// constructor, to the base class.
        /// </summary>
        internal MC30P6060_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }
        /// <summary>
        /// Builds a complete table instead of adjusting base.RegisterR, which is never consulted.
        /// Edits to the A table therefore do not reach this variant, and every address must be
        /// listed here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Holds the same 32 keys as the A table, so the set of addresses handled is
                // identical and only the three entries noted on the class differ.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x03,new Rule_Sinomcu_R3(RegisterStatus,Config,63,false)},
                    {0x04,new Rule_Sinomcu_R4(RegisterStatus,Config)},
                    {0x05,new Rule_UnMove(RegisterStatus,Config,0x0F)},
                    {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x08,new Rule_Sinomcu_R8_Fourth(RegisterStatus,Config)},
                    {0x09,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x0A,new Rule_UnMove(RegisterStatus,Config,0xBF)},
                    {0x0B,new Rule_UnMove(RegisterStatus,Config,127)},
                    {0x0C,new Rule_Sinomcu_RC(RegisterStatus,Config,55,false)},
                    {0x0D,new Rule_Sinomcu_RD(RegisterStatus,Config,63,false)},
                    {0x0E,new Rule_Sinomcu_RE(RegisterStatus,Config,39)},
                    {0x0F,new Rule_Sinomcu_RF(RegisterStatus,Config,39,false)},
                    {0x40,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x41,new Rule_Sinomcu_R41(RegisterStatus,Config)},
                    {0x42,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x43,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x44,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x45,new Rule_Sinomcu_R45(RegisterStatus,Config,15,false)},
                    {0x46,new Rule_Sinomcu_R46(RegisterStatus,Config,63,false)},
                    {0x47,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x48,new Rule_Sinomcu_R48_Second(RegisterStatus,Config)},
                    {0x49,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x4A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x4B,new Rule_Sinomcu_R4B(RegisterStatus,Config)},
                    {0x4C,new Rule_Sinomcu_R4C(RegisterStatus,Config)},
                    {0x4D,new Rule_Sinomcu_R4D(RegisterStatus,Config)},
                    {0x4E,new Rule_Sinomcu_R4E(RegisterStatus,Config)},
                    {0x4F,new Rule_Sinomcu_R4F(RegisterStatus,Config)},
                };
            }
        }
    }
    /// <summary>
    /// Derives from the D variant and again overrides only the R table, so F and S still come from
    /// the A class. Its R table equals the D version except at 0x08, which uses
    /// Rule_Sinomcu_R8_Sixth instead of Rule_Sinomcu_R8_Fourth. As a result, on an E instance 0x0A
    /// still yields a Rule_UnMove built with 0xBF and 0x0E a Rule_Sinomcu_RE built with 39, while
    /// 0x08 gets the different rule class.
    /// </summary>
    class MC30P6060_NY8A054E : MC30P6060_NY8A054D
    {
        /// <summary>
        /// Forwards its arguments through the D and A constructors to the base class and adds
        /// nothing else.
        /// </summary>
        internal MC30P6060_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config) { }
        /// <summary>
        /// Like the D override, this builds a full new table and does not start from
        /// base.RegisterR. A change made to the D table is therefore not picked up here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Keys must remain unique, as in the other tables, because a duplicate address
                // makes the initializer's Add throw on every read of this property.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x03,new Rule_Sinomcu_R3(RegisterStatus,Config,63,false)},
                    {0x04,new Rule_Sinomcu_R4(RegisterStatus,Config)},
                    {0x05,new Rule_UnMove(RegisterStatus,Config,0x0F)},
                    {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x08,new Rule_Sinomcu_R8_Sixth(RegisterStatus,Config)},
                    {0x09,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {0x0A,new Rule_UnMove(RegisterStatus,Config,0xBF)},
                    {0x0B,new Rule_UnMove(RegisterStatus,Config,127)},
                    {0x0C,new Rule_Sinomcu_RC(RegisterStatus,Config,55,false)},
                    {0x0D,new Rule_Sinomcu_RD(RegisterStatus,Config,63,false)},
                    {0x0E,new Rule_Sinomcu_RE(RegisterStatus,Config,39)},
                    {0x0F,new Rule_Sinomcu_RF(RegisterStatus,Config,39,false)},
                    {0x40,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x41,new Rule_Sinomcu_R41(RegisterStatus,Config)},
                    {0x42,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x43,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x44,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x45,new Rule_Sinomcu_R45(RegisterStatus,Config,15,false)},
                    {0x46,new Rule_Sinomcu_R46(RegisterStatus,Config,63,false)},
                    {0x47,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x48,new Rule_Sinomcu_R48_Second(RegisterStatus,Config)},
                    {0x49,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x4A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {0x4B,new Rule_Sinomcu_R4B(RegisterStatus,Config)},
                    {0x4C,new Rule_Sinomcu_R4C(RegisterStatus,Config)},
                    {0x4D,new Rule_Sinomcu_R4D(RegisterStatus,Config)},
                    {0x4E,new Rule_Sinomcu_R4E(RegisterStatus,Config)},
                    {0x4F,new Rule_Sinomcu_R4F(RegisterStatus,Config)},
                };
            }
        }
    }
}
