/*
 * Keeps the conversion path of AM8EB153X and its ancestors intact and changes one thing, the
 * register definition used for each target chip. All thirteen targets of AM8EB153X are listed
 * again, each mapped to an AM8EB156X definition.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Conversion handler for AM8EB156X source programs: the instruction rules of
    /// AM8EB153X, with the register definitions of this body.
    /// </summary>
    internal class AM8EB156X : AM8EB153X
    {
        /// <summary>
        /// A new dictionary and thirteen new definitions are created on every read, each built with
        /// the values MoveRegisterTable, RegisterStatus and Config hold at that moment. A chip
        /// missing from this table would get no register rule for this body.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            { MaskRomId.NY8A050D, new AM8EB156X_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051A, new AM8EB156X_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051B, new AM8EB156X_NY8A051B(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051H, new AM8EB156X_NY8A051H(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051J, new AM8EB156X_NY8A051J(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A051L, new AM8EB156X_NY8A051L(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A052E, new AM8EB156X_NY8A052E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A053A, new AM8EB156X_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A053E, new AM8EB156X_NY8A053E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054A, new AM8EB156X_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054D, new AM8EB156X_NY8A054D(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A054E, new AM8EB156X_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            { MaskRomId.NY8A056A, new AM8EB156X_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
