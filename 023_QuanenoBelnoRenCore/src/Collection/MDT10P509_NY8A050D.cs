/*
 * Supplies a conversion definition to the shared base class by overriding three properties,
 * RegisterR, RegisterF and RegisterS, each mapping register numbers 0 through 15 to a rule object.
 * Every rule is built from the inherited MoveRegisterTable, RegisterStatus and Config, and the
 * constructor passes its three arguments straight to the base constructor. Most entries use the
 * generic Move rules. The exceptions are in the R table at keys 0–4 and 6 and in the F table at
 * key 6, and each property read builds a fresh dictionary with fresh rule instances.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// レジスター変換規則(MDT10P509→NY8A050D系)
    /// </summary>
    internal class MDT10P509_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// 個別レジスター変換規則(R)
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // No field caches this table, so every read of RegisterR returns a new dictionary
            // holding sixteen new rule objects. A caller that reads it twice gets two independent
            // sets, and any state a rule holds is not carried from one read to the next.
            get
            {
                // Keys 0, 1, 2 and 6 take Rule_UnMove with 0xff, and keys 5 and 7–15 take
                // Rule_Move_R. Keys 3 and 4 take Rule_MiconDesign_R3 with 0x3f and
                // Rule_MiconDesign_R4 with 0xc0, which also receive opposite boolean flags, false
                // and true. Keys must stay unique, because a duplicate in a collection initializer
                // makes Dictionary.Add throw ArgumentException when the getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 00, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 01, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 02, new Rule_UnMove(RegisterStatus, Config, 0xff) },
                    { 03, new Rule_MiconDesign_R3(RegisterStatus, Config, 0x3f, false) },
                    { 04, new Rule_MiconDesign_R4(RegisterStatus, Config, 0xc0, true) },
                    { 05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 06, new Rule_UnMove(RegisterStatus, Config, 0xff) },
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
            // Like RegisterR, this getter rebuilds the dictionary and all sixteen rule instances
            // each time it is read.
            get
            {
                // Only key 6 leaves the Move path: it takes Rule_UnMove with 0xff and no
                // MoveRegisterTable, while keys 0–5 and 7–15 use Rule_Move_F with the same three
                // inherited arguments. A lookup of key 6 therefore yields a Rule_UnMove, and key 7
                // yields a Rule_Move_F.
                return new Dictionary<byte, IConvertRule>
                {
                    { 00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 06, new Rule_UnMove(RegisterStatus, Config, 0xff) },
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
            // Rebuilt on each read, as with the other two tables, so no instance is shared between
            // reads.
            get
            {
                // Every key from 0 to 15 maps to Rule_Move_S, so the STATUS table has no
                // per-register exception here. This differs from key 6 in the F table and keys 0–4
                // and 6 in the R table.
                return new Dictionary<byte, IConvertRule>
                {
                    { 00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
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
        internal MDT10P509_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,Dictionary<RegisterTypes, List<bool>> registerStatus,ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }
    }
}
