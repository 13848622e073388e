/*
 * Maps each supported mask ROM id to the conversion definition the PIC12F509 uses for that target,
 * replacing the table the PIC12F508 base provides through an overridden property. Every definition
 * is built from the same three values the class reads from members it does not declare itself,
 * MoveRegisterTable, RegisterStatus and Config, so all entries share whatever those hold. Because
 * the property is expression-bodied, each read builds a fresh dictionary and fresh definition
 * objects rather than returning a stored one.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Differs from PIC12F508 only in this table, which lists 25 mask ROM ids. The four NY8A054 ids
    /// (NY8A054AGWP, NY8A054BAGWP, NY8A054DAGWP, NY8A054WKGWP) get PIC12F509_NY8A054A, and the
    /// other 21 get PIC12F509_NY8A051A, including the NY8A053 ids and NY8A056AGWP. Each key must
    /// appear once, since the collection initializer calls Add and a repeated id would make every
    /// read of the property throw. An id left out of the list has no entry in this table at all.
    /// </summary>
    class PIC12F509 : PIC12F508
    {
        /// <summary>
        /// Conversion information of PIC12F509 corresponding to each MASK ROM type
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections =>
            new Dictionary<MaskRomId, AbstractConversionDefinition>() {
                {MaskRomId.NY8A051AGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051BGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051DGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051EAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051FAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051FBGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051GAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051HBGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051HCGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051IAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051JBGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051KDGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051LDGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051LQGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051MAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A051BAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053AGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053AAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053ACGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A053BAGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054AGWP, new PIC12F509_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054BAGWP, new PIC12F509_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054DAGWP, new PIC12F509_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A054WKGWP, new PIC12F509_NY8A054A(MoveRegisterTable, RegisterStatus, Config) },
                {MaskRomId.NY8A056AGWP, new PIC12F509_NY8A051A(MoveRegisterTable, RegisterStatus, Config) },
            };
    }
}
