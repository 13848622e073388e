/*
 * Defines a variant of MC30P6040_NY8A054D whose RegisterR table differs from its parent's only at
 * key 8, where Rule_Sinomcu_R8_Fifth takes the place of Rule_Sinomcu_R8_Second. RegisterF and
 * RegisterS are not overridden, so they come from MC30P6040_NY8A054A through the inheritance
 * chain. Every other R entry is repeated here unchanged, including the 0xBF argument at key 10 and
 * the 0x27 arguments at keys 14 and 15 that MC30P6040_NY8A054D introduced.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Third level below AbstractConversionDefinition, after MC30P6040_NY8A054A and
    /// MC30P6040_NY8A054D. Reading RegisterR on an instance of this class reaches this override,
    /// not either parent's.
    /// </summary>
    internal class MC30P6040_NY8A054E : MC30P6040_NY8A054D
    {
        /// <summary>
        /// Passes its arguments up through both parent constructors unchanged. All rules built
        /// below read the same RegisterStatus and Config, and the move rules also read
        /// MoveRegisterTable.
        /// </summary>
        internal MC30P6040_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, 
                                    Dictionary<RegisterTypes, List<bool>> registerStatus, 
                                    ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }


        /// <summary>
        /// Restated in full instead of adjusting base.RegisterR, so edits to either parent's R
        /// table do not carry over. A change meant for all three definitions has to be made in each
        /// file.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // Rule_Sinomcu_R8_Fifth is built with RegisterStatus and Config only, like the key
                // 8 rule it replaces, and takes no byte argument or flag. Each read returns a new
                // dictionary and new rule objects.
                return new Dictionary<byte, IConvertRule>(){
                    { 0, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 1, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 2, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 3, new Rule_Sinomcu_R3(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 4, new Rule_Sinomcu_R4(this.RegisterStatus, this.Config) },
                    { 5, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 6, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    { 7, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },

                    { 8, new Rule_Sinomcu_R8_Fifth(this.RegisterStatus, this.Config) },
                    { 9, new Rule_UnMove(this.RegisterStatus, this.Config, 0x3F) },
                    { 10, new Rule_UnMove(this.RegisterStatus, this.Config, 0xBF) },
                    { 11, new Rule_UnMove(this.RegisterStatus, this.Config, 0x70) },
                    { 12, new Rule_Sinomcu_RC(this.RegisterStatus, this.Config, 0xF7, false) },
                    { 13, new Rule_Sinomcu_RD(this.RegisterStatus, this.Config, 0xFF, false) },
                    { 14, new Rule_Sinomcu_RE(this.RegisterStatus, this.Config, 0x27) },
                    { 15, new Rule_Sinomcu_RF(this.RegisterStatus, this.Config, 0x27, false) },

                    { 64, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 65, new Rule_Sinomcu_R41(this.RegisterStatus, this.Config) },
                    { 66, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 67, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 68, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 69, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 70, new Rule_Sinomcu_R46(this.RegisterStatus, this.Config, 0x3F, false) },
                    { 71, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },

                    { 72, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 73, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 74, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 75, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 76, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 77, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 78, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 79, new Rule_Move_R(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                };
            }
        }
    }
}
