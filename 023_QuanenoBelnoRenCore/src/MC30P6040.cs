/*
 * Supplies the MC30P6040 body's table that maps each target MaskRomId to the conversion rules used
 * to rewrite its registers. AbstractSinomcuBody provides MoveRegisterTable, RegisterStatus and
 * Config. Every rule object built here receives those same three, so the rules work on state held
 * by the body. The table has 25 keys served by 11 rule classes, because several targets reuse one
 * class.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MC30P6040
    /// </summary>
    internal class MC30P6040 : AbstractSinomcuBody
    {
        /// <inheritdoc />
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            // Each read builds a new dictionary with new rule objects. A caller that reads the
            // property twice gets different instances, so it should keep the first result if
            // object identity matters between steps.
            get
            {
                // Keys must be unique, because a repeated key in this initializer throws
                // ArgumentException on every read. Several variants share a class: NY8A050E and
                // NY8A050G use the NY8A050D rules, NY8A051B, D, E and J use NY8A051A, and NY8A051L
                // through NY8A051Q use NY8A051F. For example, MC30P6040_NY8A051B yields an
                // MC30P6040_NY8A051A object. A target not listed has no entry in the table.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>
                {
                    {MaskRomId.MC30P6040_NY8A050D, new MC30P6040_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050E, new MC30P6040_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050G, new MC30P6040_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051A, new MC30P6040_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051B, new MC30P6040_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051C, new MC30P6040_NY8A051C(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051D, new MC30P6040_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051E, new MC30P6040_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051F, new MC30P6040_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051J, new MC30P6040_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051L, new MC30P6040_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051M, new MC30P6040_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051N, new MC30P6040_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051P, new MC30P6040_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051Q, new MC30P6040_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A052E, new MC30P6040_NY8A052E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053A, new MC30P6040_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053B, new MC30P6040_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053D, new MC30P6040_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053E, new MC30P6040_NY8A053E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054A, new MC30P6040_NY8A054A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054D, new MC30P6040_NY8A054D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054E, new MC30P6040_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054F, new MC30P6040_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A056A, new MC30P6040_NY8A056A(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
