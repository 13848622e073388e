using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// EM78P153S 変換クラス
    /// </summary>
    internal class EM78P153S : EM78P153K
    {
        /// <summary>
        /// 対象とするマスクロムIDと、マスクロムIDに対応するレジスタ変換規則のDictionaryを返します。
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            //NY8A050D
            {MaskRomId.NY8A050D_FE,  new EM78P153S_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A050D_F1,  new EM78P153S_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A050D_F2,  new EM78P153S_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },

            //NY8A051A
            {MaskRomId.NY8A051A_AE,  new EM78P153S_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051A_B3,  new EM78P153S_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051A_B5,  new EM78P153S_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051A_B8,  new EM78P153S_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },

            //NY8A051E
            {MaskRomId.NY8A051E_BF,  new EM78P153S_NY8A051E(MoveRegisterTable, RegisterStatus, Config) },
            //NY8A051F
            {MaskRomId.NY8A051F_C0,  new EM78P153S_NY8A051F(MoveRegisterTable, RegisterStatus, Config) },
            //NY8A051E
            {MaskRomId.NY8A051E_C2,  new EM78P153S_NY8A051E(MoveRegisterTable, RegisterStatus, Config) },

            //NY8A051H
            {MaskRomId.NY8A051H_C5,  new EM78P153S_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051H_CD,  new EM78P153S_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051H_CE,  new EM78P153S_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051H_CF,  new EM78P153S_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051H_D0,  new EM78P153S_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },

            //NY8A053A
            {MaskRomId.NY8A053A_A1,  new EM78P153S_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052E_CA,  new EM78P153S_NY8A052E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053A_A5,  new EM78P153S_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053A_AE,  new EM78P153S_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },

            //NY8A053E
            {MaskRomId.NY8A053E_B5,  new EM78P153S_NY8A053E(MoveRegisterTable, RegisterStatus, Config) },
            //NY8A054A
            {MaskRomId.NY8A054A_BF,  new EM78P153S_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
            //NY8A054D
            {MaskRomId.NY8A054D_C1,  new EM78P153S_NY8A054D(MoveRegisterTable, RegisterStatus, Config) },
            //NY8A054E
            {MaskRomId.NY8A054E_C6,  new EM78P153S_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054E_D3,  new EM78P153S_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            //NY8A056A
            {MaskRomId.NY8A056A_A2,  new EM78P153S_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
