/*
 * Supplies a conversion definition built on AbstractConversionDefinition with three lookup tables,
 * R, F and S, each mapping the keys 0x0 to 0xF to IConvertRule objects. The constructor hands the
 * move-register table, the register status map and the config straight to the base. Every rule in
 * the tables is built from the inherited MoveRegisterTable, RegisterStatus and Config members, so
 * each rule receives whatever those return when its table is read. Each table is an
 * expression-bodied property, so every read builds a new dictionary and new rule objects.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The three table overrides are all this class adds to its base. AM8EB153X_NY8A051A is a
    /// sibling on the same base with its own full tables, not a subclass of this one.
    /// </summary>
    internal class AM8EB153X_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Adds no state of its own. The tables below reach MoveRegisterTable, RegisterStatus and
        /// Config through inherited members, not through fields declared here.
        /// </summary>
        internal AM8EB153X_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Keys 0x0 to 0xF cover every value a four-bit number can take, once each. The collection
        /// initializer calls Dictionary.Add, so a repeated key would throw ArgumentException on the
        /// first read of this property rather than failing at compile time. Keys 0x0 to 0x2, 0x6
        /// and 0xF get Rule_UnMove with 0b11111111. Keys 0x3 and 0x4 get Rule_Alpha_R3 and
        /// Rule_Alpha_R4, each with its own pattern and flag. Key 0x5 and keys 0x7 to 0xE get
        /// Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x1,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x2,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x3,new Rule_Alpha_R3(      RegisterStatus, Config               ,0b01111111 ,false) },
            {0x4,new Rule_Alpha_R4(      RegisterStatus, Config               ,0b11000000 ,true ) },
            {0x5,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x7,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0x8,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0x9,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0xA,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0xB,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0xC,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0xD,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0xE,new Rule_Move_R(MoveRegisterTable, RegisterStatus,Config               ) },
            {0xF,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
        };

        /// <summary>
        /// Rule_Move_F covers keys 0x0 to 0x5, 0x7 and 0x8, and Rule_UnMove with 0b11111111 covers
        /// 0x6 and 0xA. Key 0xC gets Rule_UnMove with the narrower 0b00110111. Keys 0x9, 0xB and
        /// 0xD to 0xF each get the Rule_Alpha_F rule named after that key, and only Rule_Alpha_FB
        /// is passed true. Of all sixteen entries, only the patterns at 0xC and 0xF differ from
        /// AM8EB153X_NY8A051A's F table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x1,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x2,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x3,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x4,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x5,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111) },
            {0x7,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x8,new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x9,new Rule_Alpha_F9(      RegisterStatus, Config               ,0b00111111, false ) },
            {0xA,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0xB,new Rule_Alpha_FB(      RegisterStatus, Config               ,0b00001111, true  ) },
            {0xC,new Rule_UnMove(        RegisterStatus, Config               ,0b00110111 ) },
            {0xD,new Rule_Alpha_FD(      RegisterStatus, Config               ,0b00111111, false ) },
            {0xE,new Rule_Alpha_FE(      RegisterStatus, Config               ,0b11111100, false ) },
            {0xF,new Rule_Alpha_FF(      RegisterStatus, Config               ,0b11111111 ,false) },
        };

        /// <summary>
        /// Only keys 0x7 and 0x8 are Rule_UnMove, both with 0b11111111, and the other fourteen keys
        /// get Rule_Move_S. Every Rule_Move_S here is built from the same three inherited values,
        /// so those entries differ only in the key they sit under.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x1,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x2,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x3,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x4,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x5,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x6,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x7,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x8,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x9,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xA,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xB,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xC,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xD,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xE,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xF,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
        };

    }
}
