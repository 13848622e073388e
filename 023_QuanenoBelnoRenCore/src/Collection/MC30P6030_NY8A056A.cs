/*
 * Supplies three lookup tables that map a register address byte to the IConvertRule object that
 * handles it. RegisterR covers addresses 0x00–0x0F and 0x40–0x4F and mixes three kinds of entry:
 * rules built with a fixed byte argument and no move table, rules that take the shared
 * MoveRegisterTable, and dedicated per-register rule types. RegisterF and RegisterS map 0x00–0x0F
 * uniformly to the F and S move rules. Every rule receives the same RegisterStatus and Config from
 * the base class, so any state those rules touch is shared across all three tables.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Only the constructor and the three table properties are defined here, and the constructor
    /// adds nothing, so all per-instance state lives in the base class.
    /// </summary>
    class MC30P6030_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes the move table, register status map and config straight to the base constructor;
        /// the properties below read them back through MoveRegisterTable, RegisterStatus and Config
        /// each time a table is built.
        /// </summary>
        internal MC30P6030_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Keyed by register address; addresses 0x10 through 0x3F have no entry here. In the low
        /// block, 0x00, 0x01, 0x02 and 0x09 use the unmoved rule with argument 0xFF, while 0x05,
        /// 0x06, 0x08, 0x0A and 0x0B pass other values; 0x07 is the only move rule in that block.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a fresh dictionary and fresh rule objects on every read, so two reads of this
            // property give two separate sets of rule instances.
            get
            {
                // The collection initializer calls Add for each pair, so listing an address twice
                // would throw ArgumentException when the getter runs; keep each key unique.
                Dictionary<byte, IConvertRule> data = new Dictionary<byte, IConvertRule>
                {
                    // R3,R12,R13与映射关系一致未考虑不相同的一面
                    //  可能导致隐患：源代码中出现该寄存器则直接导致结论不同
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus,Config, 0x7F,false) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xF7)},                 //  various
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },   //  INDFx
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xD3)},                 //  Rx
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x0A,new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    {0x0B,new Rule_UnMove(RegisterStatus, Config, 0x7F) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0xF7,false) },      //  PxDIR
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0xF7,false) },      //  PxIO
                    {0x0E,new Rule_Sinomcu_RE(RegisterStatus,Config, 0x07) },
                    {0x0F,new Rule_Sinomcu_RF(RegisterStatus,Config, 0x87,false) },

                    //3905 UD-03010
                    { (byte)0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },//SOMCU注讹为0
                    { (byte)0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x45, new Rule_Sinomcu_R45(RegisterStatus,Config,0x0F,false) },//存在风险2025-7-3 保持不变
                    { (byte)0x46, new Rule_Sinomcu_R46(RegisterStatus,Config,0xF7,false) },//存在风险2025-7-3 保持不变
                    { (byte)0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { (byte)0x4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
                    { (byte)0x4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
                    { (byte)0x4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
                    { (byte)0x4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
                    { (byte)0x4F, new Rule_Sinomcu_R4F(RegisterStatus,Config)},

                };
                // Returns the table just built; in its 0x40 block, 0x41, 0x45, 0x46 and 0x4B
                // through 0x4F use dedicated rule types, with 0x45 and 0x46 also given byte
                // arguments 0x0F and 0xF7, and the remaining eight addresses use the R move rule.
                return data;
            }
        }

        /// <summary>
        /// Every address from 0x00 to 0x0F gets its own Rule_Move_F instance built from the same
        /// three base values, so this table treats all sixteen addresses alike; like RegisterR, it
        /// is rebuilt on each read.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF { get => new Dictionary<byte, IConvertRule>
        {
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
            { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }
        }; }
        /// <summary>
        /// Works like RegisterF for the S table: sixteen Rule_Move_S entries for 0x00–0x0F, each
        /// created anew per read and each sharing MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS { get => new Dictionary<byte, IConvertRule>
        {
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
            { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
        }; }

    }
}
