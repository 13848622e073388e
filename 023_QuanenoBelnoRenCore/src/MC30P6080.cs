/*
 * Defines the MC30P6080 body's register-conversion table, with one entry per target MaskRomId.
 * Each rule object gets the MoveRegisterTable, RegisterStatus and Config kept by
 * AbstractSinomcuBody, so conversions read and change the body's shared state. The grouping
 * matches the MC30P6060 table exactly, with MC30P6080_ rule classes: 25 keys over 12 classes.
 */
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MC30P6080
    /// </summary>
    internal class MC30P6080 : AbstractSinomcuBody
    {
        /// <inheritdoc />
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            // The table is built anew on each access, and no field holds the dictionary, so rule
            // objects carry nothing of their own from one read to the next.
            get
            {
                // NY8A051N, NY8A051P and NY8A051Q map to MC30P6080_NY8A051J, while the NY8A051J
                // key maps to MC30P6080_NY8A051A, so a rule class name need not match its key.
                // Other shared classes are NY8A050D for 050D, 050E and 050G, NY8A051F for 051F,
                // 051L and 051M, NY8A053A for 053A, 053B and 053D, and NY8A054E for 054E and 054F.
                // A duplicated key would make every read throw ArgumentException.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>
                {
                    {MaskRomId.MC30P6040_NY8A050D, new MC30P6080_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050E, new MC30P6080_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A050G, new MC30P6080_NY8A050D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051A, new MC30P6080_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051B, new MC30P6080_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051C, new MC30P6080_NY8A051C(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051D, new MC30P6080_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051E, new MC30P6080_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051F, new MC30P6080_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051J, new MC30P6080_NY8A051A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051L, new MC30P6080_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051M, new MC30P6080_NY8A051F(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051N, new MC30P6080_NY8A051J(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051P, new MC30P6080_NY8A051J(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A051Q, new MC30P6080_NY8A051J(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A052E, new MC30P6080_NY8A052E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053A, new MC30P6080_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053B, new MC30P6080_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053D, new MC30P6080_NY8A053A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A053E, new MC30P6080_NY8A053E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054A, new MC30P6080_NY8A054A(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054D, new MC30P6080_NY8A054D(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054E, new MC30P6080_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A054F, new MC30P6080_NY8A054E(MoveRegisterTable, RegisterStatus, Config)},
                    {MaskRomId.MC30P6040_NY8A056A, new MC30P6080_NY8A056A(MoveRegisterTable, RegisterStatus, Config)},
                };
            }
        }
    }
}
