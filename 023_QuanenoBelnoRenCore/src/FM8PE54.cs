/*
 * Gives FM8PE54 its own register-conversion map and keeps everything else from FM8PE53. Only
 * ConvertRegisterRuleCollections is overridden, so the Excuse check in ConvertAction, MoveIr and
 * the instruction rule dictionary behave as in FM8PE53. The map keeps the same 25 MaskRomId keys
 * and the same grouping of ids onto shared classes, with each FM8PE53_ class swapped for its
 * FM8PE54_ counterpart.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// FM8PE55 derives from this class in turn and replaces this map again.
    /// </summary>
    internal class FM8PE54 : FM8PE53
    {
        /// <summary>
        /// This override replaces the FM8PE53 map entirely instead of adding to it. An id left out
        /// here has no entry for FM8PE54, even though FM8PE53 lists it.
        /// </summary>
        protected override Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections
        {
            // Each read creates new definition objects, so nothing built here is reused between
            // calls.
            get
            {
                // As in FM8PE53, NY8A051D uses the 051C class while NY8A051C uses 051A. Each entry
                // is built from the MoveRegisterTable, RegisterStatus and Config members, and a
                // repeated key would throw ArgumentException when the getter runs.
                return new Dictionary<MaskRomId, AbstractConversionDefinition>()
                {
                    { MaskRomId.NY8A050D  , new FM8PE54_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A050F  , new FM8PE54_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A050H  , new FM8PE54_NY8A050D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051A  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051C  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051D  , new FM8PE54_NY8A051C(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051F  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051G  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051J  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051K  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051N  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051O  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051P  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051Q  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A051R  , new FM8PE54_NY8A051A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A052E  , new FM8PE54_NY8A052E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053A  , new FM8PE54_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053C  , new FM8PE54_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053F  , new FM8PE54_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A053H  , new FM8PE54_NY8A053A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054A  , new FM8PE54_NY8A054A(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054D  , new FM8PE54_NY8A054D(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054E  , new FM8PE54_NY8A054E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A054G  , new FM8PE54_NY8A054E(MoveRegisterTable, RegisterStatus, Config)  },
                    { MaskRomId.NY8A056A  , new FM8PE54_NY8A056A(MoveRegisterTable, RegisterStatus, Config)  },
                 };
            }
        }
    }
}
