/*
 * Supplies the three byte-keyed rule tables, R, F and S, that this conversion definition
 * overrides, each holding one rule for every key from 0 to 0xF. The constructor keeps no state of
 * its own. Every rule is built from the base class's MoveRegisterTable, RegisterStatus and Config,
 * so all rules of one instance share those objects. Only the Rule_Move_* rules receive
 * MoveRegisterTable. The other rules get RegisterStatus, Config and, in most cases, a byte
 * argument. Each getter builds a new dictionary with new rule objects on every read, so a caller
 * that keeps a table does not see later reads.
 */
using Quaneno.BelnoRen.Core.Feeling;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE54_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments to the base unchanged, which is where the getters below read
        /// MoveRegisterTable, RegisterStatus and Config from.
        /// </summary>
        internal FM8PE54_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        /// <summary>
        /// Mixes three kinds of rule: Rule_UnMove on keys 0, 1, 2, 5, 6, 9, 0xA and 0xB; a
        /// key-specific Rule_Feeling_* on 3, 4, 8 and 0xC to 0xF; and a single move rule, on key 7.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A collection initializer calls Add for each entry, so repeating a key here would
                // throw ArgumentException on every read of this property, not at construction.
                return new Dictionary<byte, IConvertRule>
                    {
                        { 0  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 1  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 2  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 3  , new Rule_Feeling_R3(RegisterStatus, this.Config, 0xFF) },
                        { 4  , new Rule_Feeling_R4(RegisterStatus, this.Config, 0xC0,true)},
                        { 5  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 6  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 7  , new Rule_Move_R(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 8  , new Rule_Feeling_R8_Third(RegisterStatus, this.Config, 0xD0 )},
                        { 9  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 0xA  , new Rule_UnMove(RegisterStatus, this.Config, 0x01) },
                        { 0xB  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 0xC  , new Rule_Feeling_RC(RegisterStatus, this.Config, 0xFF) },
                        { 0xD  , new Rule_Feeling_RD(RegisterStatus, this.Config, 0xFF) },
                        { 0xE  , new Rule_Feeling_RE_Second(RegisterStatus, this.Config, 0x07) },
                        { 0xF  , new Rule_Feeling_RF(RegisterStatus, this.Config, 0x87) }
                    };
            }
        }
        /// <summary>
        /// Rule_Move_F covers 13 of the 16 keys; the exceptions are key 3, which gets
        /// Rule_Feeling_F3 with no byte argument, and keys 5 and 6, which get Rule_UnMove with
        /// 0xFF.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
                    {
                        { 0  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 1  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 2  ,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 3  , new Rule_Feeling_F3(RegisterStatus,this.Config) },
                        { 4  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 5  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 6  , new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                        { 7  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 8  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 9  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xA  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xB  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xC  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config)},
                        { 0xD  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xE  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xF  , new Rule_Move_F(MoveRegisterTable, RegisterStatus, this.Config) }
                    };
            }
        }
        /// <summary>
        /// Maps every key from 0 to 0xF to its own Rule_Move_S instance. A byte above 0xF has no
        /// entry in any of the three tables, so TryGetValue returns false for it and the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>
                    {
                        { 0  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 1  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 2  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 3  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 4  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 5  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 6  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 7  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 8  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 9  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xA  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xB  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xC  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config)},
                        { 0xD  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xE  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) },
                        { 0xF  , new Rule_Move_S(MoveRegisterTable, RegisterStatus, this.Config) }
                    };
            }
        }
    }
}
