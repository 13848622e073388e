/*
 * Supplies the conversion rule for each register of one pairing of device types, as a subclass of
 * AbstractConversionDefinition. The constructor passes the move register table, the register
 * status map and the config straight to the base class. The three overridden properties then read
 * them back through the base's MoveRegisterTable, RegisterStatus and Config members when they
 * build their tables. RegisterR, RegisterF and RegisterS each map a register number to an
 * IConvertRule. Every rule in a table shares the same RegisterStatus and Config, and only the
 * Rule_Move_* rules also receive MoveRegisterTable.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    // Sinomcu兼容转换
    class MC30P6040_NY8A056A : AbstractConversionDefinition
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="moveRegisterTable">移动寄存器表</param>
        /// <param name="registerStatus">寄存器状态</param>
        internal MC30P6040_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        /// <summary>
        /// Table for the R registers, with 32 entries: keys 0–15 and 64–79 (0x40–0x4F). Keys 16–63
        /// have no entry, so a caller cannot assume that every byte value is present. Of the 32
        /// entries, 15 use Rule_Move_R, 8 use Rule_UnMove with a byte argument for each register,
        /// and 9 use Rule_Sinomcu_* classes tied to single registers.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a new dictionary and new rule objects on every read, so two reads give two
            // separate tables. Any state that must survive between reads has to live in the shared
            // RegisterStatus, Config or MoveRegisterTable.
            get
            {
                // The collection initializer adds entries with Dictionary.Add, so a repeated key
                // compiles but throws ArgumentException the first time the getter runs; keep keys
                // unique when editing. Registers 4, 8 and 65 take no byte argument. R3, RC, RD, RF
                // and R46 take a byte and false, and RE takes only a byte.
                return new Dictionary<byte, IConvertRule>
                {
                    {0, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {1, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {2, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {3, new Rule_Sinomcu_R3(RegisterStatus,Config,0x7F,false)},
                    {4, new Rule_Sinomcu_R4(RegisterStatus,Config)},
                    {5, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {6, new Rule_UnMove(RegisterStatus,Config,0x3F)},
                    {7, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_Sinomcu_R8_Second(RegisterStatus,Config)},
                    {9, new Rule_UnMove(RegisterStatus,Config,0x3F)},
                    {10, new Rule_UnMove(RegisterStatus,Config,0x3F)},
                    {11, new Rule_UnMove(RegisterStatus,Config,0x70)},
                    {12, new Rule_Sinomcu_RC(RegisterStatus,Config,0x37,false)},
                    {13, new Rule_Sinomcu_RD(RegisterStatus,Config,0x3F,false)},
                    {14, new Rule_Sinomcu_RE(RegisterStatus,Config,0x07)},
                    {15, new Rule_Sinomcu_RF(RegisterStatus,Config,0x87,false)},
                    {64, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {65, new Rule_Sinomcu_R41(RegisterStatus,Config)},
                    {66, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {67, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {68, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {69, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {70, new Rule_Sinomcu_R46(RegisterStatus,Config,0x3F,false)},
                    {71, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {72, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {73, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {74, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {75, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {76, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {77, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {78, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    { 79, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)}
                };
            }
        }

        /// <summary>
        /// Table for the F registers: keys 0x00–0x0F, and all 16 map to Rule_Move_F. Every F
        /// register in that range is therefore handled through MoveRegisterTable, and keys from
        /// 0x10 up have no entry.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // As with RegisterR, each access creates a new dictionary and new Rule_Move_F
            // instances.
            get
            {

                // All 16 constructor calls are identical, so a rule instance does not receive its
                // register number; it is known only from the key it is stored under.
                return new Dictionary<byte, IConvertRule>
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x01, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x02, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x03, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x04, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x05, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x06, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x07, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x08, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x09, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0A, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0B, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0C, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0D, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0E, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0F, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)}
                };
            }
        }

        /// <summary>
        /// Table for the S registers, built like RegisterF: keys 0x00–0x0F, all mapped to
        /// Rule_Move_S, with no entry from 0x10 up.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Rebuilt on every access, with new Rule_Move_S instances each time.
            get
            {
                // Adding a key that is already present throws ArgumentException when this getter
                // runs, as in the other two tables.
                return new Dictionary<byte, IConvertRule>
                {
                    {0x00, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x01, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x02, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x03, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x04, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x05, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x06, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x07, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x08, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x09, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0A, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0B, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0C, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0D, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    {0x0E, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                    { 0x0F, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)}
                };
            }
        }
    }
}
