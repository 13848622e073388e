/*
 * Supplies the FM8PE57 table that links each supported MaskRomId to a conversion-definition
 * object, built from the inherited MoveRegisterTable, RegisterStatus and Config. It lists the same
 * 25 IDs, grouped the same way as in FM8PE56. The differences are that it uses FM8PE57-prefixed
 * definition classes and inherits from FM8PE55.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Only the rule collection is overridden. No constructor is declared, so C# supplies a default
    /// one that calls FM8PE55's parameterless constructor.
    /// </summary>
    internal class FM8PE57 : FM8PE55
    {
        /// <summary>
        /// Every read builds a fresh dictionary and fresh definition instances, so callers get
        /// different objects on each read, and state changed on one instance does not carry over to
        /// the next read. The class choice does not always follow the ID: NY8A051F maps to
        /// FM8PE57_NY8A051C, NY8A054D to FM8PE57_NY8A053A, and NY8A056D to FM8PE57_NY8A054D. A
        /// duplicate key would throw ArgumentException whenever the property is read.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            {MaskRomId.NY8A050D, new FM8PE57_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A050F, new FM8PE57_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052F, new FM8PE57_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051A, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051D, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051F, new FM8PE57_NY8A051C(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052D, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052I, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052J, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052P, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053B, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055B, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055C, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055D, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055E, new FM8PE57_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052E, new FM8PE57_NY8A052E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053A, new FM8PE57_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053D, new FM8PE57_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054D, new FM8PE57_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055F, new FM8PE57_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054A, new FM8PE57_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A056D, new FM8PE57_NY8A054D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054E, new FM8PE57_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055A, new FM8PE57_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A056A, new FM8PE57_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
        };
    }
}
