/*
 * Specialises the FM8PE53 converter by replacing only its MaskRomId-to-conversion-definition
 * table. Every conversion step comes from the base class.
 */
namespace Quaneno.BelnoRen.Core{
    using Collection;
    using Quaneno.Core;
    using System.Collections.Generic;
    /// <summary>
    /// No conversion routine is overridden; the table below is the only member that differs from
    /// FM8PE53.
    /// </summary>
    internal class FM8PE513:FM8PE53{
        /// <summary>
        /// Built anew on each read, handing every definition the same MoveRegisterTable,
        /// RegisterStatus and Config. Most ids share one of a few definition types: MASKROM000 and
        /// MASKROM004 both use NY8A051A, while MASKROM006 uses NY8A051C and MASKROM017 uses
        /// NY8A054D. A MaskRomId not listed has no entry in this table, so only these ids can be
        /// looked up.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections => new Dictionary<MaskRomId, AbstractConversionDefinition>(){
            {MaskRomId.OTPROM006,new FM8PE513_NY8A050D(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.OTPROM018,new FM8PE513_NY8A050D(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.OTPROM008,new FM8PE513_NY8A050D(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM000,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM004,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM006,new FM8PE513_NY8A051C(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM013,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM019,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM020,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM026,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM037,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM045,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM046,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM047,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM048,new FM8PE513_NY8A051A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM042,new FM8PE513_NY8A052E(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM001,new FM8PE513_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM005,new FM8PE513_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM014,new FM8PE513_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM021,new FM8PE513_NY8A053A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM015,new FM8PE513_NY8A054A(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM017,new FM8PE513_NY8A054D(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM030,new FM8PE513_NY8A054E(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM051,new FM8PE513_NY8A054E(MoveRegisterTable,RegisterStatus,Config)},
            {MaskRomId.MASKROM002,new FM8PE513_NY8A056A(MoveRegisterTable,RegisterStatus,Config)}
        };
    }
}
