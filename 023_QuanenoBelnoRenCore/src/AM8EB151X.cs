/*
 * Reuses every AM8EB150X instruction rule and the ConvertAction check, and replaces only the table
 * that maps each target chip to its register definition. The override swaps the whole table, so no
 * base entry carries over: NY8A052E, listed by AM8EB150X, has no entry here.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Conversion handler for AM8EB151X source programs: the instruction rules of
    /// AM8EB150X, with the register definitions of this body.
    /// </summary>
    internal class AM8EB151X : AM8EB150X
    {
        /// <summary>
        /// Rebuilt on each read, passing the current MoveRegisterTable, RegisterStatus and Config
        /// to twelve new definitions. A repeated MaskRomId key would throw ArgumentException on
        /// that read.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            { MaskRomId.NY8A050D, new AM8EB151X_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051A, new AM8EB151X_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051B, new AM8EB151X_NY8A051B(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051H, new AM8EB151X_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051J, new AM8EB151X_NY8A051J(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051L, new AM8EB151X_NY8A051L(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A053A, new AM8EB151X_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A053E, new AM8EB151X_NY8A053E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054A, new AM8EB151X_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054D, new AM8EB151X_NY8A054D(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054E, new AM8EB151X_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A056A, new AM8EB151X_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
