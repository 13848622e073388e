/*
 * Chooses which conversion rule handles each of the sixteen register addresses 0 to 0xF, in three
 * separate tables: RegisterR, RegisterF and RegisterS. The constructor only forwards the move
 * table, register status and config to AbstractConversionDefinition. Each table property reads
 * them back through the base members MoveRegisterTable, RegisterStatus and Config. Every read of a
 * property builds a new dictionary and new rule objects, so none is shared between reads. The move
 * rules receive MoveRegisterTable and the other rules do not; most of those others also take a
 * byte value that differs by address.
 */
#region

using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

#endregion

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Adds no fields or methods beyond the constructor and the three overridden rule tables.
    /// </summary>
    class FM8PE54_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Takes the move table as an ordered list of register-to-bytes pairs rather than a
        /// dictionary, and the status as a list of flags per register. All three arguments go to
        /// the base constructor as passed.
        /// </summary>
        internal FM8PE54_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable,
            registerStatus, config)
        {
        }

        /// <summary>
        /// Each address 0 to 0xF appears once; a repeated key would make the collection initializer
        /// throw on every read. Addresses 5 and 7 go through Rule_Move_R, addresses 3, 4, 8 and 0xC
        /// to 0xF get their own rules, and 0 to 2, 6 and 9 to 0xB use Rule_UnMove.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A new dictionary per read means a caller that changes the returned table does not
            // affect later reads.
            get
            {
                // The byte after Config differs by address, e.g. 0xFF at address 0, 0x3F at 9 and
                // 0x01 at 0xA. Rule_Feeling_R4 alone also takes true, and the two move rules take
                // no byte.
                return new Dictionary<byte, IConvertRule>()
                {
                    {
                        0,
                        new Rule_UnMove(RegisterStatus, Config, 0xFF)
                    },
                    {
                        1,
                        new Rule_UnMove(RegisterStatus, Config, 0xFF)
                    },
                    {
                        2,
                        new Rule_UnMove(RegisterStatus, Config, 0xFF)
                    },
                    {
                        3,
                        new Rule_Feeling_R3(RegisterStatus, Config, 0xFF)
                    },
                    {
                        4,
                        new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true)
                    },
                    {
                        5,
                        new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        6,
                        new Rule_UnMove(RegisterStatus, Config, 0xFF)
                    },
                    {
                        7,
                        new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)
                    }, { 8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD0) },
                    {
                        9,
                        new Rule_UnMove(RegisterStatus, Config, 0x3F)
                    }, { 0xA, new Rule_UnMove(RegisterStatus, Config, 0x01) }, {
                        0xB,
                        new Rule_UnMove(RegisterStatus, Config, 0xF0)
                    }, { 0xC, new Rule_Feeling_RC(RegisterStatus, Config, 0x37) },
                    {
                        0xD,
                        new Rule_Feeling_RD(RegisterStatus, Config, 0x37)
                    }, { 0xE, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x07) }, {
                        0xF,
                        new Rule_Feeling_RF(RegisterStatus, Config, 0xff)
                    }
                };
            }
        }

        /// <summary>
        /// Every address uses Rule_Move_F except two. Address 3 gets Rule_Feeling_F3, with no move
        /// table and no byte. Address 6 uses Rule_UnMove with 0xFF, as in the R table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Built fresh on each read like RegisterR, so the fourteen Rule_Move_F objects are
            // separate instances every time.
            get
            {
                return new Dictionary<byte, IConvertRule>()
                {
                    {
                        0,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        1,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        2,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        3,
                        new Rule_Feeling_F3(RegisterStatus, Config)
                    },
                    {
                        4,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        5,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        6,
                        new Rule_UnMove(RegisterStatus, Config, 0xFF)
                    },
                    {
                        7,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        8,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        9,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xA,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xB,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xC,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xD,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xE,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xF,
                        new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)
                    }
                };
            }
        }

        /// <summary>
        /// All sixteen addresses use Rule_Move_S with identical arguments, so the table varies only
        /// by key and no S address has a rule of its own.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Built fresh on each read like the other two tables, creating sixteen rule
                // objects each time.
                return new Dictionary<byte, IConvertRule>()
                {
                    {
                        0,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        1,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        2,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        3,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        4,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        5,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        6,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        7,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        8,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        9,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xA,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xB,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xC,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xD,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xE,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    },
                    {
                        0xF,
                        new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)
                    }
                };
            }
        }
    }
}
