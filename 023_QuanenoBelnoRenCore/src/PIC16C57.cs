/*
 * Reuses the PIC16C54 conversion unchanged and differs only in the register-conversion table. The
 * same target ids and the same grouping pick the PIC16C57 definition classes instead. Instruction
 * mapping, per-instruction rules and ConvertAction all come from PIC16C54.
 */
namespace Quaneno.BelnoRen.Core {
    using Rule;
    using System.Collections.Generic;
    using Quaneno.Core;
    using Collection;

    /// <summary>
    /// 対象型番:HT80C4857
    /// 対象型番:HT80C3857
    /// Target IC QUANENO_PIC_Body_Define
    /// 該当IP:HT80C4857-MSKIP-0.8-SLD-CN1-GDS2
    /// </summary>
    internal class PIC16C57 : PIC16C54 {
        /// <summary>
        /// Has the same 25 keys and grouping as the base table. The fifteen NY8A051A ids and K1,
        /// the B, D2, F2 and L1 group, the G, I, J and S group, and C1 map to the PIC16C57 051A,
        /// 052E, 053A, 054A and 056A definitions. The dictionary is rebuilt on every read with the
        /// current MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>() {
            {MaskRomId.NY8A051A_A, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_C, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_E, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_0, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_4, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_6, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_D, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_K, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_L, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_R, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_U, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_D1, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_E1, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_F1, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_G1, new PIC16C57_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_K1, new PIC16C57_NY8A052E(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_B, new PIC16C57_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_D2, new PIC16C57_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_F2, new PIC16C57_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_L1, new PIC16C57_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_G, new PIC16C57_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_I, new PIC16C57_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_J, new PIC16C57_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_S, new PIC16C57_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.NY8A051A_C1, new PIC16C57_NY8A056A(MoveRegisterTable,RegisterStatus,Config)},
        };
    }
}
