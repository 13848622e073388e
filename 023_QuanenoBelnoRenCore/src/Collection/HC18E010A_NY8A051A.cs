/*
 * Defines another conversion definition with R, F and S tables, each mapping byte keys to
 * IConvertRule instances built from the inherited move-register table, register status and
 * ConvertConfig. Its R table is wider, covering keys 0 through 31, while F and S cover 0 through
 * 15. In R, keys 5 and 7 move, and keys 8, 9 and 11 use rules named for HC18E010A. Every other R
 * key gets a Rule_UnMove with 0xFF. F and S hold only plain move rules, so every rule that is
 * neither unmoved nor a plain move sits in the R table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Adds no fields, and it overrides only the three table properties, so those properties are
    /// the only place it differs from the base.
    /// </summary>
    class HC18E010A_NY8A051A:AbstractConversionDefinition
    {
        /// <summary>
        /// The internal constructor forwards its three arguments to AbstractConversionDefinition
        /// and does no checking or copying of its own.
        /// </summary>
        internal HC18E010A_NY8A051A(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config
            ) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Thirty-two entries, keys 0 through 31, which is double the F and S tables, so a key from
        /// 16 to 31 finds an entry here but not in F or S. For example, key 8 yields
        /// Rule_HC18E010A_R8, key 9 yields Rule_HC18E010A_R9 and key 11 yields Rule_HC18E010A_RB.
        /// These three take only RegisterStatus and Config, with no byte argument and no
        /// MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Built anew on each read, so each access allocates thirty-two rule objects. Keys
                // 12 through 31 all receive Rule_UnMove with 0xFF. Since the keys are bytes,
                // adding a key above 255 would not compile.
                return new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {3, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {4, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {5, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                {8, new Rule_HC18E010A_R8(RegisterStatus, Config) },
                {9, new Rule_HC18E010A_R9(RegisterStatus, Config) },
                {10, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {11, new Rule_HC18E010A_RB(RegisterStatus, Config) },
                {12, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {13, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {14, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {15, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {16, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {17, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {18, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {19, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {20, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {21, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {22, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {23, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {24, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {25, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {26, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {27, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {28, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {29, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {30, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                {31, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
            };
            }
        }


        /// <summary>
        /// Sixteen entries, each a Rule_Move_F built from the same three inherited members, so
        /// every F key from 0 to 15 is handled alike.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Unlike the R table, no key here gets an unmoved rule, and every rule receives
                // MoveRegisterTable.
                return new Dictionary<byte, IConvertRule>()
            {
                {0, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {1, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {2, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {3, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {4, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {5, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                {6, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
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
        /// Sixteen entries, each a Rule_Move_S with the same arguments, so keys 0 to 15 are handled
        /// alike. Each read returns a new dictionary of new rule objects.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // A repeated key in this initializer would compile but throw ArgumentException
                // when the getter runs.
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
