/*
 * Supplies one conversion definition as three lookup tables, R, F and S, each mapping a byte key
 * from 0 to 15 to an IConvertRule instance. The constructor forwards the move-register table, the
 * per-register status lists and the ConvertConfig to AbstractConversionDefinition. Each table
 * getter then builds its rules from the inherited MoveRegisterTable, RegisterStatus and Config
 * members. Most R keys get a Rule_UnMove, most F keys get a Rule_Move_F, and every S key gets a
 * Rule_Move_S. Only the move rules are handed MoveRegisterTable.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Has no fields of its own; every rule reaches its state through the inherited
    /// MoveRegisterTable, RegisterStatus and Config members.
    /// </summary>
    class FM8PE57_NY8A056A:AbstractConversionDefinition
    {
        /// <summary>
        /// The constructor is internal, so instances can only be created within this assembly, and
        /// its three arguments pass straight to the base constructor.
        /// </summary>
        internal FM8PE57_NY8A056A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
            ) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Sixteen entries, keys 0 through 15, mixing unmoved, move and Feeling rules. The byte
        /// argument to Rule_UnMove is 0xFF on most keys, but 0x0F on key 5 and 0x07 on key 10. Key
        /// 7 and key 13 are the only R keys that get Rule_Move_R with MoveRegisterTable. The
        /// Feeling rules at keys 3, 4, 14 and 15 take a false flag, and key 8 takes no flag.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // A new dictionary and new rule objects are created on every read, so two reads
                // give separate instances. A repeated key in this initializer would compile but
                // throw ArgumentException when the getter runs.
                return new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {3, new Rule_Feeling_R3(RegisterStatus, Config, 0xFF, false) },
                {4, new Rule_Feeling_R4(RegisterStatus, Config, 0xFF, false) },
                {5, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD3) },
                {9, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {10, new Rule_UnMove(RegisterStatus, Config, 0x07) },
                {11, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {12, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05, false) },
                {15, new Rule_Feeling_RF(RegisterStatus, Config, 0x85, false) },
            };
            }
        }

        /// <summary>
        /// Every key from 0 to 15 maps to Rule_Move_F except three. Key 3 uses Rule_Feeling_F3,
        /// which takes no byte or flag, and keys 5 and 6 use Rule_UnMove with 0xFF. For example,
        /// looking up key 4 yields a Rule_Move_F, while key 5 yields a Rule_UnMove.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Feeling_F3(RegisterStatus, Config) },
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {7, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            };
            }

        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S with the same arguments, so every S key is treated
        /// the same. Each read still builds sixteen separate objects.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                return new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {7, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {9, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                {15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            };
            }

        }
    }
}
