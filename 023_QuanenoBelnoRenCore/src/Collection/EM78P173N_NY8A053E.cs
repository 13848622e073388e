/*
 * Takes RegisterR and RegisterS from EM78P173N_NY8A053A and supplies its own RegisterF. That table
 * matches the base version entry for entry, except that key 0xE passes 0xD3 instead of 0xF7 to
 * Rule_Elan_FE_First.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Inheriting the R and S tables means edits to them in EM78P173N_NY8A053A show up here as
    /// well. RegisterF is a full copy, so a change to the base RegisterF is not seen here.
    /// </summary>
    internal class EM78P173N_NY8A053E : EM78P173N_NY8A053A
    {
        /// <summary>
        /// Adds no state. The arguments pass through EM78P173N_NY8A053A and on to
        /// AbstractConversionDefinition.
        /// </summary>
        internal EM78P173N_NY8A053E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) :base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // Like the base getter, this builds a new dictionary and sixteen new rule objects
                // on each read, with all keys 0x0–0xF present.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x1, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x2, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x3, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x4, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x5, new Rule_UnMove(RegisterStatus, this.Config, 0x0F) },
                    { 0x6, new Rule_UnMove(RegisterStatus, this.Config, 0xFF) },
                    { 0x7, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x8, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0x9, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xA, new Rule_Move_F(MoveRegisterTable,RegisterStatus,this.Config)},
                    { 0xB, new Rule_Elan_FB_Second(RegisterStatus,this.Config, 0x08, true) },
                    { 0xC, new Rule_UnMove(RegisterStatus, this.Config, 0xF7) },
                    { 0xD, new Rule_Elan_FD_Second(RegisterStatus, this.Config, 0x8, true) },
                    { 0xE, new Rule_Elan_FE_First(RegisterStatus, this.Config, 0xD3, false) },
                    { 0xF, new Rule_Elan_FF_First(RegisterStatus, this.Config) },
                };
            }
        }
    }
}
