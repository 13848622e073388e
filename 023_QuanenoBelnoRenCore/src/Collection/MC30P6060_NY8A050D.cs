/*
 * Supplies the conversion rule for each register of a second pairing of device types, built the
 * same way as MC30P6040_NY8A056A. The constructor passes the move register table, the register
 * status map and the config to AbstractConversionDefinition. The three overridden tables read them
 * back when they build new rule objects. RegisterF and RegisterS match that class entry for entry.
 * RegisterR differs only at registers 5, 6, 8, 9, 10, 12, 14, 15 and 70.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    // Sinomcu兼容转换
    class MC30P6060_NY8A050D : AbstractConversionDefinition
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="moveRegisterTable">移动寄存器表</param>
        /// <param name="registerStatus">寄存器状态</param>
        internal MC30P6060_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
        #endregion

        /// <summary>
        /// Table for the R registers, with the same 32 keys as MC30P6040_NY8A056A: 0–15 and 64–79
        /// (0x40–0x4F), and none for 16–63. Here 16 entries use Rule_Move_R, 8 use Rule_UnMove and
        /// 8 use Rule_Sinomcu_* classes.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a new dictionary and new rule instances on every read; only the shared
            // RegisterStatus, Config and MoveRegisterTable carry state between reads.
            get
            {
                // Differences from MC30P6040_NY8A056A: register 5 uses Rule_Move_R instead of
                // Rule_UnMove, and register 8 uses Rule_UnMove with 0xF7 instead of
                // Rule_Sinomcu_R8_Second. Registers 6, 9 and 10 pass 0xFF instead of 0x3F. RC
                // passes 0x3F instead of 0x37, RE 0x7F instead of 0x07, RF 0xFF instead of 0x87,
                // and R46 0xFF instead of 0x3F. A duplicate key added here throws
                // ArgumentException at read time.
                return new Dictionary<byte, IConvertRule>
                {
                    {0, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {1, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {2, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {3, new Rule_Sinomcu_R3(RegisterStatus,Config,0x7F,false)},
                    {4, new Rule_Sinomcu_R4(RegisterStatus,Config)},
                    {5, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {6, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {7, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {8, new Rule_UnMove(RegisterStatus,Config,0xF7)},
                    {9, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {10, new Rule_UnMove(RegisterStatus,Config,0xFF)},
                    {11, new Rule_UnMove(RegisterStatus,Config,0x70)},
                    {12, new Rule_Sinomcu_RC(RegisterStatus,Config,0x3F,false)},
                    {13, new Rule_Sinomcu_RD(RegisterStatus,Config,0x3F,false)},
                    {14, new Rule_Sinomcu_RE(RegisterStatus,Config,0x7F)},
                    {15, new Rule_Sinomcu_RF(RegisterStatus,Config,0xFF,false)},
                    {64, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {65, new Rule_Sinomcu_R41(RegisterStatus,Config)},
                    {66, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {67, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {68, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {69, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                    {70, new Rule_Sinomcu_R46(RegisterStatus,Config,0xFF,false)},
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
        /// Table for the F registers: keys 0x00–0x0F, all 16 mapped to Rule_Move_F, the same as in
        /// MC30P6040_NY8A056A; there is no entry from 0x10 up.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Each access returns a new dictionary with new Rule_Move_F instances.
            get
            {

                // The constructor calls are identical, so each rule learns its register only
                // through the key it is looked up by.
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
        /// Table for the S registers: keys 0x00–0x0F, all mapped to Rule_Move_S, the same as in
        /// MC30P6040_NY8A056A.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Rebuilt on every access, like the other two tables.
            get
            {
                // All 16 entries share MoveRegisterTable, RegisterStatus and Config; a repeated
                // key would throw ArgumentException when the getter runs.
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
