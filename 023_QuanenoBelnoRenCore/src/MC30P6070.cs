/*
 * Gives the MC30P6070 body its table from target MaskRomId to register-conversion rules. Each rule
 * is built with the body's MoveRegisterTable, RegisterStatus and Config from AbstractSinomcuBody,
 * so the rules and the body act on the same state. Targets are grouped as in the MC30P6040 table,
 * with MC30P6070_ rule classes in place of MC30P6040_ ones: 25 keys over 11 classes.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MC30P6070
    /// </summary>
    internal class MC30P6070 : AbstractSinomcuBody
    {
        /// <inheritdoc />
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            // Every read allocates a new dictionary and new rules. A caller that needs a stable
            // rule object across several conversion steps must keep the instance it got first.
            get
            {
                // Here NY8A051L through NY8A051Q all use the NY8A051F rules, not NY8A051J as in
                // the MC30P6060 and MC30P6080 tables. For example, looking up MC30P6040_NY8A051N
                // gives an MC30P6070_NY8A051F. NY8A050E and NY8A050G share NY8A050D, NY8A051B, D,
                // E and J share NY8A051A, and NY8A054F shares NY8A054E. Keys must stay unique, or
                // the initializer throws ArgumentException on read.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>
                {
                    {MaskRomId.MC30P6040_NY8A050D, new MC30P6070_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050E, new MC30P6070_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050G, new MC30P6070_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051A, new MC30P6070_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051B, new MC30P6070_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051C, new MC30P6070_NY8A051C(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051D, new MC30P6070_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051E, new MC30P6070_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051F, new MC30P6070_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051J, new MC30P6070_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051L, new MC30P6070_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051M, new MC30P6070_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051N, new MC30P6070_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051P, new MC30P6070_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051Q, new MC30P6070_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A052E, new MC30P6070_NY8A052E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053A, new MC30P6070_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053B, new MC30P6070_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053D, new MC30P6070_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053E, new MC30P6070_NY8A053E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054A, new MC30P6070_NY8A054A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054D, new MC30P6070_NY8A054D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054E, new MC30P6070_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054F, new MC30P6070_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A056A, new MC30P6070_NY8A056A(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
