/*
 * Supplies three related variants with tables that choose a conversion rule for each register
 * address in the R, F and S groups. The first class fills all three tables. The second derives
 * from it and replaces only the R table, and the third derives from the second and replaces the R
 * table again, so all three share the first class's F and S tables. Every rule receives the same
 * RegisterStatus and Config objects, and only the Move rules also receive MoveRegisterTable. Each
 * table is an expression-bodied property, so every read builds a new dictionary holding new rule
 * objects.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Quaneno.BelnoRen.Core.Rule;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 对应库 MC30P6070_NY8A054A.db
    /// </summary>
    internal class MC30P6070_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// Hands the move table, the per-register-type status lists and the config to
        /// AbstractConversionDefinition unchanged. The two subclasses chain through this
        /// constructor. None of the three classes declares a field of its own, so the tables below
        /// reach these values only through the inherited MoveRegisterTable, RegisterStatus and
        /// Config members.
        /// </summary>
        internal MC30P6070_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable,
           registerStatus,
           config)
        {
        }

        /// <summary>
        /// The R table has 32 keys, covering 0x00–0x0F and 0x40–0x4F, and has no key from 0x10 to
        /// 0x3F. Ten addresses use Rule_Move_R: 0x07, 0x40, 0x42–0x45 and 0x47–0x4A. Rule_Move_R is
        /// the only R rule given MoveRegisterTable. The other addresses use Rule_UnMove or a
        /// per-address Rule_Sinomcu_ class, several of which take a byte argument and some a false
        /// flag. The initializer uses the indexer, so a repeated key overwrites the earlier entry
        /// without an error. Because the two subclasses replace this table outright, an edit here
        /// changes only NY8A054A.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            [0x00] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x01] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x02] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x03] = new Rule_Sinomcu_R3(RegisterStatus, Config, 0x3F, false),
            [0x04] = new Rule_Sinomcu_R4(RegisterStatus, Config),
            [0x05] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x06] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x07] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x08] = new Rule_Sinomcu_R8_Fourth(RegisterStatus, Config),
            [0x09] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x0A] = new Rule_UnMove(RegisterStatus, Config, 0x3F),
            [0x0B] = new Rule_UnMove(RegisterStatus, Config, 0x70),
            [0x0C] = new Rule_Sinomcu_RC(RegisterStatus, Config, 0xF7, false),
            [0x0D] = new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF, false),
            [0x0E] = new Rule_Sinomcu_RE(RegisterStatus, Config, 0x07),
            [0x0F] = new Rule_Sinomcu_RF(RegisterStatus, Config, 0x07, false),

            [0x40] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x41] = new Rule_Sinomcu_R41(RegisterStatus, Config),
            [0x42] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x43] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x44] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x45] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x46] = new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF, false),
            [0x47] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x48] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x49] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x4A] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x4B] = new Rule_Sinomcu_R4B(RegisterStatus, Config),
            [0x4C] = new Rule_Sinomcu_R4C(RegisterStatus, Config),
            [0x4D] = new Rule_Sinomcu_R4D(RegisterStatus, Config),
            [0x4E] = new Rule_Sinomcu_R4E(RegisterStatus, Config),
            [0x4F] = new Rule_Sinomcu_R4F(RegisterStatus, Config),
        };

        ///<inheritdoc/>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>
        {
            [0x00] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x01] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x02] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x03] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x04] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x05] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x06] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x07] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x08] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x09] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x0A] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x0B] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x0C] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x0D] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x0E] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
            [0x0F] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),
        };

        ///<inheritdoc/>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>
        {
            [0x00] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x01] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x02] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x03] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x04] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x05] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x06] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x07] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x08] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x09] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x0A] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x0B] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x0C] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x0D] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x0E] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
            [0x0F] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),
        };
    }

    /// <summary>
    /// 对应库 MC30P6070_NY8A054D.db
    /// </summary>
    internal class MC30P6070_NY8A054D : MC30P6070_NY8A054A
    {
        /// <summary>
        /// Forwards to NY8A054A's constructor unchanged. This class overrides only RegisterR, so
        /// its F and S tables are the inherited ones. Each of those has 16 entries, covering
        /// 0x00–0x0F, and maps every address to Rule_Move_F or Rule_Move_S built with the shared
        /// move table, status and config.
        /// </summary>
        internal MC30P6070_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable,
           registerStatus,
           config)
        {
        }

        /// <summary>
        /// This table repeats NY8A054A's R table key for key and rule for rule, except for three
        /// byte arguments. Address 0x0A passes 0xBF instead of 0x3F, and 0x0E and 0x0F pass 0x27
        /// instead of 0x07; the flag at 0x0F stays false. The whole dictionary is rebuilt here
        /// rather than derived from the parent's. Any change to the shared R entries must therefore
        /// be made in this table, in NY8A054A's and in NY8A054E's for all three variants to agree.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            [0x00] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x01] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x02] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x03] = new Rule_Sinomcu_R3(RegisterStatus, Config, 0x3F, false),
            [0x04] = new Rule_Sinomcu_R4(RegisterStatus, Config),
            [0x05] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x06] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x07] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x08] = new Rule_Sinomcu_R8_Fourth(RegisterStatus, Config),
            [0x09] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x0A] = new Rule_UnMove(RegisterStatus, Config, 0xBF),
            [0x0B] = new Rule_UnMove(RegisterStatus, Config, 0x70),
            [0x0C] = new Rule_Sinomcu_RC(RegisterStatus, Config, 0xF7, false),
            [0x0D] = new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF, false),
            [0x0E] = new Rule_Sinomcu_RE(RegisterStatus, Config, 0x27),
            [0x0F] = new Rule_Sinomcu_RF(RegisterStatus, Config, 0x27, false),

            [0x40] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x41] = new Rule_Sinomcu_R41(RegisterStatus, Config),
            [0x42] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x43] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x44] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x45] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x46] = new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF, false),
            [0x47] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x48] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x49] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x4A] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x4B] = new Rule_Sinomcu_R4B(RegisterStatus, Config),
            [0x4C] = new Rule_Sinomcu_R4C(RegisterStatus, Config),
            [0x4D] = new Rule_Sinomcu_R4D(RegisterStatus, Config),
            [0x4E] = new Rule_Sinomcu_R4E(RegisterStatus, Config),
            [0x4F] = new Rule_Sinomcu_R4F(RegisterStatus, Config),
        };
    }

    /// <summary>
    /// 对应库 MC30P6070_NY8A054E.db
    /// </summary>
    internal class MC30P6070_NY8A054E : MC30P6070_NY8A054D
    {
        /// <summary>
        /// Forwards to NY8A054D's constructor unchanged, which in turn reaches NY8A054A's. The R
        /// table that follows differs from NY8A054D's only at address 0x08, which builds
        /// Rule_Sinomcu_R8_Sixth in place of Rule_Sinomcu_R8_Fourth. It keeps NY8A054D's byte
        /// arguments of 0xBF at 0x0A and 0x27 at 0x0E and 0x0F. As in NY8A054D, the F and S tables
        /// are not overridden, so they come from NY8A054A.
        /// </summary>
        internal MC30P6070_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable,
           registerStatus,
           config)
        {
        }

        ///<inheritdoc/>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            [0x00] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x01] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x02] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x03] = new Rule_Sinomcu_R3(RegisterStatus, Config, 0x3F, false),
            [0x04] = new Rule_Sinomcu_R4(RegisterStatus, Config),
            [0x05] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x06] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x07] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x08] = new Rule_Sinomcu_R8_Sixth(RegisterStatus, Config),
            [0x09] = new Rule_UnMove(RegisterStatus, Config, 0xFF),
            [0x0A] = new Rule_UnMove(RegisterStatus, Config, 0xBF),
            [0x0B] = new Rule_UnMove(RegisterStatus, Config, 0x70),
            [0x0C] = new Rule_Sinomcu_RC(RegisterStatus, Config, 0xF7, false),
            [0x0D] = new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF, false),
            [0x0E] = new Rule_Sinomcu_RE(RegisterStatus, Config, 0x27),
            [0x0F] = new Rule_Sinomcu_RF(RegisterStatus, Config, 0x27, false),

            [0x40] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x41] = new Rule_Sinomcu_R41(RegisterStatus, Config),
            [0x42] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x43] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x44] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x45] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x46] = new Rule_Sinomcu_R46(RegisterStatus, Config, 0xFF, false),
            [0x47] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x48] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x49] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x4A] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),
            [0x4B] = new Rule_Sinomcu_R4B(RegisterStatus, Config),
            [0x4C] = new Rule_Sinomcu_R4C(RegisterStatus, Config),
            [0x4D] = new Rule_Sinomcu_R4D(RegisterStatus, Config),
            [0x4E] = new Rule_Sinomcu_R4E(RegisterStatus, Config),
            [0x4F] = new Rule_Sinomcu_R4F(RegisterStatus, Config),
        };
    }
}
