/*
 * Maps register numbers 0 through 15 to conversion rule objects in three tables, RegisterR,
 * RegisterF and RegisterS, which override members of the shared base definition. All rules draw on
 * the inherited MoveRegisterTable, RegisterStatus and Config, and the constructor hands its three
 * arguments to the base constructor. The generic Move rules cover most keys. The exceptions sit in
 * the R table at keys 0–4 and 6 and in the STATUS table at key 6, while the F table has none, and
 * each property read builds a new dictionary with new rule instances.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// レジスター変換規則(PIC12F508→NY8A051A系)
    /// </summary>
    internal class PIC12F508_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// 個別レジスター変換規則(R)
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // No field caches the table, so each read creates sixteen new rules, and a caller
            // comparing two reads sees different instances.
            get
            {
                // Keys 0–2 use Rule_UnMove with 0xff, while key 6 uses Rule_UnMove with 0x3f, so
                // the byte argument is set per entry rather than shared. Key 3 takes
                // Rule_Microchip_R3_First with 0xbf and false, key 4 takes Rule_Microchip_R4_First
                // with only status and config, and keys 5 and 7–15 take Rule_Move_R. A repeated
                // key would make Dictionary.Add throw ArgumentException when the getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 00, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 01, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 02, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 03, new Rule_Microchip_R3_First(RegisterStatus, Config, 0xbf, false) },
                    { 04, new Rule_Microchip_R4_First(RegisterStatus, Config) },
                    { 05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 06, new Rule_UnMove(RegisterStatus, Config, 0x3f) },
                    { 07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
        /// <summary>
        /// 個別レジスター変換規則(F)
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Rebuilt on every read, like the R table, with no instance kept between reads.
            get
            {
                // All sixteen keys use Rule_Move_F with the same three inherited arguments. Key 6,
                // which has its own rules in the R and STATUS tables, gets no special handling
                // here.
                return new Dictionary<byte, IConvertRule>
                {
                    { 00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 06, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
        /// <summary>
        /// 個別レジスター変換規則(STATUS)
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // Rebuilt on every read, with new rule instances created each time the property is
            // accessed.
            get
            {
                // Key 6 is the only exception: it takes Rule_Microchip_S6 with 0x3f and false and
                // no MoveRegisterTable, while keys 0–5 and 7–15 take Rule_Move_S. A lookup of key
                // 6 therefore returns a Rule_Microchip_S6, and key 5 returns a Rule_Move_S.
                return new Dictionary<byte, IConvertRule>
                {
                    { 00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 06, new Rule_Microchip_S6(RegisterStatus, Config, 0x3f, false) },
                    { 07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 10, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 11, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 12, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 13, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 14, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 15, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">移動レジスター</param>
        /// <param name="registerStatus">RP0/RP1</param>
        /// <param name="config">変換設定</param>
        internal PIC12F508_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,Dictionary<RegisterTypes, List<bool>> registerStatus,ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
    }
}
