/*
 * Maps each target MaskRomId to the register-conversion rules for the MC30P6060 body. Every rule
 * is handed the MoveRegisterTable, RegisterStatus and Config held by AbstractSinomcuBody, so the
 * rules work on that shared state. The keys keep the MC30P6040_ prefix, so the same enum members
 * select a target here as in the sibling bodies. The table has 25 keys served by 12 rule classes.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MC30P6060
    /// </summary>
    internal class MC30P6060 : AbstractSinomcuBody
    {
        /// <inheritdoc />
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            // A fresh dictionary and fresh rule objects are created on each read. Nothing is
            // cached, so repeated reads cost allocations and yield distinct instances.
            get
            {
                // Unlike the MC30P6040 table, NY8A051N, NY8A051P and NY8A051Q resolve to the
                // NY8A051J rule class, while the NY8A051J key itself resolves to NY8A051A. For
                // example, a lookup of MC30P6040_NY8A051P yields an MC30P6060_NY8A051J object.
                // NY8A054F reuses NY8A054E, and NY8A053B and NY8A053D reuse NY8A053A. Adding a key
                // twice would throw ArgumentException whenever the property is read.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>
                {
                    {MaskRomId.MC30P6040_NY8A050D, new MC30P6060_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050E, new MC30P6060_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050G, new MC30P6060_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051A, new MC30P6060_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051B, new MC30P6060_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051C, new MC30P6060_NY8A051C(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051D, new MC30P6060_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051E, new MC30P6060_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051F, new MC30P6060_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051J, new MC30P6060_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051L, new MC30P6060_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051M, new MC30P6060_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051N, new MC30P6060_NY8A051J(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051P, new MC30P6060_NY8A051J(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051Q, new MC30P6060_NY8A051J(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A052E, new MC30P6060_NY8A052E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053A, new MC30P6060_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053B, new MC30P6060_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053D, new MC30P6060_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053E, new MC30P6060_NY8A053E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054A, new MC30P6060_NY8A054A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054D, new MC30P6060_NY8A054D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054E, new MC30P6060_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054F, new MC30P6060_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A056A, new MC30P6060_NY8A056A(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
