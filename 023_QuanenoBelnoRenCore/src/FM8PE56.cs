/*
 * Builds the FM8PE56 lookup table that links each supported MaskRomId to a conversion-definition
 * object, layered on the behaviour inherited from FM8PE53. Every entry is constructed from the
 * inherited MoveRegisterTable, RegisterStatus and Config values. Several IDs share one definition
 * class, yet each ID still gets its own separate instance.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Derives from FM8PE53 and overrides only the rule collection, so all other behaviour comes
    /// from the base class.
    /// </summary>
    internal class FM8PE56 : FM8PE53
    {
        /// <summary>
        /// As an expression-bodied property, each read creates a new dictionary and 25 new
        /// definition objects, passing whatever MoveRegisterTable, RegisterStatus and Config hold
        /// at that moment. IDs are grouped by class: for example, NY8A050D, NY8A050F and NY8A052F
        /// all use FM8PE56_NY8A050D, while NY8A056D uses FM8PE56_NY8A054D. Adding any key a second
        /// time would make the collection initializer throw ArgumentException on every read.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>
        {
            {MaskRomId.NY8A050D, new FM8PE56_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A050F, new FM8PE56_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052F, new FM8PE56_NY8A050D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051A, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051D, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A051F, new FM8PE56_NY8A051C(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052D, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052I, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052J, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052P, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053B, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055B, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055C, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055D, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055E, new FM8PE56_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A052E, new FM8PE56_NY8A052E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053A, new FM8PE56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A053D, new FM8PE56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054D, new FM8PE56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055F, new FM8PE56_NY8A053A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054A, new FM8PE56_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A056D, new FM8PE56_NY8A054D(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A054E, new FM8PE56_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A055A, new FM8PE56_NY8A054E(MoveRegisterTable, RegisterStatus, Config) },
            {MaskRomId.NY8A056A, new FM8PE56_NY8A056A(MoveRegisterTable, RegisterStatus, Config) },
        };


        /// <summary>
        /// The parameterless constructor does nothing beyond running the FM8PE53 constructor.
        /// </summary>
        public FM8PE56() : base() { }
    }
}
