/*
 * Gives the PIC16C56 its own mapping from mask ROM id to conversion definition by overriding the
 * table inherited from PIC16C54, so code that reads ConvertRegisterRuleCollections on a PIC16C56
 * instance sees these entries. Every definition receives the same MoveRegisterTable,
 * RegisterStatus and Config values. Because the property uses =>, each read constructs a new
 * dictionary and new definition objects rather than returning a stored one.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Of the 25 ids listed, the definition chosen follows the id family. The first 15 NY8A051 ids
    /// map to PIC16C56_NY8A051A, while NY8A051BAGWP maps to PIC16C56_NY8A052E instead. The four
    /// NY8A053 ids map to PIC16C56_NY8A053A, the four NY8A054 ids to PIC16C56_NY8A054A, and
    /// NY8A056AGWP to PIC16C56_NY8A056A. For example, looking up NY8A053ACGWP yields a
    /// PIC16C56_NY8A053A. Keys must stay unique, because a repeated id makes the initializer's Add
    /// throw each time the property is read.
    /// </summary>
    class PIC16C56 : PIC16C54
    {
        /// <summary>
        /// Conversion information of PIC16C56 corresponding to each MASK ROM type
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections =>
            new Dictionary<MaskRomId, AbstractConversionDefinition>() {
                {MaskRomId.NY8A051AGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051BGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051DGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051EAGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051FAGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051FBGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051GAGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051HBGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051HCGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051IAGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051JBGWP, new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051KDGWP,
                    new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051LDGWP,
                    new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051LQGWP,
                    new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051MAGWP,
                    new PIC16C56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051BAGWP,
                    new PIC16C56_NY8A052E(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053AGWP,
                    new PIC16C56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053AAGWP,
                    new PIC16C56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053ACGWP,
                    new PIC16C56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053BAGWP,
                    new PIC16C56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054AGWP,
                    new PIC16C56_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054BAGWP,
                    new PIC16C56_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054DAGWP,
                    new PIC16C56_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054WKGWP,
                    new PIC16C56_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A056AGWP,
                    new PIC16C56_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
            };
    }
}
